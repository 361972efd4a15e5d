/*
 * Covers the ticket side: saving a sale under a generated code, cancelling it so that member,
 * card, stock, times card, royalty totals and debt return to their start, and giving cross-shop
 * tickets local codes. The internal static builders Line, Pay, Royalty, Sell and Write are shared
 * with other test classes such as the report data. Sell queues the member, card and ticket rows on
 * one writer and commits them once. StartMember must run first in a test that uses _member and
 * _card, and Reload opens its own session so each assertion reads what the database now holds.
 */
using System;
using System.Linq;
using NHibernate;
using Xunit;
using XManager.Common;
using XManager.DAL;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Goods;

namespace XManager.Tests.Tickets
{
    public class TicketTests : DatabaseTest
    {
        private readonly ConsumptionInfoControl _info = new ConsumptionInfoControl();

        /// <summary>
        /// The line has no ConsumptionCode yet; Save fills it in, and GetAppoint is the sale over
        /// 10 cut to an int (50 gives 5).
        /// </summary>
        internal static ConsumptionInformation Line(string type, string goods, decimal sales, string member = "M1", string order = "1") => new ConsumptionInformation
        {
            ConsumptionType = type, ConsumptionOrder = order, ConsumeGoodsCode = goods, ConsumeGoodsName = goods + "名", Number = 1, Price = sales, Sales = sales, GetAppoint = (int)sales / 10,
            MemberCode = member, MemberName = member + "名", ShopCode = "S001", ShopName = "总店", ConsumptionDate = DateTime.Now, AddDate = DateTime.Now,
        };

        internal static ConsumptionForPayMatter Pay(string code, decimal money, string name = "") => new ConsumptionForPayMatter { PayTypeCode = code, PayTypeName = name, Money = money, ShopCode = "S001", AddDate = DateTime.Now };

        /// <summary>
        /// Copies order, type and goods code from its line so the royalty sits on the same ticket
        /// line, and marks it appointed.
        /// </summary>
        internal static ConsumptionRoyalty Royalty(ConsumptionInformation line, string employee, decimal money) => new ConsumptionRoyalty
        {
            ConsumptionOrder = line.ConsumptionOrder, ConsumptionType = line.ConsumptionType, ConsumeGoodsCode = line.ConsumeGoodsCode, EmployeeCode = employee, EmployeeName = employee + "名",
            Price = line.Sales, MoneyOfRoyalty = money, TurnOrAppoint = 1, ShopCode = "S001", AddDate = DateTime.Now,
        };

        /// <summary>
        /// A sale as MemberControl writes it: the member and card, then the ticket, on one writer.
        /// </summary>
        internal static string Sell(MemberData member, MemberCardInfo card, ConsumptionInformation[] lines, ConsumptionRoyalty[] royalties, params ConsumptionForPayMatter[] payments)
        {
            // The member and card go on the same writer as the ticket rows, so the one
            // SaveAndCommit below writes them all or fails as a whole.
            XControl_Writer writer = new XControl_Writer().AddUpdateObject(member).AddUpdateObject(card);
            new ConsumptionControl(writer).SetMemberData(member).SetMemberCard(card).AddRange(lines).AddRange(royalties).AddRange(payments)
                .Add(new ConsumptionSaleEmployee { EmployeeCode = "E2", ShopCode = "S001", AddDate = DateTime.Now }).Save();
            Assert.True(writer.SaveAndCommit());
            // Returns the code that Save gave the first line, which every row of the ticket
            // shares.
            return lines[0].ConsumptionCode;
        }

        internal static void Write(params object[] rows)
        {
            Assert.True(new XControl_Writer().AddInsertObject(rows).SaveAndCommit());
        }

        internal static T Reload<T>(long id)
        {
            // A fresh session is opened so the value is read from the database and not from
            // objects the test still holds.
            using (ISession session = DALBase.OpenSession(DALBase.LocalConnectionTarget))
            {
                return session.Get<T>(id);
            }
        }

        /// <summary>
        /// Set by StartMember before each test that uses it.
        /// </summary>
        private static MemberData _member;
        private static MemberCardInfo _card;

        private void StartMember()
        {
            StartShop();
            // The member starts with 5 points, a consumption sum of 500 and a last visit
            // yesterday; these starting values are what the cancellation test expects back.
            _member = new MemberData { MemberCode = "M1", ShopCode = "S001", Integal = 5, ConsumptionSum = 500, ComeOnDate = DateTime.Today.AddDays(-1) };
            _card = new MemberCardInfo { Code = "K1", MemberCode = "M1", ShopCode = "S001", CardBalance = 500 };
            Write(_member, _card);
        }

        [Fact]
        public void ATicketIsSavedUnderOneCodeAndMovesTheMemberAndCard()
        {
            StartMember();
            ConsumptionInformation goods = Line("商品", "G1", 100), item = Line("项目", "U1", 50, order: "2");
            // The two payments, 120 cash and 30 owed, add up to the 150 of the two lines.
            string code = Sell(_member, _card, new[] { goods, item }, new[] { Royalty(goods, "E1", 10), Royalty(item, "E1", 5) }, Pay(PayType.Cash.Code, 120), Pay(PayType.Arrearage.Code, 30));

            // The first ticket of the day is "xf", today's date and 001; the sale at the end of
            // this test draws 002.
            Assert.Equal("xf" + DateTime.Today.ToString("yyyyMMdd") + "001", code);
            Assert.All(_info.GetConsumptionInformationList(code), c => Assert.Equal("K1", c.MemberCardCode));
            Assert.Equal(new[] { 120m, 30m }, _info.GetConsumptionCurrentPayMatter(code, "S001").Select(p => p.Money));
            Assert.Equal(2, _info.GetConsumptionRoyaltyModelList(code).Count);
            Assert.Equal("E2", _info.ConsumptionSaleEmployeeList("", code).Single().EmployeeCode);
            Assert.Equal(new object[] { "E1", "E1名" }, (object[])_info.GetEmployeeList(code, "1", "S001").Cast<object>().Single());
            string owing;
            Assert.True(_info.getPayTypeName(code, out owing));
            // The owed part comes back as text, "30".
            Assert.Equal("30", owing);

            MemberData member = Reload<MemberData>(_member.Id);
            // The order is points, debt, consumption sum and visit count; card balance and
            // consumption sum both end at 380.
            Assert.Equal(new object[] { 20, 30m, 380m, 1 }, new object[] { member.Integal, member.Arrearage, member.ConsumptionSum, member.ComeOnNum });
            Assert.Equal(380m, Reload<MemberCardInfo>(_card.Id).CardBalance);
            // A second sale without card, royalties or payments still draws the next code.
            Assert.EndsWith("002", Sell(member, null, new[] { Line("商品", "G1", 10) }, null));
        }

        [Fact]
        public void BillCancellationPutsEveryFigureBack()
        {
            StartMember();
            Assert.True(StoreroomControlTests.Receive("G1", "H1", 10));
            MemberTimesCard times = new MemberTimesCard { Code = "T1", MemberCode = "M1", ShopCode = "S001", ConsumptionCode = "old" };
            MemberTimesCardItem used = new MemberTimesCardItem { TimesCardCode = "T1", UnitTypeCode = "U2", AllTimes = 5, ResidualTimes = 4, ShopCode = "S001" };
            TotalRoyalty total = new TotalRoyalty { EmployeeCode = "E1", SellGoodsTotal = 100, SellGoodsRoyalty = 10 };
            Write(times, used, total);

            ConsumptionInformation goods = Line("商品", "G1", 100);
            string code = Sell(_member, _card, new[] { goods }, new[] { Royalty(goods, "E1", 10) }, Pay(PayType.Cash.Code, 60), Pay(PayType.Arrearage.Code, 40));
            GoodsStorageInfo stock;
            // Records a sale of 2 of G1 from H1 and returns the changed stock row, which is tied
            // to the ticket next.
            GoodsChangeNoteRegister note = StoreroomControlTests.Change("销售", "G1", "H1", -2, out stock);
            note.ConsumptionCode = code;
            // One more use of the times card, 4 left down to 3, for the cancellation to give back.
            used.ResidualTimes = 3;
            MemberTimesCardServiceMatter service = new MemberTimesCardServiceMatter { TicketNum = "ckxf1", TimesCardCode = "T1", UnitCode = "U2", ShopCode = "S001", AddDate = DateTime.Now };
            ArrearageInfo debt = new ArrearageInfo { Ticket = code, TheMoney = 40, MemberCode = "M1" };
            XManager.Model.MemberIntegralDetailInfo points = new XManager.Model.MemberIntegralDetailInfo { Ticket = code, Integral = 10 };
            Assert.True(new XControl_Writer().AddInsertObject(new object[] { note, service, debt, points }).AddInsertOrUpdateObject(new object[] { stock, used }).SaveAndCommit());

            MemberData member = Reload<MemberData>(_member.Id);
            MemberCardInfo card = Reload<MemberCardInfo>(_card.Id);
            // Kept as a delegate so the same cancellation can be run twice; the last argument
            // prices the remaining times at 10 each, so 4 times give the 40 checked below.
            Func<bool> cancel = () => _info.BillCancellation(member, card, _info.GetConsumptionInformationList(code), _info.GetConsumptionRoyaltyModelList(code), _info.GetConsumptionCurrentPayMatter(code, "S001"),
                null, debt, null, new[] { times }, new[] { used }, new[] { stock }, new[] { note }, new[] { total }, new[] { service }, null, new[] { points }, i => i.ResidualTimes * 10m);
            Assert.True(cancel());

            member = Reload<MemberData>(_member.Id);
            // Points, debt, sum and visits are back at 5, 0, 500 and 0.
            Assert.Equal(new object[] { 5, 0m, 500m, 0 }, new object[] { member.Integal, member.Arrearage, member.ConsumptionSum, member.ComeOnNum });
            Assert.Equal(500m, Reload<MemberCardInfo>(_card.Id).CardBalance);
            Assert.Equal(10, new StoreroomControl().LoadStoreage("G1", "H1").StorageNum);
            MemberTimesCardItem item = Reload<MemberTimesCardItem>(used.Id);
            Assert.Equal(new object[] { 4, 40m }, new object[] { item.ResidualTimes, item.BalanceValue });
            Assert.Equal(new[] { 0m, 0m }, new[] { Reload<TotalRoyalty>(total.Id).SellGoodsTotal, Reload<TotalRoyalty>(total.Id).SellGoodsRoyalty });
            Assert.Null(Reload<ArrearageInfo>(debt.Id));
            Assert.Null(Reload<XManager.Model.MemberIntegralDetailInfo>(points.Id));
            // Cancelling writes a mirror ticket under the code plus "-", with the sales negated to
            // -100.
            Assert.Equal(-100m, _info.GetConsumptionInformationByConsumptionCodeSum(code + "-", "S001"));
            Assert.Empty(_info.LoadValidConsumptionList(code));
            Assert.Empty(_info.GetTopRecord(DateTime.Today, DateTime.Today, "S001"));
            Assert.Equal(0m, _info.GetRoyaltyTotalOfSingle(DateTime.Today, DateTime.Today));
            // A second cancellation of the same ticket returns false.
            Assert.False(cancel());
        }

        [Fact]
        public void BillCancellationOfAWalkInTicketWritesTheMirrorRows()
        {
            StartShop();
            // A walk-in ticket has no member, card or royalties; it is paid 10 with code 010 and
            // 10 as a gift.
            string code = Sell(null, null, new[] { Line("项目", "U1", 20, member: "") }, null, Pay("010", 10), Pay(PayType.Largess.Code, 10));
            Assert.True(_info.BillCancellation(null, null, _info.GetConsumptionInformationList(code), null, _info.GetConsumptionCurrentPayMatter(code, "S001"),
                null, null, null, null, null, null, null, null, null, null, null, null));
            // Each payment gets a negated mirror row on the "-" ticket.
            Assert.Equal(new[] { -10m, -10m }, _info.GetConsumptionCurrentPayMatter(code + "-", "S001").Select(p => p.Money));
            Assert.Empty(_info.LoadValidConsumptionList(code));
        }

        [Fact]
        public void CrossShopSalesDrawTheirOwnCodeAndReturnsReuseTheMappedOne()
        {
            StartShop();
            ConsumptionInformation sale = Line("项目", "U1", 80);
            sale.ConsumptionCode = "R9";
            XControl_Writer writer = new XControl_Writer();
            // SaveCross replaces the other shop's code R9 with a local code starting with "kdxf".
            new ConsumptionControl(writer).Add(sale).Add(new CrossShopConsumptionInfo { ShopCode = "S002" }).SaveCross();
            Assert.True(writer.SaveAndCommit());
            string local = "kdxf" + DateTime.Today.ToString("yyyyMMdd") + "001";
            Assert.Equal(local, sale.ConsumptionCode);
            // Stores the mapping from R9 at S002 to the local code so a later return can find it.
            _info.Save(new CrossConsumptionCode { ConsumptionCode = "R9", ShopCode = "S002", LocalConsumptionCode = local });

            ConsumptionInformation back = Line("项目", "U1", -80), unknown = Line("项目", "U1", -80);
            back.ConsumptionCode = "R9-";
            back.ShopCode = unknown.ShopCode = "S002";
            unknown.ConsumptionCode = "R8-";
            writer = new XControl_Writer();
            new ConsumptionControl(writer).Add(back).SaveCross();
            new ConsumptionControl(writer).Add(unknown).SaveCross();
            Assert.True(writer.SaveAndCommit());
            Assert.Equal(local + "-", back.ConsumptionCode);
            // A return whose original code has no mapping ends up with an empty code.
            Assert.Equal("", unknown.ConsumptionCode);
            Assert.Equal(local, _info.LoadCrossConsumptionCode("R9", "S002").LocalConsumptionCode);

            // cross-shop entries alone draw the next code
            CrossShopConsumptionInfo alone = new CrossShopConsumptionInfo { ShopCode = "S002" };
            writer = new XControl_Writer();
            new ConsumptionControl(writer).Add(alone).SaveCross();
            Assert.True(writer.SaveAndCommit());
            // A cross-shop entry saved on its own also draws the next local code, 002.
            Assert.Equal("kdxf" + DateTime.Today.ToString("yyyyMMdd") + "002", alone.ConsumptionCode);
        }
    }
}
