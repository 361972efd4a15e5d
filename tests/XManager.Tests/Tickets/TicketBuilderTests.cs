/*
 * Checks that ConsumptionControl issues daily ticket codes and that one fluent chain saves a
 * ticket through a shared writer. The chain stamps the chosen goods code on its lines, records
 * commission and pay lines, and updates the member's totals, all committed by SaveAndCommit. The
 * next ticket code then moves on by one.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;
using static XManager.Tests.Tickets.TicketTests;

namespace XManager.Tests.Tickets
{
    public class TicketBuilderTests : DatabaseTest
    {
        [Fact]
        public void AChosenGoodsStampsTheLinesDepositsAndGiftsMoveTheMemberAndCodesFollowOn()
        {
            StartShop();
            ConsumptionControl control = new ConsumptionControl();
            string day = DateTime.Today.ToString("yyyyMMdd");
            // Codes are a prefix, the date as yyyyMMdd and a three-digit sequence that starts at
            // 001. Cross-shop tickets use the prefix "kdxf".
            Assert.Equal(new[] { "xf" + day + "001", "kdxf" + day + "001" }, new[] { control.GetConsumptionCode(), control.GetCrossConsumptionCode() });

            MemberData member = new MemberData { MemberCode = "M1", ShopCode = "S001", ConsumptionSum = 100 };
            Write(member);
            ConsumptionInformation line = Line("商品", "G0", 50);
            // The member is registered on the writer so that the ticket's changes to it are saved
            // in the same commit.
            XControl_Writer writer = new XControl_Writer().AddUpdateObject(member);
            // SetGoodsCode replaces the line's own G0 with G7 when the ticket is saved.
            new ConsumptionControl(writer).SetMemberData(member).SetGoodsCode("G7").Add(line).Add(TicketTests.Royalty(line, "E1", 3)).Add(Pay("030", 40)).Add(Pay("050", 10)).Save();
            Assert.True(writer.SaveAndCommit());

            Assert.Equal("G7", new ConsumptionInfoControl().Load(line.ConsumptionCode).ConsumeGoodsCode);
            MemberData stored = Reload<MemberData>(member.Id);
            // The 40 paid under "030" is added to ConsumptionSum (100 + 40 = 140), and the 10
            // under "050" goes to LargessSum.
            Assert.Equal(new[] { 140m, 10m }, new[] { stored.ConsumptionSum, stored.LargessSum });
            Assert.Equal(3m, control.GetConsumptionRoyalty().Single().MoneyOfRoyalty);
            // After one saved ticket, the next code moves from 001 to 002.
            Assert.Equal("xf" + day + "002", control.GetConsumptionCode());
        }
    }
}
