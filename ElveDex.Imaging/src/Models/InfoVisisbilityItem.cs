/*
 * Pairs an info item type, fixed at construction, with a visible flag that raises PropertyChanged
 * so that bound views update.
 */
using System.ComponentModel;

namespace ElveDex.Imaging.Models
{
    public class InfoVisisbilityItem : INotifyPropertyChanged
    {
        private bool visible;
        private readonly InfoItemType type;
        
        public InfoVisisbilityItem(bool visible, InfoItemType type)
        {
            this.visible = visible;
            this.type = type;
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                // The event is raised on every assignment, even when the value is unchanged.
                visible = value;
                OnPropertyChanged("Visible");
            }
        }

        public InfoItemType Type
        {
            get { return type; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // When no handler is attached, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
    }
}
