/*
 * Builds seed rows for members, member cards, times cards, times card items and service records,
 * saving each row at once through a new DALBase. Each builder returns the instance it saved, so a
 * test can change fields on it and pass it to a control's Update. Entity card codes are always "E"
 * plus the member number, so rows for member M1 are reached through entity card EM1 in the lookup
 * tests.
 */
using System;
using XManager.DAL;
using XManager.Model;

namespace XManager.Tests.Cards
{
    /// <summary>
    /// Rows written straight through the data layer, as the member and sale controls (not in the
    /// build yet) would write them; everything in shop S001.
    /// </summary>
    internal static class CardRows
    {
        /// <summary>
        /// Saves the row and returns the same object; tests later read its Id, for example to call
        /// LoadMemberCard((int)vip.Id, ...).
        /// </summary>
        public static T Store<T>(T row)
        {
            new DALBase().Save(row);
            return row;
        }

        /// <summary>
        /// Writes two rows per member: a MemberData row that links the member number to the entity
        /// card, and a MemberInfo row with name, mobile, state and service employee. Lookups by
        /// entity card such as OneMemberInfo("EM1") are expected to return the name stored here.
        /// </summary>
        public static MemberInfo Member(string num, string name, string mobile = "13900000000")
        {
            Store(new MemberData { MemberCode = num, Name = name, EntityCardCode = "E" + num, ShopCode = "S001" });
            return Store(new MemberInfo { MemberNum = num, Name = name, Mobile = mobile, ShopCode = "S001", MemberState = "正常", ServiceEmployeeName = "小李", ServiceEmployeeCode = "01" });
        }

        /// <summary>
        /// The card's TransactCardDate is yesterday and its NullificationDate is daysLeft days from
        /// today. A negative value such as -1 gives a card that is already past that date. The type
        /// defaults to level 001.
        /// </summary>
        public static MemberCardInfo Card(string code, string member, string type = "001", decimal balance = 0m, int daysLeft = 30)
        {
            return Store(new MemberCardInfo { Code = code, MemberCode = member, EntityCardCode = "E" + member, ShopCode = "S001", MemberCardTypeCode = type, CardState = true, CardBalance = balance, NullificationDate = DateTime.Today.AddDays(daysLeft), TransactCardDate = DateTime.Now.AddDays(-1), AddDate = DateTime.Now });
        }

        /// <summary>
        /// all and residual set the card-level counts. Tests pass 0 and 0 when the counts are kept
        /// in Item rows instead. EndDate follows daysLeft in the same way as Card, and the type
        /// name is always "卡" plus the type code.
        /// </summary>
        public static MemberTimesCard TimesCard(string code, string member, int all, int residual, int daysLeft = 30, string type = "K01")
        {
            return Store(new MemberTimesCard { Code = code, MemberCode = member, MemberName = "会员" + member, EntityCardCode = "E" + member, ShopCode = "S001", CardTypeCode = type, CardTypeName = "卡" + type, AllTimes = all, ResidualTimes = residual, CardState = true, CardFollowUpState = true, EndDate = DateTime.Today.AddDays(daysLeft), AddDate = DateTime.Now, Source = "前台" });
        }

        /// <summary>
        /// Every item ends 30 days from today with an empty CardTypeCode and no member code. Tests
        /// that look items up by card type, member, source or consumption code set those fields and
        /// call Update.
        /// </summary>
        public static MemberTimesCardItem Item(string card, string unit, int all, int residual)
        {
            return Store(new MemberTimesCardItem { TimesCardCode = card, UnitTypeCode = unit, UnitTypeName = "项目" + unit, ShopCode = "S001", AllTimes = all, ResidualTimes = residual, CardTypeCode = "", EndDate = DateTime.Today.AddDays(30) });
        }

        /// <summary>
        /// AddDate equals ServiceTime and UnitSales equals Price, so date filters and sums in the
        /// reports depend only on the time and price passed here.
        /// </summary>
        public static MemberTimesCardServiceMatter Service(string card, string member, string unit, string ticket, DateTime time, decimal price = 50m)
        {
            return Store(new MemberTimesCardServiceMatter { TimesCardCode = card, MemberNum = member, EntityCardCode = "E" + member, UnitCode = unit, TicketNum = ticket, ServiceTime = time, AddDate = time, Price = price, UnitSales = price, ShopCode = "S001", MemberShopCode = "S001", EmployeeNum = "01", ServiceStamp = "1" });
        }
    }
}
