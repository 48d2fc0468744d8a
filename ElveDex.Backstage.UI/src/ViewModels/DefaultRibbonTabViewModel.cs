/*
 * Ribbon tab view model holding a fixed groups collection, a visibility flag and a title.
 * Visibility is a plain field rather than a registered Catel property, and its setter raises
 * change notification itself.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Catel.Data;
using Catel.MVVM;
using ElveDex.Common.ViewModels;

namespace ElveDex.Backstage.UI.ViewModels {
    public class DefaultRibbonTabViewModel : ViewModelBase, IRibbonTabViewModel {
        /// <summary>
        /// Left at the enum default, which is Visibility.Visible.
        /// </summary>
        private Visibility visibility;

        public DefaultRibbonTabViewModel() {
            // The collection is created once and Groups has no setter, so callers add to and
            // remove from this instance. Its runtime type is an ObservableCollection, so bindings
            // see those changes.
            this.groups = new ObservableCollection<object>();
        }

        private readonly IList<object> groups;

        #region Properties

        public IList<object> Groups
        {
            get { return groups; }
        }

        public Visibility Visibility
          {
              get
              {
                  return this.visibility;
              }

              set
              {
                  // Returning early for an equal value means setting the same visibility again
                  // raises no notification.
                  if (value == this.visibility)
                  {
                      return;
                  }

                  this.visibility = value;
                  this.RaisePropertyChanged("Visibility");
              }
          }

#pragma warning disable 108
        public string Title {
            get { return base.Title; }
            set { base.Title = value; }
        }
#pragma warning restore 108

        #endregion
    }
}
