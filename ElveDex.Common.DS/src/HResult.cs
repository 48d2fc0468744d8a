/*
 * Wraps a COM status code in a struct whose sign alone decides success: zero and positive values
 * succeed, negative ones fail. Implicit conversions both ways let the int returned by a DirectShow
 * call be stored as an HResult and passed on again as an int. The named constants give fixed codes
 * to compare against.
 */
using System.Linq.Expressions;

using DirectShowLib;

namespace ElveDex.Common.DS
{
    [System.Diagnostics.DebuggerDisplay("Success: {Success} [{Value}]")]
    public struct HResult
    {
        // http://msdn.microsoft.com/en-us/library/windows/desktop/ms682103.aspx

        public const int Ok = 0;

        // COMMON HRESULTS:

        public const int PropSetUnsupported = unchecked((int)0x80070492);
        public const int PropIdUnsupported = unchecked((int)0x80070490);  // ERROR_SET_NOT_FOUND

        public const int InvalidFunction = unchecked((int)0x80070001);
        public const int InvalidArg = unchecked((int)0x80070057);

        public const int NotReady = unchecked((int)0x80070015);

        public const int NotImplemented = unchecked((int)0x80004001);
        public const int NotSupported = unchecked((int)0x80070032);


        public int Value { get; set; }
        /// <summary>
        /// Tests only the sign, so a positive code such as 1 still counts as success.
        /// </summary>
        public bool Success { get { return this.Value >= 0; } }


        public HResult(int value)
            : this()
        {
            this.Value = value;
        }


        public static bool Succeeded(int value)
        {
            return (value >= 0);
        }


        public static bool Failed(int value)
        {
            return (value < 0);
        }


        public static implicit operator HResult(int value)
        {
            return new HResult(value);
        }

        public static implicit operator int(HResult value)
        {
            return value.Value;
        }
    }
}
