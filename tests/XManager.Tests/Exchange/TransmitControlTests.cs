/*
 * Tests TransmitControl's outgoing package queue. Packages are saved with a source shop, target
 * shop and member, listed while unsent, marked sent by SID and deleted by SID. Failed bill
 * cancellations are queued and removed per target shop in the same way. The source shop code
 * contains a quote, so each lookup is run with one in its argument.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Exchange
{
    public class TransmitControlTests : DatabaseTest
    {
        /// <summary>
        /// Saves through the static TransmitControl.Save, asserts that it succeeded, and returns
        /// the package so the SID filled in by Save can be used later.
        /// </summary>
        private static Transmit Queue(string target, string member, string info, DateTime added)
        {
            Transmit transmit = new Transmit { SourceShopCode = "O'S1", TargetShopCode = target, MemberCode = member, Info = info, AddDate = added };
            Assert.True(TransmitControl.Save(transmit));
            return transmit;
        }

        [Fact]
        public void PendingPackagesAreListedMarkedSentAndDeleted()
        {
            TransmitControl control = new TransmitControl();
            Transmit toServer = Queue("99999999", "M1", "T2", new DateTime(2024, 3, 2));
            Transmit toShop = Queue("S002", "M1", "T1", new DateTime(2024, 3, 1));
            Queue("S002", "M2", "T3", new DateTime(2024, 3, 3));

            // Given a member, both pending M1 packages are listed, with T2 before T1.
            Assert.Equal(new[] { "T2", "T1" }, control.GetNoTransferDataList("O'S1", "M1").Select(t => t.Info));
            // Without a member the only package expected is T2, the one addressed to 99999999.
            Assert.Equal("T2", control.GetNoTransferDataList("O'S1").Single().Info);
            Assert.Equal("T1", control.GetNoTransferDataList1("O'S1").Single().Info);
            control.UpdateTransmit(toShop.SID);
            // T1 has the earliest AddDate; once it is marked sent, T2 is returned in its place.
            Assert.Equal("T2", control.GetNoTransferDataList1("O'S1").Single().Info);
            control.DeleteTransmit(toServer.SID);
            Assert.Equal(new[] { "T3" }, control.GetNoTransferDataList("O'S1", "M2").Select(t => t.Info));
            // Marking a package sent keeps its row, so T1 and T3 remain after T2 is deleted.
            Assert.Equal(2, control.LoadAll().Count);
        }

        [Fact]
        public void APackageSavedAgainUpdatesTheRowWithItsSid()
        {
            Transmit first = Queue("S002", "M1", "T1", new DateTime(2024, 3, 1));
            // A save with an existing SID updates that row: the Id of 99 passed in is not used,
            // and the single stored row takes the new Info and flag.
            Assert.True(TransmitControl.Save(new Transmit { SID = first.SID, Id = 99, SourceShopCode = "O'S1", MemberCode = "M1", Info = "T9", IsSuccessful = true }));

            Transmit stored = (Transmit)new TransmitControl().LoadAll().Cast<object>().Single();
            Assert.Equal(new object[] { first.Id, "T9", true }, new object[] { stored.Id, stored.Info, stored.IsSuccessful });
        }

        [Fact]
        public void FailedBillCancellationsAreQueuedPerTargetShop()
        {
            TransmitControl control = new TransmitControl();
            BillCancelFail fail = new BillCancelFail { TargetShopCode = "S002", AddDate = DateTime.Now };
            Assert.True(control.SaveBillCancelFail(fail));
            Assert.True(control.SaveBillCancelFail(new BillCancelFail { TargetShopCode = "S003" }));

            Assert.Equal(fail.SID, control.GetNoBillCancelFailList1("S002").Single().SID);
            control.DeleteBillCancelFail(fail.SID);
            Assert.Empty(control.GetNoBillCancelFailList1("S002"));
            Assert.Single(control.GetNoBillCancelFailList1("S003"));
        }

        [Fact]
        public void ATicketsTimesCardServiceRowsAreDeletedInItsShopOnly()
        {
            TransmitControl control = new TransmitControl();
            new XControl_Writer().AddInsertObject(new[] { new MemberTimesCardServiceMatter { TicketNum = "T1", ShopCode = "S001" },
                new MemberTimesCardServiceMatter { TicketNum = "T1", ShopCode = "S002" }, new MemberTimesCardServiceMatter { TicketNum = "T2", ShopCode = "S001" } }).SaveAndCommit();

            // Only the S001 row for ticket T1 is removed; the S002 row for T1 and the S001 row for
            // T2 stay.
            control.DeleteMemberTimesCardServiceMatter("T1", "S001");

            LoadAllControl rows = new LoadAllControl(typeof(MemberTimesCardServiceMatter), "S001");
            Assert.Equal("T2", rows.NextPage().Cast<MemberTimesCardServiceMatter>().Single().TicketNum);
            Assert.Equal(1, new LoadAllControl(typeof(MemberTimesCardServiceMatter), "S002").GetCount());
        }
    }
}
