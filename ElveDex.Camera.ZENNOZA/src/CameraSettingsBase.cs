/*
 * Keeps camera settings in a serializable string-to-object dictionary that subclasses fill, and
 * reads and writes that dictionary as XML. Each OnChanged call restarts a one-shot timer, and the
 * timer callback raises Changed once the delay passes without another change. Dispose releases the
 * timer, and the finalizer also calls it.
 */
using System;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using ElveDex.Common.Serialization;

namespace ElveDex.Camera.ZENNOZA
{

    [Serializable]
    public class CameraSettingsBase : IXmlSerializable, IDisposable
    {
        /// <summary>
        /// Quiet period in milliseconds before Changed is raised.
        /// </summary>
        const int SettingsChangedDelay = 200;

        protected SerializableDictionary<string, object> settings = new SerializableDictionary<string, object>();

        /// <summary>
        /// A public delegate field rather than an event, so code outside the class can also invoke
        /// or replace it.
        /// </summary>
        public EventHandler Changed;

        private Timer timerValueChanged;

        private bool disposed = false;

        #region constructor/destructor
        public CameraSettingsBase()
        {
            // Created with no due time, so it stays idle until OnChanged arms it.
            timerValueChanged = new Timer(FireChangedEvent);
        }

        ~CameraSettingsBase()
        {
            Dispose();
        }
        #endregion

        #region IXmlSerializable Members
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
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            try
            {
                // The flag makes repeated Dispose calls do nothing.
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
        #endregion

        protected void OnChanged(bool postpone = true)
        {
            // Change(200, 0) fires once and resets the countdown on each call. Changes at 0, 100
            // and 150 ms give one event at about 350 ms.
            if (postpone)
                timerValueChanged.Change(SettingsChangedDelay, 0);
            else if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs on a thread-pool thread. Passing false raises Changed directly instead of rearming
        /// the timer.
        /// </summary>
        private void FireChangedEvent(object state)
        {
            OnChanged(false);
        }
    }
}
