/*
 * Keeps the reader handle and format name it is constructed with, as the ICardDealFormat
 * implementation.
 */
using System;

namespace AxCardDealDemoDll.Dll
{
    //智能卡应用操作类
    internal class AxCardDealFormat : ICardDealFormat
    {
        //对象初始化，保存阅读器句柄和格式名称
        public AxCardDealFormat(IntPtr _Handle, String _FormatName)
        {
            m_Handle = _Handle;
            m_FormatName = _FormatName;
        }

        private IntPtr m_Handle;        //阅读器的句柄
        private String m_FormatName;    //格式名称
    }
}
