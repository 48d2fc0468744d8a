/*
 * Holds camera settings as string key/value pairs that are read from and written to XML by the
 * dictionary, and batches change notifications. Derived classes call OnChanged after editing
 * settings; by default this arms a one-shot timer, and the timer callback runs on a thread-pool
 * thread and calls OnChanged(false), which raises Changed. Dispose releases the timer and stops
 * finalization.
 */
namespace ElveDex.Camera.Alverel {
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using ElveDex.Common.Serialization;

    using Catel;

    using System.Threading;

    [Serializable]
    public class CameraSettingsBase: IXmlSerializable, IDisposable {
        /// <summary>
        /// Delay in milliseconds between the last postponed OnChanged call and the Changed event.
        /// </summary>
        private const Int32 SettingsChangedDelay = 200;

        public EventHandler Changed;

        protected SerializableDictionary<String, String> settings = new SerializableDictionary<String, String>();

        private Boolean disposed;

        private Timer timerValueChanged;

        public CameraSettingsBase() {
            // This constructor leaves the timer idle until OnChanged gives it a due time.
            this.timerValueChanged = new Timer(this.FireChangedEvent);
        }

        ~CameraSettingsBase() {
            this.Dispose();
        }

        public XmlSchema GetSchema() {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader) {
            this.settings.ReadXml(reader);
        }

        public void WriteXml(System.Xml.XmlWriter writer) {
            this.settings.WriteXml(writer);
        }

        #region IDisposable implementation
        public void Dispose() {
            try {
                if (!this.disposed && this.timerValueChanged != null) {
                    this.timerValueChanged.Dispose();
                    this.timerValueChanged = null;
                }

                this.disposed = true;
            } finally {
                GC.SuppressFinalize(this);
            }
        }
        #endregion

        protected void OnChanged(Boolean postpone = true) {
            if(postpone) {
                // A period of 0 fires once; each new call resets the countdown, so several changes
                // within 200 ms raise Changed only once.
                this.timerValueChanged.Change(SettingsChangedDelay, 0);
                return;
            }

            this.Changed?.Invoke(this, EventArgs.Empty);
        }

        private void FireChangedEvent(Object state) {
            this.OnChanged(false);
        }
    }
}
