/*
 * Defines the reader return codes, the M1 key choice, a canteen wallet record, and a reader
 * interface whose instance methods need no handle. The interface follows the call groups of
 * AxCardDealApi: open and close, card request, M1 blocks and values, CPU and PSAM exchanges,
 * reader memory and signals, and the formatted card application. The name and work number come
 * back as String rather than as a pointer.
 */
using System;

namespace AxCardDealDemoDll.Dll
{
    //阅读器返回码
    public enum RETURNCODE
    {
        RET_SUCESS = 0,     //成功
        /// <summary>
        /// RET_TIMEOUT is 1 and RET_MUNVALID is 2 by implicit numbering. The native calls return
        /// this enum directly, so any other code arrives as an unnamed RETURNCODE value.
        /// </summary>
        RET_TIMEOUT,        //超时，阅读器无应答
        RET_MUNVALID,       //钱包已过有效期
    }

    //M1卡认证方式
    public enum M1_AUTH_MODE
    {
        /// <summary>
        /// AUTHA is 0 and AUTHB is 1; these are the numbers M1_Auth hands to the native mode
        /// argument.
        /// </summary>
        AUTHA,              //A密钥认证
        AUTHB,              //B密钥认证
    }

    //饭堂钱包
    public class EWallet
    {
        public int Index;           //钱包序号
        public decimal Money;       //金额
        public UInt32 Count;        //交易次数
        public int Batch;           //批次号
        public DateTime ValidDate;  //有效期
        public bool bValid;         //是否有效
    }

    //智能卡应用操作接口
    public interface ICardDealFormat
    {
    }

    //阅读器接口
    public interface ICardDealReader
    {
        bool Open();
        bool IsOpen();
        void Close();

        /// <summary>
        /// The two overloads differ only in the width of the serial out parameter, 32 or 64 bits.
        /// </summary>
        RETURNCODE RequestCard(out Byte cardType, out UInt32 phyno);
        RETURNCODE RequestCard(out Byte cardType, out UInt64 phyno);

        /// <summary>
        /// Blocks are taken as int here, while the native M1 calls take a single byte.
        /// </summary>
        RETURNCODE M1_Auth(int Blk, AuthParam authparam);
        RETURNCODE M1_ReadBlk(int Blk, out Byte[] Buf);
        RETURNCODE M1_WriteBlk(int Blk, Byte[] Buf);
        RETURNCODE M1_ReadValue(int Blk, out UInt32 Value);
        RETURNCODE M1_WriteValue(int Blk, UInt32 Value);
        RETURNCODE M1_Inc(int Blk, UInt32 Value);
        RETURNCODE M1_Dec(int Blk, UInt32 Value);
        RETURNCODE M1_Copy(int blkto, int blkfrom);

        RETURNCODE iso14443_reset(Byte[] outbuf, out int outbufsize);
        RETURNCODE iso14443_transceive(Byte[] inbuf, int inbufsize, Byte[] outbuf, out int outbufsize);
        RETURNCODE iso14443_halt();
        RETURNCODE iso7816_reset(int slot, Byte[] outbuf, out int outbufsize);
        RETURNCODE iso7816_transceive(int slot, Byte[] inbuf, int inbufsize, Byte[] outbuf, out int outbufsize);

        RETURNCODE Hid_ReadBuf(int Index, Byte[] Buf);
        RETURNCODE Hid_WriteBuf(int Index, Byte[] Buf);
        RETURNCODE Hid_GetSeq(Byte[] seq, out UInt16 devid);
        RETURNCODE Hid_SetSeq(Byte[] seq, UInt16 devid);
        RETURNCODE Hid_Led(UInt32 ms, int count);
        RETURNCODE Hid_Beep(UInt32 ms, int count);

        RETURNCODE FormatInitCard(String formatName);
        RETURNCODE FormatReadCard(String formatName);
        RETURNCODE FormatWriteCard();
        RETURNCODE FormatRecyleCard(String formatName);
        RETURNCODE FormatSetName(string Name);
        RETURNCODE FormatSetWorkNo(string Workno);
        String FormatGetName();
        String FormatGetWorkNo();
    }
}
