using System.Runtime.InteropServices;

namespace ElveDex.Camera.ZENNOZA.Com.Interfaces
{
    /// <summary>
    /// 摄像头产品型号 RZCAMERA
    /// </summary>
    [ComVisible(true)]
    [Guid("301DC9F4-8099-4CB5-9C43-1C01E337F6F6")]
    public enum RZCAMERA
    {
        /// <summary>
        /// 未知
        /// </summary>
        RZUNKOWN,

        /// <summary>
        /// 130万标准摄像头 pid：0x3883
        /// </summary>
        RZ130,

        /// <summary>
        /// 300万标准摄像头 pid：0x3884
        /// </summary>
        RZ300,

        /// <summary>
        /// 130万CF摄像头 pid：0x3003
        /// </summary>
        RZ130CF,

        /// <summary>
        /// 200万CF摄像头 pid: 0x3004
        /// </summary>
        RZ200CF,

        /// <summary>
        /// 300万CF摄像头 pid: 0x3005
        /// </summary>
        RZ300CF,

        /// <summary>
        /// 500万CF摄像头 pid: 0x3006
        /// </summary>
        RZ500CF,

        /// <summary>
        /// 900万CF摄像头 pid: 0x3007
        /// </summary>
        RZ900CF,

        /// <summary>
        /// 500 P系列 1/2.5 pid：0x388a
        /// </summary>
        RZ500P,

        /// <summary>
        /// 130 C 1/3 pid：0x3885
        /// </summary>
        RZ130C_1_3
    }
}
