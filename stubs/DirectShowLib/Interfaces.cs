// Stands in for DirectShowLib's COM interface declarations that ElveDex.Common.DS and the
// DirectShow camera drivers call. Plain interfaces: on a machine without DirectShow no filter is
// ever created, so nothing implements them.
using System;

namespace DirectShowLib
{
    /// <summary>
    /// Like every interface in this file, it has no ComImport or Guid attribute, unlike
    /// DirectShowLib's COM declarations, so a real DirectShow COM object could not be cast to it.
    /// </summary>
    public interface IBaseFilter
    {
    }

    public interface IPin
    {
    }

    public interface IAMCameraControl
    {
        int GetRange(CameraControlProperty property, out int pMin, out int pMax, out int pSteppingDelta, out int pDefault, out CameraControlFlags pCapsFlags);

        int Set(CameraControlProperty property, int lValue, CameraControlFlags flags);

        int Get(CameraControlProperty property, out int lValue, out CameraControlFlags flags);
    }

    public interface IAMVideoProcAmp
    {
        int GetRange(VideoProcAmpProperty property, out int pMin, out int pMax, out int pSteppingDelta, out int pDefault, out VideoProcAmpFlags pCapsFlags);

        int Set(VideoProcAmpProperty property, int lValue, VideoProcAmpFlags flags);

        int Get(VideoProcAmpProperty property, out int lValue, out VideoProcAmpFlags flags);
    }

    public interface IAMVideoControl
    {
        int GetCaps(IPin pPin, out VideoControlFlags pCapsFlags);

        int SetMode(IPin pPin, VideoControlFlags mode);

        int GetMode(IPin pPin, out VideoControlFlags mode);
    }

    public interface IKsPropertySet
    {
        int Set(Guid guidPropSet, int dwPropID, IntPtr pInstanceData, int cbInstanceData, IntPtr pPropData, int cbPropData);

        int Get(Guid guidPropSet, int dwPropID, IntPtr pInstanceData, int cbInstanceData, IntPtr pPropData, int cbPropData, out int pcbReturned);

        int QuerySupported(Guid guidPropSet, int dwPropID, out KSPropertySupport pTypeSupport);
    }

    public interface IKsTopologyInfo
    {
        int get_NumNodes(out int pdwNumNodes);

        int get_NodeType(int dwNodeId, out Guid pNodeType);

        int CreateNodeInstance(int dwNodeId, Guid iid, out object ppvObject);
    }

    /// <summary>
    /// The video-processing node's interface with the power-line frequency members.
    /// </summary>
    public interface IVideoProcAmp
    {
        int getRange_PowerlineFrequency(ref int pMin, ref int pMax, ref int pSteppingDelta, ref int pDefault, ref VideoProcAmpFlags pCapsFlag);

        int put_PowerlineFrequency(int value, VideoProcAmpFlags flags);

        int get_PowerlineFrequency(ref int pValue, ref VideoProcAmpFlags pFlags);
    }
}
