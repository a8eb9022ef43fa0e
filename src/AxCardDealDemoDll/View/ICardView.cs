using System;

namespace AxCardDealDemoDll.View
{
    //卡片视图接口
    public interface ICardView
    {
        // 初始化
        void Create();
    }

    // 新卡至，新卡号回调函数
    public delegate void FuncNewCard(UInt64 phyno);
}
