/*
 * Tests GoodsControl lookups and saves. The Goods helper builds a sellable goods row whose input
 * code and bar code are derived from its code, so each lookup can be written from the code alone.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Goods
{
    public class GoodsControlTests : DatabaseTest
    {
        /// <summary>
        /// For code 0002 the input code is SP0002 and the bar code is 690002; only the brand, box
        /// flag and shop vary between calls.
        /// </summary>
        internal static GoodsInfo Goods(string code, string brand = "B1", bool isBox = false, string shop = "S001")
        {
            return new GoodsInfo { Code = code, Name = "商品" + code, ShopCode = shop, BrandCode = brand, TypeCode = "T1", InputCode = "SP" + code, BarCode = "69" + code, UnitName = "瓶", IsBox = isBox, IsSell = true, Price = 100m };
        }

        [Fact]
        public void GoodsAndBoxesAreFoundByCodeBrandShopAndText()
        {
            StartShop();
            GoodsControl control = new GoodsControl();
            control.Save(Goods("0001"));
            control.Save(Goods("0002", "B2"));
            control.Save(Goods("0003", isBox: true));
            control.Save(Goods("0001", shop: "S002"));

            // Code 0001 exists in two shops, and with S001 as the started shop, Load by code alone
            // is expected to return the S001 row.
            Assert.Equal("S001", control.Load("0001").ShopCode);
            Assert.Equal("0002", control.LoadGoodsByInputCode("SP0002").Code);
            Assert.Equal("瓶", control.GetGoodsUnit("0002"));
            // LoadByBrand spans shops, which is why the results are filtered to S001; both B1
            // goods of that shop are listed.
            Assert.Equal(new[] { "0001", "0003" }, control.LoadByBrand("B1").Where(g => g.ShopCode == "S001").Select(g => g.Code));
            Assert.Equal("0003", control.LoadBoxList("S001").Single().Code);
            // An empty first argument turns that filter off, and type, brand and shop then pick
            // out 0002.
            Assert.Equal("0002", control.LoadSelectedGoodsList("", "T1", "B2", "S001").Single().Code);
            // The name search finds the 0001 row in both shops.
            Assert.Equal(2, control.Search("商品0001", true).Count);
            // Goods with no stock in H1 still appear, with a StorageNum of 0.
            Assert.Equal(0, control.LoadGoodsInfoList("H1").Single(g => g.Code == "0002").StorageNum);
        }

        [Fact]
        public void DeletedGoodsLeaveTheValidListsUntilRestored()
        {
            GoodsControl control = new GoodsControl();
            GoodsInfo goods = Goods("0001");
            goods.DeleteState = true;
            control.Save(goods);

            // A deleted row drops out of LoadValidList, but Load by code and shop still finds it;
            // UpdateLoadGoodsInfo then restores it by Id.
            Assert.Empty(control.LoadValidList("S001"));
            Assert.NotNull(control.Load("0001", "S001"));
            control.UpdateLoadGoodsInfo(goods.Id);
            Assert.Single(control.LoadValidList("S001"));
        }

        [Fact]
        public void TakenCodesAndBarCodesAreReported()
        {
            GoodsControl control = new GoodsControl();
            control.Save(Goods("0001"));

            Assert.True(control.GoodsCodeExist("0001"));
            Assert.False(control.GoodsCodeExist("0009"));
            Assert.Equal(1, control.CheckGoodsBarCode("690001"));
            // After 0001, the generated code is 0002, padded to four digits.
            Assert.Equal("0002", control.GenericGoodsCode(new GoodsInfo()));
        }

        [Fact]
        public void BoxRoyaltiesAreSavedWithTheBox()
        {
            GoodsControl control = new GoodsControl();
            // Saving a box together with its royalties writes both; the second royalty is saved
            // without a BoxRoyaltyCode.
            control.Save(Goods("0005", isBox: true), new[] { new BoxRoyalty { JobCode = "01", BoxRoyaltyCode = "R1" }, new BoxRoyalty { JobCode = "02" } });

            Assert.Equal(new[] { "01", "02" }, control.GetBoxRoyalty("0005").Select(r => r.JobCode));
            Assert.Equal("0005", control.GetBoxRoyaltyByCode("R1").GoodCode);
            Assert.Equal("02", control.GetBoxRoyalty("0005", "02").JobCode);
        }

        [Fact]
        public void ImportedBoxesGetACodeAndDefaultRoyaltiesPerRoyaltyJob()
        {
            new JobInfoControl().Save(new JobInfo { Code = "01", Name = "美容师", IsRoyalty = true });
            new JobInfoControl().Save(new JobInfo { Code = "02", Name = "前台" });
            GoodsControl control = new GoodsControl();
            GoodsInfo box = Goods("", isBox: true);

            Assert.True(control.SaveList(new[] { Goods("A1"), box }));
            // The box saved with a blank code comes back with code 0002.
            Assert.Equal("0002", control.LoadByGoodsBox("0002", "S001").Code);
            BoxRoyalty royalty = control.GetBoxRoyalty("0002").Single();
            // Only job 01 is a royalty job, so one default royalty is created: cash type 01,
            // appoint 0, and a code made from its Id in four digits, so Id 1 gives 0001.
            Assert.Equal(new object[] { "01", "01", "0", royalty.Id.ToString("0000") }, new object[] { royalty.JobCode, royalty.CashRoyaltyTypeCode, royalty.CashRoyaltyappoint, royalty.BoxRoyaltyCode });
        }

        [Fact]
        public void ELROLINGoodsAreRemovedByCode()
        {
            GoodsControl control = new GoodsControl();
            control.Save(Goods("E1"));
            control.Save(Goods("E1", shop: "S002"));

            // Removes the code from every shop and returns how many rows were removed, 2 here.
            Assert.Equal(2, control.DeleteELROLINGoods("E1"));
            Assert.Null(control.LoadByGoods("E1"));
        }
    }
}
