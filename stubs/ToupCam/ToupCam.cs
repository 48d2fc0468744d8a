// Stands in for the vendor camera class ToupCam (the managed wrapper of the camera's native
// library) that the Alverel driver (ElveDex.Camera.Alverel) calls. It reports what a machine
// without such a camera reports: Enum finds none, Open fails, and every get_/put_ call fails.
using System;

public class ToupCam : IDisposable
{
    public delegate void DelegateDataCallback(IntPtr pData, ref Bitmapinfoheader header, bool bSnap);

    public delegate void DelegateTempTintCallback(int nTemp, int nTint);

    public enum EOption
    {
        OptionLinear,
        OptionCurve
    }

    public struct Bitmapinfoheader
    {
        public int biWidth;
        public int biHeight;
    }

    public class Model
    {
        public string name;
    }

    public struct Instance
    {
        public string id;
        public Model model;
    }

    /// <summary>
    /// No camera is ever listed here, so a caller that enumerates cameras never reaches Open; the
    /// library asks its native code for the connected cameras.
    /// </summary>
    public static Instance[] Enum()
    {
        return new Instance[0];
    }

    public string SerialNumber { get { return null; } }

    public uint ResolutionNumber { get { return 0; } }

    public bool MonoMode { get { return false; } }

    public bool Open(string id) { return false; }

    /// <summary>
    /// Close and Dispose do nothing here, while the library releases the camera's native handle.
    /// </summary>
    public void Close() { }

    public void Dispose() { }

    /// <summary>
    /// The callback is never called here; in the library it is called for each frame once push mode
    /// starts.
    /// </summary>
    public bool StartPushMode(DelegateDataCallback callback) { return false; }

    public bool Stop() { return false; }

    /// <summary>
    /// The callback is never called here; in the library it reports the temperature and tint once
    /// the one-push white balance ends.
    /// </summary>
    public bool AwbOnePush(DelegateTempTintCallback callback) { return false; }

    public bool LevelRangeAuto() { return false; }

    public bool get_Resolution(uint index, out int width, out int height) { width = height = 0; return false; }

    public bool get_Size(out int width, out int height) { width = height = 0; return false; }

    public bool put_Size(int width, int height) { return false; }

    public bool get_Speed(out ushort speed) { speed = 0; return false; }

    public bool put_Speed(ushort speed) { return false; }

    public bool get_SpeedRange(out ushort min, out ushort max) { min = max = 0; return false; }

    public bool get_HFlip(out bool flip) { flip = false; return false; }

    public bool put_HFlip(bool flip) { return false; }

    public bool get_VFlip(out bool flip) { flip = false; return false; }

    public bool put_VFlip(bool flip) { return false; }

    public bool get_AutoExpoEnable(out bool enabled) { enabled = false; return false; }

    public bool put_AutoExpoEnable(bool enabled) { return false; }

    public bool get_ExpoTime(out uint time) { time = 0; return false; }

    public bool put_ExpoTime(uint time) { return false; }

    public bool get_ExpoAGain(out ushort gain) { gain = 0; return false; }

    public bool put_ExpoAGain(ushort gain) { return false; }

    public bool get_AutoExpoTarget(out ushort target) { target = 0; return false; }

    public bool put_AutoExpoTarget(ushort target) { return false; }

    public bool get_Chrome(out bool chrome) { chrome = false; return false; }

    public bool put_Chrome(bool chrome) { return false; }

    public bool get_Negative(out bool negative) { negative = false; return false; }

    public bool put_Negative(bool negative) { return false; }

    public bool get_Brightness(out int value) { value = 0; return false; }

    public bool put_Brightness(int value) { return false; }

    public bool get_Contrast(out int value) { value = 0; return false; }

    public bool put_Contrast(int value) { return false; }

    public bool get_Gamma(out int value) { value = 0; return false; }

    public bool put_Gamma(int value) { return false; }

    public bool get_Hue(out int value) { value = 0; return false; }

    public bool put_Hue(int value) { return false; }

    public bool get_Saturation(out int value) { value = 0; return false; }

    public bool put_Saturation(int value) { return false; }

    /// <summary>
    /// The arrays are left as given; the library fills them with the low and high levels when the
    /// call succeeds.
    /// </summary>
    public bool get_LevelRange(ushort[] low, ushort[] high) { return false; }

    public bool put_LevelRange(ushort[] low, ushort[] high) { return false; }

    public bool get_TempTint(out int temp, out int tint) { temp = tint = 0; return false; }

    public bool put_TempTint(int temp, int tint) { return false; }

    public bool get_HZ(out int hz) { hz = 0; return false; }

    public bool put_HZ(int hz) { return false; }

    public bool get_RealTime(out bool realTime) { realTime = false; return false; }

    public bool put_RealTime(bool realTime) { return false; }

    public bool get_Option(EOption option, out uint value) { value = 0; return false; }

    public bool put_Option(EOption option, uint value) { return false; }

    public bool get_Temperature(out short temperature) { temperature = 0; return false; }

    public bool put_Temperature(short temperature) { return false; }
}
