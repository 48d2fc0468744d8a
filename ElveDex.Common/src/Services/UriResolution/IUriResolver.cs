/*
 * Registers URI providers by scheme, file extension or perceived type, and looks them up in the
 * same three ways. ResolveDocumentUri turns a URI into document factory parameters.
 */
namespace ElveDex.Common.Services.UriResolution
{
  public interface IUriResolver
  {
    IDocumentFactoryParameters ResolveDocumentUri(System.Uri uri);
    void RegisterUriProviderForScheme(IUriProvider uriProvider, string scheme);
    /// <summary>
    /// Extensions are passed as a params array, so a single call can register several of them.
    /// </summary>
    void RegisterUriProviderForFileExtensions(IUriProvider uriProvider, params string[] extensions);
    void RegisterUriProviderForPerceivedType(IUriProvider uriProvider, PerceivedType perceivedType);
    IUriProvider GetUriProviderByScheme(string scheme);
    IUriProvider GetUriProviderByFilePath(string path);
    IUriProvider GetUriProviderByPerceivedType(PerceivedType perceivedType);
  }
}
