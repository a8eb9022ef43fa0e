/*
 * Drives a contactless card reader through native functions in two DLLs, behind one shared
 * instance that is created on first use. OpenEquipment stores the handle from rf_init in icdev,
 * and most later methods pass that handle to a native call, keep its return code in the shared
 * state field and treat zero as success. Card data access goes in order: detect the card (request,
 * then card), authenticate a sector, then read or write a block whose address is the sector times
 * four plus the block offset. Two methods instead call the query and consume functions of the
 * other library and return their results as JSON. Most failures are caught and come back as an
 * empty string or false.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;  //引入导入命名空间
using System.Windows.Forms;
using System.Web.Script.Serialization;
namespace Card
{
    /// <summary>
    /// The constructor is private, so every caller works through Instance and shares the same
    /// icdev, state and isAuthen.
    /// </summary>
    public class NSDCard
    {
        // 定义发卡器连接标识符
        int icdev;
        // 定义发卡器连接状态
        int state;
        /// <summary>
        /// Set to true only when rf_init returns a positive handle, and cleared by CloseAllEuipment
        /// only when rf_exit returns zero; the IsComOpen setter can also change it without touching
        /// the device.
        /// </summary>
        bool isComOpen = false;
        /// <summary>
        /// Each Authentication variant sets this on success; only InitValue sets it back to false.
        /// </summary>
        bool isAuthen = false;

        // 导入发卡器动态链接库中的函数
        [DllImport("EnjoyCard.dll")]
        public static extern int ECQryEx(string strin, byte[] str);

        /// <summary>
        /// Like ECQryEx, this fills the caller's byte buffer with a response that the methods below
        /// read at fixed byte offsets.
        /// </summary>
        [DllImport("EnjoyCard.dll")]
        public static extern int ECConsume(string strin, byte[] str);

        /// <summary>
        /// Returns the connection handle that every rf_ call below takes as icdev.
        /// </summary>
        [DllImport("mwrf32.dll")]
        public static extern int rf_init(int port, Int64 baud);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_exit(int icdev);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_reset(int icdev, UInt32 sec);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_request(int icdev, char _Mode, ref UInt32 TagType);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_card(int icdev, char _Mode, ref UInt64 Snr);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_halt(int icdev);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_anticoll(int icdev, char _Bcnt, ref UInt64 IcCardNo);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_beep(int icdev, UInt32 _Msec);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_authentication(int icdev, Int32 _Mode, int _SecNr);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_load_key(int icdev, int mode, int secnr, [In]Byte[] nkey);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_load_key_hex(int icdev, int mode, int secnr, String nkey);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_write(int icdev, int adr, [In] Byte[] sdata);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_write(int icdev, int adr, [In] String sdata);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_write_hex(int icdev, int adr, [In] Byte[] sdata);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_write_hex(int icdev, int adr, [In] String sdata);
        /// <summary>
        /// Two overloads share one native name; C# picks the byte-array or the StringBuilder form
        /// from the argument type.
        /// </summary>
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_read(int icdev, int adr, [Out] Byte[] sdata);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_read(int icdev, int adr, [MarshalAs(UnmanagedType.LPStr)] StringBuilder sdata);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_read_hex(int icdev, int adr, [Out] Byte[] sdata);
        [DllImport("mwrf32.dll")]
        public static extern Int16 rf_read_hex(int icdev, int adr, [MarshalAs(UnmanagedType.LPStr)]StringBuilder sdata);
        [DllImport("mwrf32.dll")]
        public static extern int a_hex(string oldValue, ref string newValue, Int16 len);
        [DllImport("mwrf32.dll")]
        public static extern void hex_a(ref string oldValue, ref string newValue, int len);
        /// <summary>
        /// KeyA and KeyB are passed by ref to a single byte, so a caller passing the first element
        /// of an array gives native code the address of that array's storage.
        /// </summary>
        [DllImport("mwrf32.dll")]
        public static extern int rf_changeb3(int icdev, byte SecNr, ref byte KeyA, byte B0, byte B1, byte B2, byte B3, byte Bk, ref byte KeyB);
        [DllImport("mwrf32.dll")]
        public static extern int rf_restore(int icdev, int adr);
        [DllImport("mwrf32.dll")]
        public static extern int rf_decrement(int icdev, int adr, UInt64 Value);
        [DllImport("mwrf32.dll")]
        public static extern int rf_increment(int icdev, int adr, UInt64 Value);
        [DllImport("mwrf32.dll")]
        public static extern int rf_readval(int icdev, int adr, ref UInt64 Value);
        [DllImport("mwrf32.dll")]
        public static extern int rf_initval(int icdev, int adr, UInt64 Value);
        /// <summary>
        /// Called with ref to element 0 of a buffer, so the version text is written into that
        /// array.
        /// </summary>
        [DllImport("mwrf32.dll")]
        public static extern int rf_getver(int icdev, ref Byte buff);
        [DllImport("mwrf32.dll")]
        public static extern int rf_select(int icdev, UInt64 Snr, ref byte Size);
        [DllImport("mwrf32.dll")]
        public static extern int rf_authentication_pass(int icdev, Int32 _Mode, int Addr, [In] Byte[] passbuff); 

        /// <summary>
        /// The setter changes only the flag, not the device connection.
        /// </summary>
        public bool IsComOpen { set { this.isComOpen = value; } get { return isComOpen; } }
        private NSDCard()
        {
            InitValue();
        }
        /// <summary>
        /// A handle of zero means no connection; CloseAllEuipment calls rf_exit only when icdev is
        /// greater than zero.
        /// </summary>
        private void InitValue()
        {
            icdev = 0;
            isAuthen = false;
        }
        private static NSDCard instance;
        /// <summary>
        /// 返回应用对象
        /// </summary>
        public static NSDCard Instance
        {
            get
            {
                // Created on first access; later accesses return the same object.
                if (instance == null)
                {
                    instance = new NSDCard();
                }

                return instance;
            }
        }
        /// <summary>
        /// 打开设备
        /// </summary>
        /// <returns>返回打开设备是否成功，如果成功返回true，失败返回false</returns>
        public bool OpenEquipment()
        {
            // Cleared first so that a failed or throwing rf_init reports false.
            isComOpen = false;
            // The port (0) and baud rate (115200) are fixed. A positive return is the handle; zero
            // or a negative value is still stored in icdev but leaves isComOpen false.
            try
            {
                // 初始化发卡器通讯端口
                icdev = rf_init(0, 115200);//每次连接完读卡设备必须重连
                // 如果初始化正确，则返回一个端口连接标识符，=NSDCard.icdev
                if (icdev > 0)
                {
                    isComOpen = true;
                }
            }
            catch
            {
                // Covers exceptions from the native call, such as the DLL not being found.
                return false;
            }
            return isComOpen;
        }
        /// <summary>
        /// 查卡号
        /// </summary>
        /// <param name="strin"></param>
        /// <returns></returns>
        public string GetCardNumByCRM(string strin)
        {
            // ECQryEx writes its response into this 2048-byte buffer, which is then read at fixed
            // offsets.
            byte[] str = new byte[2048];
            string jsonvalue = "";
            try
            {
                // strin goes to the library unchanged; any result other than zero leaves jsonvalue
                // empty.
                state = ECQryEx(strin, str);
                if (state == 0)
                {
                    // The card number is the 20 bytes at offsets 22 through 41 of the response.
                    byte[] id = new byte[20];
                    for (int i = 0; i < 20; i++)
                    {
                        id[i] = str[22 + i];
                    }
                    // Only 12 bytes, offsets 172 through 183, are copied into this 20-byte array,
                    // so its last eight bytes stay zero. String.Trim does not remove NUL
                    // characters, which is why Replace removes them afterwards.
                    byte[] balance = new byte[20];
                    for (int i = 0; i < 12; i++)
                    {
                        balance[i] = str[172 + i];
                    }

                    NSDCardInfo info = new NSDCardInfo();
                    // Encoding.Default is the machine's ANSI code page, so how non-ASCII bytes
                    // decode depends on system settings.
                    info.cardNumber = System.Text.Encoding.Default.GetString(id).Trim() ;
                    info.cardBalance = System.Text.Encoding.Default.GetString(balance).Trim().Replace("\0","");
                    // The JSON keys are the serialized member names of NSDCardInfo, for example
                    // cardNumber and cardBalance.
                    JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                    jsonvalue = javaScriptSerializer.Serialize(info);
                }
            }
            catch
            {

            }
            // Empty when the query fails or throws; otherwise a JSON object.
            return jsonvalue;
        }

        /// <summary>
        /// 退房结账扣款和余额批量退款同时进行
        /// </summary>
        /// <param name="strin"></param>
        /// <returns></returns>
        public string payAndRetund(string strin)
        {
            // Builds a fixed-width request: "2" left-justified in a ten-character field, a
            // constant run of fields, then 974 spaces.
            StringBuilder sb = new StringBuilder(1024);
            string number = "2".PadRight(10);
            sb.Append(number); 
            sb.Append("11001     01        01        01                  ");
            for (int i = 0; i < 974; i++)
            {
                sb.Append(" ");
            }
            byte[] str = new byte[2048];
            string jsonvalue = "";
            try
            {
                // On a zero result, only the 20-byte card number at offsets 22 through 41 is taken
                // from the response.
                state = ECConsume(sb.ToString(), str);
                if (state == 0)
                {
                    byte[] id = new byte[20];
                    for (int i = 0; i < 20; i++)
                    {
                        id[i] = str[22 + i];
                    }
                    CardInfo info = new CardInfo();
                    info.cardNumber = System.Text.Encoding.Default.GetString(id);
                    
                    JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                    jsonvalue = javaScriptSerializer.Serialize(info);
                }
            }
            catch
            {

            }
            return jsonvalue;
        }

        /// <summary>
        /// 设备获取版本号
        /// </summary>
        /// <returns></returns>
        public string EquipmentGetver()
        {
            string equipmentVer = "";
            try
            {
                // Native code writes the version text into this buffer, starting at element 0.
                byte[] getverbuff = new byte[64];

                state = NSDCard.rf_getver(icdev, ref getverbuff[0]);
                // All 64 bytes are decoded whatever state holds, so unused trailing zero bytes
                // come through as NUL characters.
                equipmentVer = Encoding.ASCII.GetString(getverbuff);
            }
            catch
            { }
            return equipmentVer;
        }



        /// <summary>
        /// 关闭设备
        /// </summary>
        public void CloseAllEuipment()
        {
            try
            {
                // rf_exit runs only when a handle exists.
                if (icdev > 0)
                {
                    state = NSDCard.rf_exit(icdev);
                }
                // When rf_exit was skipped, this test sees the state left by the previous native
                // call.
                if (state == 0)
                {
                    icdev = 0;
                    isComOpen = false;
                }
            }
            catch
            { }
        }
        /// <summary>
        /// 获取卡序列号（卡片IC卡射频ID号，不同于卡中数据）
        /// </summary>
        /// <returns></returns>
        public string GetCardNumb()
        {
            // The mode is the character '0' (code 0x30), not the value zero. The request must
            // succeed before rf_card is asked for the serial number.
            UInt32 tagType = 0;
            UInt64 snr = 0;
            string cardNo = System.String.Empty;

            try
            {
                // 识别发卡器范围内的M1卡
                state = NSDCard.rf_request(icdev, '0', ref tagType);
                if (state == 0)
                {
                    // 获取M1卡的序列号
                    state = NSDCard.rf_card(icdev, '0', ref snr);
                    if (state == 0)
                    {
                        // 返回10进制卡序列号
                        cardNo = snr.ToString();

                        // 每张M1卡固定一组物理序列号，可根据序列号确定卡的唯一性
                    }
                }
            }
            catch
            { }
            return cardNo;
        }

        /// <summary>
        /// Converts the byte to its decimal text and then to one char, so mode 1 becomes '1'. A
        /// mode of 10 or more gives a two-character string, Char.Parse throws, and the catch
        /// returns an empty string.
        /// </summary>
        public string GetCardNum(Byte mode)
        {
            UInt32 tagType = 0;
            UInt64 snr = 0;
            string cardNo = System.String.Empty;

            try
            {
                // 识别发卡器范围内的M1卡
                state = NSDCard.rf_request(icdev, Char.Parse(mode.ToString()), ref tagType);
                if (state == 0)
                {
                    // 获取M1卡的序列号
                    state = NSDCard.rf_card(icdev, Char.Parse(mode.ToString()), ref snr);
                    if (state == 0)
                    {
                        // 返回10进制卡序列号
                        cardNo = snr.ToString();

                        // 每张M1卡固定一组物理序列号，可根据序列号确定卡的唯一性
                    }
                }
            }
            catch
            { }
            return cardNo;
        }

        /// <summary>
        /// 卡片验证
        /// </summary>
        /// <returns></returns>
        public bool Authentication()
        {
            // Uses mode 4 and sector 0, the same pair load_key loads its key into.
            try
            {
                // 密码验证
                state = NSDCard.rf_authentication(icdev, 4, 0);
                if (state == 0)
                {
                    isAuthen = true;
                    return (isAuthen);
                }
            }
            catch
            { }
            return false;
        }

        
        /// <summary>
        /// 卡片验证
        /// </summary>
        /// <returns></returns>
        public bool Authentication(byte secnr)
        {
            // Uses mode 0 with the given sector, the same mode LoadKey uses.
            try
            {
                //密码扇区验证
                state = NSDCard.rf_authentication(icdev, 0, secnr);

                if (state == 0)
                {
                    isAuthen = true;
                    return (isAuthen);
                }
            }
            catch
            { }
            return false;
        }

        public bool AuthenticationPass()
        {
            // The key bytes are sent with the call itself, so no earlier rf_load_key is needed for
            // this path.
            Byte[] passbuff = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            try
            {
                //密码扇区验证
                state = NSDCard.rf_authentication_pass(icdev, 0, 4, passbuff);//通道密码
                if (state == 0)
                {
                    isAuthen = true;
                    return (isAuthen);
                }
            }
            catch
            { }
            return false;
        }
        /// <summary>
        /// 选择卡
        /// </summary>
        /// <param name="cardnumber"></param>
        /// <returns></returns>
        public string SelectCard(uint cardnumber)
        {
            // Empty on failure; on success, the size byte from the card as decimal text. There is
            // no try/catch here, so exceptions reach the caller.
            string pucSize = string.Empty;
            byte byteSize = 0;
            // 识别发卡器范围内的M1卡
            state = NSDCard.rf_select(icdev, cardnumber, ref byteSize);
            if (state == 0)
            {
                pucSize = byteSize.ToString();
            }
            return pucSize;
        }

        public bool load_key()
        {
            // Loads this fixed six-byte key into mode 4, sector 0, the slot that the parameterless
            // Authentication uses.
            Byte[] key = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            state = NSDCard.rf_load_key(icdev, 4, 0, key);
            if (state == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The key array goes to native code as given; its length is not checked here.
        /// </summary>
        public bool LoadKey(byte secnr, byte[] key)
        {
            state = NSDCard.rf_load_key(icdev, 0, secnr, key);
            if (state == 0)
            {
                return true;
            }
            return false;
        }

        //写卡
        public bool WriteCode(string writestring)
        {
            // Detects the card with mode '0', authenticates sector 1, then writes block 4, which
            // is block 0 of sector 1 under the sector times four scheme.
            bool isWriteSec = false;
            // 读取卡序列号
            if (!string.IsNullOrEmpty(GetCardNumb()))
            {
                if (Authentication(1))
                {
                    // 写函数的第二个参数“_Adr”指的是块地址
                    state = NSDCard.rf_write(this.icdev, 4, writestring);                 

                    if (state == 0)
                    {
                        isWriteSec = true;                        
                    }
                    // The card is halted after the write whether or not it succeeded.
                    Halt();
                }
            }
            return isWriteSec;
        }

        //写卡
        public bool WriteCode(byte secnr,byte addr, byte[] writeData)
        {
            // Block address is secnr * 4 + addr; for example sector 2, offset 1 gives block 9.
            // Unlike the string overload, this one does not halt the card and has no try/catch.
            bool isWriteSec = false;
            // 读取卡序列号
            if (!string.IsNullOrEmpty(GetCardNum(1)))
            {
                if (Authentication(secnr))
                {
                    // 写函数的第二个参数“_Adr”指的是块地址
                    state = NSDCard.rf_write(this.icdev, secnr * 4 + addr, writeData);
                    if (state == 0)
                    {
                        isWriteSec = true;
                    }
                }
            }
            return isWriteSec;
        }

        public bool WriteStringCode(byte secnr, byte addr, string writestring)
        {
            // Same flow as the byte overload, but uses the string form of rf_write, which marshals
            // the string as ANSI by default.
            bool isWriteSec = false;
            // 读取卡序列号
            if (!string.IsNullOrEmpty(GetCardNum(1)))
            {
                if (Authentication(secnr))
                {
                    // 写函数的第二个参数“_Adr”指的是块地址
                    state = NSDCard.rf_write(this.icdev, secnr * 4 + addr, writestring);
                    if (state == 0)
                    {
                        isWriteSec = true;
                    }
                }
            }
            return isWriteSec;
        }

        //读卡
        public string ReadCode()
        {
            // Authenticates with mode 4, sector 0, then reads blocks 0 through 3 one after
            // another.
            string rstring = string.Empty;
            try
            {
                // 选择离发卡器最近的卡，返回卡序列号
                if (!string.IsNullOrEmpty(GetCardNumb()))
                {
                    // 验证卡密码
                    if (Authentication())
                    {
                        // 申请读取数据时的存储缓冲区
                        Byte[] sdata = new byte[16];
                        Byte[] sdata1 = new byte[16];
                        Byte[] sdata2 = new byte[16];
                        Byte[] sdata3 = new byte[16];

                        // 读函数的第二个参数“_Adr”指的是块地址，
                        // 具体情况可参考所用卡型的公司所发资料及德卡卡片操作说明手册
                        state = NSDCard.rf_read(this.icdev, 0, sdata);
                        state = NSDCard.rf_read(this.icdev, 1, sdata1);
                        state = NSDCard.rf_read(this.icdev, 2, sdata2);
                        state = NSDCard.rf_read(this.icdev, 3, sdata3);
                        // state holds only the result of the block 3 read, and only the block 0
                        // bytes are decoded.
                        if (state == 0)
                        {
                            // 如果读成功，返回读到的数据
                            rstring = System.Text.Encoding.UTF8.GetString(sdata);
                        }
                        // Halt runs only after a successful authentication.
                        Halt();
                    }
                }
            }
            catch
            { }
            return rstring;
        }

        //读卡
        public string ReadStringCode(byte secnr, byte addr)
        {
            // Reads the block at secnr * 4 + addr through the StringBuilder overload; the text is
            // cut to 16 characters, so a 20-character result keeps its first 16.
            string rstring = string.Empty;
            try
            {
                // 选择离发卡器最近的卡，返回卡序列号
                if (!string.IsNullOrEmpty(GetCardNum(1)))
                {
                    // 验证卡密码
                    if (Authentication(secnr))
                    {
                        // 申请读取数据时的存储缓冲区
                        StringBuilder sdata = new StringBuilder();

                        // 读函数的第二个参数“_Adr”指的是块地址，
                        // 具体情况可参考所用卡型的公司所发资料及德卡卡片操作说明手册
                        state = NSDCard.rf_read(this.icdev, secnr * 4 + addr, sdata);
                       
                        if (state == 0)
                        {
                            // 如果读成功，返回读到的数据
                            rstring = sdata.ToString();
                            if (rstring.Length > 16)
                            {
                                rstring = rstring.Substring(0, 16);
                            }
                        }
                    }
                }
            }
            catch
            { }
            return rstring;
        }

        //读卡字节
        public Byte[] ReadCode(byte secnr, byte addr)
        {
            // The 16-byte buffer is returned in every case, so a failed detection or
            // authentication gives all zeros, which looks the same as a block that holds zeros.
            Byte[] sdata = new byte[16];
            try
            {
                // 选择离发卡器最近的卡，返回卡序列号
                if (!string.IsNullOrEmpty(GetCardNum(1)))
                {
                    // 验证卡密码
                    if (Authentication(secnr))
                    {
                        // 读函数的第二个参数“_Adr”指的是块地址，
                        // 具体情况可参考所用卡型的公司所发资料及德卡卡片操作说明手册
                        state = NSDCard.rf_read(this.icdev, secnr * 4 + addr, sdata);
                    }
                }
             
            }
            catch
            { }
            return sdata;
        }
        /// <summary>
        /// 使当前卡片进入休眠状态
        /// </summary>
        /// <returns></returns>
        public bool Halt()
        {
            // Halts the card currently selected on this handle; state keeps the result.
            state = NSDCard.rf_halt(icdev);
            if (state == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设备自检
        /// </summary>
        /// <returns></returns>
        public bool EquipmentReset()
        {
            // Passes 10 to rf_reset and, on a non-zero result, calls Equipmentbeep before
            // returning false.
            state = NSDCard.rf_reset(icdev, 10);
            if (state == 0)
            {
                return true;
            }
            else
            {
                Equipmentbeep(10);
                return false;
            }
        }
        /// <summary>
        /// 设备鸣响
        /// </summary>
        /// <param name="timelong"></param>
        /// <returns></returns>
        public bool Equipmentbeep(int timelong)
        {
            // Returns false without any device call.
            return false;
        }
        /// <summary>
        /// 更改密码秘钥信息
        /// </summary>
        /// <param name="oldpassword"></param>
        /// <param name="newpassword"></param>
        /// <returns></returns>
        public bool ChangePassword(string oldpassword, string newpassword)
        {
            // Calls rf_changeb3 for sector 1 with two fixed six-byte key arrays and constant B0–B3
            // and Bk bytes.
            Byte[] Key_A = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            Byte[] Key_B = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            state = NSDCard.rf_changeb3(icdev, 1, ref Key_A[0], 0xff, 0x07, 0x80, 0x69, 0x00, ref Key_B[0]);

            if (state == 0)
            {               
                return true;
            }
            return false;
        }
        /// <summary>
        /// 初始化值块
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="initValue"></param>
        /// <returns></returns>
        public bool EquipmentInit(byte Address, uint initValue)
        {
            // The byte address is widened to int and the value to UInt64 for the native call.
            state = NSDCard.rf_initval(icdev, Address, initValue);
            if (state == 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 读值块
        /// </summary>
        /// <param name="Address"></param>
        /// <returns></returns>
        public bool EquipmentReadval(byte Address)
        {
            UInt64 readValue = 0;
            // Returns only whether the read succeeded; the value read stays in a local variable.
            state = NSDCard.rf_readval(icdev, Address, ref readValue);
            if (state == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the native increment result is zero.
        /// </summary>
        public bool EquipmentInCrement(byte Address, UInt32 addValue)
        {
            state = NSDCard.rf_increment(icdev, Address, addValue);
            if (state == 0)
            { return true; }
            return false;
        }

        /// <summary>
        /// Returns true only when the native decrement result is zero.
        /// </summary>
        public bool EquipmentDeCrement(byte Address, UInt32 deValue)
        {
            state = NSDCard.rf_decrement(icdev, Address, deValue);
            if (state == 0)
            {
                return true;
            }
            return false;
        }

        public bool EquipmentRestore(byte Address)
        {
            // Returns true only when the native restore result is zero.
            state = NSDCard.rf_restore(icdev, Address);
            if (state == 0)
            {
                return true;
            }
            return false;
        }
    }
}
