/*
 * Declares the managed entry points into the native AxCardDeal library, plus two managed helpers
 * for the hex text and M1 sector trailers that these calls work with. Every native call except
 * OpenReader takes the reader handle first. Most calls return a RETURNCODE, while the FormatGet
 * readers return their value directly and hand text back as an IntPtr that the caller must turn
 * into a string. The Format getters take nothing but the handle, so they read card fields that the
 * native side holds for that handle. The M1 and HID block calls pass no buffer length, so the
 * caller sizes each byte array to what the call reads or writes.
 */
using System;
using System.Runtime.InteropServices;

namespace AxCardDealDemoDll.Dll
{
    /// <summary>
    /// P/Invoke bindings to the native AX reader library. OpenReader must give a handle of 0 or
    /// more before any other call, and CloseReader releases it.
    /// </summary>
    public class AxCardDealApi
    {
        /// <summary>
        /// Every DllImport here names this constant, so all bindings load the same library file.
        /// None of them sets CharSet, so string parameters such as the name, work number and dates
        /// are marshalled as ANSI text. A bool, as in SetKeyBoard and GetKeyBoard, is marshalled as
        /// a 4-byte Win32 BOOL.
        /// </summary>
        private const string DllName = "AxCardDeal.dll";

        //打开阅读器，返回句柄，小于0表示失败
        [DllImport(DllName)]
        public static extern IntPtr OpenReader();

        //关闭阅读器
        [DllImport(DllName)]
        public static extern RETURNCODE CloseReader(IntPtr handle);

        //请求卡
        [DllImport(DllName)]
        public static extern RETURNCODE requestCard(IntPtr handle, out Byte cardType, out UInt32 phyno);

        //请求卡，返回物理卡号字节
        [DllImport(DllName)]
        public static extern RETURNCODE requestCardEx(IntPtr handle, Byte[] phyno, out Byte phynolen, out Byte depth, out UInt16 atqa);

        //M1卡认证
        [DllImport(DllName)]
        public static extern RETURNCODE M1_Auth(IntPtr handle, Byte blk, M1_AUTH_MODE mode, Byte[] key);

        //M1卡读块
        [DllImport(DllName)]
        public static extern RETURNCODE M1_ReadBlk(IntPtr handle, Byte blk, Byte[] buf);

        //M1卡写块
        [DllImport(DllName)]
        public static extern RETURNCODE M1_WriteBlk(IntPtr handle, Byte blk, Byte[] buf);

        //M1卡读数据块
        [DllImport(DllName)]
        public static extern RETURNCODE M1_ReadValue(IntPtr handle, Byte blk, out UInt32 value);

        //M1卡写数据块
        [DllImport(DllName)]
        public static extern RETURNCODE M1_WriteValue(IntPtr handle, Byte blk, UInt32 value);

        //M1卡增数据块
        [DllImport(DllName)]
        public static extern RETURNCODE M1_Inc(IntPtr handle, Byte blk, UInt32 value);

        //M1卡减数据块
        [DllImport(DllName)]
        public static extern RETURNCODE M1_Dec(IntPtr handle, Byte blk, UInt32 value);

        //M1卡复制数据块
        [DllImport(DllName)]
        public static extern RETURNCODE M1_Copy(IntPtr handle, Byte blkto, Byte blkfrom);

        //CPU卡复位
        [DllImport(DllName)]
        public static extern RETURNCODE iso14443_reset(IntPtr handle, Byte[] outbuf, out int outbufsize);

        //CPU卡通讯
        [DllImport(DllName)]
        public static extern RETURNCODE iso14443_transceive(IntPtr handle, Byte[] inbuf, int inbufsize, Byte[] outbuf, out int outbufsize);

        //CPU降卡片休眠态
        [DllImport(DllName)]
        public static extern RETURNCODE iso14443_halt(IntPtr handle);

        //PSAM卡复位
        [DllImport(DllName)]
        public static extern RETURNCODE iso7816_reset(IntPtr handle, int slot, Byte[] outbuf, out int outbufsize);

        //PSAM卡通讯
        [DllImport(DllName)]
        public static extern RETURNCODE iso7816_transceive(IntPtr handle, int slot, Byte[] inbuf, int inbufsize, Byte[] outbuf, out int outbufsize);

        //读HID扩展块数据
        [DllImport(DllName)]
        public static extern RETURNCODE Hid_ReadBuf(IntPtr handle, Byte index, Byte[] buf);

        //写HID扩展块数据
        [DllImport(DllName)]
        public static extern RETURNCODE Hid_WriteBuf(IntPtr handle, Byte index, Byte[] buf);

        //获取设备序列
        [DllImport(DllName)]
        public static extern RETURNCODE Hid_GetSeq(IntPtr handle, Byte[] seq, out UInt16 devid);

        //设置设备序列
        [DllImport(DllName)]
        public static extern RETURNCODE Hid_SetSeq(IntPtr handle, Byte[] seq, UInt16 devid);

        //设置LED
        [DllImport(DllName)]
        public static extern RETURNCODE Hid_Led(IntPtr handle, UInt32 ms, int count);

        //设置蜂鸣器
        [DllImport(DllName)]
        public static extern RETURNCODE Hid_Beep(IntPtr handle, UInt32 ms, int count);

        //开始或结束键盘模式
        [DllImport(DllName)]
        public static extern RETURNCODE SetKeyBoard(IntPtr handle, bool bStart);

        //获取输入内容
        [DllImport(DllName)]
        public static extern RETURNCODE GetKeyBoard(IntPtr handle, Byte[] key, out Byte keylen, out bool bconfirm);

        //设置参数版本
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetParamVer(IntPtr handle, int paramver);

        //获取参数版本
        [DllImport(DllName)]
        public static extern RETURNCODE FormatGetParamVer(IntPtr handle, out int paramver);

        //MF1卡设置空白密码
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetEmptyKey(IntPtr handle, Byte enctype, Byte[] key);

        //设置M1卡基本扇区号等
        [DllImport(DllName)]
        public static extern RETURNCODE Format11SetSects(IntPtr handle, int sectbase, int sectmoney, int sectctrl, int sectlist, int listcount);

        //获取M1卡基本扇区号等
        [DllImport(DllName)]
        public static extern RETURNCODE Format11GetSects(IntPtr handle, out int sectbase, out int sectmoney, out int sectctrl, out int sectlist, out int listcount);

        //设置M1卡工作餐扇区
        [DllImport(DllName)]
        public static extern RETURNCODE Format11SetDinnerSect(IntPtr handle, int sectdinner);

        //获取M1卡工作餐扇区
        [DllImport(DllName)]
        public static extern RETURNCODE Format11GetDinnerSect(IntPtr handle, out int sectdinner);

        //设置M1卡其它扇区号等
        [DllImport(DllName)]
        public static extern RETURNCODE Format11SetOtherSect(IntPtr handle, int sectother, int secttype);

        //获取M1卡其它扇区号等
        [DllImport(DllName)]
        public static extern RETURNCODE Format11GetOtherSect(IntPtr handle, out int sectother, out int secttype);

        //设置主密钥
        [DllImport(DllName)]
        public static extern RETURNCODE Format11SetMainKey(IntPtr handle, Byte[] mainkey);

        //制作参数卡
        [DllImport(DllName)]
        public static extern RETURNCODE Format11MakeParamCard(IntPtr handle);

        //回收参数卡
        [DllImport(DllName)]
        public static extern RETURNCODE Format11RecyleParamCard(IntPtr handle);

        //初始化格式化应用卡
        [DllImport(DllName)]
        public static extern RETURNCODE FormatInitCard(IntPtr handle, String formatName);

        //读取格式化应用卡
        [DllImport(DllName)]
        public static extern RETURNCODE FormatReadCard(IntPtr handle, String formatName);

        //写格式化应用卡
        [DllImport(DllName)]
        public static extern RETURNCODE FormatWriteCard(IntPtr handle);

        //回收格式化卡数据
        [DllImport(DllName)]
        public static extern RETURNCODE FormatRecyleCard(IntPtr handle, String formatName);

        //取格式化名称
        [DllImport(DllName)]
        public static extern IntPtr FormatGetFormatName(IntPtr handle);

        //卡号
        [DllImport(DllName)]
        public static extern UInt32 FormatGetCardNo(IntPtr handle);

        //卡号的字符串形式
        [DllImport(DllName)]
        public static extern IntPtr FormatGetCardNoString(IntPtr handle);

        //类别
        [DllImport(DllName)]
        public static extern int FormatGetCardCls(IntPtr handle);

        //状态
        [DllImport(DllName)]
        public static extern int FormatGetCardStatus(IntPtr handle);

        //黑名单数量
        [DllImport(DllName)]
        public static extern int FormatGetBlackCount(IntPtr handle);

        //姓名
        [DllImport(DllName)]
        public static extern IntPtr FormatGetName(IntPtr handle);

        //工号
        [DllImport(DllName)]
        public static extern IntPtr FormatGetWorkNo(IntPtr handle);

        //使用次数限制
        [DllImport(DllName)]
        public static extern UInt32 FormatGetLimitKey(IntPtr handle);

        //饭堂ID
        [DllImport(DllName)]
        public static extern UInt32 FormatGetCorpId(IntPtr handle);

        //最后交易设备ID
        [DllImport(DllName)]
        public static extern UInt16 FormatGetLastTradeDevNo(IntPtr handle);

        //统计数据，金额以分为单位
        [DllImport(DllName)]
        public static extern RETURNCODE FormatGetStat(IntPtr handle, Byte[] lastdate, out UInt32 daytotal, out int daycount, out int sectid, out int sectcount);

        //设置卡号
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetCardNo(IntPtr handle, UInt32 cardno);

        //设置类别
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetCardCls(IntPtr handle, int cls);

        //设置状态
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetCardStatus(IntPtr handle, int cardstatus);

        //设置黑名单数量
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetBlackCount(IntPtr handle, int blackcount);

        //有效期
        [DllImport(DllName)]
        public static extern RETURNCODE FormatGetValidDate(IntPtr handle, Byte[] startdate, Byte[] enddate);

        //每日金额限制，以分为单位
        [DllImport(DllName)]
        public static extern UInt32 FormatGetDayLimit(IntPtr handle);

        //每次交易金额限制，以分为单位
        [DllImport(DllName)]
        public static extern UInt32 FormatGetConsumeLimit(IntPtr handle);

        //读取饭堂钱包
        [DllImport(DllName)]
        public static extern RETURNCODE FormatGetEWallet(IntPtr handle, int walletindex, out UInt32 money, out UInt32 count, Byte[] validdate, out int batch);

        //设置姓名
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetName(IntPtr handle, string name);

        //设置工号
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetWorkNo(IntPtr handle, string workno);

        //设置有效期开始日期
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetStartDate(IntPtr handle, string startdate);

        //设置有效期结束日期
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetEndDate(IntPtr handle, string enddate);

        //设置使用次数限制
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetLimitKey(IntPtr handle, UInt32 limitkey);

        //设置饭堂ID
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetCorpId(IntPtr handle, UInt32 corpid);

        //设置批次号
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetBatch(IntPtr handle, UInt32 batch);

        //设置每日金额限制
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetDayLimit(IntPtr handle, UInt32 daylimit);

        //设置单次交易限额
        [DllImport(DllName)]
        public static extern RETURNCODE FormatSetConsumeLimit(IntPtr handle, UInt32 consumelimit);

        //减少钱包金额
        [DllImport(DllName)]
        public static extern RETURNCODE FormatReduceMoney(IntPtr handle, UInt16 softtag, int walletindex, int money);

        //饭堂钱包充值
        [DllImport(DllName)]
        public static extern RETURNCODE FormatChargeMoney(IntPtr handle, UInt16 softtag, int walletindex, int money, int batch, String validdate);

        //CPU卡初始化简单应用文件
        [DllImport(DllName)]
        public static extern RETURNCODE cpu_init_simple_file(IntPtr handle, int size);

        //在简单应用MF下创建EF文件
        [DllImport(DllName)]
        public static extern RETURNCODE cpu_create_simple_file(IntPtr handle, UInt16 fileid, int size);

        //回收文件空间
        [DllImport(DllName)]
        public static extern RETURNCODE cpu_reclaim_simple_file(IntPtr handle);

        //读取简单应用EF文件数据
        [DllImport(DllName)]
        public static extern RETURNCODE cpu_read_simple_file(IntPtr handle, UInt16 fileid, int startbyte, byte[] buf, int size);

        //写入简单应用EF文件数据
        [DllImport(DllName)]
        public static extern RETURNCODE cpu_write_simple_file(IntPtr handle, UInt16 fileid, int startbyte, byte[] buf, int size);

        //读取简单应用的卡号
        [DllImport(DllName)]
        public static extern RETURNCODE cpu_read_simple_cardno(IntPtr handle, Byte[] name, out UInt32 logicid, out int cls);

        //写简单应用的卡号
        [DllImport(DllName)]
        public static extern RETURNCODE cpu_write_simple_cardno(IntPtr handle, string name, UInt32 logicid, int cls);

        /// <summary>
        /// Converts hex text into bytes, two digits a byte, up to len bytes, and returns how many
        /// were converted: "A1B2C" gives A1 B2, and the odd trailing digit is dropped.
        /// </summary>
        public static int string2hex(string str, byte[] hex, int len)
        {
            // count is both the number of bytes already written and the index of the next one. The
            // pair of digits for byte count starts at character count * 2.
            int count = 0;
            // The loop stops after len bytes, or once fewer than two characters remain. For a
            // 5-character string, count 2 tests 2*2+1 < 5, which is false, so the last character
            // is left over. An empty string returns 0. len larger than hex.Length throws
            // IndexOutOfRangeException once count reaches the array end.
            while (count < len && count * 2 + 1 < str.Length)
            {
                // Base-16 parsing accepts upper and lower case digits. A pair that is not hex
                // throws FormatException, and the bytes converted before it stay written in hex.
                hex[count] = Convert.ToByte(str.Substring(count * 2, 2), 16);
                // Advancing count moves both the output index and the input position by one byte,
                // that is, two characters.
                count++;
            }
            // The caller gets the number of bytes filled; any bytes of hex past that count are
            // left as they were.
            return count;
        }

        /// <summary>
        /// Reads the access bits of a sector trailer (bytes 7 and 8) and gives each of the four
        /// blocks its C1C2C3 digit: FF 07 80 69 gives 0, 0, 0 and 1.
        /// </summary>
        public static void M1_GetControl(byte[] trailer, out byte block0, out byte block1, out byte block2, out byte blocktrailer)
        {
            // Index i of ctrl is block i of the sector, so index 3 is the trailer block itself.
            byte[] ctrl = new byte[4];
            // The trailer array needs at least 9 bytes, since bytes 7 and 8 are read on every
            // pass.
            for (int i = 0; i < 4; i++)
            {
                // C1 for block i is bit 4+i of byte 7 (the high nibble). With byte 7 = 0x07, i = 3
                // gives (0x07 >> 7) & 1 = 0.
                int c1 = (trailer[7] >> (4 + i)) & 1;
                // C2 for block i is bit i of byte 8 (the low nibble). With byte 8 = 0x80, i = 3
                // gives (0x80 >> 3) & 1 = 0.
                int c2 = (trailer[8] >> i) & 1;
                // C3 for block i is bit 4+i of byte 8. With byte 8 = 0x80, only i = 3 gives 1,
                // since (0x80 >> 7) & 1 = 1.
                int c3 = (trailer[8] >> (4 + i)) & 1;
                // The bits are packed as C1 C2 C3 from high to low, giving a value from 0 to 7.
                // For example, C1=1, C2=0, C3=1 gives 5.
                ctrl[i] = (byte)((c1 << 2) | (c2 << 1) | c3);
            }
            // The four digits leave the method in block order, with the trailer last.
            block0 = ctrl[0];
            block1 = ctrl[1];
            block2 = ctrl[2];
            blocktrailer = ctrl[3];
        }
    }
}
