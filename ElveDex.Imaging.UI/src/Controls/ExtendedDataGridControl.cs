using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using Catel.Collections;

using ElveDex.Common;

using Xceed.Wpf.DataGrid;

namespace ElveDex.Imaging.UI.Controls
{
	/// <summary>
	/// An extended DataGridControl. Adds an override of OnSelectionChanged for support of multiple selection
	/// and single selection.
	/// </summary>
	public class ExtendedDataGridControl : DataGridControl
	{
		#region Fields
		/// <summary>
		/// Set while this control changes SelectedItems itself, so the resulting OnSelectionChanged
		/// does not rewrite item flags.
		/// </summary>
		private bool isBlockInternalSelectionChanged;
		/// <summary>
		/// Set while item flags are being rewritten, so the resulting property notifications are
		/// not mirrored back into SelectedItems.
		/// </summary>
		private bool isBlockInternalPropertyChanged;
		private ITwoStatesSelectable[] selectionOrder;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates an empty instance of ExtendedDataGridControl class.
		/// </summary>
		public ExtendedDataGridControl()
		{
			selectionOrder = new ITwoStatesSelectable[] { };
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Fires an event when the selected elements changes.
		/// </summary>
		/// <param name="e">Information about what changed.</param>
		protected override void OnSelectionChanged(DataGridSelectionChangedEventArgs e)
		{
			// Flags are synced only after the base grid has updated SelectedItems.
			base.OnSelectionChanged(e);

			if (isBlockInternalSelectionChanged)
				return;

			// support for multiple selection.
			isBlockInternalPropertyChanged = true; //to block event OnPropertyChanged.

			ITwoStatesSelectable[] allSelectableItems = Items.OfType<ITwoStatesSelectable>().ToArray();
			// The previous primary item is kept as primary if it is still selected.
			ITwoStatesSelectable primarySelection = allSelectableItems.FirstOrDefault(x => x.IsPrimarySelection);
			SetSelection(allSelectableItems, primarySelection);

			isBlockInternalPropertyChanged = false;
		}

		/// <summary>
		/// Subscribes on property changed event for items.
		/// </summary>
		/// <param name="oldValue">The old items.</param>
		/// <param name="newValue">The new items.</param>
		protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			base.OnItemsSourceChanged(oldValue, newValue);

			if (oldValue != null)
				UnsubcribeOnPropertyChanged(oldValue);
			if (newValue != null)
				SubcribeOnPropertyChanged(newValue);
		}

		/// <summary>
		/// Subscribes on property changed event for new items.
		/// </summary>
		/// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
		protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
		{
			base.OnItemsChanged(e);

			if (e.OldItems != null)
				UnsubcribeOnPropertyChanged(e.OldItems);
			if (e.NewItems != null)
				SubcribeOnPropertyChanged(e.NewItems);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Only items that are both ITwoStatesSelectable and INotifyPropertyChanged are watched.
		/// </summary>
		private void SubcribeOnPropertyChanged(IEnumerable items)
		{
			items.OfType<ITwoStatesSelectable>().OfType<INotifyPropertyChanged>().ForEach(x =>
			{
				x.PropertyChanged += OnPropertyChanged;
			});
		}

		private void UnsubcribeOnPropertyChanged(IEnumerable items)
		{
			items.OfType<ITwoStatesSelectable>().OfType<INotifyPropertyChanged>().ForEach(x =>
			{
				x.PropertyChanged -= OnPropertyChanged;
			});
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (isBlockInternalPropertyChanged)
				return;

			ITwoStatesSelectable item = (ITwoStatesSelectable)sender;
			// Any property change triggers the sync, so an item flagged primary or secondary is
			// added to the grid selection.
			if (item.IsPrimarySelection || item.IsSecondarySelection)
			{
				if (SelectedItems.Contains(sender))
					return;
				isBlockInternalSelectionChanged = true;
				try
				{
					SelectedItems.Add(sender);
				}
				catch (InvalidOperationException) { }
				isBlockInternalSelectionChanged = false;
			}
			else
			{
				if (!SelectedItems.Contains(sender))
					return;
				isBlockInternalSelectionChanged = true;
				try
				{
					SelectedItems.Remove(sender);
				}
				catch (InvalidOperationException) { }
				isBlockInternalSelectionChanged = false;
			}
		}

		private void SetSelection(ITwoStatesSelectable[] selectableItems, ITwoStatesSelectable primarySelection)
		{
			// Every item is cleared first; only selected items that allow selection become
			// secondary.
			selectableItems.ForEach(x =>
			{
				x.IsPrimarySelection = false;
				x.IsSecondarySelection = SelectedItems.Contains(x) && x.CanBeSelected;
			});
			if (primarySelection != null && primarySelection.IsSecondarySelection)
			{
				primarySelection.IsPrimarySelection = true;
				primarySelection.IsSecondarySelection = false;
			}
			else
			{
				// Without a still-selected previous primary, the first secondary item in grid
				// order is promoted, so exactly one selected item is primary.
				ITwoStatesSelectable item = selectableItems.FirstOrDefault(x => x.IsSecondarySelection);
				if (item != null)
				{
					item.IsPrimarySelection = true;
					item.IsSecondarySelection = false;
				}
			}
		}
		#endregion
	}
}
