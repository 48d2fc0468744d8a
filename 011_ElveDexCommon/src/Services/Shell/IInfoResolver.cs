using System;
using System.Dynamic;
using Catel;
using Catel.Threading;
using Catel.Windows.Input;
using Catel.IoC;
using Catel.MVVM;
using Catel.Logging;
using Catel.Collections;
using Catel.Data;
using Catel.ExceptionHandling;
using Catel.MVVM.Services;
using Catel.Reflection;
using Catel.Runtime.Serialization;
using Catel.Windows.Threading;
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
