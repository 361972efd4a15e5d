/*
 * Walks BalanceAndPayControl through income and expense names for one shop (code numbering,
 * lookup, deletion) and through entries filtered by year and month. It also covers the linked
 * MemberForGoodsChange items: saving them, finding them by name, type and id, and deleting them.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Accounts
{
    public class BalanceAndPayControlTests : DatabaseTest
    {
        [Fact]
        public void IncomeAndExpenseEntriesWithTheirNamesAndLinkedItems()
        {
            StartShop();
            BalanceAndPayControl control = new BalanceAndPayControl();
            Assert.True(control.NSaveName(new BusinessOutBalanceAndPayName { Code = "1", Name = "房租", Nature = "支出", ShopCode = "S001" }));
            // The new code is GetId plus one; GetId returns 1 after the first name, so this name
            // gets code "2".
            control.SaveName(new BusinessOutBalanceAndPayName { Code = (control.GetId("S001") + 1).ToString(), Name = "水电", Nature = "支出", ShopCode = "S001" });

            Assert.Equal(2, control.GetId("S001"));
            Assert.Equal("2", control.GetNamebyname("水电", "S001").Code);
            // Deleting by code reports one row removed, leaving only 水电.
            Assert.Equal(1, control.DelName("1"));
            Assert.Equal("水电", control.GetBalanceAndPayName("S001").Single().Name);
            Assert.Null(control.GetNamebycode("1", "S001"));

            BusinessOutBalanceAndPay entry = new BusinessOutBalanceAndPay { BusinessName = "水电", Nature = "支出", Money = 120, ShopCode = "S001", HappenDate = DateTime.Today, AddDate = DateTime.Now };
            Assert.True(control.AddBusinessOutBalanceAndPay(entry));
            // The same entry object is updated in place through NUpdate.
            entry.Money = 150;
            Assert.True(control.NUpdate(entry));
            Assert.Equal(150m, control.GetList("S001", DateTime.Today.Year, DateTime.Today.Month).Single().Money);
            // The previous month's listing is empty because the entry is dated today.
            Assert.Empty(control.GetList("S001", DateTime.Today.AddMonths(-1).Year, DateTime.Today.AddMonths(-1).Month));

            control.Save(new MemberForGoodsChange { Code = "M1", Name = "张三", Type = "会员", ShopCode = "S001" });
            MemberForGoodsChange item = control.GetMemberByName("张三", "会员");
            Assert.Equal(item.Id, control.GetMember("会员", "S001").Single().Id);
            Assert.Equal("M1", control.GetMemberById(item.Id.ToString(), "会员").Code);
            // Deletion by id reports one row removed.
            Assert.Equal(1, control.DeleteMember(item.Id.ToString()));
            Assert.Empty(control.GetMember("会员", "S001"));
        }
    }
}
