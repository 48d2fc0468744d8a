/*
 * Wraps a camera together with a content id, reading the name from the camera and writing renames
 * into its camera-name setting. Equality and hashing use the serial number, so two wrappers of the
 * same camera compare equal.
 */
using ElveDex.Camera.Control;
using ElveDex.Camera.Interfaces;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace ElveDex.Camera.UI.ViewModels
{
	public class WrapperCamera : INamedCamera, INotifyPropertyChanged
	{
		public WrapperCamera(ICamera model, string contentId)
		{
			Model = model;
			ContentId = contentId;
		}

		public ICamera Model
		{
			get { return model; }
			set
			{
				model = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// The setter stores the value only when a camera-name string setting exists, yet it always
		/// raises the change and clears IsRenamed. SingleOrDefault throws if more than one matching
		/// setting is found.
		/// </summary>
		public string CameraName
		{
			get { return model.Name; }
			set
			{
				var namingSetting = Model.CameraSettingItems.SingleOrDefault(x => x.SettingId.Equals(CommonSettingsIdentities.CameraName)) as ICameraSettingString;
				if (namingSetting != null)
				{
					namingSetting.Value = value;
				}
				OnPropertyChanged();
				IsRenamed = false;
			}
		}

		public bool IsRenamed
		{
			get { return isRenamed; }
			set
			{
				isRenamed = value;
				OnPropertyChanged();
			}
		}

		public string ContentId { get; set; }

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Serial numbers are compared with object.Equals, so two null serials count as equal,
		/// matching the shared hash value of -1.
		/// </summary>
		public override bool Equals(object obj)
		{
			var wrapper = obj as WrapperCamera;
			if (wrapper == null)
			{
				return false;
			}

			return object.Equals(wrapper.Model.SerialNumber, this.Model.SerialNumber);
		}

		public override int GetHashCode()
		{
			if (Model.SerialNumber == null)
			{
				return -1;
			}

			return Model.SerialNumber.GetHashCode();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private ICamera model;
		private bool isRenamed;
	}
}
