/*
 * Collects static P/Invoke entry points for three native libraries. CT_ReWrite serves a
 * rewritable-card printer, with start-up, connect, card in and out, erase, text and image
 * printing, and magnetic stripe. mwrf32 provides rf_card, and MFTR32 serves a serial-port sector
 * and block reader. The device calls in CT_ReWrite take an int dhl handle, but of the P_ calls
 * only P_ReWritePrint takes one. No binding sets CharSet, so strings are sent as ANSI text and the
 * char Mode of rf_card as one byte.
 */
using System;
using System.Runtime.InteropServices;
namespace Card
{
    public class CRW
    {
        [DllImport("CT_ReWrite.dll")]
        public static extern int ReWriteStartUp(); //打开

        [DllImport("CT_ReWrite.dll")]
        public static extern int ReWriteConnect(string str); //连接

        [DllImport("CT_ReWrite.dll")]
        public static extern int ReWriteDisConnect(int dhl);//释放

        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 ReWriteWaitForCard(int dhl);//读卡

        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 ReWriteCardCancel(int dhl);  //退卡取消

        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 ReWriteCardOut(int dhl);  //退卡

        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 ReWriteEraseCard(int dhl); //销卡

        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 ReWriteClearBuffer(int dhl); //清缓冲

        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 ReWriteTransferPrintDataEnglish(int dhl, int potx, int poty, int stye, string str);//券面打印(印章)

        [DllImport("CT_ReWrite.dll")]
        public static extern uint ReWriteSetPrintMode(int dhl, int fonttype, int sSpace, int wSpace, int Space, ref int PrintPower, ref int ErasePower, int PrintComp, int PrintPos, ref int PosS, ref int PosE);

        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 ReWritePrint(int dhl);//发送打印数据

        [DllImport("CT_ReWrite.dll")]
        public static extern int ReWritePrintDotImage(int dhl, int x, int y, string str);//发送图片打印数据

        /// <summary>
        /// ref byte passes the address of one byte, so a track buffer is given as a reference to
        /// its first element and must hold count bytes.
        /// </summary>
        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 ReWriteWriteMagnetic(int dhl, int tract, int count, ref byte data);// 磁条写

        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 ReWriteReadMagnetic(int dhl, ref int tract, ref int count, ref byte data); //磁条读

        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 P_ReWriteTextOut(int PosX, int PosY, string StringName, int FontSize, int FontStyle, int FontAngle, string Data);
        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 P_ReWriteImageOut(int PosX, int PosY, string FilePath);
        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 P_ReWritePrint(int dhl);
        [DllImport("CT_ReWrite.dll")]
        public static extern Int64 P_ReWriteClear();


        [DllImport("mwrf32.dll")]
        public static extern int rf_card(int PosX, char Mode, out ulong back_Snr);

        /// <summary>
        /// byte[] arguments are blittable and passed pinned, so bytes the native code writes into
        /// serial and data are visible to the caller, who sizes them.
        /// </summary>
        [DllImport("MFTR32.dll")]
        public static extern int ReadCard(int sector, int block, byte[] serial, byte[] data);

        [DllImport("MFTR32.dll")]
        public static extern int ReadCardMS(int sector, byte[] serial, byte[] data);

        [DllImport("MFTR32.dll")]
        public static extern int WriteCard(int sector, int block, byte[] data);

        [DllImport("MFTR32.dll")]
        public static extern int OpenComm(int comNum);

        /// <summary>
        /// CloseComm takes no argument, so the MFTR32 calls work on a port that the library itself
        /// keeps open after OpenComm.
        /// </summary>
        [DllImport("MFTR32.dll")]
        public static extern int CloseComm();


    }
}
