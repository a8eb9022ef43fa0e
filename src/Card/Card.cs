/*
 * Exposes operations for several card-reader types as public methods returning Task<object>. Each
 * calls a synchronous helper with no await, so the work finishes before the task is returned. The
 * helpers act through the shared Instance objects of RFCard, AxCard, NatecCard, EastCard and
 * NSDCard. They reply with the reader's own text, an exception message, or a JSON-like string
 * whose code is 200 on success and 888 on a failed write. A single-number write reports the number
 * with leading zeros removed by GetCardNumber on success, and as given on failure.
 */
using CardHelper;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Card
{
    public class Card
    {
        #region Rida 读卡器
        //开启
        public async Task<object> RFCardOpen()
        {
            return openAsync();
        }
        public string openAsync()
        {
            string rValue = "";
            try
            {
                // Returns the reader's reply text; an exception becomes its message, so the caller
                // gets a string either way.
                rValue = RFCard.Instance.OpenCard();
                return rValue;
            }
            catch (Exception e)
            {
                return e.Message;
            }

        }

        //关闭
        public async Task<object> RFCardClose()
        {
            bool result = closeAsync();

            return result;
        }
        public bool closeAsync()
        {
            // Always reports true; CloseCard gives no result, and an exception from it is not
            // caught here.
            bool rValue = true;

            RFCard.Instance.CloseCard();

            return rValue;
        }

        //写卡号
        public async Task<object> WriteCard(string cardNumber)
        {
            string result = cardNumberAsync(cardNumber);

            return result;
        }
        public string cardNumberAsync(string cardNumber)
        {
            string rValue = string.Empty;
            // Opens the RF reader before every write, single or batch; any reply is not used.
            RFCard.Instance.OpenCard();

            // An input without commas takes the direct write, including an empty string, which
            // splits into one empty entry; any comma selects the batch path.
            string[] arrCard = cardNumber.Split(',');
            if(arrCard.Length == 1)
            {
                bool isOK = RFCard.Instance.WriteCard(cardNumber);
                if (isOK)
                {
                    // Example: writing 000123 succeeds with {"code":200,"data":"123"}.
                    string outCardNo = GetCardNumber(cardNumber);
                    rValue = "{\"code\":" + "200" + ",\"data\":\"" + outCardNo + "\"}";
                }
                else
                {
                    // A failed write echoes the input unchanged with code 888.
                    rValue = "{\"code\":" + "888" + ",\"data\":\"" + cardNumber + "\"}";
                }
            }
            else
            {
                string outCardNo = string.Empty;
                bool isNoCard = false;
                // Each non-empty entry is written, in order, to whatever card is on the reader;
                // empty entries, such as the one after a trailing comma, are skipped.
                for (int i = 0; i < arrCard.Length; i++)
                {
                    string cardNo = arrCard[i];
                    int outCard_Count = 0;
                    if (cardNo != string.Empty)
                    {
                        string card_ReadCard = string.Empty;
                        try
                        {
                            // A read that throws leaves card_ReadCard empty, which the check below
                            // counts as no new card.
                            card_ReadCard = RFCard.Instance.ReadCardInfo();
                        }
                        catch (Exception)
                        {

                        }

                        // The first entry goes to the card already present. From the second on,
                        // the card counts as not yet swapped while it reads as the previous or the
                        // current number, reads empty, or reads read error.
                        if (i > 0)
                        {
                            if (card_ReadCard == arrCard[i - 1] ||
                                 cardNo == card_ReadCard || card_ReadCard == string.Empty || card_ReadCard == "read error")
                            {
                                isNoCard = true;
                            }
                        }

                        // Polls once a second. Inside this loop only a read matching the previous
                        // or current number keeps waiting, so an empty or failed read here ends
                        // the wait.
                        while (isNoCard)
                        {
                            outCard_Count++;
                            System.Threading.Thread.Sleep(1000);
                            try
                            {
                                card_ReadCard = RFCard.Instance.ReadCardInfo();
                            }
                            catch (Exception)
                            {

                            }
                            if (card_ReadCard == arrCard[i - 1] || cardNo == card_ReadCard)
                            {
                                isNoCard = true;
                            }
                            else
                            {
                                isNoCard = false;
                            }

                            // On the eleventh poll, after about eleven seconds of sleeping, the
                            // batch stops and replies 200 with the numbers written so far.
                            if (outCard_Count > 10)
                            {
                                rValue = "{\"code\":" + "200" + ",\"data\":\"" + outCardNo + "\"}";
                                return rValue;
                            }
                        }
                        bool isOK = RFCard.Instance.WriteCard(cardNo);
                        if (isOK)
                        {
                            // Only successful writes are listed, with leading zeros kept and a
                            // comma after each: writing 01 and 02 gives data "01,02,".
                            outCardNo = outCardNo + cardNo + ",";
                        }
                    }
                }
                // The batch always replies 200, even if no entry was written.
                rValue = "{\"code\":" + "200" + ",\"data\":\"" + outCardNo + "\"}";
            }
            return rValue;
        }

        //读卡号
        public async Task<object> ReadCard(string cardNumber)
        {
            return readAsync();
        }
        public string readAsync()
        {
            string rValue = "";
            try
            {
                rValue = RFCard.Instance.ReadCard();
                return rValue;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        #endregion

        #region V5001
        #region AXM1 读卡器

        //开启
        public async Task<object> AXCardOpen()
        {
            return openAxAsync();
        }
        public string openAxAsync()
        {
            string rValue = "";
            try
            {
                // Making the instance opens the AX reader.
                AxCard axCard = AxCard.Instance;
                // An empty reply means the instance exists; a failure returns the exception
                // message.
                return rValue;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        //关闭
        public async Task<object> AXCardClose()
        {
            bool result = closeAxAsync();

            return result;
        }
        public bool closeAxAsync()
        {
            bool rValue = true;
            // The next AXCardOpen makes a new instance, which opens the reader again.
            if (AxCard.instance != null)
            {
                AxCard.instance.Close();
                AxCard.instance = null;
            }

            return rValue;
        }

        //写卡号
        public async Task<object> WriteAxCard(string cardNumber)
        {
            string result = axcardNumberAsync(cardNumber);

            return result;
        }
        public string axcardNumberAsync(string cardNumber)
        {
            string rValue = string.Empty;
            // Opens the RF reader before the AX write; any reply is not used.
            RFCard.Instance.OpenCard();

            bool isOK = AxCard.Instance.WriteCard(cardNumber);
            if (isOK)
            {
                string outCardNo = GetCardNumber(cardNumber);

                rValue = "{\"code\":" + "200" + ",\"data\":\"" + outCardNo + "\"}";
            }
            else
            {
                rValue = "{\"code\":" + "888" + ",\"data\":\"" + cardNumber + "\"}";
            }
            return rValue;
        }

        //读卡号
        public async Task<object> ReadAxCard(string cardNumber)
        {
            return readAxAsync();
        }
        public string readAxAsync()
        {
            string rValue = "";
            try
            {
                rValue = AxCard.Instance.ReadCard();
                return rValue;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        /// <summary>
        /// Drops leading '0' characters only: 00120 gives 120, and 000 gives an empty string. Zeros
        /// after the first other character are kept, so a string starting with a space keeps all
        /// its zeros.
        /// </summary>
        private string GetCardNumber(string str)
        {
            bool pastLeadingZeros = false;

            StringBuilder sb = new StringBuilder();
            foreach (char a in str)
            {
                if (a == '0')
                {
                    if (pastLeadingZeros)
                        sb.Append(a);
                }
                else
                {
                    pastLeadingZeros = true;
                    sb.Append(a);
                }
            }

            return sb.ToString();
        }
        #endregion

        #region Natec 读卡
        //写卡
        public async Task<object> WriteNatecCard(string cardNumber)
        {
            string result = nateccardNumberAsync(cardNumber);

            return result;
        }
        public string nateccardNumberAsync(string cardNumber)
        {
            string rValue = string.Empty;
            // Writes without an open call first, unlike the RF, AX and East write paths.
            bool isOK = NatecCard.Instance.WriteCard(cardNumber);
            if (isOK)
            {
                string outCardNo = GetCardNumber(cardNumber);
                rValue = "{\"code\":" + "200" + ",\"data\":\"" + outCardNo + "\"}";
            }
            else
            {
                rValue = "{\"code\":" + "888" + ",\"data\":\"" + cardNumber + "\"}";
            }
            return rValue;
        }

        //读卡
        public async Task<object> ReadNatecCard(string pComValue)
        {
            return readNatecAsync(pComValue);
        }
        public string readNatecAsync(string pComValue)
        {
            string rValue = "";
            try
            {
                // pComValue goes to the reader unchanged; an exception becomes the reply text.
                rValue = NatecCard.Instance.ReadCard(pComValue);
                return rValue;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        //打印卡
        public async Task<object> PrintNatecCard(object input)
        {
            Logger.WriteLine("PrintNatecCard");
            // input must be an object array, and its first five items are read as card number,
            // discount, balance, points and due date. A shorter non-empty array throws
            // IndexOutOfRangeException, which faults the returned task; an empty one leaves all
            // five as empty strings.
            object[] obj = (object[])input;
            string cardNumber = "";
            string discount = "";
            string balance = "";
            string points = "";
            string duedate = "";
            for (int i = 0; i < obj.Length; i++)
            {
                cardNumber = obj[0].ToString();
                discount = obj[1].ToString();
                balance = obj[2].ToString();
                points = obj[3].ToString();
                duedate = obj[4].ToString();
            }
            string result = printnateccardNumberAsync(cardNumber, discount, balance, points, duedate);

            return result;
        }
        public string printnateccardNumberAsync(string cardNumber, string discount, string balance, string points, string duedate)
        {
            string rValue = string.Empty;
            string outCardNo = cardNumber;
            // Replies 200 with the card number as given, without trimming zeros or calling a
            // device; the other four values are not used here.
            rValue = "{\"code\":" + "200" + ",\"data\":\"" + outCardNo + "\"}";

            return rValue;
        }

        //小票打印
        public async Task<object> NatecCardCshPrint(object input)
        {
            // Reads its input the same way as PrintNatecCard.
            object[] obj = (object[])input;
            string cardNumber = "";
            string discount = "";
            string balance = "";
            string points = "";
            string duedate = "";
            for (int i = 0; i < obj.Length; i++)
            {
                cardNumber = obj[0].ToString();
                discount = obj[1].ToString();
                balance = obj[2].ToString();
                points = obj[3].ToString();
                duedate = obj[4].ToString();
            }

            return natecCardCshPrintAsync(cardNumber, discount, balance, points, duedate);
        }
        public string natecCardCshPrintAsync(string cardNumber, string discount, string balance, string points, string duedate)
        {
            string rValue = "";
            try
            {
                // The flag on the shared NatecCard instance makes cshPrint run only before the
                // first receipt; later calls go straight to print.
                if (NatecCard.Instance.cardCshPrintZB == 0)
                {
                    NatecCard.Instance.cshPrint();
                    NatecCard.Instance.cardCshPrintZB = 1;
                }

                NatecCard.Instance.print(cardNumber, discount, balance, points, duedate);
                // An empty string means the print call returned without an exception.
                return rValue;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        #endregion

        #region East 读卡器
        //读卡
        public async Task<object> ReadEastCard(string cardNumber)
        {
            return readEastCardAsync();
        }
        public string readEastCardAsync()
        {
            string rValue = "";
            try
            {
                rValue = EastCard.Instance.ReadCard();
                return rValue;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        //关闭
        public async Task<object> EastCardClose()
        {
            bool result = closeEastCardAsync();

            return result;
        }
        public bool closeEastCardAsync()
        {
            bool rValue = true;
            // Always reports true, whatever CloseCard does.
            EastCard.Instance.CloseCard();

            return rValue;
        }

        //写卡号
        public async Task<object> WriteEastCard(string cardNumber)
        {
            string result = eastcardNumberAsync(cardNumber);

            return result;
        }
        public string eastcardNumberAsync(string cardNumber)
        {
            string rValue = string.Empty;
            // Opens the East reader before each write, as the RF path does.
            EastCard.Instance.OpenCard();

            bool isOK = EastCard.Instance.WriteCard(cardNumber);
            if (isOK)
            {
                string outCardNo = GetCardNumber(cardNumber);

                rValue = "{\"code\":" + "200" + ",\"data\":\"" + outCardNo + "\"}";
            }
            else
            {
                rValue = "{\"code\":" + "888" + ",\"data\":\"" + cardNumber + "\"}";
            }
            return rValue;
        }
        #endregion
        #endregion

        #region NSD CRM

        public async Task<object> readCardForNSD(string storeCode)
        {
            return readAsyncNSD(storeCode);
        }

        public string readAsyncNSD(string storeCode)
        {
            string cardNumber = "";
            try
            {
                StringBuilder builder = new StringBuilder(1024);
                // Builds a fixed-width request. The store code is padded to 10 characters, the 01
                // codes and blank fields bring it to 50, and 974 spaces bring it to 1024 in all,
                // the builder's starting capacity. PadRight does not cut a longer store code, so
                // the request then grows by the excess.
                builder.Append(storeCode.PadRight(10)); //餐厅代码
                builder.Append("01");        //商品代码
                builder.Append("        ");
                builder.Append("01");        //数量
                builder.Append("        ");
                builder.Append("01");        //单价
                builder.Append("                  ");
                for (int i = 0; i < 974; i++)
                {
                    builder.Append(" ");
                }

                string command = builder.ToString();
                // The CRM reply is returned as the card number without checks.
                cardNumber = NSDCard.Instance.GetCardNumByCRM(command);

                return cardNumber;
            }
            catch (Exception e)
            {
                // A null storeCode fails at PadRight; that exception, like any from the CRM call,
                // is returned as its message in place of a card number.
                cardNumber = e.Message;
                return cardNumber;
            }
        }
        #endregion



    }
}
