/*
 * Stores camera settings as string key-value pairs and reads and writes them as XML through that
 * dictionary. Derived classes report edits through OnChanged. By default it arms a one-shot timer,
 * so a burst of edits raises Changed once, 200 ms after the last edit. Dispose releases the timer,
 * and the finalizer calls Dispose as well.
 */
namespace ElveDex.Camera.ValneRa.Settings
{
    using System;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.Xml;
    using System.Windows;
    using System.Threading;

    using Common.Serialization;

    [Serializable()]
    public class CameraSettingsBase : IXmlSerializable, IDisposable
    {
        protected SerializableDictionary<string, string> settings = new SerializableDictionary<string, string>();

        private const int SettingsChangedDelay = 200; // milliseconds
        public EventHandler Changed;
        private bool disposed = false;
        private Timer timerValueChanged = null;

        public CameraSettingsBase()
        {
            // Due time and period are both infinite, so the timer stays idle until OnChanged arms
            // it.
            timerValueChanged = new Timer(new TimerCallback(FireChangedEvent), null, Timeout.Infinite, Timeout.Infinite);
        }

        ~CameraSettingsBase()
        {
            this.Dispose();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            settings.ReadXml(reader);
        }

        public void WriteXml(XmlWriter writer)
        {
            settings.WriteXml(writer);
        }

        public void Dispose()
        {
            try
            {
                if (!disposed && timerValueChanged != null)
                {
                    timerValueChanged.Dispose();
                    timerValueChanged = null;
                }

                disposed = true;
            }
            finally
            {
                GC.SuppressFinalize(this);
            }
        }

        protected void OnChanged(bool postpone = true)
        {
            if (postpone)
            {
                // Each call resets the due time, so edits at 0, 100 and 150 ms raise Changed once,
                // at about 350 ms. Handlers then run on a thread-pool thread. After Dispose the
                // timer is null, so this branch must not be reached.
                timerValueChanged.Change(SettingsChangedDelay, Timeout.Infinite);
            }
            else
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void FireChangedEvent(object state)
        {
            OnChanged(false);
        }
    }
}
