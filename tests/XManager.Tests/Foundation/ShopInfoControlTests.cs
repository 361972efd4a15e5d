/*
 * Tests ShopInfoControl. The first saved shop is treated as the local one, and a blank shop code
 * is generated from the shop name. Areas are filtered by code and name. A rename rewrites the shop
 * code and name in every table that carries them.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Foundation
{
    public class ShopInfoControlTests : DatabaseTest
    {
        [Fact]
        public void SavedShopIsTheLocalShopAndFoundByCode()
        {
            ShopInfoControl control = new ShopInfoControl();
            control.Save(new ShopInfo { ShopCode = "S001", ShopName = "总店", GroupName = "华东" });
            control.Save(new ShopInfo { ShopCode = "S002", ShopName = "分店", GroupName = "华东" });

            // S001 was saved first, and it is the shop returned as the local one.
            Assert.Equal("S001", control.GetLocalShop().ShopCode);
            Assert.Equal("分店", control.Load("S002").ShopName);
            Assert.Equal(new[] { "S001", "S002" }, control.GetListByGroup("华东").Select(s => s.ShopCode));
        }

        [Fact]
        public void BlankShopCodeIsMadeFromThePinyinInitialOfTheName()
        {
            ShopInfoControl control = new ShopInfoControl();
            ShopInfo shop = new ShopInfo { ShopCode = " ", ShopName = "美丽店" };
            control.Save(shop);

            // 美丽店 starts with M in pinyin, so the generated code is M followed by digits.
            Assert.Matches("^M[0-9]+$", control.Load().ShopCode);
        }

        [Fact]
        public void ShopAreasAreFilteredByCodeAndName()
        {
            ShopInfoControl control = new ShopInfoControl();
            control.Save((object)new ShopArea { AreaCode = "01", AreaName = "上海" });
            control.Save((object)new ShopArea { AreaCode = "02", AreaName = "北京" });

            Assert.Equal(2, control.GetShopArea("", "").Count);
            // Empty filters return all areas, and 北 matches part of a name.
            Assert.Equal("北京", control.GetShopArea("", "北").Single().AreaName);
        }

        [Fact]
        public void RenamingTheShopRewritesEveryTableThatCarriesIt()
        {
            ShopInfo shop = StartShop("S001", "总店");
            new MerchantInfoControl().Save(new MerchantInfo { ShopCode = "S001" });
            ShopInfoControl control = new ShopInfoControl();

            control.updateAllTableShopNameShopCode("S009", "新店");

            Assert.Equal("新店", control.Load().ShopName);
            // GetAllTable is true for S009, the code just written, and false for S001, which is no
            // longer held anywhere.
            Assert.True(control.GetAllTable("S009"));
            Assert.False(control.GetAllTable("S001"));
            Assert.Single(new MerchantInfoControl().LoadAllMerchanInfo("S009"));
            // The parameterless overload lists the names of the tables to rewrite, and tbShopInfo
            // is among them.
            Assert.Contains("tbShopInfo", control.updateAllTableShopNameShopCode().Cast<string>());
        }
    }
}
