/*
 * Drives the East card calls against the file-backed stub reader and checks their JSON answers,
 * with each test putting a fresh card first. A write comes before each read, and the close test
 * shows that a later write makes reads answer again.
 */
using System.Threading.Tasks;
using Xunit;

namespace Card.Tests
{
    public class EastTests
    {
        private readonly Card card = new Card();

        [Fact]
        public async Task ReadEastCardAnswersTheSerialInDecimal()
        {
            StubCard.Put(1, 2, 0, 0);
            await card.WriteEastCard("1");
            // The stub serial bytes 1, 2, 0, 0 read little-endian give 1 + 2 × 256 = 513.
            Assert.Equal("{\"cardNumber\":\"513\"}", await card.ReadEastCard(""));

            StubCard.Remove();
            Assert.Equal("", await card.ReadEastCard(""));
        }

        [Fact]
        public async Task WriteEastCardAnswersWithoutLeadingZeros()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.Equal("{\"code\":200,\"data\":\"7020\"}", await card.WriteEastCard("007020"));
        }

        [Fact]
        public async Task EastCardCloseClosesTheReaderUntilItIsOpenedAgain()
        {
            StubCard.Put(1, 2, 0, 0);
            await card.WriteEastCard("1");

            Assert.Equal(true, await card.EastCardClose());
            Assert.Equal("", await card.ReadEastCard(""));

            await card.WriteEastCard("1");
            Assert.Equal("{\"cardNumber\":\"513\"}", await card.ReadEastCard(""));
        }
    }
}
