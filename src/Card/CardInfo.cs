/*
 * Plain holders for a card number, one also carrying a balance.
 */
namespace Card
{
    public class NSDCardInfo
    {
        public string cardNumber;//卡号
        public string cardBalance;//卡余额
    }
    public class CardInfo
    {
        public string cardNumber;//卡号
    }

}
