/*
 * Tests the NSD singleton's reader calls and the Card lookup that pairs the stub card's serial
 * with a balance from the stub crm.txt list, whose lines hold a card number and a balance. Blocks
 * are addressed as sector and block and land in stub block sector × 4 + block. Removing the card
 * or closing the devices makes the calls fail or answer empty.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Card.Tests
{
    public class NsdTests
    {
        /// <summary>
        /// This is one shared instance, so state left by one test carries into the next; the
        /// assembly runs tests one at a time.
        /// </summary>
        private readonly NSDCard nsd = NSDCard.Instance;

        [Fact]
        public async Task ReadCardForNSDAnswersTheCardAndItsBalanceFromTheCrm()
        {
            StubCard.Put(1, 2, 0, 0);
            StubCard.Write("crm.txt", "1001 5.00\n513 88.20\n");
            Assert.Equal("{\"cardNumber\":\"513\",\"cardBalance\":\"88.20\"}", await new Card().readCardForNSD("S01"));
            // The number comes back padded with trailing spaces.
            Assert.Equal("{\"cardNumber\":\"513                 \"}", nsd.payAndRetund("S01"));

            StubCard.Write("crm.txt", "1001 5.00\n");
            // Serial 513 has no line in the list, so the lookup answers empty, just as it does
            // with no card.
            Assert.Equal("", await new Card().readCardForNSD("S01"));
            StubCard.Remove();
            Assert.Equal("", await new Card().readCardForNSD("S01"));
        }

        [Fact]
        public void BlockCallsWriteAndReadTheCard()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.True(nsd.OpenEquipment());
            Assert.Equal("513", nsd.GetCardNumb());
            Assert.Equal("8", nsd.SelectCard(513));
            Assert.Equal("", nsd.SelectCard(514));
            Assert.True(nsd.load_key() && nsd.LoadKey(1, new byte[6]) && nsd.AuthenticationPass());

            Assert.True(nsd.WriteStringCode(2, 1, "hello"));
            Assert.Equal("hello", nsd.ReadStringCode(2, 1));
            byte[] data = { 1, 0, 2, 0, 3, 0, 4, 0, 5, 0, 6, 0, 7, 0, 8, 0 };
            Assert.True(nsd.WriteCode(3, 2, data));
            Assert.Equal(data, nsd.ReadCode(3, 2));
            // Sector 3, block 2 is stub block 3 × 4 + 2 = 14.
            Assert.Equal(data, StubCard.Block(14));
            Assert.True(nsd.WriteCode("sector one, b0.."));
            Assert.Equal("sector one, b0..", Encoding.ASCII.GetString(StubCard.Block(4)));

            Assert.True(nsd.ChangePassword("", ""));
            // Block 7 is the last block of sector 1.
            Assert.Equal("FFFFFFFFFFFFFF078069FFFFFFFFFFFF", BitConverter.ToString(StubCard.Block(7)).Replace("-", ""));
            Assert.StartsWith("mwrf32", nsd.EquipmentGetver());
            Assert.True(nsd.Halt() && nsd.EquipmentReset());

            StubCard.Remove();
            Assert.Equal("", nsd.GetCardNumb());
            Assert.False(nsd.WriteStringCode(2, 1, "hello"));
            Assert.Equal("", nsd.ReadStringCode(2, 1));
        }

        [Fact]
        public void ValueBlocksCountUpAndDown()
        {
            StubCard.Put(1, 2, 0, 0);
            Assert.True(nsd.OpenEquipment());
            Assert.True(nsd.EquipmentInit(5, 100));
            Assert.True(nsd.EquipmentInCrement(5, 20));
            Assert.True(nsd.EquipmentDeCrement(5, 7));
            Assert.True(nsd.EquipmentRestore(5) && nsd.EquipmentReadval(5));
            // 100 + 20 − 7 = 113, kept little-endian in the first four bytes of block 5.
            Assert.Equal(113u, BitConverter.ToUInt32(StubCard.Block(5), 0));

            nsd.CloseAllEuipment();
            Assert.False(nsd.EquipmentReadval(5));
        }
    }
}
