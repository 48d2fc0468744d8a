using System;
using System.Collections.Generic;
using Catel.IoC;

namespace ElveDex.Common.Services.Shell
{
	public class InfoResolver : IInfoResolver
	{
		readonly Dictionary<Type, Type> providers = new Dictionary<Type, Type>();
		readonly IDependencyResolver dependencyResolver;

		public InfoResolver(IDependencyResolver dependencyResolver)
		{
			this.dependencyResolver = dependencyResolver;
		}

		/// <summary>Returns an instance of an info provider for a document of the specified <paramref name="documentType"/>.</summary>
		public IInfoProvider GetInfoProvider(Type documentType)
		{
			// A null document type yields null rather than a dictionary lookup, which would throw
			// on a null key.
			if (documentType == null)
				return null;
			Type infoProviderType;
			// Only the type is stored, so the dependency resolver creates or supplies the instance
			// on each call.
			return this.providers.TryGetValue(documentType, out infoProviderType) ? (IInfoProvider)this.dependencyResolver.Resolve(infoProviderType) : null;
		}

		/// <summary>Associates the specified <paramref name="infoProviderType"/> with the specified <paramref name="documentType"/>.</summary>
		public void RegisterInfoProvider(Type documentType, Type infoProviderType)
		{
			// The type is checked at registration so that the cast on lookup cannot fail.
			if (!typeof(IInfoProvider).IsAssignableFrom(infoProviderType))
				throw new ArgumentException("Info provider must implement IInfoProvider interface.", "infoProviderType");

			// Dictionary.Add throws when a document type is registered twice, so each type maps to
			// exactly one provider.
			this.providers.Add(documentType, infoProviderType);
		}
	}
}
