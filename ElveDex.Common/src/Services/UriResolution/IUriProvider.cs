/*
 * Converts between URIs and document factory parameters. ParseUri reads a URI, GenerateUri builds
 * one from a path and optional parts, and the properties describe the accepted parameters and the
 * scheme.
 */
using System.Collections.Generic;

namespace ElveDex.Common.Services.UriResolution
{
  public interface IUriProvider
  {
    IDocumentFactoryParameters ParseUri(System.Uri uri);
    System.Uri GenerateUri(string path, IDictionary<string, object> parameters = null, string authority = null, int? port = null, string userName = null);
    IEnumerable<UriParameterInfo> SupportedParameters { get; }
    bool SupportsUnknownParameters { get; }
    string DefaultScheme { get; }
  }
}
