using System;
using System.Collections.Generic;
using XManager.Common.Interface;
using XManager.Model;

namespace XManager.Logic.AchievementMonthReport
{
    /// <summary>
    /// 个人业绩月报表
    /// </summary>
    public abstract class IAchievementMonthReport
    {
        private int _year;
        private int _month;
        private DateTime _startDate;
        private DateTime _endDate;
        private string _employeeCode;
        private string _shopCode;
        /// <summary>
        /// The card performance manager and the performance computer are kept as the references
        /// passed in. Derived reports reach them only through the matching read-only properties.
        /// </summary>
        private IMemberCardPerformanceManager _memberCardPerformanceManager;
        private IPerformanceComputer _performanceComputer;
        
        /// <summary>
        /// Year and Month are read-only views of _year and _month. The constructor takes both
        /// from the start date of the period.
        /// </summary>
        public int Year
        {
            get { return _year; }
        }
        public int Month
        {
            get { return _month; }
        }
        /// <summary>
        /// The date range can be read only through StartDate and EndDate. A derived report cannot
        /// move the range after construction.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
        }
        public DateTime EndDate
        {
            get { return _endDate; }
        }
        /// <summary>
        /// EmployeeCode and ShopCode return exactly what the constructor received, with no trimming
        /// or case change. Derived queries depend on the caller passing codes in the form the data
        /// uses.
        /// </summary>
        public string EmployeeCode
        {
            get { return _employeeCode; }
        }
        public string ShopCode
        {
            get { return _shopCode; }
        }
        
        /// <summary>
        /// This is exposed only as a getter, so derived reports share the single manager given at
        /// construction and cannot swap it.
        /// </summary>
        public IMemberCardPerformanceManager MemberCardPerformanceManager
        {
            get { return _memberCardPerformanceManager; }
        }
        /// <summary>
        /// As with the manager, the computer is fixed at construction and shared by every figure
        /// the derived report produces.
        /// </summary>
        public IPerformanceComputer PerformanceComputer
        {
            get { return _performanceComputer; }
        }

        /// <summary>
        /// The constructor is the only place the period, employee, shop and both services are set.
        /// Every property is read-only, so a report instance is bound to one employee, one shop and
        /// one date range for its whole life.
        /// </summary>
        public IAchievementMonthReport(DateTime startDate, DateTime endDate, string employeeCode, string shopCode, IMemberCardPerformanceManager manager, IPerformanceComputer computer)
        {
            // The range is kept as the two dates passed in. Whether EndDate is inclusive is
            // decided by the derived reports that query with it, not here.
            this._startDate = startDate;
            this._endDate = endDate;
            this._year = startDate.Year;
            this._month = startDate.Month;
            this._employeeCode = employeeCode;
            this._shopCode = shopCode;
            this._memberCardPerformanceManager = manager;
            this._performanceComputer = computer;
        }

        /// <summary>
        /// 返回表中所有数据
        /// <para>表中数据从第0个开始，0-列1 1-列2 2-列3 3-列4</para>
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetCash();

        /// <summary>
        /// 返回报表合计项
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetAllAchievements();

        /// <summary>
        /// 会员卡业绩合计 ( 列1 列2 列3 列4 列5 列6 都可以用到) 
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetCardAchievement();

        /// <summary>
        /// 返回报表服务业绩合计项（服务1 服务2 服务3 温泉服务）
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetServiceAchievement();

        /// <summary>
        /// 会员人数列的合计
        /// </summary>
        public abstract IList<decimal> GetAllMembers();

        /// <summary>
        /// 计算会员单一消费
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetSingleCustomerValue();

        /// <summary>
        /// 计算女性单一消费
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetWomanSingleCustomerValue();

        /// <summary>
        /// 计算客单价
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetCustomerValue();

        /// <summary>
        /// 计算男性会员个数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetMemberOfMan();

        /// <summary>
        /// 计算女性会员个数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetMemberOfWoman();

        /// <summary>
        /// 计算男性积分
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetPointOfMan();

        /// <summary>
        /// 计算女性积分
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetPointOfWoman();

        /// <summary>
        /// 计算积分合计
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetPoint();
        
        /// <summary>
        /// 计算计次卡项目之和
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetTurn();

        /// <summary>
        /// 计算会员业绩
        /// </summary>
        /// <param name="ConsumptionType">消费类型 开卡 充值</param>
        /// <returns></returns>
        public abstract IList<decimal> MemberAchievement(string ConsumptionType);
        /// <summary>
        /// 会员消费
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> MemberAchievement(); 

        /// <summary>
        /// 办理会员卡附加卡
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> AddCardAchievement();

        /// <summary>
        /// 计算会员消费单数
        /// </summary>
        /// <param name="ConsumptionType"></param>
        /// <returns></returns>
        public abstract IList<decimal> MemberAchievementCount(string ConsumptionType);

        /// <summary>
        /// 全部会员消费单数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> MemberAchievementCount();

        /// <summary>
        /// 办理附卡单数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> AddCardCount();

        /// <summary>
        /// 商品业绩
        /// <param name="PayTypeName">消费类型 产品 产品套餐</param>
        /// <param name="isBox">是否商品盒</param>
        /// </summary>
        /// <param name="PayTypeName"></param>
        /// <returns></returns>
        public abstract IList<decimal> GoodsAchievement(string PayTypeName,bool isBox);

        /// <summary>
        /// 商品销售合计认为 产品和产品套餐的合计
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GoodsAchievement();

        /// <summary>
        /// 计算商品销售单数
        /// </summary>
        /// <param name="isBox">是否商品盒</param>
        /// <returns></returns>
        public abstract IList<decimal> GoodsCount(bool isBox);

        /// <summary>
        /// 全部商品销售总合计
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GoodsCount();
        
        /// <summary>
        /// 计算服务业绩区分男女
        /// </summary>
        /// <param name="Sex">true男 false女</param>
        /// <returns>服务业绩</returns>
        public abstract IList<decimal> ServiceAchievementManOrWoman(bool Sex);
        /// <summary>
        /// 计算商品销售区分男女部
        /// <param name="PayTypeName">消费类型 产品 产品套餐</param>
        /// <param name="Sex">是男性还是女性</param>
        /// </summary>
        public abstract IList<decimal> GoodsAchievementManOrWoman(string PayTypeName, bool Sex);

        /// <summary>
        /// 产品销售业绩
        /// </summary>
        public abstract IList<decimal> GoodsAchievementManOrWoman();

        /// <summary>
        /// 总计次卡项目
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> AllMembersTimesUnit();

        /// <summary>
        /// 计算系列对应的次卡项目(系列卡)
        /// </summary>
        /// <param name="PayTypeName"></param>
        /// <param name="SeriesCode"></param>
        /// <returns></returns>
        public abstract IList<decimal> UnitSeriesAchievement(string PayTypeName, string SeriesCode);

        /// <summary>
        /// 计算系列对应的次卡项目(系列卡)
        /// </summary>
        /// <param name="SeriesCode"></param>
        /// <returns></returns>
        public abstract IList<decimal> UnitSeriesAchievement(string SeriesCode);

        /// <summary>
        /// This variant takes only a series code, like UnitSeriesAchievement(string). What it
        /// returns is left to each derived report, and the result is a list of decimals read by
        /// column position.
        /// </summary>
        public abstract IList<decimal> UnitSeriesAchievement1(string SeriesCode);

        /// <summary>
        /// This is a second single-series variant. Like the other figures, its result is read by
        /// column position.
        /// </summary>
        public abstract IList<decimal> UnitSeriesAchievement2(string SeriesCode);

        /// <summary>
        /// This returns a per-column list keyed by series code. Callers index it by position in the
        /// same way as the other figure lists.
        /// </summary>
        public abstract IList<decimal> UnitSeriesCount(string SeriesCode);

        /// <summary>
        /// 获取某个系列的消费总人数
        /// </summary>
        /// <param name="SeriesCode"></param>
        /// <returns></returns>
        public abstract IList<decimal> GetPersionCountOfSeries(string SeriesCode);

        /// <summary>
        /// 获取某个系列的业绩
        /// </summary>
        /// <param name="SeriesCode"></param>
        /// <returns></returns>
        public abstract IList<decimal> GetAchievementOfSeries(string SeriesCode);

        /// <summary>
        /// 获取会员卡销售数目
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetSalesOfCard();

        /// <summary>
        /// 统计会员卡个数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetCountOfCard();

        /// <summary>
        /// 获取商品销售数目
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetSelesOfGoods();

        /// <summary>
        /// 统计商品销售数目
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetCountOfGoods();

        /// <summary>
        /// 计算开卡人数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetOpenCardMemberCount();

        /// <summary>
        /// 购买商品的会员人数会员人数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetMemberCountBuyGoods();

        /// <summary>
        /// 消费会员人数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetAllMemberCount();

        /// <summary>
        /// 计算进行服务的员工数目
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetAllServiceEmployeeCount();

        /// <summary>
        /// 所有服务的总的次数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetSendServiceAchievement();

        /// <summary>
        /// 计算会员办理的次数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetSendCardAchievement();

        /// <summary>
        /// 计算会员卡维护的次数
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetTimesCard();

        /// <summary>
        /// 会员卡牌业绩
        /// <para>返回小于一百的会员卡系列的业绩，返回大于一百的会员卡系列的业绩</para>
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetGoodsCardAchievement();

        /// <summary>
        /// 返回会员卡牌办理次数 
        /// <para>返回小于一百的会员卡系列的业绩，返回大于一百的会员卡系列的业绩</para>
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetGoodsSendCardAchievement();

        /// <summary>
        /// 会员卡牌商品盒业绩
        /// <para>会员卡系列小于100的商品盒的业绩</para>
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetBoxCardAchievement();

        /// <summary>
        /// 会员卡牌商品盒次数
        /// <para>会员卡系列小于100的商品盒的次数</para>
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetBoxSendCardAchievement();

        /// <summary>
        /// 要注意赋值的列
        /// GetCardAchievement() 会员卡销售
        /// GetAllMembers() 会员卡数
        /// GetSingleCustomerValue() 会员单一客单价
        /// GetCustomerValue() 会员客单价 
        /// GetMemberOfMan() 男性会员
        /// GetMemberOfWoman() 女性会员
        /// GetTurn() 计次卡合计 
        /// GetPoint() 积分合计
        /// GetPointOfMan() 男性积分
        /// GetPointOfWoman() 女性积分
        /// GetAllAchievements() 总销售
        /// GetServiceAchievement() 服务销售
        /// GetGoodsCardAchievement() 会员卡牌产品
        /// GetBoxCardAchievement() 会员卡牌商品盒
        /// GetGoodsCardAchievement() 会员卡牌产品
        /// GetBoxCardAchievement() 会员卡牌商品盒
        /// AllMembersTimesUnit() 合计次卡项目
        /// GoodsAchievement() 产品销售合计
        /// ServiceAchievementManOrWoman(bool Sex) 服务业绩区分男女
        /// GetGoodsCardAchievement 小于100的业绩和
        /// GetGoodsSendCardAchievement 小于100的次数和
        /// </summary>
        /// <returns></returns>
        public abstract IList<decimal> GetTest();
    }
}
