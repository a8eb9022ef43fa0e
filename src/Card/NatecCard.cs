/*
 * Drives two devices through static CRW calls: a card reader on a numbered serial port, used to
 * read and write a card number, and a card printer identified by the handle dhl. Reading maps a
 * port name to pCom, opens the port, reads, closes it, and returns the number as JSON. The printer
 * must be prepared by cshPrint, which finds the device in the registry, connects to it and sets
 * the print mode. After that, print clears the card, lays out text, prints, clears the buffer and
 * ejects the card, and disConnectSB releases the handle. Callers share one lazily created
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows.Forms;
namespace Card
{
    public class NatecCard
    {
        private static NatecCard instance;
        public static NatecCard Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NatecCard();
                }

                return instance;
            }
        }

        /// <summary>
        /// Set by findSB from the registry and used by connectSB; stays "" when no device entry is
        /// found.
        /// </summary>
        private string pNum = "";


        private int rcNum = 0;
        private int pCom = 6;
        /// <summary>
        /// pPower and cPower are passed by ref to ReWriteSetPrintMode, so that call can change
        /// them.
        /// </summary>
        private int pPower = 0x08;
        private int cPower = 3;

        public int PCOM
        {
            get { return pCom; }
            set { pCom = value; }
        }
        //定义发卡机的设备标识
        private int dhl = 0;

        public int cardCshPrintZB = 0;

        /// <summary>
        /// 开始读卡
        /// </summary>
        public string ReadCard(string pComValue)
        {
            // Matching is exact and case-sensitive, so "COM11" or "com3" falls through to port 1.
            switch (pComValue)
            {
                case "COM1":
                    pCom = 1;
                    break;
                case "COM2":
                    pCom = 2;
                    break;
                case "COM3":
                    pCom = 3;
                    break;
                case "COM4":
                    pCom = 4;
                    break;
                case "COM5":
                    pCom = 5;
                    break;
                case "COM6":
                    pCom = 6;
                    break;
                case "COM7":
                    pCom = 7;
                    break;
                case "COM8":
                    pCom = 8;
                    break;
                case "COM9":
                    pCom = 9;
                    break;
                case "COM10":
                    pCom = 10;
                    break;
                default:
                    pCom = 1;
                    break;
            }
            string code = "";
            readOpen();
            byte[] cardId = new byte[64];
            byte[] cardKind = new byte[64];
            // Both buffers are 64 bytes; only a result of 1 is treated as a card being read.
            int r = CRW.ReadCard(0, 0, cardId, cardKind);

            // The card number is the first four bytes of the reader buffer, read as an unsigned
            // little-endian integer. For example, the bytes 01 02 00 00 give "513". A failed read
            // (no card) leaves it empty.
            if (r == 1)
            {
                UInt32 card = BitConverter.ToUInt32(cardId, 0);
                code = card.ToString();
            }
            // The port is closed after every read, so each call reopens it at the current pCom.
            readClose();

            // On failure cardNumber is "", so the JSON still has the key with an empty value.
            CardInfo cardinfo = new CardInfo();
            cardinfo.cardNumber = code;
            JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
            string jsonValue = javaScriptSerializer.Serialize(cardinfo);
            return jsonValue;
        }

       

        /// <summary>
        /// 写卡 
        /// </summary>
        /// <param name="cardNum"></param>
        /// <returns></returns>
        public bool WriteCard(string cardNum)
        {
            // Uses whatever pCom holds when called: 6 by default, or the value left by ReadCard or
            // PCOM.
            readOpen();
            byte[] cardNo = new byte[64];
            // ASCII bytes are copied into a zero-filled 64-byte buffer; characters outside ASCII
            // become '?', and more than 64 bytes would overrun the buffer and throw.
            byte[] bsText = System.Text.Encoding.ASCII.GetBytes(cardNum);
            for (int i = 0; i < bsText.Length; i++)
            {
                cardNo[i] = bsText[i];
            }

            int rs = CRW.WriteCard(0, 0, cardNo);
            readClose();
            // As with ReadCard, a result of 1 is treated as success.
            if (rs == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 连接读卡器
        /// </summary>
        private void readOpen()
        {
            rcNum = CRW.OpenComm(pCom);
        }

        /// <summary>
        /// 断开读卡器
        /// </summary>
        private void readClose()
        {
            rcNum = CRW.CloseComm();
        }

        /// <summary>
        /// 清卡
        /// </summary>
        private void clearCard()
        {
            CRW.ReWriteEraseCard(dhl); //清卡
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        private void clearBuffer()
        {
            CRW.P_ReWriteClear();
            CRW.ReWriteClearBuffer(dhl);
        }

        /// <summary>
        /// 卡片位置移动到前面打开位置等待卡片拿走
        /// 然后卡片位置移动到回收箱
        /// </summary>
        public void removeCard()
        {
            CRW.ReWriteCardOut(dhl);
        }

        /// <summary>
        /// 打印数据
        /// </summary>
        /// <param name="cardNumber"></param>
        /// <param name="discount"></param>
        /// <param name="balance"></param>
        /// <param name="points"></param>
        /// <param name="duedate"></param>
        /// <returns></returns>
        public bool print(string cardNumber, string discount, string balance, string points, string duedate)
        {
            // Runs clear, write text, print, clear buffer and eject in that order, and returns
            // true whatever the device calls return; cshPrint must already have set dhl.
            clearCard();//清卡
            writeBuffer(cardNumber, discount, balance, points, duedate);//写入打印数据
            printCard();//打印数据
            clearBuffer();
            removeCard();//卡片出去

            return true;
        }

        /// <summary>
        /// 写打印缓存
        /// </summary>
        /// <param name="cardNumber"></param>
        /// <param name="discount"></param>
        /// <param name="balance"></param>
        /// <param name="points"></param>
        /// <param name="duedate"></param>
        private void writeBuffer(string cardNumber, string discount, string balance, string points, string duedate)
        {
            // Text lines start at x 25, 28 units apart (y 13, 41, 69, 97, 125). An empty or "0"
            // discount puts the expiry on the fourth line; otherwise the discount takes y 97 and
            // the expiry moves to y 125.
            int px = 0;
            string fontStr = "幼圆";
            CRW.P_ReWriteTextOut(25, 13, fontStr, 16, px, 0, "会员卡号：" + cardNumber);
            CRW.P_ReWriteTextOut(25, 41, fontStr, 16, px, 0, "卡类型： 消费卡");

            CRW.P_ReWriteTextOut(25, 69, fontStr, 16, px, 0, "卡内储值余额：" + balance);
            if (discount == String.Empty || discount == "0")
            {
                CRW.P_ReWriteTextOut(25, 97, fontStr, 16, px, 0, "金额有效期至：" + duedate);
            }
            else
            {
                CRW.P_ReWriteTextOut(25, 97, fontStr, 16, px, 0, "含房费专用金额：" + discount);
                CRW.P_ReWriteTextOut(25, 125, fontStr, 16, px, 0, "金额有效期至：" + duedate);
            }
            // The current local time, such as "2024-05-01 09:30", is printed at (60, 210).
            CRW.P_ReWriteTextOut(60, 210, fontStr, 16, px, 0, DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            CRW.P_ReWritePrint(dhl);
        }
        /// <summary>
        /// The order matters: findSB sets pNum, connectSB uses it to get dhl, and setPrint needs
        /// dhl.
        /// </summary>
        public void cshPrint()
        {
            findSB();
            connectSB();
            setPrint();
        }




        /// <summary>
        /// 设置打印参数
        /// </summary>
        private void setPrint()
        {
            int px = 0;
            // vx starts at 240 and is passed by ref along with px.
            int vx = 240;
            CRW.ReWriteSetPrintMode(dhl, 0, 0, 0, 0, ref this.pPower, ref this.cPower, 0, 0, ref px, ref vx);
        }

        /// <summary>
        /// 查找出卡机
        /// </summary>
        private void findSB()
        {

            int indexcount = 0;
            string sthl;

            //发卡机USB口驱动
            RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
            // Looks up the enumeration key of the FTD2XX driver service; when the key is absent,
            // pNum is left unchanged.
            RegistryKey win32 = hklm.OpenSubKey(@"System\CurrentControlSet\Services\FTD2XX\Enum\");
            if (win32 == null)
            {

            }
            else
            {
                // Count gives the number of enumerated devices; only the first entry, named "0",
                // is used.
                indexcount = Convert.ToInt32(win32.GetValue("Count").ToString());
                if (indexcount > 0)
                {
                    sthl = win32.GetValue("0").ToString();
                    // Drops the first 22 characters of the entry, so a 30-character entry leaves
                    // its last eight.
                    pNum = sthl.Remove(0, 22);
                }
                else
                {

                }

                win32.Close();
            }

        }

        /// <summary>
        /// 出卡
        /// </summary>
        private void printCard()
        {
            CRW.ReWritePrint(dhl);
        }

        /// <summary>
        /// 连接出卡机
        /// </summary>
        private void connectSB()
        {

            // pNum is "" when findSB found no device entry.
            dhl = CRW.ReWriteConnect(pNum); //连接CRW，并返回当前连接CRW的设备标识dhl
            if (dhl > 0) //如果设备标识大于0，则表示CRW连接成功
            {
                try
                {
                    // Start-up and clear run only with a valid handle; their exceptions are
                    // caught, so dhl stays set even if they fail.
                    CRW.ReWriteStartUp();
                    CRW.P_ReWriteClear();
                }
                catch
                {
                }
            }
            else
            {

            }

        }

        /// <summary>
        /// 断开出卡机
        /// </summary>
        public void disConnectSB()
        {
            // Cancels any card in progress before disconnecting, then sets dhl to 0, so later
            // printer calls pass handle 0 until cshPrint runs again.
            CRW.ReWriteCardCancel(dhl);
            CRW.ReWriteDisConnect(dhl);
            dhl = 0;
        }
    }
}
