/*
 * Holds the camera parameter tree that a WPF view binds to. Reinitialize reads the Camera and
 * builds three groups: Device, Transport Layer and Stream. Each group is limited to
 * SelectedUserLevel, and the result is published through ParameterGroups with a PropertyChanged
 * notification. The shared ParameterSelection is given the model before the rebuild (Keep) and
 * again after the new groups are assigned (Set). Changing SelectedUserLevel rebuilds at once. The
 * selected group's SelectedItemChanged is re-raised as this model's own event, so listeners
 * subscribe once here rather than to each group.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.Constants;
using Basler.Pylon.Controls.Common.Internal;
using Basler.Pylon.Controls.Common.Parameters;

namespace Basler.Pylon.Controls.WPF
{
   internal class ParameterTreeModel : INotifyPropertyChanged
   {
      #region Fields

      private IParameterGroup selectedParameterGroup;

      private ParameterPropertyEnums.ParameterVisibility selectedUserLevel;

      private readonly ParameterSelection selection;

      private IList<IParameterGroup> parameterGroups = new List<IParameterGroup>();

      #endregion

      #region ctors

      public ParameterTreeModel()
      {
         // Offered levels in ascending order; SelectedUserLevel starts at the enum's default
         // value, not necessarily at one of these.
         UserLevels = new List<ParameterPropertyEnums.ParameterVisibility>
         {
            ParameterPropertyEnums.ParameterVisibility.Beginner,
            ParameterPropertyEnums.ParameterVisibility.Expert,
            ParameterPropertyEnums.ParameterVisibility.Guru,
         };
         selection = new ParameterSelection();
      }
      #endregion

      #region Properties
      public IList<ParameterPropertyEnums.ParameterVisibility> UserLevels
      {
         get;
         set;
      }

      public ICamera Camera
      {
         get;
         set;
      }

      public ParameterPropertyEnums.ParameterVisibility SelectedUserLevel
      {
         get { return selectedUserLevel; }
         set
         {
            if (selectedUserLevel == value)
            {
               return;
            }
            selectedUserLevel = value;
            // The rebuild finishes before PropertyChanged is raised, so listeners already see the
            // new groups. With no open camera the groups are simply emptied.
            Reinitialize(true);
            OnPropertyChanged();
         }
      }

      public IList<IParameterGroup> ParameterGroups
      {
         get
         {
            return parameterGroups;
         }
         set
         {
            // Null is replaced with an empty list, so the getter never returns null.
            if (value == null)
            {
               parameterGroups = new List<IParameterGroup>();
            }
            else
            {
               parameterGroups = value;
               // A group is auto-selected only when none is selected. An existing
               // SelectedParameterGroup is left as is, even if it is not in the new list.
               if (SelectedParameterGroup == null && parameterGroups.Any())
               {
                  SelectedParameterGroup = parameterGroups.First();
               }
            }
            OnPropertyChanged();
         }
      }

      public IParameterGroup SelectedParameterGroup
      {
         get
         {
            return selectedParameterGroup;
         }
         set
         {
            selectedParameterGroup = value;
            if (selectedParameterGroup != null)
            {
               // Removing the handler before adding it keeps it attached once when the same group
               // is assigned again.
               selectedParameterGroup.SelectedItemChanged -= SelectedParameterGroupOnSelectedItemChanged;
               selectedParameterGroup.SelectedItemChanged += SelectedParameterGroupOnSelectedItemChanged;
            }
            // Raised on every assignment, including when the same group is set again.
            OnPropertyChanged();
         }
      }

      public int FloatDisplayPrecision
      {
         get;
         set;
      }
      #endregion

      #region Events
      public event PropertyChangedEventHandler PropertyChanged;

      public event EventHandler SelectedItemChanged;

      [NotifyPropertyChangedInvocator]
      protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
      {
         var handler = PropertyChanged;
         if (handler != null)
         {
            handler(this, new PropertyChangedEventArgs(propertyName));
         }
      }

      /// <summary>
      /// Re-raises the group's notification with this model as sender and empty args, so the
      /// group's own sender is not passed on.
      /// </summary>
      private void SelectedParameterGroupOnSelectedItemChanged(object sender, EventArgs eventArgs)
      {
         var handler = SelectedItemChanged;
         if (handler != null)
         {
            handler(this, EventArgs.Empty);
         }
      }
      #endregion

      #region PublicMethods
      public void Reset()
      {
         ParameterGroups = new List<IParameterGroup>();
      }

      /// <summary>
      /// Needs Camera set and open; otherwise the result is an empty group list and the selection
      /// object is not touched.
      /// </summary>
      public void Reinitialize(bool preserveFilter = false)
      {
         if (Camera == null || Camera.IsOpen == false)
         {
            ParameterGroups = new List<IParameterGroup>();
            return;
         }
         // Keep runs before ParameterGroups is replaced and Set after, so both see the model in
         // the intended state.
         selection.Keep(this);
         var pg = new List<IParameterGroup>();

         var rootNodeDevice = ParameterNodeBuilder.Build(Camera, ParameterNames.CameraDeviceRoot, SelectedUserLevel);
         var deviceGroup = new ParametersGroupFactory(@"Device", rootNodeDevice, SelectedUserLevel, FloatDisplayPrecision);

         var rootNodeTransportLayer = ParameterNodeBuilder.Build(Camera, ParameterNames.TransportLayerRoot, SelectedUserLevel);
         var transportLayerGroup = new ParametersGroupFactory(@"Transport Layer", rootNodeTransportLayer, SelectedUserLevel, FloatDisplayPrecision);

         // The stream grabber root is wrapped in a one-node list. Unlike the other two groups, it
         // is built without FloatDisplayPrecision.
         var rootNodeStreamGrabber = new List<ParameterNode> { ParameterNodeBuilder.Build(Camera, ParameterNames.FirstStreamGrabberRoot, SelectedUserLevel) };
         var streamGrabberGroup = new ParametersGroupFactory(@"Stream", rootNodeStreamGrabber, SelectedUserLevel);

         pg.Add(deviceGroup.ResultGroup);
         pg.Add(transportLayerGroup.ResultGroup);
         pg.Add(streamGrabberGroup.ResultGroup);

         // Assigning through the property raises PropertyChanged and selects the first group
         // (Device) when none was selected.
         ParameterGroups = pg;
         selection.Set(this);
      }
      #endregion
   }
}
