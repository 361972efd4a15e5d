/*
 * Tests the transfer logs and the pools beside them. TransferInfo rows get CommitIds in save order
 * and are filtered by a day range and four flags. The expected results match those flags, in
 * order, to including successful, unsuccessful, transferred and untransferred rows. Group ids and
 * member codes are handed out based on what is already stored.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Exchange
{
    public class TransferTests : DatabaseTest
    {
        /// <summary>
        /// Midnight of a fixed day: the hour offsets stay inside this day and AddDays(1) reaches
        /// the next.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        [Fact]
        public void TransfersGetCommitIdsAndAreFilteredByDayAndState()
        {
            TransferControl control = new TransferControl();
            Assert.True(control.Save(new TransferInfo { CheckCode1 = "L1", CheckCode = "E1", TransferDate = Day.AddHours(23), IsSuccessful = true, IsTransfer = true }));
            Assert.True(control.Save(new TransferInfo { CheckCode1 = "L'2", CheckCode = "E2", TransferDate = Day }));
            control.Save(new TransferInfo { CheckCode1 = "L3", TransferDate = Day.AddDays(1), IsSuccessful = true });

            // All three rows fall in the two-day range, and the 23:00 row also matches a one-day
            // range, so the end day is taken whole.
            Assert.Equal(new long[] { 1, 2, 3 }, control.LoadTransferList(Day, Day.AddDays(1), true, true, true, true).Select(t => t.CommitId));
            Assert.Equal("E1", control.LoadTransferList(Day, Day, true, false, true, true).Single().CheckCode);
            Assert.Equal("E2", control.LoadTransferList(Day, Day, false, true, false, true).Single().CheckCode);
            // The lookup key may contain a quote, and an unknown key gives an empty string, not
            // null.
            Assert.Equal(new[] { "E2", "" }, new[] { control.GetELROLINConsumptionCode("L'2"), control.GetELROLINConsumptionCode("L9") });
        }

        [Fact]
        public void LeagueShopTransfersArePagedCountedAndCleared()
        {
            Transfer_LeagueShopControl control = new Transfer_LeagueShopControl();
            for (int i = 1; i <= 5; i++)
            {
                Assert.True(control.Save(new TransferInfo_LeagueShop { CheckCode1 = "L" + i, CheckCode = "E" + i, TransferDate = Day.AddHours(i), IsSuccessful = i != 3, IsTransfer = true }));
            }
            control.Save(new TransferInfo_LeagueShop { CheckCode1 = "L6", TransferDate = Day.AddDays(1), IsTransfer = true });
            Assert.True(control.CheckTrnasferOver());
            // A TransferInfo saved through the league control does not join the league rows:
            // GetCount below stays at 6.
            Assert.True(control.Save(new TransferInfo { CheckCode1 = "L7", TransferDate = Day }));

            long count;
            // The day's successful and transferred rows are L1, L2, L4 and L5, so the count is 4
            // and paging with 2, 2 returns the last two.
            Assert.Equal(new[] { "E4", "E5" }, control.LoadTransferList(Day, Day, true, false, true, false, 2, 2, out count).Select(t => t.CheckCode));
            Assert.Equal(4, count);
            Assert.Empty(control.LoadTransferList(Day, Day, false, false, true, true, 0, 10, out count));
            // This overload takes an id range: the successful rows among ids 2 to 4 leave out id
            // 3.
            Assert.Equal(new[] { "E2", "E4" }, control.LoadTransferList(Day, Day.AddDays(1), 2, 4, true, false, true, true).Select(t => t.CheckCode));
            Assert.Equal(new object[] { 1L, 3L, 0L }, new object[] { control.LoadCount(Day, Day, false, true, true, true),
                control.getMinId(Day, Day, false, true, true, true), control.getMinId(Day, Day, true, true, false, true) });
            Assert.Equal(new object[] { 6L, "E5", 6L }, new object[] { control.GetCount(), control.GetELROLINConsumptionCode("L5"), control.LoadTransferList().Last().CommitId });

            control.Save((object)new TransferInfo_LeagueShop { CheckCode1 = "L8", TransferDate = Day });
            // L8 is not transferred, so the check turns false; after ClearData it holds again on
            // the empty table.
            Assert.False(control.CheckTrnasferOver());
            control.ClearData();
            Assert.Equal(0, control.GetCount());
            Assert.True(control.CheckTrnasferOver());
        }

        [Fact]
        public void UploadBatchesGetTheNextGroupId()
        {
            UploadInfoControl control = new UploadInfoControl();
            Assert.Equal(1, control.GenericGroupID());
            control.Save(new UploadInfo { GroupID = control.GenericGroupID() });
            control.Save(new UploadInfo { GroupID = 1 });

            // Two rows share group 1 and the next id is 2, which is the maximum plus one rather
            // than the row count plus one.
            Assert.Equal(2, control.GenericGroupID());
        }

        [Fact]
        public void MemberCodesAreHandedOutUntilThePoolIsUsedUp()
        {
            ELROLINClentControl control = new ELROLINClentControl();
            control.Save(new ELROLINMemberCode { 会员编码 = "Y001" });
            control.Save(new ELROLINMemberCode { 会员编码 = "Y002", 顾客编号 = "" });
            // An empty 顾客编号 counts as unused, the same as one that was never set.
            Assert.Equal(2, control.GetResidualCode());

            ELROLINMemberCode code = control.ApplyMemberCode();
            Assert.Equal("Y001", code.会员编码);
            code.顾客编号 = "00001";
            control.Update(code);
            Assert.Equal(new object[] { 1, "Y002", "00001" }, new object[] { control.GetResidualCode(), control.ApplyMemberCode().会员编码, control.Load("Y001").顾客编号 });

            ELROLINMemberCode last = control.Load("Y002");
            last.顾客编号 = "00002";
            control.SaveOrUpdate(last);
            Assert.Equal(0, control.GetResidualCode());
            // Once every code has a 顾客编号 the pool is used up, and ApplyMemberCode returns null.
            Assert.Null(control.ApplyMemberCode());
        }
    }
}
