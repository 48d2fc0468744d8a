using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Catel;
using Catel.Logging;

namespace ElveDex.Common.Services.UriResolution
{
	/// <summary>
	/// Registry service for URIs.
	/// </summary>
	/// <remarks>
	/// Resolves URIs to <see cref="IUriProvider"/> implementations, by scheme and/or content type/file extension.<para/>
	/// Implementations of <see cref="IUriProvider"/> handle URIs and are configured to open corresponding documents
	/// by the application's navigation framework.
	/// </remarks>
	public class UriResolver : IUriResolver
	{
		/// <summary>
		/// Resolves a URI to a <see cref="IDocumentFactoryParameters"/> implementation using a preregistered
		/// <see cref="IUriProvider"/>. Returns <c>null</c> if no suitable provider is available.
		/// </summary>
		/// <param name="uri">The URI that shall be resolved.</param>
		/// <returns>The URI provider for the specified URI.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="uri"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Thrown if <paramref name="uri"/> is not an absolute URI.</exception>
		/// <remarks>
		/// <para>
		/// As first step this method tries to find a <see cref="IUriProvider"/> for the scheme of the specified URI.
		/// If no <see cref="IUriProvider"/> capable of handling that type of scheme is preregistered and the scheme itself
		/// represents a file (<see cref="Uri.UriSchemeFile"/>) then the method tries to find a <see cref="IUriProvider"/>
		/// that can handle the local path of the specified URI.
		/// </para>
		/// <para>
		/// In case the determination of <see cref="IUriProvider"/> to be used is successful then the method calls the method
		/// <see cref="IUriProvider.ParseUri"/> of that instance and returns the result. If no suitable provider is found then
		/// the method returns <c>null</c>.
		/// </para>
		/// </remarks>
		/// <seealso cref="IUriResolver"/>
		/// <seealso cref="IUriProvider"/>
		public IDocumentFactoryParameters ResolveDocumentUri(System.Uri uri)
		{
			if (uri == null)
			{
				throw new ArgumentNullException("uri");
			}

			if (!uri.IsAbsoluteUri)
			{
				throw new ArgumentException("The URI must be absolute.", "uri");
			}

			// A registered scheme provider wins even for file URIs, so registering "file" disables
			// the extension and perceived-type lookup below.
			IUriProvider uriProvider = GetUriProviderByScheme(uri.Scheme);
			if (uriProvider != null)
			{
				return uriProvider.ParseUri(uri);
			}

			// Only file URIs fall back to extension and perceived type; other unregistered schemes
			// yield null.
			if (uri.Scheme == Uri.UriSchemeFile)
			{
				string localPath = uri.LocalPath;
				uriProvider = GetUriProviderByFilePath(localPath);
				if (uriProvider != null)
				{
					// The provider rebuilds its own URI from the local path so ParseUri always
					// receives the form that provider generates, not the caller's raw file URI.
					Uri normalizedUri = uriProvider.GenerateUri(localPath, null, null, null, null);
					return uriProvider.ParseUri(normalizedUri);
				}
			}

			return null;
		}


		/// <summary>
		/// Registers a <see cref="IUriProvider"/> to be used for a URI of a specified scheme.
		/// </summary>
		/// <param name="uriProvider">The <see cref="IUriProvider"/> instance to be registered.</param>
		/// <param name="scheme">The scheme the URI provider shall be registered for.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="uriProvider"/> or <paramref name="scheme"/> are <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Thrown if <paramref name="scheme"/> is only has whitespace characters.</exception>
		/// <seealso cref="IUriResolver"/>
		/// <seealso cref="IUriProvider"/>
		public void RegisterUriProviderForScheme(IUriProvider uriProvider, string scheme)
		{
			if (uriProvider == null)
			{
				throw new ArgumentNullException("uriProvider");
			}

			if (scheme == null)
			{
				throw new ArgumentNullException("scheme");
			}

			if (string.IsNullOrWhiteSpace(scheme))
			{
				throw new ArgumentException("The scheme cannot be an empty string.", "scheme");
			}

			// Dictionary.Add throws ArgumentException on a duplicate scheme; keys compare
			// case-insensitively, so "HTTP" and "http" collide.
			schemeResolvers.Add(scheme, uriProvider);
		}


		/// <summary>
		/// Registers a <see cref="IUriProvider"/> to be used for a URI of a specified list of file extensions.
		/// </summary>
		/// <param name="uriProvider">The <see cref="IUriProvider"/> instance to be registered.</param>
		/// <param name="extensions">The list of file extensions to register the <see cref="IUriProvider"/> for.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="uriProvider"/> or <paramref name="extensions"/> are <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Thrown if <paramref name="extensions"/> contains at least one <c>null</c> reference or a string that only has whitespace characters.</exception>
		/// <remarks>
		/// <para>
		/// File extensions can be specified including or not the leading dot. The method will normalize the specified extensions
		/// accordingly so that extensions are "canonical".
		/// </para>
		/// </remarks>
		/// <example>
		/// You can register a provider for several extensions at once:
		/// <code>
		/// uriResolver.RegisterUriProviderForFileExtensions(imageUriProvider, ".png", ".jpg", ".tif");
		/// </code>
		/// The following file extensions are all equivalent:
		/// <code>
		/// uriResolver.RegisterUriProviderForFileExtensions(imageUriProvider, ".png");
		/// uriResolver.RegisterUriProviderForFileExtensions(imageUriProvider, "png");
		/// uriResolver.RegisterUriProviderForFileExtensions(imageUriProvider, ".PnG");
		/// </code>
		/// </example>
		/// <seealso cref="IUriResolver"/>
		/// <seealso cref="IUriProvider"/>
		public void RegisterUriProviderForFileExtensions(IUriProvider uriProvider, params string[] extensions)
		{
			if (uriProvider == null)
			{
				throw new ArgumentNullException("uriProvider");
			}

			if (extensions == null)
			{
				throw new ArgumentNullException("extensions");
			}

			foreach (string extension in extensions)
			{
				if (string.IsNullOrWhiteSpace(extension))
				{
					throw new ArgumentException("The extensions cannot contain null or empty strings.", "extensions");
				}

				// Only a missing leading dot is added; case is left as given because the
				// dictionary compares ordinal ignore-case, making ".PnG" and ".png" the same key.
				string normalizedExtension = extension.StartsWith(".") ? extension : ("." + extension);
				// A duplicate extension throws partway through, leaving the earlier extensions of
				// this call already registered.
				fileTypeResolvers.Add(normalizedExtension, uriProvider);
			}
		}


		/// <summary>
		/// Registers a <see cref="IUriProvider"/> to be used for a URI of the specified <see cref="PerceivedType"/>.
		/// </summary>
		/// <param name="uriProvider">The <see cref="IUriProvider"/> instance to be registered.</param>
		/// <param name="perceivedType">The perceived type to resolve URIs for.</param>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="uriProvider"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="perceivedType"/> is any pf
		/// <see cref="Perceived.Unknown"/>, <see cref="Perceived.Unspecified"/> or <see cref="Perceived.Folder"/>.</exception>
		/// <seealso cref="IUriResolver"/>
		/// <seealso cref="IUriProvider"/>
		public void RegisterUriProviderForPerceivedType(IUriProvider uriProvider, PerceivedType perceivedType)
		{
			if (uriProvider == null)
			{
				throw new ArgumentNullException("uriProvider");
			}

			// These kinds are not specific enough to select a handler, so they are rejected here
			// rather than registered.
			if (perceivedType.Perceived.In(Perceived.Unknown, Perceived.Folder, Perceived.Unspecified))
			{
				throw new ArgumentOutOfRangeException("perceivedType", perceivedType, "The specified perceived type is not valid for this method.");
			}

			// Keys rely on PerceivedType equality; a second registration of an equal type throws
			// from Add.
			perceivedTypeResolvers.Add(perceivedType, uriProvider);
		}


		/// <summary>
		/// Returns the <see cref="IUriProvider"/> registered for the specified scheme.
		/// </summary>
		/// <param name="scheme">The scheme to get an associate <see cref="IUriProvider"/> for.</param>
		/// <returns>The registered URI provider for the specified scheme. Returns <c>null</c> if there is no provider registered.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="scheme"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Thrown if <paramref name="scheme"/> is only has whitespace characters.</exception>
		/// <seealso cref="IUriResolver"/>
		/// <seealso cref="IUriProvider"/>
		public IUriProvider GetUriProviderByScheme(string scheme)
		{
			if (scheme == null)
			{
				throw new ArgumentNullException("scheme");
			}

			if (string.IsNullOrWhiteSpace(scheme))
			{
				throw new ArgumentException("The scheme cannot be an empty string.", "scheme");
			}

			IUriProvider uriProvider;
			schemeResolvers.TryGetValue(scheme, out uriProvider);
			return uriProvider;
		}


		/// <summary>
		/// Returns the <see cref="IUriProvider"/> registered for the specified local path.
		/// </summary>
		/// <param name="path">A local resource path to get an associate <see cref="IUriProvider"/> for.</param>
		/// <returns>The registered URI provider for the specified resource path. Returns <c>null</c> if there is no provider registered.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="path"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Thrown if <paramref name="path"/> is only has whitespace characters.</exception>
		/// <remarks>
		/// <para>
		/// This method only uses an existing URI provider if one can be assigned based on the file extension or perceived type
		/// of the specified resource path. It does not attempt to create and an URI provider on the fly if none is found.
		/// </para>
		/// <para>
		/// The file extension is accessed simply by calling the method <see cref="System.IO.Path.GetExtension"/>. The determination
		/// of the perceived type is accomplished by calling the native method <c>AssocGetPerceivedType</c>.
		/// </para>
		/// </remarks>
		/// <seealso cref="IUriResolver"/>
		/// <seealso cref="IUriProvider"/>
		public IUriProvider GetUriProviderByFilePath(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}

			if (string.IsNullOrWhiteSpace(path))
			{
				throw new ArgumentException("The path cannot be an empty string.", "path");
			}

			// GetExtension returns an empty string for a path without extension; that key is never
			// registered because empty extensions are rejected, so lookup falls through to the
			// perceived type.
			string extension = System.IO.Path.GetExtension(path);

			IUriProvider uriProvider;
			// Extension registration takes precedence over perceived type, so a specific format
			// can override the general handler for its kind.
			if (fileTypeResolvers.TryGetValue(extension, out uriProvider))
			{
				return uriProvider;
			}

			PerceivedType perceivedType = GetPerceivedType(extension);
			if (perceivedTypeResolvers.TryGetValue(perceivedType, out uriProvider))
			{
				return uriProvider;
			}

			return null;
		}


		/// <summary>
		/// Returns the <see cref="IUriProvider"/> registered for the specified perceived type.
		/// </summary>
		/// <param name="perceivedType">A perceived type to get an associate <see cref="IUriProvider"/> for.</param>
		/// <returns>The registered URI provider for the specified perceived type. Returns <c>null</c> if there is no provider registered.</returns>
		/// <remarks>
		/// <para>
		/// This method only uses an existing URI provider if one has been registered for the specified perceived type.
		/// If none is found then this method does not attempt to create an URI provider on the fly if none is found.
		/// </para>
		/// </remarks>
		/// <seealso cref="IUriResolver"/>
		/// <seealso cref="IUriProvider"/>
		public IUriProvider GetUriProviderByPerceivedType(PerceivedType perceivedType)
		{
			IUriProvider uriProvider;
			perceivedTypeResolvers.TryGetValue(perceivedType, out uriProvider);
			return uriProvider;
		}


		// Helper method to get the perceived type of a file based upon its file name extension (via Win32 API).
		private static PerceivedType GetPerceivedType(string extension)
		{
			Perceived perceived;
			PerceivedFlags flag;
			IntPtr psz;

			// A non-zero HRESULT means the shell could not classify the extension; treat it as
			// Unknown rather than reading the out values.
			if (AssocGetPerceivedType(extension, out perceived, out flag, out psz) != IntPtr.Zero)
			{
				return PerceivedType.Unknown;
			}

			switch (perceived)
			{

				case Perceived.Custom:
					// For Custom the shell reports the kind only as a string, so it becomes a
					// named PerceivedType; blank strings fall back to Unknown.
					string perceivedTypeString = Marshal.PtrToStringUni(psz);
					return string.IsNullOrWhiteSpace(perceivedTypeString) ? PerceivedType.Unknown : new PerceivedType(perceivedTypeString);
				case Perceived.Unspecified:
					return PerceivedType.Unspecified;
				case Perceived.Folder:
					return PerceivedType.Folder;
				case Perceived.Unknown:
					return PerceivedType.Unknown;
				case Perceived.Text:
					return PerceivedType.Text;
				case Perceived.Image:
					return PerceivedType.Image;
				case Perceived.Audio:
					return PerceivedType.Audio;
				case Perceived.Video:
					return PerceivedType.Video;
				case Perceived.Compressed:
					return PerceivedType.Compressed;
				case Perceived.Document:
					return PerceivedType.Document;
				case Perceived.System:
					return PerceivedType.System;
				case Perceived.Application:
					return PerceivedType.Application;
				case Perceived.GameMedia:
					return PerceivedType.GameMedia;
				case Perceived.Contacts:
					return PerceivedType.Contacts;
				// Values added to Perceived later map to Unknown instead of throwing.
				default:
					return PerceivedType.Unknown;
			}
		}


		[DllImport("Shlwapi", CharSet = CharSet.Unicode, ExactSpelling = true)]
		static extern IntPtr AssocGetPerceivedType(string extension, out Perceived perceived, out PerceivedFlags flag, out IntPtr perceivedTypeString);


		/// <summary>
		/// Scheme and extension keys are case-insensitive; perceived types use the type's own
		/// equality.
		/// </summary>
		private readonly Dictionary<string, IUriProvider> schemeResolvers = new Dictionary<string, IUriProvider>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, IUriProvider> fileTypeResolvers = new Dictionary<string, IUriProvider>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<PerceivedType, IUriProvider> perceivedTypeResolvers = new Dictionary<PerceivedType, IUriProvider>();
	}
}
