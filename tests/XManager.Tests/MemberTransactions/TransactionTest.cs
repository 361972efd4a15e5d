/*
 * Builds the shared starting state for member-transaction tests and the rows those tests hand to
 * MemberControl. Begin must run first: it starts the shop, hires employee 0001 and makes the login
 * result the current operator, saves a card level and a unit priced 100 with a 20% cost, and
 * registers a member whose MemberData fills Data. Most builders read Data.MemberCode, so calling
 * them before Begin throws a NullReferenceException. OpenCard and OpenTimesCard go through
 * ApplyCard and assert that it returns true; the other helpers only build rows in memory or read
 * stored rows back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Employees;
using XManager.Tests.Members;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.MemberTransactions
{
    /// <summary>
    /// A shop with employee 0001 logged in, a card level, an item and a registered member, as the
    /// sale forms find them; helpers for what those forms pass and for reading back what was stored.
    /// </summary>
    public abstract class TransactionTest : MemberTest
    {
        /// <summary>
        /// Set by Begin to the registered member's data in shop S001, and null until then.
        /// </summary>
        protected MemberData Data;
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own control.
        /// </summary>
        protected readonly ConsumptionInfoControl Tickets = new ConsumptionInfoControl();
        /// <summary>
        /// Computed once, when the class is first used, so a run that crosses midnight keeps the
        /// earlier day.
        /// </summary>
        protected static readonly string Today = DateTime.Today.ToString("yyyyMMdd");

        protected void Begin()
        {
            StartShop();
            // The employee must exist and be allowed to log in before Login is called on the next
            // line.
            EmployeeControlTests.Hire("小王", "01", "pw", true);
            RunTimeData.Instance.CurrentOperator = Members.Login("小王", "S001", "pw");
            new MemberCardLevelControl().Save(new MemberCardLevelSetup { Name = "金卡", ShopCode = "S001" });
            // Cost type % with CostNum 20 on price 100 is the combination that
            // UnitSalesAndCostTests reads back as a per-use cost of 20.
            Assert.True(new UnitInfoControl().SaveList(new List<UnitInfo> { new UnitInfo { Name = "面护", ShopCode = "S001", Price = 100m, CostType = "%", CostNum = 20m } }));
            // Register returns the member, and its MemberNum with shop S001 keys the MemberData
            // lookup.
            Data = Members.GetMemberData(Register("张三", "13900000001", "E01").MemberNum, "S001");
        }

        /// <summary>A card opened by ApplyCard, paid in cash (times card: with no sale).</summary>
        protected MemberCardInfo OpenCard(decimal balance)
        {
            MemberCardInfo card = Card(balance);
            // The balance is charged as a card sale line and settled by one payment of the same
            // amount, so the sale and the payment match.
            Assert.True(Members.ApplyCard(card, Data, Sale("会员卡", "001", balance), null, new[] { Pay("010", balance) }, null, null, new List<TotalRoyalty>(), null, null));
            return card;
        }

        protected MemberTimesCard OpenTimesCard(out MemberTimesCardItem item)
        {
            // The card and its single item both carry 10 uses. Only the card, the item and the
            // member data are passed to ApplyCard, and every other argument is null.
            MemberTimesCard card = TimesCard(10);
            item = Item(10);
            Assert.True(Members.ApplyCard(null, card, new[] { item }, Data, null, null, null, null, null, null, null, null, null, null, null));
            return card;
        }

        /// <summary>
        /// Queries by the type's class name plus an optional clause. For example,
        /// One&lt;MemberCardInfo&gt;("where Code = 'hyk9'") runs "from MemberCardInfo where Code =
        /// 'hyk9'". Single throws unless exactly one row matches.
        /// </summary>
        protected static T One<T>(string where = "") => All<T>("from " + typeof(T).Name + " " + where).Single();

        /// <summary>
        /// Reads the row again by its Id, so what was stored can be compared with the object in
        /// memory.
        /// </summary>
        protected static T Stored<T>(T row) where T : BasicInfo => Reload<T>(row.Id);

        protected ConsumptionInformation Sale(string type, string goods, decimal money) => Line(type, goods, money, Data.MemberCode);

        /// <summary>
        /// Code is left empty and the card lapses one year from today.
        /// </summary>
        protected MemberCardInfo Card(decimal balance) => new MemberCardInfo { MemberCode = Data.MemberCode, EntityCardCode = "E01", MemberCardTypeCode = "001", MemberCardTypeName = "金卡", CardBalance = balance, CardState = true, ShopCode = "S001", AddDate = DateTime.Now, NullificationDate = DateTime.Today.AddYears(1), TransactCardDate = DateTime.Now, Code = "" };

        /// <summary>
        /// Sales is 100 per use, so 10 uses give Sales 1000. AllTimes and ResidualTimes start
        /// equal.
        /// </summary>
        protected MemberTimesCard TimesCard(int times, string code = "") => new MemberTimesCard { Code = code, MemberCode = Data.MemberCode, EntityCardCode = "E01", CardTypeCode = "K1", CardTypeName = "面护卡", AllTimes = times, ResidualTimes = times, Sales = times * 100m, CardState = true, ShopCode = "S001", Source = "前台", StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), AddDate = DateTime.Now };

        protected static MemberTimesCardItem Item(int times, string card = "") => new MemberTimesCardItem { TimesCardCode = card, UnitTypeCode = "001", UnitTypeName = "面护", CardTypeName = "面护卡", AllTimes = times, ResidualTimes = times, ShopCode = "S001", EndDate = DateTime.Today.AddYears(1) };

        /// <summary>
        /// The service shop can differ from MemberShopCode, which stays S001, so a service booked
        /// in another shop can be modelled.
        /// </summary>
        protected MemberTimesCardServiceMatter Service(string card, string shop = "S001") => new MemberTimesCardServiceMatter { TimesCardCode = card, UnitCode = "001", MemberNum = Data.MemberCode, ShopCode = shop, MemberShopCode = "S001", EmployeeNum = "0001", ServiceTime = DateTime.Now, AddDate = DateTime.Now };

        protected XManager.Model.MemberIntegralDetailInfo Points(int points) => new XManager.Model.MemberIntegralDetailInfo { MemberCode = Data.MemberCode, Integral = points, ShopCode = "S001" };

        protected CardModifiedLog Log(string what) => new CardModifiedLog { MemberCode = Data.MemberCode, Opertaion = what, ShopCode = "S001", AddDate = DateTime.Now };

        protected static ConsumptionRoyalty Commission(ConsumptionInformation line, decimal money) => XManager.Tests.Tickets.TicketTests.Royalty(line, "0001", money);

        /// <summary>
        /// A held order of the member with employee 0001 working on it and a reminder, marked
        /// released (archived) as the sale form does when it settles it.
        /// </summary>
        protected OperationSuspend Held()
        {
            OperationSuspend order = new OperationSuspend { OperationType = "开单", MemberCode = Data.MemberCode, MemberName = "张三", ShopCode = "S001", Content = "面护" };
            // The employee's working state is stored with the order, and the reminder is then
            // linked through order.TicketCode as it stands after Suspend.
            Assert.True(new OperationSuspendControl().Suspend(order, new List<EmployeeWorkingState> { new EmployeeWorkingState { EmployeeCode = "0001", MemberCode = Data.MemberCode, ShopCode = "S001" } }));
            Assert.True(new SuspendRemindControl().SaveSuspendRemind(new[] { new SuspendRemind { TicketCode = order.TicketCode, RemindContent = "加钟", remindtime = DateTime.Now, startTime = DateTime.Now } }));
            // Only the returned object is changed, after both saves, so the stored order keeps
            // whatever state Suspend gave it.
            order.State = 1;
            return order;
        }

        /// <summary>
        /// A coupon issued to the member, marked used as the sale form does before it settles.
        /// </summary>
        protected CouponInfo Coupon()
        {
            CouponControl coupons = new CouponControl();
            CouponTypeInfo type = coupons.setCouponTypeInfo("满100减20", 20, "", DateTime.Today, DateTime.Today.AddDays(30), "MJ");
            Assert.True(coupons.SaveCouponType(type) && coupons.SaveCouponInfo("", type, new MemberInfo { MemberNum = Data.MemberCode, Name = "张三" }));
            // Single holds because the member has just this one coupon in S001.
            CouponInfo coupon = coupons.GetCouponInfoList("S001", Data.MemberCode).Single();
            // The used state is set only in memory. The stored coupon keeps the state it was
            // issued with.
            coupon.State = enumState.已使用.ToString();
            return coupon;
        }

        /// <summary>
        /// A payment by a WeChat order already received.
        /// </summary>
        protected static ConsumptionForPayMatter WeChat(decimal money)
        {
            // The stored WeChat record and the payment line share ticket wx1, and the payment
            // points to that record through WeiXinTicketCode.
            Assert.True(new WeiXinPayControl().Save(new WeiXinPay { TicketCode = "wx1", Money = money, ShopCode = "S001", AddDate = DateTime.Now }));
            ConsumptionForPayMatter pay = Pay("010", money);
            pay.WeiXinTicketCode = "wx1";
            return pay;
        }
    }
}
