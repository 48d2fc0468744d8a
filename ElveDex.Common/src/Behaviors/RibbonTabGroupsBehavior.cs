/*
 * Keeps a Fluent ribbon tab's Groups in step with a bound list of view models, with one
 * RibbonGroupBox per non-null item. When the Groups property changes, the behavior unsubscribes
 * from the old list, clears the tab, fills it from the new list and subscribes to the new list's
 * change notifications. OnAttached does the first fill when the list was set before the tab
 * existed. After that, each collection change is applied as a single insert, move, removal,
 * replacement or full rebuild. Null view models produce no group, so tab positions count only
 * non-null items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Catel;
using Catel.IoC;
using Catel.MVVM;

using Fluent;

using ElveDex.Common.Extensions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ElveDex.Common.Behaviors
{
	public class RibbonTabGroupsBehavior : Behavior<RibbonTabItem>
	{
		/// <summary>
		/// Defaults to null, so a tab with no bound list is left untouched until a value arrives
		/// through OnGroupsChanged.
		/// </summary>
		public static readonly DependencyProperty GroupsProperty
			= DependencyProperty.Register(
				"Groups", typeof (IList<object>), typeof (RibbonTabGroupsBehavior),
				new PropertyMetadata(null, OnGroupsChanged));

		public IList<object> Groups
		{
			get { return (IList<object>) GetValue(GroupsProperty); }
			set { SetValue(GroupsProperty, value); }
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			// A list set before attaching is not shown yet, because OnGroupsChanged skips filling
			// while AssociatedObject is null.
			var groups = this.Groups;
			if (groups != null)
			{
				this.AssociatedObject.Groups.Clear();
				AddGroups(0, groups);
			}
		}

		private static void OnGroupsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((RibbonTabGroupsBehavior) d).OnGroupsChanged(e);
		}

		private void OnGroupsChanged(DependencyPropertyChangedEventArgs e)
		{
			// A non-null old or new value that does not implement INotifyCollectionChanged makes
			// these casts throw InvalidCastException.
			var notifyCollChange = (INotifyCollectionChanged) e.OldValue;
			if (notifyCollChange != null)
			{
				notifyCollChange.CollectionChanged -= OnCollectionChanged;
			}

			// Make sure we're working with a fresh set of Groups:
			if (this.AssociatedObject != null) this.AssociatedObject.Groups.Clear();

			// Initial population with items.

			var enumerable = e.NewValue as IEnumerable<object>;
			// Filling is skipped before attach, but the subscription below is still made, so later
			// changes are handled once attached.
			if (enumerable != null && this.AssociatedObject != null)
			{
				AddGroups(0, enumerable);
			}

			// Next setup Observation of our Collection

			notifyCollChange = (INotifyCollectionChanged) e.NewValue;
			if (notifyCollChange != null)
			{
				notifyCollChange.CollectionChanged += OnCollectionChanged;
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Notifications that arrive while detached are dropped, not queued.
			if (this.AssociatedObject == null) return;

			IEnumerable<object> oldItems = e.OldItems != null ? e.OldItems.Cast<object>() : null;
			IEnumerable<object> newItems = e.NewItems != null ? e.NewItems.Cast<object>() : null;

			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Nulls before the insertion point have no group, so only non-null items are
					// counted: for Groups [a, null, b], adding c at index 3 counts 2, and c's
					// group goes to tab index 2.
					AddGroups(this.Groups.Take(e.NewStartingIndex).Count(vm => vm != null), newItems);
					break;

				case NotifyCollectionChangedAction.Move:
					MoveGroup(e.OldStartingIndex, e.NewStartingIndex);
					break;

				case NotifyCollectionChangedAction.Remove:
					RemoveGroups(oldItems);
					break;

				case NotifyCollectionChangedAction.Replace:
					ReplaceGroups(oldItems, newItems);
					break;

				case NotifyCollectionChangedAction.Reset:
					this.AssociatedObject.Groups.Clear();
					AddGroups(0, this.Groups);
					break;
			}
		}

		private void AddGroups(int startIndex, IEnumerable<object> collection)
		{

			var newIndex = startIndex;
			foreach(var grp in collection
					.Select(vm => CreateGroupBox(vm))
					.Where(g => g != null))
			{
				// Increments after each insert, so a multi-item add keeps its source order.
				this.AssociatedObject.Groups.Insert(newIndex++, grp);
			}
		}

		private void MoveGroup(int oldIndex, int newIndex)
		{
			this.AssociatedObject.Groups.Move(oldIndex, newIndex);
		}

		private void RemoveGroups(IEnumerable<object> oldItems)
		{
			// Groups are matched to removed items by DataContext, using object.Equals, so every
			// group whose DataContext equals a removed item is taken out.
			var groupsToRemove = this.AssociatedObject.Groups.Where(v => oldItems.Any(vm => object.Equals(v.DataContext ,vm)));
			// ToArray takes a snapshot, because removing from the live Groups collection while the
			// query enumerates it would throw.
			foreach(var grp in groupsToRemove.ToArray())
			{
				this.AssociatedObject.Groups.Remove(grp);
			}
		}

		private void ReplaceGroups(IEnumerable<object> oldItems, IEnumerable<object> newItems)
		{
			// Zip pairs old and new items by position and stops at the shorter list.
			foreach(var pair in oldItems.Zip(newItems, (old, @new) => new {old, @new}))
			{
				var existingGroup = this.AssociatedObject.Groups.FirstOrDefault(v => Object.Equals(v.DataContext, pair.old));
                if (existingGroup != null)
                {
                    var newGroup = CreateGroupBox(pair.@new);
                    // A null new view model gives no group, so the old group stays in place.
                    if (newGroup != null)
                    {
                        var index = this.AssociatedObject.Groups.IndexOf(existingGroup);
                        // The group is replaced at the same index, so its position in the tab is
                        // kept.
                        this.AssociatedObject.Groups[index] = newGroup;
                    }
                }
			}
		} 
		
		private RibbonGroupBox CreateGroupBox(object viewModel)
		{
			
			if (viewModel == null) return null;
			Type viewType;

			// Asks Catel's registered IViewLocator for a view type that matches the view model's
			// runtime type.
			if ((viewType = ServiceLocator.Default.ResolveType<IViewLocator>().ResolveView(viewModel.GetType())) != null)
			{
				if (typeof(RibbonGroupBox).IsAssignableFrom(viewType))
				{
					// Catel's TypeFactory builds the view and fills constructor parameters from
					// the container.
					var view = (RibbonGroupBox)TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion(viewType);
					if (view == null)
					{
						throw new InvalidOperationException("Failed to create view of type " + viewType.AssemblyQualifiedName + ".");
					}
					view.DataContext = viewModel;
					return view;
				}
				// A resolved view that is not a RibbonGroupBox fails loudly, not with the fallback
				// group.
				throw new InvalidOperationException("The view type in not assignable to RibbonGroupBox.");
			}

			// Create a ribbon group without view
			var group = new RibbonGroupBox() {DataContext = viewModel};
			// Both bindings resolve against the DataContext, so the view model is expected to
			// expose Title and Items.
			group.SetBinding(RibbonGroupBox.HeaderProperty, new Binding("Title"));
			group.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
			return group;
		}
	}
}
