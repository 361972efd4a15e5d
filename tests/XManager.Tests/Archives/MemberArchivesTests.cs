/*
 * Covers member archive entries, archive books, and the profession archives report. Entries are
 * grouped under one bill number from GetbillNum. The report pivots entry values into one DataRow
 * per member, with a column per shown element, and can filter them with a DataTable expression.
 * The report's lookup helpers are checked against saved elements, options and templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Logic.frmProfessionArchivesReport_Logic;
using XManager.Model;

namespace XManager.Tests.Archives
{
    public class MemberArchivesTests : DatabaseTest
    {
        private static MemberArchivesInfo Entry(string bill, string member, string code, string value)
        {
            // Every entry uses template T1 and is stamped with the current time.
            return new MemberArchivesInfo { billNum = bill, memberNum = member, templateCode = "T1", code = code, valueInfo = value, shopCode = "S001", addDate = DateTime.Now };
        }

        /// <summary>
        /// Takes one bill number and saves four entries under it: two for M1, one for M2 with E1,
        /// and one for M3 with E9 only.
        /// </summary>
        private static MemberArchivesInfoControl SaveEntries()
        {
            MemberArchivesInfoControl control = new MemberArchivesInfoControl();
            string bill = control.GetbillNum();
            Assert.True(control.SaveMemberArchivesInfo(new List<MemberArchivesInfo>
            {
                Entry(bill, "M1", "E1", "30"), Entry(bill, "M1", "E2", "干"), Entry(bill, "M2", "E1", "10"), Entry(bill, "M3", "E9", "1")
            }));
            return control;
        }

        [Fact]
        public void ArchiveEntriesOfAMemberAreWrittenReadAndDeleted()
        {
            MemberArchivesInfoControl control = SaveEntries();
            IList<MemberArchivesInfo> list = null;
            // The list is passed by ref and filled by the call.
            control.LoadMemberArchivesInfoList("M1", ref list);

            Assert.Equal(new[] { "30", "干" }, list.Select(e => e.valueInfo));
            // After one bill has been saved, the next number is today's yyyyMMdd followed by
            // "0002".
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd") + "0002", control.GetbillNum());
            // Each row is an object array whose first column is the bill number.
            IList heads = control.GetMemberArchivePartList("S001", "M1", "T1");
            Assert.Equal(list[0].billNum, ((object[])heads[0])[0]);
            Assert.Single(control.GetMemberArchivePartList("S001", "M1"));
            // After the delete, no archive rows remain for M1 in S001.
            Assert.True(control.DelMemberArchivesInfo(list));
            Assert.Empty(control.GetMemberArchiverByMemberNum("M1", "S001"));
            // Logic and Model each have a type by this name, so both are written in full.
            XManager.Logic.MemberArchivesDetailInfo details = new XManager.Logic.MemberArchivesDetailInfo();
            details.Save(new XManager.Model.MemberArchivesDetailInfo { billNum = list[0].billNum, code = "E1" });
            Assert.Equal("E1", ((XManager.Model.MemberArchivesDetailInfo)details.LoadAll()[0]).code);
        }

        [Fact]
        public void ArchiveBookIsSavedWithItsHeadAndFoundByCodeAndTime()
        {
            // The control comes from the static Instance() rather than a constructor.
            MemberArchivesBookDataControl control = MemberArchivesBookDataControl.Instance();
            MemberArchivesBookInformation head = new MemberArchivesBookInformation { ArchivesCode = "A1", MemberCode = "M1", ShopCode = "S001", AddDate = new DateTime(2024, 5, 1, 10, 0, 0) };

            Assert.True(control.SaveMemberArchivesBookData(new List<MemberArchivesBookData> { new MemberArchivesBookData { ArchivesCode = "A1", MemberCode = "M1", ShopCode = "S001", Title = "首页" } }, null, head));

            Assert.True(control.HaveTheSameArchivesCode("A1"));
            Assert.False(control.HaveTheSameArchivesCode("A2"));
            Assert.Equal("首页", control.LoadMemberArchivesBookData("M1", "A1", "S001").Single().Title);
            // A range ending at 23:59:59 takes in the book head added at 10:00 that day. The next
            // days give nothing.
            Assert.Single(control.LoadMemberArchivesBookInformation("S001", new DateTime(2024, 5, 1), new DateTime(2024, 5, 1, 23, 59, 59)));
            Assert.Empty(control.LoadMemberArchivesBookInformation("S001", new DateTime(2024, 5, 2), new DateTime(2024, 5, 3)));
        }

        [Fact]
        public void ReportPivotsValuesPerMemberAndFiltersThem()
        {
            SaveEntries();
            frmProfessionArchivesReportMemberArchivesInfo_BLL report = new frmProfessionArchivesReportMemberArchivesInfo_BLL();
            List<ProjectElement> shown = new List<ProjectElement> { new ProjectElement { Code = "E1" }, new ProjectElement { Code = "E2" } };

            // Columns are named "c" + code + "X", so E1 becomes cE1X. M1's value 30 passes the ">
            // 20" filter, while M2's value 10 fails it.
            DataRow[] rows = report.Compute("T1", shown, "Convert(cE1X, 'System.Int32') > 20");

            Assert.Equal("干", rows.Single()["cE2X"]);
            // Compute leaves the member list in the static field elmentp. M3, whose only entry is
            // E9, is not in it.
            Assert.Equal(new[] { "M1", "M2" }, frmProfessionArchivesReportMemberArchivesInfo_BLL.elmentp);
            Assert.Equal(2, report.Compute("T1", shown, "").Length);
            // A filter that names a column the table lacks gives null rather than rows.
            Assert.Null(report.Compute("T1", shown, "cNoX = 1"));
        }

        [Fact]
        public void ReportLooksUpElementOptionAndTemplates()
        {
            new ProjectElementControl().Save(new ProjectElement { Code = "E1", Name = "水分" }, new ProjectOption { code = "E1", name = "干\u0003油" }, null);
            new ProjectTemplateControl().Save(new ProjectTemplate { Code = "T1", TemplateType = "1" });

            Assert.Equal("水分", new frmProfessionArchivesReportProjectElement_BLL().GetProjectElement("E1").Name);
            Assert.Equal(new[] { "干", "油" }, new frmProfessionArchivesReportProjectOption_BLL().GetProjectOption("E1"));
            Assert.Null(new frmProfessionArchivesReportProjectOption_BLL().GetProjectOption("E2"));
            Assert.Equal("T1", new frmProfessionArchivesReportProjectTemplate_BLL().GetProjectTemplateList("1").Single().Code);
            // CheckAutoSend runs the SQL as given. It returns true when a row comes back and false
            // when none does.
            Assert.True(new frmProfessionArchivesReportProjectElement_BLL().CheckAutoSend("select top 1 Code from tbProjectElement where Name = N'水分'"));
            Assert.False(new frmProfessionArchivesReportProjectElement_BLL().CheckAutoSend("select Code from tbProjectElement where Name = '无'"));
        }
    }
}
