/*
 * Holds a project name and a checked flag, notifying subscribers whenever the flag is assigned so
 * bound views can follow it.
 */
using IxteNor;
using System.ComponentModel;

namespace TelteRex.Export {
    public class Projects : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        public Projects(string projName) {
            name = projName;
            isCBChecked = false;
        }

        public string name { get; set; }

        private bool isCBChecked;

        public bool isChecked {
            get { return isCBChecked; }
            set {
                isCBChecked = value;
                // Fires on every assignment, even an unchanged value; setting name fires nothing.
                this.RaisePropertyChanged("isChecked");
            }
        }

        private void RaisePropertyChanged(string propName) {
            // Skipped when nothing is subscribed, since invoking a null event throws.
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}
