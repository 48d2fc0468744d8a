using System;
using System.Reflection;
using Microsoft.Win32;

namespace ElveDex.Common.Com.Server
{
    public static class ComHelper
    {
        /// <summary>
        /// Called from a ComRegisterFunction after regasm has written the class: swaps its
        /// InprocServer32 entry for LocalServer32 naming the server's exe, so COM clients get the
        /// object out of process.
        /// </summary>
        public static void RegasmRegisterLocalServer(Type type, Assembly assembly)
        {
            using (var classKey = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + type.GUID.ToString("B"), true))
            {
                classKey.DeleteSubKeyTree("InprocServer32", false);
                using (var serverKey = classKey.CreateSubKey("LocalServer32"))
                {
                    serverKey.SetValue(string.Empty, "\"" + assembly.Location + "\"");
                }
            }
        }

        public static void RegasmUnregisterLocalServer(Type type)
        {
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + type.GUID.ToString("B") + @"\LocalServer32", false);
        }
    }
}
