/*
 * Checks shop-level dictionaries on a fresh database: base types, brand types, contact ways,
 * mobile photo types and message templates. Each test saves rows in shops S001 and S002, often
 * with the same code. Lookups given a shop stay within it, while those without one span both
 * shops. Brand types, photo types and templates are also soft deleted, and brand types are
 * restored by Id.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Dictionaries
{
    public class ShopDictionaryTests : DatabaseTest
    {
        [Fact]
        public void BaseTypesAreListedPerDictionaryAndFoundInTheShop()
        {
            BaseTypeControl control = new BaseTypeControl();
            control.Save(new BaseType { Code = "02", Name = "医生", BaseTypeCode = "ZY", BaseTypeName = "职业", ShopCode = "S001" });
            control.Save((object)new BaseType { Code = "01", Name = "教师", BaseTypeCode = "ZY", BaseTypeName = "职业", ShopCode = "S001" });
            BaseType other = new BaseType { Code = "01", Name = "教师", BaseTypeCode = "ZY", BaseTypeName = "职业", ShopCode = "S002" };
            // SaveOrUpdate stores a new row, and the same object is later changed through Update.
            control.SaveOrUpdate(other);

            // Looked up by the dictionary's name 职业, not its code ZY, and ordered by code even
            // though 02 was saved first.
            Assert.Equal(new[] { "01", "02" }, control.LoadOneTypeList("职业", "S001").Select(t => t.Code));
            Assert.Equal(2, control.LoadTypeList("职业", "S001").Count);
            Assert.Equal(3, control.LoadTypeList("职业").Count);
            Assert.Equal("医生", control.GetSignBaseType("02", "S001").Name);
            // Code 02 exists only in S001.
            Assert.Null(control.GetSignBaseType("02", "S002"));
            Assert.Equal("S002", control.GetSignBaseTypeByName("教师", "S002").ShopCode);

            other.Name = "律师";
            control.Update(other);
            Assert.Equal("律师", control.GetSignBaseType("01", "S002").Name);
        }

        [Fact]
        public void ExistsFindsAnotherTypeOfTheNameButNotTheOneBeingEdited()
        {
            BaseTypeControl control = new BaseTypeControl();
            BaseType teacher = new BaseType { Code = "01", Name = "教师", BaseTypeCode = "ZY", ShopCode = "S001" };
            control.Save(teacher);

            // The arguments are the type, the BaseTypeCode, the name, the Id to leave out and,
            // optionally, a shop. With 0 the saved teacher counts as a match; with its own Id it
            // does not.
            Assert.True(control.Exists(typeof(BaseType), "ZY", "教师", 0));
            Assert.False(control.Exists(typeof(BaseType), "ZY", "教师", (int)teacher.Id));
            Assert.False(control.Exists(typeof(BaseType), "QY", "教师", 0));
            Assert.True(control.Exists(typeof(BaseType), "ZY", "教师", 0, "S001"));
            Assert.False(control.Exists(typeof(BaseType), "ZY", "教师", 0, "S002"));
        }

        [Fact]
        public void BrandTypesAreShownPerUnitTypeSoftDeletedAndRestored()
        {
            BrandTypeControl control = new BrandTypeControl();
            BrandType gold = new BrandType { Code = "01", Name = "金卡", UnitTypeCode = "卡", ShopCode = "S001" };
            control.Save(gold);
            control.Save((object)new BrandType { Code = "02", Name = "银卡", UnitTypeCode = "卡", ShopCode = "S002" });
            control.SaveOrUpdate(new BrandType { Code = "03", Name = "面膜", UnitTypeCode = "产品", ShopCode = "S001" });

            Assert.Equal("银卡", control.Load("02").Name);
            Assert.Single(control.LoadBrandTypeCode("03"));
            Assert.Equal("03", control.LoadByName("面膜", "产品").Code);
            // 面膜 is under 产品, so looking it up under 卡 finds nothing.
            Assert.Null(control.LoadByName("面膜", "卡"));
            Assert.Equal(new[] { "01", "02" }, control.LoadByUnitType("卡").Select(b => b.Code));
            Assert.Equal("01", control.LoadByUnitType("卡", "S001").Single().Code);

            gold.DeleteState = true;
            control.Update(gold);
            // The valid lists leave the deleted 01 out, including the list by unit type and shop,
            // whose only match was 01.
            Assert.Equal(new[] { "02", "03" }, control.LoadValidList().Select(b => b.Code));
            Assert.Equal(2, control.LoadMemberSource().Count);
            Assert.Equal("01", control.dLoadMemberSource().Single().Code);
            Assert.Empty(control.LoadByUnitType("卡", "S001"));

            // Restoring by Id brings the valid list back to all three.
            control.UpdateLoadBrandType(gold.Id);
            Assert.Equal(3, control.LoadValidList().Count);
        }

        [Fact]
        public void ContactWaysAreListedAndFoundPerShop()
        {
            ContactWayControl control = new ContactWayControl();
            control.Save(new ContactWay { Name = "前台", Phone = "021-1", ShopCode = "S001" });
            control.Save(new ContactWay { Name = "前台", Phone = "010-2", ShopCode = "S002" });

            Assert.Equal("010-2", control.LoadContactWay("S002").Phone);
            // An unknown shop gives null.
            Assert.Null(control.LoadContactWay("S003"));
            Assert.Single(control.LoadAllContactWay("S001"));
            // Without a shop, both rows are listed.
            Assert.Equal(2, control.LoadAllContactWay().Count);
            Assert.Equal(2, control.Load().Count);
        }

        [Fact]
        public void MobilePhotoTypesAreFoundByIdAndCodeAndDeletedOnesOnlyInTheFullList()
        {
            MobilePhotoTypeControl control = new MobilePhotoTypeControl();
            MobilePhotoType before = new MobilePhotoType { Code = "01", Name = "护理前", ShopCode = "S001" };
            control.Save(before);
            control.Save(new MobilePhotoType { Code = "02", Name = "护理后", ShopCode = "S002" });

            // The Id is passed as a string.
            Assert.Equal("护理前", control.LoadMobilePhotoTypeId(before.Id.ToString()).Name);
            // Found by code across shops, since no shop is given.
            Assert.Equal("护理后", control.LoadMachineByCode("02").Name);
            Assert.Equal("01", control.LoadMobilePhotoTypeList("S001").Single().Code);

            before.DeleteState = true;
            control.Update(before);
            Assert.Empty(control.LoadMobilePhotoTypeList("S001"));
            Assert.Equal("02", control.LoadMobilePhotoTypeList().Single().Code);
            // Only the ALL list keeps the deleted type; the plain list without a shop drops it.
            Assert.Equal(2, control.LoadALLMobilePhotoTypeList().Count);
        }

        [Fact]
        public void MessageTemplatesAreSoftDeleted()
        {
            MessageTemplateControl control = new MessageTemplateControl();
            MessageTemplate birthday = new MessageTemplate { Name = "生日", Content = "生日快乐" };
            control.SaveTemp(birthday);
            control.Save(new MessageTemplate { Name = "节日", Content = "节日快乐" });
            birthday.Content = "祝您生日快乐";
            // SaveTemp on an object already saved updates it, so only two templates exist and the
            // first shows its new content.
            control.SaveTemp(birthday);

            Assert.Equal(new[] { "祝您生日快乐", "节日快乐" }, control.GetAllMessageTemplate().Cast<MessageTemplate>().Select(t => t.Content));

            // DelMessageTem only marks the row: the row drops out of GetAllMessageTemplate, but
            // LoadById still returns it with DeleteState set.
            control.DelMessageTem((int)birthday.Id);
            Assert.Equal("节日", control.GetAllMessageTemplate().Cast<MessageTemplate>().Single().Name);
            Assert.True(((MessageTemplate)control.LoadById(birthday.Id)).DeleteState);
        }
    }
}
