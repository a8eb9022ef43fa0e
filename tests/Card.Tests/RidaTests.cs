/*
 * Checks the Rida card calls on the stub reader, where the card number lives as ASCII in block 4,
 * the first block of sector 1. A write answers JSON with code 200 and the number, or 888 when no
 * card is present. A comma list is written card after card as the operator swaps them, and
 * RFCardClose stops reads from answering.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Xunit;

namespace Card.Tests
{
    public class RidaTests
    {
        private readonly Card card = new Card();

        [Fact]
        public async Task OpenReadsTheCardAndCloseStopsTheReader()
        {
            StubCard.Put(1, 2, 3, 4);
            Assert.Equal("{\"code\":200,\"data\":\"1001\"}", await card.WriteCard("1001"));

            Assert.Equal("1", await card.RFCardOpen());
            Assert.Equal("{\"cardNumber\":\"1001\"}", await card.ReadCard(""));
            Assert.Equal(true, await card.RFCardClose());
            Assert.Equal("", await card.ReadCard(""));
        }

        [Fact]
        public async Task WriteCardKeepsTheNumberInSector1AndAnswersItWithoutLeadingZeros()
        {
            StubCard.Put(1, 2, 3, 4);
            Assert.Equal("{\"code\":200,\"data\":\"1020\"}", await card.WriteCard("001020"));

            byte[] expected = new byte[16];
            Encoding.ASCII.GetBytes("001020").CopyTo(expected, 0);
            // The number fills the start of the block as written, leading zeros kept, and the rest
            // of the 16 bytes stay zero; only the answer drops the zeros.
            Assert.Equal(expected, StubCard.Block(4));
        }

        [Fact]
        public async Task WriteCardWithoutACardAnswers888()
        {
            StubCard.Put(1, 2, 3, 4);
            StubCard.Remove();
            Assert.Equal("{\"code\":888,\"data\":\"1001\"}", await card.WriteCard("1001"));
            await card.RFCardOpen();
            // With no card on the reader, a read answers empty even after opening.
            Assert.Equal("", await card.ReadCard(""));
        }

        [Fact]
        public async Task WriteCardWritesACommaListCardAfterCardAsJson()
        {
            StubCard.Put(1, 2, 3, 4);
            string first = Path.Combine(StubCard.Dir, "first.bin");
            // The operator swaps the card while the writer waits for the next one, after its
            // first poll has found the first card still on the reader.
            Task swap = Task.Run(() =>
            {
                System.Threading.Thread.Sleep(1500);
                File.Move(Path.Combine(StubCard.Dir, "card.bin"), first);
                File.WriteAllBytes(Path.Combine(StubCard.Dir, "card.bin"), new byte[] { 5, 6, 7, 8 });
            });

            string result = (string)await card.WriteCard("1001,1002");
            await swap;

            var json = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(result);
            Assert.Equal(200, json["code"]);
            // Each written number is followed by a comma, so the list ends with one.
            Assert.Equal("1001,1002,", json["data"]);
            Assert.Equal("1002", Encoding.ASCII.GetString(StubCard.Block(4), 0, 4));
            // The first card's block 4 starts at byte 4 + 4 × 16 = 68 of its file, after the four
            // serial bytes.
            Assert.Equal("1001", Encoding.ASCII.GetString(File.ReadAllBytes(first), 4 + 4 * 16, 4));
        }
    }
}
