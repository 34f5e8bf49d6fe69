/*
 * Declares P/Invoke entry points into the native label printer library CDFPSK.dll. They cover
 * opening and closing the port, clearing the buffer, setting speed, darkness and label size,
 * drawing a QR code and TrueType text, and printing. Each returns the library's int result as is.
 */
using System.Runtime.InteropServices;

namespace zdDeviceTool
{
    /// <summary>
    /// 标签打印机SDK(CDFPSK.dll)的函数声明
    /// </summary>
    public static class PrintLab
    {
        private const string SDK = "CDFPSK.dll";

        [DllImport(SDK, CharSet = CharSet.Ansi)]
        public static extern int OpenPort(string printerName);
        [DllImport(SDK)]
        public static extern int PTK_ClearBuffer();
        [DllImport(SDK, CharSet = CharSet.Ansi)]
        public static extern int PTK_PcxGraphicsDel(string pid);
        [DllImport(SDK)]
        public static extern int PTK_SetPrintSpeed(uint px);
        [DllImport(SDK)]
        public static extern int PTK_SetDarkness(uint id);
        [DllImport(SDK)]
        public static extern int PTK_SetLabelHeight(uint lheight, uint gapH, int gapOffset, bool bFlag);
        [DllImport(SDK)]
        public static extern int PTK_SetLabelWidth(uint lwidth);
        [DllImport(SDK, CharSet = CharSet.Ansi)]
        public static extern int PTK_DrawBar2D_QREx(uint x, uint y, uint o, uint r, uint g, uint v, uint s, string id, string pstr);
        /// <summary>
        /// Strings here are marshalled as UTF-16 for this wide-character entry point, unlike the
        /// ANSI string parameters of the other declarations.
        /// </summary>
        [DllImport(SDK, CharSet = CharSet.Unicode)]
        public static extern int PTK_DrawTextTrueTypeW(int x, int y, int FHeight, int FWidth, string FType, int Fspin, int FWeight, bool FItalic, bool FUnline, bool FStrikeOut, string id_name, string data);
        [DllImport(SDK)]
        public static extern int PTK_PrintLabel(uint number, uint cpnumber);
        [DllImport(SDK)]
        public static extern int ClosePort();
    }
}
