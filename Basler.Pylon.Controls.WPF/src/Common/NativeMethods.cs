/*
 * Declares user32 functions used to turn a key press into text: read the keyboard state, map
 * between virtual keys and scan codes, and translate a key into Unicode characters.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Basler.Pylon.Controls.WPF.Common
{
    static class NativeMethods
    {
        internal enum MapType : uint
        {
            MAPVK_VK_TO_VSC = 0,
            MAPVK_VSC_TO_VK = 1,
            MAPVK_VK_TO_CHAR = 2,
            MAPVK_VSC_TO_VK_EX = 3,
        }

        /// <summary>
        /// ToUnicode writes at most cchBuff characters into pwszBuff and returns how many it wrote,
        /// or a negative value for a dead key.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern Int32 ToUnicode(UInt32 wVirtKey, UInt32 wScanCode, Byte[] lpKeyState, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszBuff, Int32 cchBuff, UInt32 wFlags);

        [DllImport("user32.dll")]
        internal static extern bool GetKeyboardState(byte[] lpKeyState);

        [DllImport("user32.dll", CallingConvention = CallingConvention.Winapi)]
        internal static extern uint MapVirtualKey(uint uCode, MapType uMapType);
    }
}
