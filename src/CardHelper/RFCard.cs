using System;
using System.Text;
using System.Web.Script.Serialization;
using Card;

namespace CardHelper
{
    /// <summary>
    /// The Rida reader on the mwrf32 library, through NSDCard. The card number is kept as ASCII
    /// text in sector 1 block 0, zero-padded to the 16 bytes of the block.
    /// </summary>
    public class RFCard
    {
        private static RFCard instance;
        public static RFCard Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RFCard();
                }

                return instance;
            }
        }

        private const byte cardSector = 1;
        private const byte cardBlock = 0;

        /// <summary>
        /// 打开读卡器，成功返回"1"，失败返回"-1"
        /// </summary>
        public string OpenCard()
        {
            if (NSDCard.Instance.OpenEquipment())
                return "1";
            else
                return "-1";
        }

        /// <summary>
        /// 关闭读卡器
        /// </summary>
        public void CloseCard()
        {
            NSDCard.Instance.CloseAllEuipment();
        }

        /// <summary>
        /// 写卡号
        /// </summary>
        public bool WriteCard(string cardNumber)
        {
            byte[] data = new byte[16];
            byte[] text = Encoding.ASCII.GetBytes(cardNumber);
            Array.Copy(text, data, Math.Min(text.Length, data.Length));
            return NSDCard.Instance.WriteCode(cardSector, cardBlock, data);
        }

        /// <summary>
        /// 读卡号，没有卡应答时返回"read error"
        /// </summary>
        public string ReadCardInfo()
        {
            if (string.IsNullOrEmpty(NSDCard.Instance.GetCardNum(1)))
                return "read error";
            return NSDCard.Instance.ReadStringCode(cardSector, cardBlock);
        }

        /// <summary>
        /// 读卡，返回卡号的JSON，没有卡号时返回空字符串
        /// </summary>
        public string ReadCard()
        {
            string cardno = ReadCardInfo();
            if (cardno == string.Empty || cardno == "read error")
                return "";

            CardInfo card = new CardInfo();
            card.cardNumber = cardno;
            JavaScriptSerializer jsSer = new JavaScriptSerializer();
            return jsSer.Serialize(card);
        }
    }
}
