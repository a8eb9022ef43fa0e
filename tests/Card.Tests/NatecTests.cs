/*
 * Exercises the Natec card calls on the stub reader: writing the number into block 0, reading the
 * serial on a chosen COM port, and printing the card face, whose lines the stub saves to
 * printout.txt as "x y text". Each test first puts a fresh card with serial 513.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Card.Tests
{
    public class NatecTests
    {
        private readonly Card card = new Card();
        /// <summary>
        /// Print arguments as the face tests read them: card number, discount, balance, an
        /// unchecked value and the due date.
        /// </summary>
        private static readonly object[] Print = { "1001", "0", "50", "10", "2027-01-01" };

        [Fact]
        public async Task WriteNatecCardWritesBlock0AndAnswersWithoutLeadingZeros()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("{\"code\":200,\"data\":\"42\"}", await card.WriteNatecCard("0042"));
            Assert.Equal("0042", Encoding.ASCII.GetString(StubCard.Block(0), 0, 4));

            StubCard.Remove();
            // Without a card the answer is code 888, and the number comes back as given, with its
            // leading zeros kept.
            Assert.Equal("{\"code\":888,\"data\":\"0042\"}", await card.WriteNatecCard("0042"));
        }

        [Fact]
        public async Task ReadNatecCardAnswersTheSerialOnTheNamedPortOrCom1()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("{\"cardNumber\":\"513\"}", await card.ReadNatecCard("COM3"));
            Assert.Equal(3, NatecCard.Instance.PCOM);

            await card.ReadNatecCard("COM11");
            // COM11 is not taken as port 11; the port falls back to 1.
            Assert.Equal(1, NatecCard.Instance.PCOM);

            StubCard.Remove();
            Assert.Equal("{\"cardNumber\":\"\"}", await card.ReadNatecCard("COM3"));
        }

        [Fact]
        public async Task PrintNatecCardAnswersTheCardNumber()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("{\"code\":200,\"data\":\"1001\"}", await card.PrintNatecCard(Print));
        }

        [Fact]
        public async Task NatecCardCshPrintPrintsTheCardFace()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("", await card.NatecCardCshPrint(Print));

            string[] face = StubCard.Text("printout.txt").Split('\n');
            // Face lines step down by 28: y 13, 41, 69, 97. With a zero discount, the due date at
            // index 3 directly follows the balance at index 2.
            Assert.Equal("25 13 会员卡号：1001", face[0]);
            Assert.Equal("25 69 卡内储值余额：50", face[2]);
            Assert.Equal("25 97 金额有效期至：2027-01-01", face[3]);
            Assert.StartsWith("60 210 " + DateTime.Now.ToString("yyyy-MM-dd"), face[4]);
        }

        [Fact]
        public async Task ADiscountAddsItsLineAndMovesTheDueDateDown()
        {
            StubCard.Put(1, 2, 0, 0);
            await card.NatecCardCshPrint(new object[] { "1001", "5", "50", "10", "2027-01-01" });

            string[] face = StubCard.Text("printout.txt").Split('\n');
            // A nonzero discount adds its line at y 97 and pushes the due date one step down to y
            // 125.
            Assert.Equal("25 97 含房费专用金额：5", face[3]);
            Assert.Equal("25 125 金额有效期至：2027-01-01", face[4]);
        }
    }
}
