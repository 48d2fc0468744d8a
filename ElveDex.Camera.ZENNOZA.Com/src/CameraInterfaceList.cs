/*
 * Exposes a caller-supplied list of camera interfaces through ICameraInterfaceList, forwarding
 * enumeration, indexing and Count to it, while ComVisible(false) keeps the class itself out of
 * COM.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ElveDex.Camera.ZENNOZA.Com.Interfaces;

namespace ElveDex.Camera.ZENNOZA.Com
{
    [ComVisible(false)]
    internal class CameraInterfaceList: ICameraInterfaceList
    {
        private readonly IList<ICameraInterface> cameraInterfaces;

        /// <summary>
        /// Range checks and their exceptions come from the wrapped list.
        /// </summary>
        public CameraInterfaceList(IList<ICameraInterface> cameraInterfaces)
        {
            this.cameraInterfaces = cameraInterfaces;
        }
        
        public IEnumerator GetEnumerator()
        {
            return cameraInterfaces.GetEnumerator();
        }

        public ICameraInterface this[int index] => cameraInterfaces[index];

        public int Count => cameraInterfaces.Count;
    }
}
