/*
 * Writes and reads a card number of up to 16 digits through the inherited reader, and hands out
 * one lazily created shared instance. WriteCard left-pads the number with zeros and stores it as
 * two 8-character halves, the work number and the name. ReadCard rejoins those halves, strips the
 * leading zeros and returns the result as JSON.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace Card
{
    public class AxCard : AxCardDealDemoDll.View.ViewCardBase
    {
        private const string format11Name = "FMT11";

        public static AxCard instance;
        /// <summary>
        /// Creates the shared instance on first access and returns that same object on later calls.
        /// </summary>
        public static AxCard Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AxCard();
                }
                return instance;
            }
        }
        /// <summary>
        /// Reader 句柄
        /// </summary>
        private int _icdev = -1;
        public int IcDev
        {
            get { return _icdev; }
            set { _icdev = value; }
        }

        public int LastAuthSect { get; set; }

        public AxCard()
        {
            this.formatselect = format11Name;
            Create();
        }

        /// <summary>
        /// Returns false if the write fails or throws; characters after the sixteenth are ignored.
        /// </summary>
        public bool WriteCard(String cardNumber)
        {
            if (cardNumber.Length < 16)
                cardNumber = new String('0', 16 - cardNumber.Length) + cardNumber;
            try
            {
                AxCardDealDemoDll.Dll.RETURNCODE ret;

                // The high half goes to the work number and the low half to the name, so ReadCard
                // can rebuild the number as work number plus name; for example "123" becomes
                // "0000000000000123", giving "00000000" and "00000123".
                string highStr = cardNumber.Substring(0, 8);
                string lowStr = cardNumber.Substring(8, 8);
                Reader.FormatSetName(lowStr);
                Reader.FormatSetWorkNo(highStr);
                ret = FormatWriteCard();
                if (ret != AxCardDealDemoDll.Dll.RETURNCODE.RET_SUCESS)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读卡
        /// </summary>
        /// <returns></returns>
        public String ReadCard()
        {
            AxCardDealDemoDll.Dll.RETURNCODE ret;
            string num="";
            string name="";

            BeginOp();
            Byte CardType;
            uint CardSerial ;
            ret = Reader.RequestCard(out CardType, out CardSerial);

            if (ret != AxCardDealDemoDll.Dll.RETURNCODE.RET_SUCESS)
            {
                EndOp();
                // When no card answers the request, the caller gets an empty string rather than
                // JSON.
                return "";
            }
            ret = FormatReadCard();

            EndOp();
            if (ret == AxCardDealDemoDll.Dll.RETURNCODE.RET_SUCESS)
            {
                name = Reader.FormatGetName();
                num = Reader.FormatGetWorkNo();
            }
            // If the format read failed, both halves stay empty, so the JSON carries an empty card
            // number.
            CardInfo card = new CardInfo();
            card.cardNumber = GetCardNumber(num + name);

            JavaScriptSerializer JsonSer = new JavaScriptSerializer();
            string json = JsonSer.Serialize(card);
            return json;
        }

        /// <summary>
        /// Drops only leading zeros, so "00000000" plus "00000123" gives "123" and "1020" stays
        /// intact; an all-zero input yields an empty string.
        /// </summary>
        private string GetCardNumber(string str)
        {
            bool pastLeadingZeros = false;
            StringBuilder sb=new StringBuilder();
            foreach(char c in str)
            {
                if (c == '0')
                {
                    if(pastLeadingZeros)
                        sb.Append(c);
                }
                else
                {
                    pastLeadingZeros = true;
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
