/*
 * Holds snapshot settings as a bindable object: a sequence flag, an interval and a duration each
 * paired with a time unit, and an array of units to pick from. Every setter returns early on an
 * equal value; otherwise it stores the value and raises PropertyChanged named after the property.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ElveDex.Snapshoting.Control
{
    /// <summary>
    /// Members take the values 0 to 3 in declaration order, so an unassigned unit field reads as
    /// Msec.
    /// </summary>
    public enum SnapshotTimeIntervalUnit
    {
        Msec,
        Sec,
        Min,
        Hour
    }

    public class SnapshotingState : INotifyPropertyChanged
    {
        private bool doSequenceSnapshots;
        private int snapshotDuration;
        private SnapshotTimeIntervalUnit snapshotDurationTimeUnit;
        private int snapshotInterval;
        private SnapshotTimeIntervalUnit snapshotIntervalTimeUnit;
        /// <summary>
        /// Stays null until assigned, since nothing in this class fills it.
        /// </summary>
        private Array snapshotTimeIntervalUnits;

        public bool DoSequenceSnapshots
        {
            get { return doSequenceSnapshots; }
            set
            {
                // Returning on an equal value means setting an unchanged flag raises no event.
                if (doSequenceSnapshots == value) return;
                doSequenceSnapshots = value;
                OnPropertyChanged();
            }
        }

        public int SnapshotInterval
        {
            get { return snapshotInterval; }
            set
            {
                // No range check is made: zero or negative intervals are stored and announced as
                // given.
                if (snapshotInterval == value) return;
                snapshotInterval = value;
                OnPropertyChanged();
            }
        }

        public SnapshotTimeIntervalUnit SnapshotIntervalTimeUnit
        {
            get { return snapshotIntervalTimeUnit; }
            set
            {
                if (snapshotIntervalTimeUnit == value) return;
                snapshotIntervalTimeUnit = value;
                OnPropertyChanged();
            }
        }

        public int SnapshotDuration
        {
            get { return snapshotDuration; }
            set
            {
                if (snapshotDuration == value) return;
                snapshotDuration = value;
                OnPropertyChanged();
            }
        }

        public SnapshotTimeIntervalUnit SnapshotDurationTimeUnit
        {
            get { return snapshotDurationTimeUnit; }
            set
            {
                if (snapshotDurationTimeUnit == value) return;
                snapshotDurationTimeUnit = value;
                OnPropertyChanged();
            }
        }

        public Array SnapshotTimeIntervalUnits
        {
            get { return snapshotTimeIntervalUnits; }
            set
            {
                // This compares array references, not contents, so a new array holding the same
                // units still replaces the old one and raises the event.
                if (snapshotTimeIntervalUnits == value) return;
                snapshotTimeIntervalUnits = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling setter's name, for example SnapshotInterval, so
        /// the setters pass no argument.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Reading the delegate into a local first means a handler removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
