using System;
using System.Dynamic;
using Catel;
using Catel.IoC;
using Catel.MVVM;
using Catel.Logging;
using Catel.Data;
using ElveDex.Common.Behaviors;

namespace ElveDex.Common.Services.Shell
{
    /// <summary>
    /// Interface IInfoResolver
    /// </summary>
    public interface IInfoResolver
    {
        /// <summary>
        /// Gets the info provider.
        /// </summary>
        /// <param name="documentType">Type of the document.</param>
        /// <returns>IInfoProvider.</returns>

        IInfoProvider GetInfoProvider(Type documentType);

        /// <summary>
        /// Registers the info provider.
        /// </summary>
        /// <param name="documentType">Type of the document.</param>
        /// <param name="infoProviderType">Type of the information provider.</param>
        void RegisterInfoProvider(Type documentType, Type infoProviderType);
    }
}
