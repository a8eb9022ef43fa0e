using System;
using System.Text;
using Xunit;

namespace Card.Tests
{
    public class NatecTests
    {
        private readonly Card card = new Card();
        private static readonly object[] Print = { "1001", "0", "50", "10", "2027-01-01" };

        [Fact]
        public void WriteNatecCardWritesBlock0AndAnswersWithoutLeadingZeros()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("{\"code\":200,\"data\":\"42\"}", card.WriteNatecCard("0042").Result);
            Assert.Equal("0042", Encoding.ASCII.GetString(StubCard.Block(0), 0, 4));

            StubCard.Remove();
            Assert.Equal("{\"code\":888,\"data\":\"0042\"}", card.WriteNatecCard("0042").Result);
        }

        [Fact]
        public void ReadNatecCardAnswersTheSerialOnTheNamedPortOrCom1()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("{\"cardNumber\":\"513\"}", card.ReadNatecCard("COM3").Result);
            Assert.Equal(3, NatecCard.Instance.PCOM);

            card.ReadNatecCard("COM11").Wait();
            Assert.Equal(1, NatecCard.Instance.PCOM);

            StubCard.Remove();
            Assert.Equal("{\"cardNumber\":\"0\"}", card.ReadNatecCard("COM3").Result);
        }

        [Fact]
        public void PrintNatecCardAnswersTheCardNumber()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("{\"code\":200,\"data\":\"1001\"}", card.PrintNatecCard(Print).Result);
        }

        [Fact]
        public void NatecCardCshPrintPrintsTheCardFace()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("", card.NatecCardCshPrint(Print).Result);

            string[] face = StubCard.Text("printout.txt").Split('\n');
            Assert.Equal("25 13 会员卡号：1001", face[0]);
            Assert.Equal("25 97 金额有效期至：2027-01-01", face[3]);
            Assert.StartsWith("60 210 " + DateTime.Now.ToString("yyyy-MM-dd"), face[4]);
        }

        [Fact]
        public void ADiscountAddsItsLineAndMovesTheDueDateDown()
        {
            StubCard.Put(1, 2, 0, 0);
            card.NatecCardCshPrint(new object[] { "1001", "5", "50", "10", "2027-01-01" }).Wait();

            string[] face = StubCard.Text("printout.txt").Split('\n');
            Assert.Equal("25 97 含房费专用金额：5", face[3]);
            Assert.Equal("25 125 金额有效期至：2027-01-01", face[4]);
        }
    }
}
