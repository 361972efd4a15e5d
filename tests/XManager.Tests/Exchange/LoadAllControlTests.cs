/*
 * Exercises LoadAllControl, which pages one table for one shop code by moving its _id cursor past
 * the last id read. It also covers the control's counts, its lookups by id and SID, and its
 * TransTable marker reads. The expected ids assume rows are numbered from 1 in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Exchange
{
    public class LoadAllControlTests : DatabaseTest
    {
        /// <summary>
        /// Casts an untyped page to MemberData and keeps only the ids, so a page can be compared
        /// with a plain long sequence.
        /// </summary>
        private static List<long> Ids(System.Collections.IList rows)
        {
            return rows.Cast<MemberData>().Select(r => r.Id).ToList();
        }

        [Fact]
        public void PagesThroughOneShopsRowsTwoHundredAtATime()
        {
            // The 201 S001 rows fill one 200-row page and spill one row onto a second; the lone
            // S002 row gets id 202.
            new XControl_Writer().AddInsertObject(Enumerable.Range(0, 201).Select(i => new MemberData { ShopCode = "S001" }).ToList())
                .AddInsertObject(new MemberData { ShopCode = "S002" }).SaveAndCommit();
            LoadAllControl control = new LoadAllControl(typeof(MemberData), "S001");

            Assert.Equal(Enumerable.Range(1, 200).Select(i => (long)i), Ids(control.NextPage()));
            Assert.Equal(new long[] { 201 }, Ids(control.NextPage()));
            // Past the end the page is empty rather than null, and _id stays at 201, the last id
            // read.
            Assert.Empty(control.NextPage());
            Assert.Equal(201, control._id);
            // With the cursor at 195 and a bound of 200 the result is 196 to 199: ids above the
            // cursor and below the bound.
            control._id = 195;
            Assert.Equal(new long[] { 196, 197, 198, 199 }, Ids(control.NextPageNew(200)));
            // GetCountNew(10, 20) gives 11, the size of the inclusive span from 10 to 20; a shop
            // with no rows reports a max id of 0.
            Assert.Equal(new object[] { 201L, 11L, 201L, 0L }, new object[] { control.GetCount(), control.GetCountNew(10, 20), control.GetMaxID(),
                new LoadAllControl(typeof(MemberData), "S009").GetMaxID() });
            Assert.Equal(new long[] { 5 }, Ids(control.GetTableRecordByID(5)));
            // Id 202 exists but belongs to S002, so this shop-scoped lookup comes back empty.
            Assert.Empty(control.GetTableRecordByID(202));
        }

        [Fact]
        public void RowsSharingASidAreFoundAcrossShops()
        {
            LoadAllControl control = new LoadAllControl(typeof(MemberData), "S001");
            MemberData first = new MemberData { ShopCode = "S001" };
            control.Save(first);
            // first.SID is read after Save, so Save fills it in; the copy saved under S002 must
            // still match.
            control.Save(new MemberData { ShopCode = "S002", SID = first.SID });
            control.Save(new MemberData { ShopCode = "S001" });

            Assert.Equal(new long[] { 1, 2 }, Ids(control.GetSameSID()).OrderBy(i => i));
        }

        [Fact]
        public void RowsThatAreNotChainDataAreSkippedAndUnmappedTypesRefused()
        {
            LoadAllControl control = new LoadAllControl(typeof(LocalAddressIp), "S001");
            control.Save(new LocalAddressIp { ShopCode = "S001" });

            // A type that is not chain data gives a null page and leaves the cursor at 0, yet
            // GetCount still counts its row.
            Assert.Null(control.NextPage());
            Assert.Equal(0, control._id);
            Assert.Equal(1, control.GetCount());
            Assert.Throws<ArgumentException>(() => new LoadAllControl(typeof(CodeName), "S001"));
        }

        [Fact]
        public void SyncMarkersAreReadByTableName()
        {
            LoadAllControl control = new LoadAllControl(typeof(MemberData), "S001");
            new Transfer_LeagueShopControl().Save((object)new TransTable { TableName = "tbMemberData", MaxId = 10, TransId = 4 });

            // An unknown table name, including one with a quote in it, reads as 0 rather than
            // failing.
            Assert.Equal(new object[] { 10L, 4L, 0L, 0L }, new object[] { control.GetTableMaxID("tbMemberData"), control.GetTableTransID("tbMemberData"),
                control.GetTableMaxID("tbMemberInfo"), control.GetTableTransID("o'k") });
            TransTable marker = control.GetTransTable("tbMemberData");
            Assert.Equal(new object[] { 10L, 4L }, new object[] { marker.MaxId, marker.TransId });
            Assert.Null(control.GetTransTable("tbMemberInfo"));
        }
    }
}
