using System;
using System.Threading.Tasks;

namespace ElveDex.Common.Services
{
    /// <summary>
    /// Interface IDocumentFactory
    /// </summary>
    public interface IDocumentFactory
    {
        /// <summary>
        /// Tries to create a document asynchronously.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Task.</returns>
        Task<object> TryCreateDocumentAsync(IDocumentFactoryParameters parameters);       
    }

    /// <summary>
    /// Interface IDocumentFactoryParameters
    /// </summary>
    public interface IDocumentFactoryParameters
    {
        /// <summary>
        /// Gets the URI.
        /// </summary>
        /// <value>The URI.</value>
        Uri Uri { get; }
    }
}
