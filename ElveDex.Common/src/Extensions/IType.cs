/*
 * Declares ToString so it can be called through this interface type.
 */
using System.Runtime.CompilerServices;

namespace ElveDex.Common.Extensions
{
    public interface IType
    {
        /// <summary>To the string.</summary>
        /// <returns>System.String.</returns>
        string ToString();
    }
}
