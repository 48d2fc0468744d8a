using System;
using ElveDex.Common.Services;

namespace ElveDex.Imaging.UI.Services
{
  /// <summary>
  /// Parameter object for the <see cref="ImageDocumentFactory"/>.
  /// </summary>
  public class ImageDocumentFactoryParameters : IDocumentFactoryParameters
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ImageDocumentFactoryParameters"/> class.
    /// </summary>
    /// <param name="uri">The URI.</param>
    /// <param name="isNew">Flag indicating whether document is new or already existent.</param>
    /// <param name="scale">Scale of the file</param>
    public ImageDocumentFactoryParameters(Uri uri, bool isNew, double scale)
    {
      // Values are stored as given; a null URI is not checked here and would only fail later when
      // the factory reads its local path.
      Uri = uri;
      IsNew = isNew;
      Scale = scale;
    }
    /// <summary>
    /// Gets the URI.
    /// </summary>
    public Uri Uri { get; private set; }

    /// <summary>
    /// Gets a value indicating whether document is new or already existent.
    /// </summary>
    public bool IsNew { get; private set; }

    /// <summary>
    /// Gets the scale of the file.
    /// </summary>
    /// <value>
    /// The scale.
    /// </value>
    public double Scale { get; private set; }
  }
}
