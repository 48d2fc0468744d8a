using System;
using System.Runtime.InteropServices;
using ElveDex.Common.Com.Server;

namespace ElveDex.Camera.ZENNOZA.Com
{
    [ComVisible(false)]
    internal static class Program
    {
        /// <summary>
        /// Started by COM (LocalServer32) when a client creates RzCameraEnvironment: offers the
        /// class to COM clients and runs until the server's last lock is given back.
        /// </summary>
        [MTAThread]
        private static void Main()
        {
            var registration = new RegistrationServices();
            var cookie = registration.RegisterTypeForComClients(typeof(RzCameraEnvironment),
                RegistrationClassContext.LocalServer, RegistrationConnectionType.MultipleUse);
            ComServer.Instance.WaitUntilReleased();
            registration.UnregisterTypeForComClients(cookie);
        }
    }
}
