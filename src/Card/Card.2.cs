using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows;
using System.IO;
using System.Windows.Forms;
using System.Web.Script.Serialization;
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

        [DllImport("MFTR32.dll")]
        public static extern int ReadCard(int sector, int block, byte[] serial, byte[] data);

        [DllImport("MFTR32.dll")]
        public static extern int ReadCardMS(int sector, byte[] serial, byte[] data);

        [DllImport("MFTR32.dll")]
        public static extern int WriteCard(int sector, int block, byte[] data);

        [DllImport("MFTR32.dll")]
        public static extern int OpenComm(int comNum);

        [DllImport("MFTR32.dll")]
        public static extern int CloseComm();


    }

    public class EastCard
    {
        private static EastCard instance = null;
        /// <summary>
        /// The first access creates the instance and opens the reader. OpenCard's result is
        /// ignored, so the instance is kept even if the reader failed to open. There is no locking,
        /// so two threads on first access can each construct and open a reader.
        /// </summary>
        public static EastCard Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EastCard();
                    instance.OpenCard();
                }
                return instance;
            }
        }
        /// <summary>
        /// Returns "1" only when OpenReaderXML returns 1. Every other return code is reported as
        /// "-1".
        /// </summary>
        public string OpenCard()
        {
            string xml = "<EastRiver><ERReader>"
    + "<CommStyle>" + 3 + "</CommStyle>"
    + "<ClockModel>906</ClockModel>"
    + "<ComPort>5</ComPort>"
    + "<BaudRate>9600</BaudRate>"
    + "</ERReader></EastRiver>";
            int ret = SendCard.ERTrans_API.OpenReaderXML(xml);
            if (ret == 1)
                return "1";
            else
                return "-1";
        }
        public void CloseCard()
        {

            if (SendCard.ERTrans_API.CloseReader())
            {
            }
            else
            {
            }
        }
        public string ReadSN()
        {
            // The buffer starts at 16 characters; how much the native call may write into it is
            // set by the native side.
            StringBuilder readSNStr = new StringBuilder(16);
            // A return of 1 means success. Any other value gives an empty string, which ReadCard
            // treats as no card.
            if (SendCard.ERTrans_API.ReadERSerialNoStr(readSNStr) == 1)
                return readSNStr.ToString();
            else
                return "";
        }

        /// <summary>
        /// Characters outside '0'..'9', including letters and non-ASCII digits, are discarded.
        /// Example: "0A12B0" gives "0120".
        /// </summary>
        public string getNumStr(string str)
        {
            StringBuilder rStr = new StringBuilder(16);
            foreach (char c in str)
            {
                if (Convert.ToInt32(c) >= Convert.ToInt32('0') && Convert.ToInt32(c) <= Convert.ToInt32('9'))
                    rStr.Append(c);
            }
            return rStr.ToString();
        }
        public bool WriteCard(string cardNumber)
        {
            return true;
        }

        /// <summary>
        /// Returns a JSON object built from CardInfo, or an empty string when no usable digits were
        /// read.
        /// </summary>
        public string ReadCard()
        {
            string cardno = ReadSN();
            // Keeps only the characters '0' through '9', so the result can be empty even when the
            // reader returned text.
            cardno = getNumStr(cardno);
            Logger.WriteLine(cardno);
            // Logging happens before the empty check, so a failed read or a serial with no digits
            // still writes a timestamped entry with a blank line.
            if (cardno != string.Empty)
            {
                CardInfo card = new CardInfo();
                card.cardNumber = GetCardNumber(cardno);
                JavaScriptSerializer jsSer = new JavaScriptSerializer();
                string json = jsSer.Serialize(card);
                return json;
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// Drops only the leading zeros; zeros after the first nonzero digit are kept. Example:
        /// "0010203" gives "10203". An all-zero input such as "000" gives an empty string.
        /// </summary>
        private string GetCardNumber(string str)
        {
            bool init = false;
            StringBuilder rStr = new StringBuilder();
            foreach (char c in str)
            {
                if (c == '0')
                {
                    if (init)
                        rStr.Append(c);
                }
                else
                {
                    init = true;
                    rStr.Append(c);
                }
            }
            return rStr.ToString(); ;
        }
    }

    public class Logger
    {
        private static readonly string defaultLogFilePath = @"F:\log.txt";

        /// <summary>
        /// The coalesce falls back to the same field, so the path is always the value of
        /// defaultLogFilePath.
        /// </summary>
        private static string LogFilePath { get { return defaultLogFilePath ?? defaultLogFilePath; } }

        private static readonly bool logEnabled = true;

        public static void WriteLine(string message)
        {
            if (!logEnabled)
                return;

            StreamWriter sw = null;

            // Both writers lock on the Logger type so entries from different threads do not
            // interleave within the file.
            lock (typeof(Logger))
            {
                try
                {
                    // The directory is created on demand. Write skips this step, so it fails
                    // quietly if the directory is missing.
                    string path = Path.GetDirectoryName(LogFilePath);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    sw = new StreamWriter(LogFilePath, true, Encoding.UTF8);
                    sw.WriteLine("[" + DateTime.Now.ToString() + "]");
                    sw.WriteLine(message);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.Write(ex.Message);
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Appends without a timestamp or line break, unlike WriteLine.
        /// </summary>
        public static void Write(string message)
        {
            if (!logEnabled)
                return;

            lock (typeof(Logger))
            {
                StreamWriter sw = null;
                try
                {
                    sw = new StreamWriter(LogFilePath, true, Encoding.UTF8);
                    sw.Write(message);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.Write(ex.Message);
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
            }
        }
    }

}
