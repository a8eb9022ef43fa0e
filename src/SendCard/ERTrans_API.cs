using System;
using System.Text;
using System.Runtime.InteropServices;

namespace SendCard 
{
    /// <summary>
    /// P/Invoke bindings to the native ERTrans library. OpenReaderAfterParam or OpenReaderXML must
    /// succeed before any card call, and CloseReader releases the port afterwards.
    /// </summary>
    public class ERTrans_API
    {
        /// <summary>
        /// Mirror of the native card record. Field order and types must stay as they are, because
        /// the library reads the struct by layout.
        /// </summary>
        public struct TER690CardInfo
        {
            public int CardNo;             //卡号
            /// <summary>
            /// The native side expects 10 characters here, inline in the record.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public char[] CardName; //[10]             //姓名
            public int CardBalance;		   //卡余额
            public int ChargeTimes;		   //过充计数
            /// <summary>
            /// Consumption is blocked after 3 wrong passwords of either kind.
            /// </summary>
            public int OverPwd;		   //卡内密码输入错误次数(消费密码超过3次,不能消费,超级密码超过3次,不能消费,卡片可用的密码强行到90次)
            public int DayMoney;		   //当天消费额
            public byte Period;			   //充值时段参数
            public int PeriodCount;		   //每时段消费次数
            public int MonthDay;		   //规定月份消费天数
            public int OrderGroup;		   //定餐组号	
            public byte OrderMonth;	   //当月规定天数中已领取的天数
            public byte OrderDay;  		   //当天餐标消费次数
            public byte OrderListType;  //消费标志
            public byte	CycleMealFlag; //循环定餐标志
            /// <summary>
            /// Sized to the native column count.
            /// </summary>
            public byte[] OrderList;    //[MAX_COLS] //每餐定餐标志
            public byte ReservedFlag;      //保留
            /// <summary>
            /// Values: 0 ordinary, 1 emergency, 3 may go below zero, 5 bank wallet, 7 savings
            /// privilege.
            /// </summary>
            public byte Privillege;		   //卡特权 0-普通卡 1-救急卡 3-可过负余额 5-银行钱包 7-储蓄特权
            public int EnterpriseID;	   //单位代号
        };

        /// <summary>
        /// 设置密文卡A密码验证标志
        /// </summary>
        /// <param name="CommStyle">通讯类型(1：ER用于USB通讯 2:ER用于COM通讯 11:TypeA用于USB通讯12:TypeA用于COM通讯)</param>
        /// <param name="ClockModel">密钥产生模式[2,3,55]</param>
        /// <param name="ComPort">通讯端口，如果是USB通讯，值无效</param>
        /// <param name="BaudRate">通讯波特率，如果是USB通讯，值无效</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool OpenReaderAfterParam(int CommStyle, int ClockModel, int ComPort, int BaudRate);

        /// <summary>
        /// 关闭读卡器(在串口或者USB通讯完成之后调用)
        /// </summary>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool CloseReader();

        /// <summary>
        /// 读ER690卡序号(此方法已经以被BCD码版本ReadERSerialNoStr取代)
        /// </summary>
        /// <param name="Sn">卡序号(只能是十进制数, 十六进制请转换成十进制)</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ReadERSerialNo(ref long Sn);

        /// <summary>
        /// 清空卡内容(清的是数据扇区)
        /// </summary>
        /// <param name="aSector">卡数据扇区</param>
        /// <param name="PwdA">扇区密码(包括定餐时间段区域也是用的这个密码)</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ClearICCard(int aSector, string PwdA);

        /// <summary>
        /// 清除卡数据块、密码块、以及小额钱包余额域、停车钱包余额域和累计消费次数域
        /// </summary>
        /// <param name="aSector">卡数据扇区</param>
        /// <param name="PwdA">扇区密码(包括定餐时间段区域也是用的这个密码)</param>
        /// <returns>int</returns>
        [DllImport("ERTrans")]
        public static extern int ClearICCardEx(int aSector, string PwdA);

        /// <summary>
        /// 读ER690卡内容
        /// </summary>
        /// <param name="aSector">卡片区号</param>
        /// <param name="PwdA">扇区密码(包括定餐时间段区域也是用的这个密码)</param>
        /// <param name="ER690CardInfo">读取到的卡内容</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ReadER690Card(short aSector, string PwdA, ref TER690CardInfo ER690CardInfo);

        /// <summary>
        /// 写入卡内容
        /// </summary>
        /// <param name="aSector">卡片区号</param>
        /// <param name="PwdA">扇区密码(包括定餐时间段区域也是用的这个密码)</param>
        /// <param name="ER690CardInfo">需写入卡中的信息</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool WriteER690Card(short aSector, string PwdA, TER690CardInfo ER690CardInfo);
        
        /// <summary>
        /// 读取卡内容（XML格式）
        /// </summary>
        /// <param name="aSector">卡片区号</param>
        /// <param name="PwdA">扇区密码(包括定餐时间段区域也是用的这个密码)</param>
        /// <param name="ReadCardXml">卡内容信息(xml格式)</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ReadER690CardXML(short aSector, string PwdA,StringBuilder ReadCardXml);

        /// <summary>
        /// 写入卡内容（XML格式）
        /// </summary>
        /// <param name="V1CardInfo">需写入卡中的信息(XML格式)</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool WriteER690CardXML(string V1CardInfo);

        /// <summary>
        /// 打开读卡器(需要配置文件ER.ini)
        /// </summary>
        /// <param name="ERReader">读卡器参数[通讯类型_通讯端口号_通讯速率_是否允许读写M1卡(默认为0:不允许 1：允许)_密钥产生模式_公司代码_密钥]</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern byte OpenReaderXML(string ERReader);

        /// <summary>
        /// 根据指定的密钥类型和密钥内容验证扇区密钥的正确性, 如果不正确, 则使用新密钥重设
        /// </summary>
        /// <param name="aSectorNo">欲验证的扇区号(0-15)</param>
        /// <param name="pwdType">密钥类型（0：A密钥 1：B密钥）</param>
        /// <param name="AccessPwd">用于验证扇区密钥的存取密码(6个字符固定长度)</param>
        /// <param name="PwdA">以"G,H,L,K"为分隔符的A密钥</param>
        /// <param name="PwdB">以"G,H,L,K"为分隔符的B密钥</param>
        /// <param name="ControlCode">以"G,H,L,K"为分隔符的控制字节</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern int WriteSectorPwdEx(int aSectorNo, int pwdType, string AccessPwd, string PwdA, string PwdB, string ControlCode);
 

        /// <summary>
        /// 读取卡序列号
        /// </summary>
        /// <param name="Sn">卡序列号</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern byte ReadERSerialNoStr(StringBuilder Sn);

        /// <summary>
        /// 设置CPU卡AID
        /// </summary>
        /// <param name="aAIDType">14-标准AID, 15-自定义AID</param>
        /// <param name="aMifareID">自定义AID</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool SetCTReaderAID(int aAIDType, string aMifareID);

        /// <summary>
        /// 读取指定扇区指定块中的内容
        /// </summary>
        /// <param name="aSectorNo">指定扇区号（0-15）</param>
        /// <param name="aBlockNo">指定块号（0-3）</param>
        /// <param name="pwdType">密钥类型（0：A密钥 1：B密钥）</param>
        /// <param name="Pwd">密钥内容</param>
        /// <param name="BlockData">读板块返回的数据</param>
        /// <returns>
        /// 1:成功
        /// ER_ERROR=0:ER透传失败
        /// ER_TRANSMIT_ERROR=11: Mifare传送指令失败
        /// ER_PACK_RESTORE_APDU_ERROR=100: Mifare传送指令数据包存储失败
        /// ER_AUTHENTICATION_PASSWORD_ERROR=102:Mifare操作认证失败
        /// </returns>
        [DllImport("ERTrans")]
        public static extern byte ReadBlockEx(int aSectorNo, int aBlockNo, int pwdType, string Pwd, StringBuilder BlockData);

        /// <summary>
        /// 写入指定扇区指定块中的内容
        /// </summary>
        /// <param name="aSectorNo">指定扇区号（0-15）</param>
        /// <param name="aBlockNo">指定块号（0-3）</param>
        /// <param name="pwdType">密钥类型（0：A密钥 1：B密钥）</param>
        /// <param name="Pwd">密钥内容</param>
        /// <param name="BlockData">写入块的数据</param>
        /// <returns>
        /// 1:成功
        /// ER_READOPEN_NULL=251:未打开读卡器
        /// ER_READER_NULL=252:读卡器打开失败
        /// ER_FUNC_ERROR=253:(当前读卡器或者其API动态库版本过低) 函数调用错误
        /// ER_GEN_KEY_MODE_ERROR=254:密钥生成错误, 请确认API动态库与NFPC20.dll动态库的版本一致
        /// ER_PARAMETER_ERROR=255:参数错
        /// ER_SERIAL_NO_ERROR=702:M1卡序列号错误
        /// ER_SELECT_ERROR=703:选卡错误
        /// </returns>
        [DllImport("ERTrans")]
        public static extern int WriteBlockEx(int aSectorNo, int aBlockNo, int pwdType, string Pwd, string BlockData);

        /// <summary>
        /// 读Uim卡序列号
        /// </summary>
        /// <param name="Sn">返回Uim卡序列号</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern byte UimCardSNEx(StringBuilder Sn);

        /// <summary>
        /// M1认证
        /// </summary>
        /// <param name="FactoryPwd">ReadBlock(block wallpwd) + KAA</param>
        /// <param name="usePwdA">FactoryPwd对应的usePwd(ChArray2HexStr) + KAA</param>
        /// <param name="aSectorNo">扇区号</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool SetICMealCardEx(string FactoryPwd, string usePwdA, int aSectorNo);

        /// <summary>
        /// 使用接触式密钥方式(CPU卡密钥) 根据指定的控制参数在CPU中生成一组密钥
        /// </summary>
        /// <param name="DataKey">接触式密钥方式, 页码标签</param>
        /// <param name="CardParam">控制参数</param>
        /// <param name="OutDataKey">根据入口参数经计算生成的DataKey </param>
        /// <param name="OutCardParam">根据入口参数经计算生成的CardParam </param>
        /// <param name="AppHandle">窗体句柄</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern byte SetCardParamV2Ex(string DataKey, string CardParam, StringBuilder OutDataKey, StringBuilder OutCardParam, IntPtr AppHandle);


        /// <summary>
        /// 使用非接触式密钥方式(FM CPU卡) 把指定的参数的算法数据下载到对应的终端指定的算法空间中
        /// </summary>
        /// <param name="DataKey">非接触式密钥方式(FMCPU卡密钥), 页码标签(6位)</param>
        /// <param name="CardParam">控制参数</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool LoadCardParamV2(string DataKey, string CardParam);

        /// <summary>
        /// 使用接触式密钥方式(CPU卡密文接触式) 根据指定的控制参数在CPU中生成一组密钥
        /// </summary>
        /// <param name="DataKey">接触式密钥方式, 页码标签</param>
        /// <param name="CardParam">控制参数</param>
        /// <param name="OutDataKey">根据入口参数经计算生成的DataKey</param>
        /// <param name="OutCardParam">根据入口参数经计算生成的CardParam</param>
        /// <param name="AppHandle">窗体句柄</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern byte CPUSetCardParamEx(string DataKey, string CardParam, StringBuilder OutDataKey, StringBuilder OutCardParam, IntPtr AppHandle);


        /// <summary>
        /// 使用非接触式密钥方式(CPU卡密文非接触式) 把指定的参数的算法数据下载到对应的终端指定的算法空间中
        /// </summary>
        /// <param name="DataKey">非接触式密钥方式(CPU卡密钥), 页码标签(6位)</param>
        /// <param name="CardParam">控制参数</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool CPULoadCardParam(string DataKey, string CardParam);

        /// <summary>
        /// 使用接触式密钥方式(CM CPU卡) 根据指定的控制参数在CPU中生成一组密钥
        /// </summary>
        /// <param name="DataKey">接触式密钥方式, 页码标签</param>
        /// <param name="CardParam">控制参数</param>
        /// <param name="OutDataKey">根据入口参数经计算生成的DataKey</param>
        /// <param name="OutCardParam">根据入口参数经计算生成的CardParam</param>
        /// <param name="AppHandle">窗体句柄</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern byte CMCPUSetCardParamEx(string DataKey, string CardParam, StringBuilder OutDataKey, StringBuilder OutCardParam, IntPtr AppHandle);

        /// <summary>
        /// 使用非接触式密钥方式(CM CPU卡密钥) 把指定的参数的算法数据下载到对应的终端指定的算法空间中
        /// </summary>
        /// <param name="DataKey">非接触式密钥方式(CM CPU卡密钥), 页码标签(6位)</param>
        /// <param name="CardParam">控制参数</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool CMCPULoadCardParam(string DataKey, string CardParam);

        /// <summary>
        /// 应用试卡针对M1卡/CPU卡类型的判别 
        /// </summary>
        /// <param name="CardType">卡号类型</param>
        /// <param name="CardSN">返回卡号</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ReadSerialNoEx(ref byte CardType, StringBuilder CardSN);

        /// <summary>
        /// 判别新卡是否工厂默认卡
        /// </summary>
        /// <param name="aCardInfoXml">工厂卡标记XML</param>
        /// <returns>TRUE-工厂默认卡,FALSE-非工厂默认卡</returns>
        [DllImport("ERTrans")]
        public static extern bool TestCardIsFactoryEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 初始化新卡(格式化卡片)
        /// </summary>
        /// <param name="aCardInfoXml">格式化卡XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool InitCardEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 发行新卡(写入卡片信息)
        /// </summary>
        /// <param name="aCardInfoXml">发行卡片XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool IssueCardEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 发行新卡(不写入销售记录信息)
        /// </summary>
        /// <param name="aCardInfoXml">发行卡片XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool IssueCardLiteEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 读取卡信息
        /// </summary>
        /// <param name="aCardInfoXml">返回卡信息XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ReadCardEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 独立提供读卡函数：不进行透支的判别和余额有低于1元时不允许写卡的判别
        /// </summary>
        /// <param name="aCardInfoXml">返回卡信息XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ReadCardLiteEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 挂失或解除挂失
        /// </summary>
        /// <param name="aCardInfoXml">挂失或解除挂失XML命令集合</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ClearCardEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 修复、恢复(等同于解挂)
        /// </summary>
        /// <param name="aCardInfoXml">修复、恢复(等同于解挂)XML命令集合</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool RepairRestoreClearCardEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 普通充值
        /// </summary>
        /// <param name="aCardInfoXml">充值XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ChargeEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 普通扣费
        /// </summary>
        /// <param name="aCardInfoXml">扣费XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ConsumeEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 反充值
        /// </summary>
        /// <param name="aCardInfoXml">反充值XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ChargeAllowEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 反扣费
        /// </summary>
        /// <param name="aCardInfoXml">反扣费XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ConsumeAllowEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 读卡餐标
        /// </summary>
        /// <param name="aCardInfoXml">读卡餐标XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool ReadOrderMealEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 写卡餐标
        /// </summary>
        /// <param name="aCardInfoXml">写卡餐标XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool WriteOrderMealEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 读取卡红黑灰名单
        /// </summary>
        /// <param name="aCardInfoXml">返回卡红黑灰名单XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool GetCardBlackFlagEx(StringBuilder aCardInfoXml);

        /// <summary>
        /// 设置卡红黑灰名单
        /// </summary>
        /// <param name="aCardInfoXml">卡红黑灰名单XML</param>
        /// <returns></returns>
        [DllImport("ERTrans")]
        public static extern bool SetCardBlackFlagEx(StringBuilder aCardInfoXml);
    }
}
