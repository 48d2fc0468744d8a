/*
 * Bundles a bitmap and a set of measurements into one [Serializable] object, wrapping each in its
 * own serializable holder; both properties read straight through to those holders.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Media.Imaging;
using ElveDex.Common.Serialization;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Serialization
{
  [Serializable]
  public class SerializableVisualObjects
  {
    private readonly SerializableWriteableBitmap serializableWriteableBitmap;
    private readonly SerializableMeasurements serializableMeasurements;

    public WriteableBitmap Bitmap
    {
      get { return serializableWriteableBitmap.WritableBitmap; }
    }

    public GraphicPrimitiveModelBase[] Measurements
    {
      // After deserialization, the measurements wrapper parses the array on the first read and
      // returns that same array on later reads.
      get { return serializableMeasurements.Measurements; }
    }

    /// <summary>
    /// Both holders are built here, so the measurements are turned into XML when this object is
    /// constructed.
    /// </summary>
    public SerializableVisualObjects(WriteableBitmap bitmap, GraphicPrimitiveModelBase[] measurements)
    {
      serializableWriteableBitmap = new SerializableWriteableBitmap(bitmap);
      serializableMeasurements = new SerializableMeasurements(measurements);
    }

    /// <summary>
    /// The measurements holder restores its array through its own OnDeserialized callback, so this
    /// handler adds no work.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext streamingContext)
    {
    }
  }
}
