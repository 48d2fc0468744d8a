/*
 * Holds graphic primitives in a form that [Serializable]-based serialization can carry. The
 * constructor copies the array and stores it as vector-layer XML, which is the only field that is
 * not marked NonSerialized. After deserialization, the getter rebuilds the models from that XML on
 * its first read.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using ElveDex.Imaging.FileFormats.OpenXml.VectorLayer;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Serialization
{
  [Serializable]
  public class SerializableMeasurements
  {
    private string measurementsXml;

    /// <summary>
    /// Set by OnDeserialized. The measurements field comes back null after deserialization and must
    /// be parsed from the XML.
    /// </summary>
    [NonSerialized] private bool hasNewDeserializedMeasurements;

    [NonSerialized] private GraphicPrimitiveModelBase[] measurements;

    public GraphicPrimitiveModelBase[] Measurements
    {
      get
      {
        // After deserialization the first read parses the XML and clears the flag, so later reads
        // return the same array.
        if (hasNewDeserializedMeasurements == false)
          return measurements;

        DeserializeMeasurements();
        hasNewDeserializedMeasurements = false;

        return measurements;
      }
    }

    private void DeserializeMeasurements()
    {
      XElement measurementsElement;
      using (var stringReader = new StringReader(measurementsXml))
      {
        measurementsElement = XElement.Load(stringReader);
      }

      var vectorLayerElement = new VectorLayerElement(measurementsElement);
      // A vector layer with no primitives container yields an empty array, not null.
      measurements = vectorLayerElement.GraphicPrimitives == null
        ? new GraphicPrimitiveModelBase[0]
        : vectorLayerElement.GraphicPrimitives.Elements<GraphicPrimitiveElement>()
          .Select((GraphicPrimitiveElement x) => x.ToGraphicPrimitiveModel())
          .ToArray();
    }

    public SerializableMeasurements(GraphicPrimitiveModelBase[] measurements)
    {
      // ToArray copies the caller's array, so later changes to that array don't alter the stored
      // models; a null argument throws here.
      this.measurements = measurements.ToArray();

      var vectorLayer = new VectorLayerElement
      {
        GraphicPrimitives = new GraphicPrimitivesElement(
          measurements.Select((GraphicPrimitiveModelBase p) => p.ToGraphicPrimitiveElement()).ToArray()
        )
      };

      measurementsXml = vectorLayer.OuterXml;
    }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext streamingContext)
    {
      hasNewDeserializedMeasurements = true;
    }
  }
}
