/*
 * Wraps one native card-reader handle, kept in m_Handle, and forwards each operation to
 * AxCardDealApi with that handle first. Open stores the handle OpenReader returns, and Close
 * releases it and puts back -1, which IsOpen treats as closed; the other methods pass whatever
 * handle is held. Most methods pass their arguments straight through. The rest convert block
 * numbers to bytes, money between decimal units and integer hundredths, dates to and from
 * yyyy-MM-dd text or 11-byte buffers, and native ANSI string pointers to strings.
 * GetCardDealFormat hands the current handle value to a separate format object.
 */
using System;
using System.Text;

namespace AxCardDealDemoDll.Dll
{
    //阅读器类
    internal class AxCardDealReader : ICardDealReader  //实现阅读器接口
    {
        //对象初始化 new_ICardDealReader
        public AxCardDealReader()
        {
            // Starts closed: -1 is the value IsOpen reads as no reader, so calls made before Open
            // pass -1 to the native side.
            m_Handle = new IntPtr(-1);
        }

        //对象初始化
        public AxCardDealReader(IntPtr _Handle)
        {
            // Adopts a handle opened elsewhere; IsOpen judges it by the same non-negative rule,
            // and Close will release it.
            m_Handle = _Handle;
        }

        //阅读器的句柄
        public IntPtr Handle
        {
            get { return m_Handle; }
            // Setting replaces the handle without closing the one held before.
            set { m_Handle = value; }
        }


        //打开阅读器
        public bool Open()
        {
            // Overwrites any handle already held without closing it; whether the open worked is
            // judged only from the returned value.
            m_Handle = AxCardDealApi.OpenReader();
            // True only when OpenReader returned a non-negative handle.
            return IsOpen();
        }

        //阅读器是否已打开
        public bool IsOpen()
        {
            // Any non-negative handle counts as open; -1, set by the constructor and by Close,
            // counts as closed.
            return m_Handle.ToInt32() >= 0;
        }

        //关闭阅读器
        public void Close()
        {
            if (IsOpen())
            {
                AxCardDealApi.CloseReader(m_Handle);
                // Putting back -1 makes a second Close do nothing and makes IsOpen report false.
                m_Handle = new IntPtr(-1);
            }
        }


        //请求卡，可返回4字节和8字节卡号
        public RETURNCODE RequestCard(out Byte cardType, out UInt32 phyno)
        {
            // Returns the 4-byte number straight from requestCard; the overload below handles
            // numbers of up to 8 bytes.
            return AxCardDealApi.requestCard(m_Handle, out cardType, out phyno);
        }

        //请求卡，可返回4字节和8字节卡号
        public RETURNCODE RequestCard(out Byte cardType, out UInt64 phyno)
        {
            RETURNCODE rc;
            Byte[] bufphyno = new Byte[16];
            // These are the values the caller gets back when requestCardEx fails: type 1 and
            // number 0.
            cardType = 1;
            phyno = 0;
            Byte phynolen, depth;
            UInt16 atqa;

            // bufphyno has room for 16 bytes; phynolen tells how many of them hold the card
            // number.
            rc =  AxCardDealApi.requestCardEx(m_Handle, bufphyno, out phynolen, out depth, out atqa);
            if (rc != RETURNCODE.RET_SUCESS)
                return rc;

            // Folds the bytes in big-endian order, so the first byte ends up most significant:
            // bytes 04 A1 B2 C3 with phynolen 4 give 0x04A1B2C3, and an 8-byte number fills all 64
            // bits.
            for(int i = 0; i < phynolen; i++)
            {
                phyno <<= 8;
                phyno += bufphyno[i];
            }
            return rc;
        }

        //M1卡认证
        public RETURNCODE M1_Auth(int Blk, AuthParam authparam) =>
            AxCardDealApi.M1_Auth(m_Handle, Convert.ToByte(Blk), authparam.mode, authparam.key);

        //M1卡读块
        public RETURNCODE M1_ReadBlk(int Blk, out Byte[] Buf)
        {
            // A fresh 16-byte buffer is made on every call for the native read to fill, and it is
            // handed to the caller.
            Buf = new Byte[16];
            // Convert.ToByte throws OverflowException for a block number outside 0 to 255 before
            // any native call is made; every block and index argument in this class is converted
            // the same way.
            return AxCardDealApi.M1_ReadBlk(m_Handle, Convert.ToByte(Blk), Buf);
        }

        //M1卡写块
        public RETURNCODE M1_WriteBlk(int Blk, Byte[] Buf) =>
            AxCardDealApi.M1_WriteBlk(m_Handle, Convert.ToByte(Blk), Buf);

        //M1卡读数据块
        public RETURNCODE M1_ReadValue(int Blk, out UInt32 Value) =>
            AxCardDealApi.M1_ReadValue(m_Handle, Convert.ToByte(Blk), out Value);

        //M1卡写数据块
        public RETURNCODE M1_WriteValue(int Blk, UInt32 Value) =>
            AxCardDealApi.M1_WriteValue(m_Handle, Convert.ToByte(Blk), Value);

        //M1卡增数据块
        public RETURNCODE M1_Inc(int Blk, UInt32 Value) =>
            AxCardDealApi.M1_Inc(m_Handle, Convert.ToByte(Blk), Value);

        //M1卡减数据块
        public RETURNCODE M1_Dec(int Blk, UInt32 Value) =>
            AxCardDealApi.M1_Dec(m_Handle, Convert.ToByte(Blk), Value);

        //M1卡复制数据块
        public RETURNCODE M1_Copy(int blkto, int blkfrom) =>
            AxCardDealApi.M1_Copy(m_Handle, Convert.ToByte(blkto), Convert.ToByte(blkfrom));

        //CPU卡复位
        public RETURNCODE iso14443_reset(Byte[] outbuf, out int outbufsize) =>
            AxCardDealApi.iso14443_reset(m_Handle, outbuf, out outbufsize);

        //CPU卡通讯
        public RETURNCODE iso14443_transceive(Byte[] inbuf, int inbufsize, Byte[] outbuf, out int outbufsize) =>
            AxCardDealApi.iso14443_transceive(m_Handle, inbuf, inbufsize, outbuf, out outbufsize);

        //CPU降卡片休眠态
        public RETURNCODE iso14443_halt() =>
            AxCardDealApi.iso14443_halt(m_Handle);

        //CPU卡复位
        public RETURNCODE iso7816_reset(int slot, Byte[] outbuf, out int outbufsize) =>
            AxCardDealApi.iso7816_reset(m_Handle, slot, outbuf, out outbufsize);

        //CPU卡通讯
        public RETURNCODE iso7816_transceive(int slot, Byte[] inbuf, int inbufsize, Byte[] outbuf, out int outbufsize) =>
            AxCardDealApi.iso7816_transceive(m_Handle, slot, inbuf, inbufsize, outbuf, out outbufsize);


        //读HID扩展块数据
        public RETURNCODE Hid_ReadBuf(int Index, Byte[] Buf) =>
            AxCardDealApi.Hid_ReadBuf(m_Handle, Convert.ToByte(Index), Buf);

        //写HID扩展块数据
        public RETURNCODE Hid_WriteBuf(int Index, Byte[] Buf) =>
            AxCardDealApi.Hid_WriteBuf(m_Handle, Convert.ToByte(Index), Buf);

        //获取设备序列
        public RETURNCODE Hid_GetSeq(Byte[] seq, out UInt16 devid) =>
            AxCardDealApi.Hid_GetSeq(m_Handle, seq, out devid);

        //设置设备序列
        public RETURNCODE Hid_SetSeq(Byte[] seq, UInt16 devid) =>
            AxCardDealApi.Hid_SetSeq(m_Handle, seq, devid);

        //设置LED
        public RETURNCODE Hid_Led(UInt32 ms, int count) =>
            AxCardDealApi.Hid_Led(m_Handle, ms, count);

        //设置蜂鸣器
        public RETURNCODE Hid_Beep(UInt32 ms, int count) =>
            AxCardDealApi.Hid_Beep(m_Handle, ms, count);


        //开始或结束键盘模式
        public RETURNCODE SetKeyBoard(bool bStart) =>
            AxCardDealApi.SetKeyBoard(m_Handle, bStart);

        //获取输入内容
        public RETURNCODE GetKeyBoard(Byte[] key, out Byte keylen, out bool bconfirm) =>
            AxCardDealApi.GetKeyBoard(m_Handle, key, out keylen, out bconfirm);


        //设置参数版本
        public RETURNCODE FormatSetParamVer(int paramver) =>
            AxCardDealApi.FormatSetParamVer(m_Handle, paramver);

        //获取参数版本
        public RETURNCODE FormatGetParamVer(out int paramver) =>
            AxCardDealApi.FormatGetParamVer(m_Handle, out paramver);

        //MF1卡设置空白密码
        public RETURNCODE FormatSetEmptyKey(Byte enctype, Byte[] key) =>
            AxCardDealApi.FormatSetEmptyKey(m_Handle, enctype, key);

        //设置M1卡基本扇区号等
        public RETURNCODE Format11SetSects(int sectbase, int sectmoney, int sectctrl, int sectlist, int listcount) =>
            AxCardDealApi.Format11SetSects(m_Handle, sectbase, sectmoney, sectctrl, sectlist, listcount);

        //获取M1卡基本扇区号等
        public RETURNCODE Format11GetSects(out int sectbase, out int sectmoney, out int sectctrl, out int sectlist, out int listcount) =>
            AxCardDealApi.Format11GetSects(m_Handle, out sectbase, out sectmoney, out sectctrl, out sectlist, out listcount);

        //设置M1卡工作餐扇区
        public RETURNCODE Format11SetDinnerSect(int sectdinner) =>
            AxCardDealApi.Format11SetDinnerSect(m_Handle, sectdinner);

        //获取M1卡工作餐扇区
        public RETURNCODE Format11GetDinnerSect(out int sectdinner) =>
            AxCardDealApi.Format11GetDinnerSect(m_Handle, out sectdinner);

        //设置M1卡其它扇区号等
        public RETURNCODE Format11SetOtherSect(int sectother, int secttype) =>
            AxCardDealApi.Format11SetOtherSect(m_Handle, sectother, secttype);

        //获取M1卡其它扇区号等
        public RETURNCODE Format11GetOtherSect(out int sectother, out int secttype) =>
            AxCardDealApi.Format11GetOtherSect(m_Handle, out sectother, out secttype);

        //设置主密钥
        public RETURNCODE Format11SetMainKey(Byte[] mainkey) =>
            AxCardDealApi.Format11SetMainKey(m_Handle, mainkey);

        //制作参数卡
        public RETURNCODE Format11MakeParamCard() =>
            AxCardDealApi.Format11MakeParamCard(m_Handle);

        //回收参数卡
        public RETURNCODE Format11RecyleParamCard() =>
            AxCardDealApi.Format11RecyleParamCard(m_Handle);

        
        

        //初始化格式化应用卡
        public RETURNCODE FormatInitCard(String formatName) =>
            AxCardDealApi.FormatInitCard(m_Handle, formatName);

        //读取格式化应用卡
        public RETURNCODE FormatReadCard(String formatName) =>
            AxCardDealApi.FormatReadCard(m_Handle, formatName);

        //写格式化应用卡
        public RETURNCODE FormatWriteCard() =>
            AxCardDealApi.FormatWriteCard(m_Handle);

        //回收格式化卡数据
        public RETURNCODE FormatRecyleCard(String formatName) =>
            AxCardDealApi.FormatRecyleCard(m_Handle, formatName);

        //格式化应用卡操作参数，取格式化名称
        public String FormatGetFormatName()
        {
            // PtrToStringAnsi copies the native ANSI text into a new string and gives null for a
            // zero pointer; the native memory is not released here. The card number, name and work
            // number getters below work the same way.
            IntPtr ptr = AxCardDealApi.FormatGetFormatName(m_Handle);
            return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
        }

        //格式化应用卡的卡号，必须要大于0才正确
        public UInt32 FormatGetCardNo() =>
            AxCardDealApi.FormatGetCardNo(m_Handle);

        //格式化应用卡的卡号的字符串形式
        public String FormatGetCardNoString()
        {
            IntPtr ptr = AxCardDealApi.FormatGetCardNoString(m_Handle);
            return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
        }

        //格式化应用卡的类别
        public int FormatGetCardCls() =>
            AxCardDealApi.FormatGetCardCls(m_Handle);

        //格式化应用卡的状态
        public int FormatGetCardStatus() =>
            AxCardDealApi.FormatGetCardStatus(m_Handle);

        //格式化应用卡的黑名单数量
        public int FormatGetBlackCount() =>
            AxCardDealApi.FormatGetBlackCount(m_Handle);

        //格式化应用卡的姓名
        public String FormatGetName()
        {
            IntPtr ptr = AxCardDealApi.FormatGetName(m_Handle);
            return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
        }

        //格式化应用卡的工号
        public String FormatGetWorkNo()
        {
            IntPtr ptr = AxCardDealApi.FormatGetWorkNo(m_Handle);
            return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
        }

        //格式化应用卡的使用次数限制
        public UInt32 FormatGetLimitKey() =>
            AxCardDealApi.FormatGetLimitKey(m_Handle);

        //格式化应用卡的饭堂ID
        public UInt32 FormatGetCorpId() =>
            AxCardDealApi.FormatGetCorpId(m_Handle);

        //格式化应用卡的最后交易设备ID
        public UInt16 FormatGetLastTradeDevNo() =>
            AxCardDealApi.FormatGetLastTradeDevNo(m_Handle);

        //格式化应用卡的统计数据
        public RETURNCODE FormatGetStat(out DateTime lastdate, out decimal daytotal, out int daycount, out int sectid, out int sectcount)
        {
            RETURNCODE rc;
            // Receives the total in hundredths before conversion.
            UInt32 _daytotal;
            // Eleven bytes hold the last date as text, filled by the native call.
            Byte[] Data = new Byte[11];

            // The date is parsed only when the call succeeds; otherwise it is DateTime.MinValue and
            // rc tells the caller why.
            rc = AxCardDealApi.FormatGetStat(m_Handle, Data, out _daytotal, out daycount, out sectid, out sectcount);
            lastdate = rc == RETURNCODE.RET_SUCESS ? DateTime.Parse(System.Text.Encoding.Default.GetString(Data)) : DateTime.MinValue;
            // The native total is in hundredths of a unit: 1234 becomes 12.34. It is converted
            // whatever rc is.
            daytotal = Convert.ToDecimal(_daytotal) / 100;
            return rc;
        }

        //格式化应用卡设置卡号
        public RETURNCODE FormatSetCardNo(UInt32 cardno) =>
            AxCardDealApi.FormatSetCardNo(m_Handle, cardno);

        //格式化应用卡设置类别
        public RETURNCODE FormatSetCardCls(int cls) =>
            AxCardDealApi.FormatSetCardCls(m_Handle, cls);

        //格式化应用卡设置状态
        public RETURNCODE FormatSetCardStatus(int cardstatus) =>
            AxCardDealApi.FormatSetCardStatus(m_Handle, cardstatus);

        //格式化应用卡设置黑名单数量
        public RETURNCODE FormatSetBlackCount(int blackcount) =>
            AxCardDealApi.FormatSetBlackCount(m_Handle, blackcount);

        //格式化应用卡的有效期
        public RETURNCODE FormatGetValidDate(out DateTime startDate, out DateTime endDate)
        {
            // Each buffer holds a 10-character date and a terminator; the dates are parsed only
            // when the call succeeds, otherwise both are DateTime.MinValue.
            Byte[] Data = new byte[11];
            Byte[] Data2 = new Byte[11];
            RETURNCODE rc = AxCardDealApi.FormatGetValidDate(m_Handle, Data, Data2);
            bool ok = rc == RETURNCODE.RET_SUCESS;
            // DateTime.Parse reads the text with the current culture and throws FormatException if
            // the bytes do not form a date, so a success code does not rule out an exception.
            startDate = ok ? DateTime.Parse(System.Text.Encoding.Default.GetString(Data)) : DateTime.MinValue;
            endDate = ok ? DateTime.Parse(System.Text.Encoding.Default.GetString(Data2)) : DateTime.MinValue;
            return rc;
        }

        //格式化应用卡的每日金额限制
        public Decimal FormatGetDayLimit() =>
            Convert.ToDecimal(AxCardDealApi.FormatGetDayLimit(m_Handle)) / 100;

        //格式化应用卡的每次交易金额限制
        public Decimal FormatGetConsumeLimit() =>
            Convert.ToDecimal(AxCardDealApi.FormatGetConsumeLimit(m_Handle)) / 100;

        //格式化应用卡读取饭堂钱包
        public RETURNCODE FormatGetEWallet(int WalletIndex, out UInt32 Money, out UInt32 Count, Byte[] validDate, out int Batch)
        {
            // Unlike the overload returning EWallet, this one hands back raw native values: money
            // and count as integers, and the date left as bytes in validDate, which the caller
            // sizes; the other overload uses 11 bytes.
            RETURNCODE rc;
            // The wallet date is read into the caller's validDate array.
            rc = AxCardDealApi.FormatGetEWallet(m_Handle, WalletIndex, out Money, out Count, validDate, out Batch);

            return rc;
        }


        //格式化应用卡设置姓名
        public RETURNCODE FormatSetName(string Name) =>
            AxCardDealApi.FormatSetName(m_Handle, Name);

        //格式化应用卡设置工号
        public RETURNCODE FormatSetWorkNo(string Workno) =>
            AxCardDealApi.FormatSetWorkNo(m_Handle, Workno);

        //格式化应用卡设置有效期
        public RETURNCODE FormatSetStartDate(DateTime startdate)
        {
            // The date goes to the native side as yyyy-MM-dd text, the form the read methods parse
            // back; the time of day is dropped.
            RETURNCODE rc= AxCardDealApi.FormatSetStartDate(m_Handle, startdate.ToString("yyyy-MM-dd"));
            return rc;
        }

        //格式化应用卡设置有效期
        public RETURNCODE FormatSetEndDate(DateTime enddate)
        {
            // Same yyyy-MM-dd form as the start date.
            RETURNCODE rc = AxCardDealApi.FormatSetEndDate(m_Handle, enddate.ToString("yyyy-MM-dd"));
            return rc;
        }

        //格式化应用卡设置使用次数限制
        public RETURNCODE FormatSetLimitKey(UInt32 limitkey) =>
            AxCardDealApi.FormatSetLimitKey(m_Handle, limitkey);

        //格式化应用卡设置饭堂ID
        public RETURNCODE FormatSetCorpId(UInt32 corpid) =>
            AxCardDealApi.FormatSetCorpId(m_Handle, corpid);

        //格式化应用卡设置批次号
        public RETURNCODE FormatSetBatch(UInt32 batch) =>
            AxCardDealApi.FormatSetBatch(m_Handle, batch);

        //格式化应用卡设置每日金额限制
        public RETURNCODE FormatSetDayLimit(Decimal dayconsumelimit) =>
            AxCardDealApi.FormatSetDayLimit(m_Handle, Convert.ToUInt32(dayconsumelimit * 100));

        //格式化应用卡设置饭堂单次交易限额
        public RETURNCODE FormatSetConsumeLimit(Decimal consumelimit) =>
            AxCardDealApi.FormatSetConsumeLimit(m_Handle, Convert.ToUInt32(consumelimit * 100));


        //格式化应用卡读取饭堂钱包
        public EWallet FormatGetEWallet(int WalletIndex)
        {
            RETURNCODE rc;
            // Same 11-byte date buffer as the other date reads.
            Byte[] Data = new Byte[11];
            UInt32 Money, Count;
            int Batch;
            EWallet ew;
            ew = new EWallet();
            // Index is set before the call, so even a failed read tells which wallet it was for.
            ew.Index = WalletIndex;

            rc = AxCardDealApi.FormatGetEWallet(m_Handle, WalletIndex, out Money, out Count, Data, out Batch);
            // RET_MUNVALID still carries readable values: money, count, batch and date are filled
            // in, but bValid is false. Any other failure leaves those members as new EWallet()
            // made them, with bValid false.
            if (rc == RETURNCODE.RET_SUCESS || rc ==  RETURNCODE.RET_MUNVALID)
            {
                // Hundredths to units: 2550 becomes 25.50.
                ew.Money = Convert.ToDecimal(Money) / 100;
                ew.Count = Count;
                ew.Batch = Batch;

                string s = System.Text.Encoding.Default.GetString(Data);
                // Parse throws FormatException if the buffer holds no date, so this method can
                // throw even on a success code.
                ew.ValidDate = DateTime.Parse(s);

                if (rc == RETURNCODE.RET_SUCESS)
                {
                    ew.bValid = true;
                }
                else
                {
                    ew.bValid = false;
                }
            }
            else
            {
                ew.bValid = false;
            }
            // The EWallet is returned on every path; callers tell success from bValid, since no
            // return code reaches them.
            return ew;
        }
        
        //减少钱包金额
        public RETURNCODE FormatReduceMoney(UInt16 softtag, int WalletIndex, decimal money) =>
            AxCardDealApi.FormatReduceMoney(m_Handle, softtag, WalletIndex, Convert.ToInt32(money * 100)); 

        //饭堂钱包充值
        public RETURNCODE FormatChargeMoney(UInt16 softtag, int WalletIndex, decimal money, int Batch, DateTime validDate)
        {
            String s;
            // DateTime.MinValue stands for no date: null is passed instead of yyyy-MM-dd text.
            if (validDate == DateTime.MinValue)
            {
                s = null;
            }
            else
            {
                s = validDate.ToString("yyyy-MM-dd");
            }
                
            // money*100 goes through Convert.ToInt32, which rounds to the nearest integer with
            // halves going to the even neighbour: 12.345 gives 1234 and 12.355 gives 1236. A
            // result beyond the int range throws OverflowException.
            return AxCardDealApi.FormatChargeMoney(m_Handle, softtag, WalletIndex, Convert.ToInt32(money * 100), Batch, s);
        }


        //获取智能卡应用操作
        public ICardDealFormat GetCardDealFormat(String formatName)
        {
            // The new object gets the handle value as it is now, so a later Open or Close on this
            // reader does not change the value it was given.
            return new AxCardDealFormat(m_Handle, formatName);
        }



        //CPU卡初始化简单应用文件
        public RETURNCODE cpu_init_simple_file(int size)
        {
            // The simple-file methods do no checks of their own; their arguments reach the native
            // call unchanged.
            return AxCardDealApi.cpu_init_simple_file(m_Handle, size);
        }

        //在简单应用MF下创建EF文件
        public RETURNCODE cpu_create_simple_file(UInt16 fileid, int size)
        {
            return AxCardDealApi.cpu_create_simple_file(m_Handle, fileid, size);
        }

        //回收文件空间
        public RETURNCODE cpu_reclaim_simple_file()
        {
            return AxCardDealApi.cpu_reclaim_simple_file(m_Handle);
        }



        //读取简单应用EF文件数据
        public RETURNCODE cpu_read_simple_file(UInt16 fileId, int startbyte, byte[] buf, int size)
        {
            // The caller supplies buf and size together; this wrapper does not compare size with
            // buf's length.
            return AxCardDealApi.cpu_read_simple_file(m_Handle, fileId, startbyte, buf, size);
        }

        //写入简单应用EF文件数据
        public RETURNCODE cpu_write_simple_file(UInt16 fileId, int startbyte, byte[] buf, int size)
        {
            return AxCardDealApi.cpu_write_simple_file(m_Handle, fileId, startbyte, buf, size);
        }


        
        //读取简单应用的卡号
        public RETURNCODE cpu_read_simple_cardno(out string name, out UInt32 logicid, out int cls)
        {
            RETURNCODE rc;
            // The name buffer is 32 bytes; the trailing zero bytes the native side leaves are cut
            // from the decoded string.
            Byte[] Data = new Byte[32];
            rc= AxCardDealApi.cpu_read_simple_cardno(m_Handle, Data, out logicid, out cls);
            if (rc == RETURNCODE.RET_SUCESS)
            {
                name = System.Text.Encoding.Default.GetString(Data).TrimEnd('\0');
            }
            else
            {
                // Empty rather than null on failure; logicid and cls still hold whatever the
                // native call put there.
                name = "";
            }
            return rc;
        }

        //写简单应用的卡号
        public RETURNCODE cpu_write_simple_cardno(string name, UInt32 logicid, int cls)
        {
            return AxCardDealApi.cpu_write_simple_cardno(m_Handle, name, logicid, cls);
        }




        /// <summary>
        /// Holds -1 while closed; every method passes this same value, so all calls on one instance
        /// go to one device handle.
        /// </summary>
        private IntPtr m_Handle;   //阅读器的句柄
    }
}
