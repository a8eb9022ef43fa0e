/*
 * Tests drive Card, AxCard and ViewCardBase against StubCard. StubCard.Put(1, 2, 3, 4) presents a
 * card whose serial reads as 0x01020304, and StubCard.Remove takes it away. AxTests checks the
 * JSON and code replies of Card and the reopening of the AxCard singleton. ViewCardBaseTests
 * checks each reader operation's result, its output text and the log it leaves in the view.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AxCardDealDemoDll.Dll;
using AxCardDealDemoDll.View;
using Xunit;

namespace Card.Tests
{
    public class AxTests
    {
        private readonly Card card = new Card();

        [Fact]
        public async Task WriteAxCardThenReadAxCardGivesTheNumberWithoutItsPadding()
        {
            // With a card present, open returns "". Writing "001020" reports code 200 with the
            // leading zeros gone, and a read gives that same "1020".
            StubCard.Put(1, 2, 3, 4);
            Assert.Equal("", await card.AXCardOpen());
            Assert.Equal("{\"code\":200,\"data\":\"1020\"}", await card.WriteAxCard("001020"));
            Assert.Equal("{\"cardNumber\":\"1020\"}", await card.ReadAxCard(""));

            // With no card, a read gives "" and a write reports code 888, echoing the number
            // exactly as given.
            StubCard.Remove();
            Assert.Equal("", await card.ReadAxCard(""));
            Assert.Equal("{\"code\":888,\"data\":\"456\"}", await card.WriteAxCard("456"));
        }

        [Fact]
        public async Task AXCardCloseClosesTheReaderAndAXCardOpenOpensItAgain()
        {
            StubCard.Put(1, 2, 3, 4);
            await card.AXCardOpen();
            // The instance is kept so its reader can be checked after close has set
            // AxCard.instance to null.
            AxCard opened = AxCard.instance;
            Assert.True(opened.Reader.IsOpen());

            // Close returns true, closes that instance's reader and clears the singleton, so the
            // next AXCardOpen builds a fresh one.
            Assert.Equal(true, await card.AXCardClose());
            Assert.False(opened.Reader.IsOpen());
            Assert.Null(AxCard.instance);

            await card.AXCardOpen();
            Assert.True(AxCard.instance.Reader.IsOpen());
            StubCard.Remove();
            Assert.Equal("", await card.ReadAxCard(""));
            // A read with no card still fills status item 5 with a timing that ends in "ms".
            Assert.EndsWith("ms", AxCard.instance.Controls.OfType<StatusStrip>().Single().Items[5].Text);

            StubCard.Put(1, 2, 3, 4);
            await card.WriteAxCard("77");
            Assert.Equal("{\"cardNumber\":\"77\"}", await card.ReadAxCard(""));
        }

        [Fact]
        public void FormatInitAndRecycleClearTheCard()
        {
            // A 16-digit number is read back whole. FormatInitCard and FormatRecyleCard each leave
            // an empty card number behind.
            StubCard.Put(1, 2, 3, 4);
            AxCard ax = AxCard.Instance;
            ax.WriteCard("1234567890123456");
            Assert.Equal("{\"cardNumber\":\"1234567890123456\"}", ax.ReadCard());

            Assert.Equal(RETURNCODE.RET_SUCESS, ax.FormatInitCard());
            Assert.Equal("{\"cardNumber\":\"\"}", ax.ReadCard());

            ax.WriteCard("42");
            Assert.Equal(RETURNCODE.RET_SUCESS, ax.FormatRecyleCard());
            Assert.Equal("{\"cardNumber\":\"\"}", ax.ReadCard());
        }
    }

    public class ViewCardBaseTests
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test starts with a
        /// fresh view, a card present and Create already called.
        /// </summary>
        private readonly ViewCardBase view = new ViewCardBase();

        public ViewCardBaseTests()
        {
            StubCard.Put(1, 2, 3, 4);
            view.Create();
        }

        /// <summary>
        /// Returns the text of the view's single TextBox, which holds the operation log.
        /// </summary>
        private string Log()
        {
            return view.Controls.OfType<TextBox>().Single().Text;
        }

        [Fact]
        public void TimerTickRaisesNewCardAndShowsItsSerial()
        {
            ulong seen = 0;
            view.NewCard = phyno => seen = phyno;
            ToolStripItem cardno = view.Controls.OfType<StatusStrip>().Single().Items[3];

            // A tick with a card present hands NewCard the serial 0x01020304, which is 16909060 in
            // decimal. Status item 3 shows it in the form asserted.
            view.timer1_Tick(null, EventArgs.Empty);
            Assert.Equal(0x01020304ul, seen);
            Assert.Equal("16909060( 0x1020304-1 )", cardno.Text);

            // Once the card is gone, a tick clears item 3 and resets phyNoCur to 0 while the
            // reader stays open.
            StubCard.Remove();
            view.timer1_Tick(null, EventArgs.Empty);
            Assert.Equal("", cardno.Text);
            Assert.Equal(0ul, view.phyNoCur);
            Assert.True(view.Reader.IsOpen());
        }

        [Fact]
        public void M1BlocksAreWrittenAndReadInTheAuthenticatedSector()
        {
            string data;
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_Auth(2, M1_AUTH_MODE.AUTHB, "FFFFFFFFFFFF"));
            Assert.Contains("扇区 2\tB密钥认证", Log());

            // Block 1 is relative to the authenticated sector 2, so it lands in absolute block
            // 2*4+1 = 9. That is why byte 9 of stub block 9 is 0x99.
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_WriteBlk(1, "00112233445566778899AABBCCDDEEFF"));
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_ReadBlk(1, out data));
            Assert.Equal("00112233445566778899AABBCCDDEEFF", data);
            Assert.Equal(0x99, StubCard.Block(9)[9]);

            // Block 3 is the trailer. Its access bytes 07 and 80 at offsets 7 and 8 make the read
            // text end in Ctrl:0001.
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_WriteBlk(3, "FFFFFFFFFFFFFF078069FFFFFFFFFFFF"));
            view.M1_ReadBlk(3, out data);
            Assert.EndsWith("\tCtrl:0001", data);

            view.M1_Auth(0, M1_AUTH_MODE.AUTHA, "FFFFFFFFFFFF");
            // The write to block 0 of sector 0 reports success, yet the stub's block 0 stays all
            // zeros.
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_WriteBlk(0, "11111111111111111111111111111111"));
            Assert.Equal(new byte[16], StubCard.Block(0));

            StubCard.Remove();
            // Without a card the read fails, and the out text carries the result line instead of
            // data.
            Assert.NotEqual(RETURNCODE.RET_SUCESS, view.M1_ReadBlk(1, out data));
            Assert.StartsWith("结果:", data);
        }

        [Fact]
        public void ValueBlocksCountAndCopy()
        {
            uint value;
            view.M1_Auth(1, M1_AUTH_MODE.AUTHA, "FFFFFFFFFFFF");
            // The value goes 100 + 20 - 7 = 113. M1_CopyValue(1, 2) copies from block 1 to block
            // 2, which is the reverse of the native M1_Copy(blkto, blkfrom) argument order.
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_WriteValue(1, 100));
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_IncValue(1, 20));
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_DecValue(1, 7));
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_CopyValue(1, 2));
            Assert.Equal(RETURNCODE.RET_SUCESS, view.M1_ReadValue(2, out value));
            Assert.Equal(113u, value);
            Assert.Contains("读值\t113", Log());
        }

        [Fact]
        public void CpuCardAndPsamExchangesAnswerTheirCommands()
        {
            string answer;
            // The reset answer is the stub serial. Each transceive answer is the command echoed
            // back, followed by status 9000.
            Assert.Equal(RETURNCODE.RET_SUCESS, view.iso14443_reset(out answer));
            Assert.Equal("01020304", answer);
            Assert.Equal(RETURNCODE.RET_SUCESS, view.iso14443_transceive_silent("0084000008", out answer));
            Assert.Equal("00840000089000", answer);
            Assert.Equal(RETURNCODE.RET_SUCESS, view.iso14443_transceive("00B0000002", out answer));
            Assert.Equal("00B00000029000", answer);
            Assert.Equal(RETURNCODE.RET_SUCESS, view.iso14443_halt());

            // PSAM slot 1 answers the same way, and the received bytes also appear in the log.
            Assert.Equal(RETURNCODE.RET_SUCESS, view.psam_reset(1, out answer));
            Assert.Equal("01020304", answer);
            Assert.Equal(RETURNCODE.RET_SUCESS, view.psam_transceive(1, "00A40000023F00", out answer));
            Assert.Contains("PSAM 接收 : 00A40000023F009000", Log());
            Assert.Equal("00A40000023F009000", answer);

            StubCard.Remove();
            // Without a card the CPU reset fails and logs its failure text.
            Assert.NotEqual(RETURNCODE.RET_SUCESS, view.iso14443_reset(out answer));
            Assert.Contains("复位失败", Log());
        }

        [Fact]
        public void ReaderMemorySerialLedAndBeep()
        {
            string text;
            ushort devid;
            // Reader memory index 3 round-trips 16 bytes. Below, the 8-byte sequence and device id
            // 7 round-trip as well.
            Assert.Equal(RETURNCODE.RET_SUCESS, view.Hid_WriteBuf(3, "0102030405060708090A0B0C0D0E0F10"));
            Assert.Equal(RETURNCODE.RET_SUCESS, view.Hid_ReadBuf(3, out text));
            Assert.Equal("0102030405060708090A0B0C0D0E0F10", text);

            Assert.Equal(RETURNCODE.RET_SUCESS, view.Hid_SetSeq("A1B2C3D4E5F60718", 7));
            Assert.Equal(RETURNCODE.RET_SUCESS, view.Hid_GetSeq(out text, out devid));
            Assert.Equal("A1B2C3D4E5F60718", text);
            Assert.Equal(7, devid);
            Assert.Equal(RETURNCODE.RET_SUCESS, view.Hid_Led(100, 1));
            Assert.Equal(RETURNCODE.RET_SUCESS, view.Hid_Beep(100, 1));
        }
    }
}
