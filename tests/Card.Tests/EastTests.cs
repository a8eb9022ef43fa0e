using Xunit;

namespace Card.Tests
{
    public class EastTests
    {
        private readonly Card card = new Card();

        [Fact]
        public void ReadEastCardAnswersTheSerialInDecimal()
        {
            StubCard.Put(1, 2, 0, 0);
            card.WriteEastCard("1").Wait();
            Assert.Equal("{\"cardNumber\":\"513\"}", card.ReadEastCard("").Result);

            StubCard.Remove();
            Assert.Equal("", card.ReadEastCard("").Result);
        }

        [Fact]
        public void WriteEastCardAnswersWithoutLeadingZeros()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("{\"code\":200,\"data\":\"7020\"}", card.WriteEastCard("007020").Result);
        }

        [Fact]
        public void EastCardCloseClosesTheReaderUntilItIsOpenedAgain()
        {
            StubCard.Put(1, 2, 0, 0);
            card.WriteEastCard("1").Wait();

            Assert.Equal(true, card.EastCardClose().Result);
            Assert.Equal("", card.ReadEastCard("").Result);

            card.WriteEastCard("1").Wait();
            Assert.Equal("{\"cardNumber\":\"513\"}", card.ReadEastCard("").Result);
        }
    }
}
