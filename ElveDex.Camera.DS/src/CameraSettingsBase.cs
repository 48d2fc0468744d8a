/*
 * Stores settings as a string-to-string dictionary that serializes itself through
 * IXmlSerializable, and merges change notifications into one delayed Changed event. Derived
 * classes write the protected dictionary and call OnChanged; by default that only reschedules a
 * one-shot timer. When the timer fires on a thread-pool thread, FireChangedEvent calls
 * OnChanged(false), which raises Changed. Dispose releases the timer, so postponed OnChanged calls
 * must come before it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ElveDex.Common.Serialization;

namespace ElveDex.Camera.DS
{
    [Serializable]
    public class CameraSettingsBase : IXmlSerializable, IDisposable
    {
        public event EventHandler Changed;

        protected SerializableDictionary<string, string> settings = new SerializableDictionary<string, string>();

        /// <summary>
        /// Milliseconds between the last OnChanged call and the event: five setter calls made 50 ms
        /// apart raise Changed once, 200 ms after the fifth.
        /// </summary>
        private const int SettingsChangedDelay = 200;
        private bool disposed;

        public CameraSettingsBase()
        {
            // The single-argument Timer constructor leaves the timer stopped until OnChanged
            // schedules it.
            timerValueChanged = new System.Threading.Timer(FireChangedEvent);
        }

        ~CameraSettingsBase()
        {
            Dispose();
        }

        /// <summary>
        /// Gets .NET XML schema.
        /// </summary>
        /// <returns>Returns NULL.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This method serializes collection, property not required.")]
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads settings from XML.
        /// </summary>
        /// <param name="reader">XML reader.</param>
        public void ReadXml(XmlReader reader)
        {
            // Loading calls no OnChanged, so reading XML raises no Changed event.
            settings.ReadXml(reader);
        }

        /// <summary>
        /// Writes settings to XML.
        /// </summary>
        /// <param name="writer">XML writer.</param>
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
                // A period of 0 makes the timer fire once, and each call replaces the pending due
                // time, which is what merges a burst of changes into one event.
                timerValueChanged.Change(SettingsChangedDelay, 0);
                return;
            }

            var handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #region private
        /// <summary>
        /// Buffers firing of <see cref="Changed"/> event, so it does not fires multiple notifications.
        /// </summary>
        private System.Threading.Timer timerValueChanged;

        /// <summary>
        /// Fires the <see cref="Changed"/> event.
        /// </summary>
        /// <param name="state">Unused.</param>
        private void FireChangedEvent(object state)
        {
            OnChanged(false);
        }
        #endregion
    }
}
