/*
 * Wraps the reader behind SendCard.ERTrans_API as a single lazily created instance. ReadCard takes
 * the reader's serial string, keeps its digits, logs them, strips leading zeros, and returns the
 * result as CardInfo JSON. An empty string means no serial was read.
 */
using System;
using System.Text;
using System.Web.Script.Serialization;
namespace Card
{
    public class EastCard
    {
        private static EastCard instance = null;
        public static EastCard Instance
        {
            get
            {
                // The first access creates and opens the reader. The OpenCard result is not
                // checked here, so instance is kept even when the open fails, and this getter does
                // not call OpenCard again.
                if (instance == null)
                {
                    instance = new EastCard();
                    instance.OpenCard();
                }
                return instance;
            }
        }
        public string OpenCard()
        {
            string xml = "<EastRiver><ERReader>"
    + "<CommStyle>" + 3 + "</CommStyle>"
    + "<ClockModel>906</ClockModel>"
    + "<ComPort>5</ComPort>"
    + "<BaudRate>9600</BaudRate>"
    + "</ERReader></EastRiver>";
            // The reader settings are sent as one XML string; a return of 1 maps to "1", and any
            // other value maps to "-1".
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
            StringBuilder readSNStr = new StringBuilder(16);
            // A return other than 1 from ReadERSerialNoStr makes the serial the empty string.
            if (SendCard.ERTrans_API.ReadERSerialNoStr(readSNStr) == 1)
                return readSNStr.ToString();
            else
                return "";
        }

        /// <summary>
        /// Keeps only the characters '0' to '9', in order; for example, "A0-12" gives "012".
        /// </summary>
        public string getNumStr(string str)
        {
            StringBuilder rStr = new StringBuilder(16);
            foreach (char c in str)
            {
                if (c >= '0' && c <= '9')
                    rStr.Append(c);
            }
            return rStr.ToString();
        }
        public bool WriteCard(string cardNumber)
        {
            return true;
        }

        public string ReadCard()
        {
            // Traced example: a serial of "00A1203" gives the digits "001203", which become
            // {"cardNumber":"1203"}. An all-zero serial still passes the empty check below and
            // yields an empty cardNumber.
            string cardno = ReadSN();
            cardno = getNumStr(cardno);
            Logger.WriteLine(cardno);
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
        /// Drops only the leading zeros: "00102" gives "102", and "000" gives "".
        /// </summary>
        private string GetCardNumber(string str)
        {
            bool pastLeadingZeros = false;
            StringBuilder rStr = new StringBuilder();
            foreach (char c in str)
            {
                if (c == '0')
                {
                    if (pastLeadingZeros)
                        rStr.Append(c);
                }
                else
                {
                    pastLeadingZeros = true;
                    rStr.Append(c);
                }
            }
            return rStr.ToString();
        }
    }

}
