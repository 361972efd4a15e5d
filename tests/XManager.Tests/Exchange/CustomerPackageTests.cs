/*
 * Runs a member's cross-shop exchange through two data folders. Shop S001's data is copied into
 * subfolder B, where S002 sells a ticket and a service. `GetCustomerInfo` there packs the latest
 * ticket into text whose fields are split by '\x0003'. `SaveCustomerInfo`, run back in the home
 * folder, applies it to the cards and writes the cross-shop records. `_home` is shared state, set
 * by `VisitOtherShop` and needed before each import.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Xunit;
using XManager.Common;
using XManager.Logic;
using XManager.Model;
using XManager.Tests.Cards;
using XManager.Tests.Members;
using XManager.Tests.Tickets;

namespace XManager.Tests.Exchange
{
    public class CustomerPackageTests : MemberTest
    {
        /// <summary>
        /// The ticket that S002 sells in `VisitOtherShop` and that every package below refers to.
        /// </summary>
        private const string Ticket = "kdxf20240305001";
        private readonly GetOrSaveCustomerInfo _control = new GetOrSaveCustomerInfo();
        /// <summary>
        /// The original data folder, stored by `VisitOtherShop` so that a test can switch back
        /// before importing.
        /// </summary>
        private string _home;

        /// <summary>
        /// S001's member, card K1 (500), times card T1 (item U1: 5 left); the database is copied for
        /// S002 (as the sync leaves it), which sells a ticket paid 120 off K1 and a service on T1.
        /// </summary>
        private string VisitOtherShop()
        {
            StartShop();
            string num = Register("张三", "13900000001").MemberNum;
            CardRows.Card("K1", num, balance: 500);
            CardRows.TimesCard("T1", num, 10, 10);
            CardRows.Item("T1", "U1", 5, 5);
            // Closes pooled connections so the SQLite files are no longer held open when they are
            // copied.
            SqliteConnection.ClearAllPools();
            _home = UserConfig.DataFolder;
            UserConfig.DataFolder = Directory.CreateDirectory(Path.Combine(_home, "B")).FullName;
            // Copies every file of the home folder, so folder B starts with S001's member and
            // cards.
            Directory.GetFiles(_home).ToList().ForEach(f => File.Copy(f, Path.Combine(UserConfig.DataFolder, Path.GetFileName(f))));
            TicketTests.Write(new ConsumptionInformation { ConsumptionCode = Ticket, ShopCode = "S002", LastModifiedShopCode = "S002", MemberShopCode = "S001", MemberCode = num, MemberCardCode = "K1" },
                new ConsumptionForPayMatter { ConsumptionCode = Ticket, PayTypeCode = PayType.Cash.Code, Money = 120 });
            CardRows.Service("T1", num, "U1", Ticket, DateTime.Now);
            return num;
        }

        [Fact]
        public void TheLatestTicketGoesHomeWithTheCustomerAndMovesTheCards()
        {
            string num = VisitOtherShop(), smits, mem, tick, entity;
            string package = _control.GetCustomerInfo("S001", num, 1, out smits);
            // One member with the latest ticket gives 8 fields. The summary string is the shop, an
            // empty field, the member number and the ticket, each followed by a comma.
            Assert.Equal((8, "S001,," + num + "," + Ticket + ","), (package.Split('\x0003').Length, smits));
            // With 5 as the third argument the package has 5 fields.
            Assert.Equal(5, _control.GetCustomerInfo("S001", num, 5, out smits).Split('\x0003').Length);

            // The import must run against the home folder, where the member and cards belong.
            UserConfig.DataFolder = _home;
            Assert.True(_control.SaveCustomerInfo("S001", "总店", num, 1, package, out mem, out tick, out entity));
            Assert.Equal((num, Ticket), (mem, tick));
            Assert.Single(All<MemberInfo>("from MemberInfo"));
            // The 120 paid off K1 at S002 is taken from the 500 balance: 500 − 120 = 380.
            Assert.Equal(380m, new MemberCardControl().LoadMemberCardFromShop("K1", "S001").CardBalance);
            // The service at S002 takes one use off item U1: 5 − 1 = 4.
            Assert.Equal(4, new TimesCardControl().GetMemberTimesCardItemList("T1", "S001").Single().ResidualTimes);
            Assert.Equal(("S002", Ticket), All<CrossShopConsumptionInfo>("from CrossShopConsumptionInfo").Select(c => (c.CrossShopCode, c.ConsumptionCode)).Single());
            Assert.Equal(Ticket, All<CrossMemberTimesCardServiceMatter>("from CrossMemberTimesCardServiceMatter").Single().TicketNum);

            // A folder without the member's rows. After the import, the member, his data row and
            // card K1 exist there, built from the package alone.
            UserConfig.DataFolder = Path.Combine(_home, "C");
            Assert.True(_control.SaveCustomerInfo("S001", "总店", num, 1, package, out mem, out tick, out entity));
            Assert.Equal((num, "张三"), (All<MemberData>("from MemberData").Single().MemberCode, All<MemberInfo>("from MemberInfo").Single().Name));
            Assert.Contains("K1", All<MemberCardInfo>("from MemberCardInfo").Select(c => c.Code));
        }

        [Fact]
        public void AGivenTicketIsExportedAndASentOneOrAnUnknownMemberIsNot()
        {
            string num = VisitOtherShop(), smits;
            // `GetCustomerInfo1` exports the named ticket and gives the same 8 fields.
            Assert.Equal(8, _control.GetCustomerInfo1("S001", num, 1, Ticket, out smits).Split('\x0003').Length);
            // An unknown member gives no package and an empty summary.
            Assert.Null(_control.GetCustomerInfo("S001", "99999", 1, out smits));
            Assert.Equal("", smits);

            // A transmit for this member and ticket to S001 marks the ticket as sent, so the
            // package drops to 7 fields and the summary loses the ticket.
            TicketTests.Write(new Transmit { TargetShopCode = "S001", MemberCode = num, Info = Ticket });
            Assert.Equal((7, "S001,," + num + ","), (_control.GetCustomerInfo("S001", num, 1, out smits).Split('\x0003').Length, smits));
            CardRows.Service("T1", num, "U1", "ckxf20240305001", DateTime.Now);
            Assert.Equal(7, _control.GetCustomerInfo("S001", num, 1, out smits).Split('\x0003').Length);
            // A ticket of a later times-card service shows up only at the end of the summary; the
            // field count stays 7.
            Assert.EndsWith(",ckxf20240305001,", smits);
        }

        [Fact]
        public void PendingTransmitsAndCustomersLockedByAnotherShopAreListed()
        {
            StartShop();
            Transmit old = new Transmit { TargetShopCode = "S002", SourceShopCode = "S001", MemberCode = "M1" };
            // Transmits: a pending one to S002, one to "99999999", a successful one and a pending
            // one to S003. Members: 1 is locked by S002, 2 by its own shop, and 3 has a locked
            // shop but is not locked.
            TicketTests.Write(old, new Transmit { TargetShopCode = "99999999" }, new Transmit { TargetShopCode = "S002", IsSuccessful = true }, new Transmit { TargetShopCode = "S003" },
                new MemberInfo { MemberNum = "1", ShopCode = "S001", IsLocked = true, LockedShopCode = "S002" }, new MemberInfo { MemberNum = "2", ShopCode = "S001", IsLocked = true, LockedShopCode = "S001" },
                new MemberInfo { MemberNum = "3", ShopCode = "S001", LockedShopCode = "S002" });

            // Only the pending transmits to S002 and S003 are listed; the successful one and the
            // one to "99999999" are not.
            Assert.Equal(new[] { "S002", "S003" }, _control.tramistlist().Select(t => t.TargetShopCode));
            Assert.Equal(old.SID, _control.Newtramistlist("S002", "S001", "M1").Single().SID);
            Assert.Equal(2, _control.GetAllNoTransmitCrossData().Count);
            // Member 2 is locked by its own shop and member 3 is not locked, so only member 1
            // counts as locked by another shop.
            Assert.Equal("1", _control.GetLockCustomers().Single().MemberNum);
        }
    }
}
