/*
 * Checks three member dictionaries (types, sources and memorial-day names) for lookup by code,
 * name and shop, and for soft delete and restore. After DeleteState is set and saved with Update,
 * dLoadMemberSource and dLoadMemorialDNames return only deleted rows, and the plain valid lists
 * leave those rows out. The restore methods, given the Id, bring the rows back.
 */
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Dictionaries
{
    public class MemberDictionaryTests : DatabaseTest
    {
        [Fact]
        public void MemberTypesAreFoundSoftDeletedAndRestored()
        {
            MemberTypeControl control = new MemberTypeControl();
            MemberType vip = new MemberType { Code = "01", Name = "贵宾", ShopCode = "S001" };
            control.Save(vip);
            // Saved through the object overload, with code 01 reused in another shop.
            control.Save((object)new MemberType { Code = "01", Name = "普通", ShopCode = "S002" });

            Assert.Equal("普通", control.LoadMemberTypeByCode("01", "S002").Name);
            Assert.Equal(2, control.LoadMemberTypeCode("01").Count);
            Assert.Equal("S001", control.GetListByName("贵宾").Single().ShopCode);

            vip.DeleteState = true;
            control.Update(vip);
            Assert.Equal("S002", control.LoadMemberSource().Single().ShopCode);
            Assert.Equal(vip.Id, control.dLoadMemberSource().Single().Id);
            // S001's only type is deleted yet still listed, so this per-shop list keeps deleted
            // rows.
            Assert.Single(control.LoadMemberTypeList("S001"));
            Assert.Equal(2, control.LoadMemberTypeList().Count);

            // Restoring by Id empties the deleted list and returns both types to the valid one.
            control.UpdateLoadMemberType(vip.Id);
            Assert.Empty(control.dLoadMemberSource());
            Assert.Equal(2, control.LoadMemberSource().Count);
        }

        [Fact]
        public void MemberSourcesAreFoundSoftDeletedAndRestored()
        {
            MemberSourceControl control = new MemberSourceControl();
            MemberSource friend = new MemberSource { Code = "01", Name = "朋友介绍", ShopCode = "S001" };
            control.Save(friend);
            control.SaveOrUpdate(new MemberSource { Code = "02", Name = "路过", ShopCode = "S001" });
            control.Save((object)new MemberSource { Code = "01", Name = "网络", ShopCode = "S002" });

            Assert.Equal("网络", control.GetMemberSoource("01", "S002").Name);
            // Code 02 exists only in S001, so the lookup in S002 finds nothing.
            Assert.Null(control.GetMemberSoource("02", "S002"));
            // Rows stored through Save and through SaveOrUpdate both appear in the shop's list.
            Assert.Equal(new[] { "01", "02" }, control.LoadMemberSourceList("S001").Select(s => s.Code));
            Assert.Equal(2, control.LoadMemberSourceCode("01").Count);
            Assert.Equal("02", control.GetListByName("路过").Single().Code);

            friend.DeleteState = true;
            control.Update(friend);
            Assert.Equal(2, control.LoadMemberSource().Count);
            Assert.Equal("朋友介绍", control.dLoadMemberSource().Single().Name);
            // The full list keeps the deleted source, giving 3.
            Assert.Equal(3, control.LoadMemberSourceList().Count);

            control.UpdateLoadMemberSource(friend.Id);
            Assert.Equal(3, control.LoadMemberSource().Count);
        }

        [Fact]
        public void MemorialDayNamesAreFoundCountedSoftDeletedAndRestored()
        {
            MemorialDayNameControl control = new MemorialDayNameControl();
            MemorialDayName birthday = new MemorialDayName { Code = "01", Name = "生日", ShopCode = "S001" };
            control.Save(birthday);
            control.Save(new MemorialDayName { Code = "02", Name = "结婚纪念日", ShopCode = "S001" });

            Assert.Equal("02", control.LoadDayByName("结婚纪念日").Code);
            Assert.Equal("生日", control.LoadMemorialDayNameCode("01").Single().Name);

            birthday.DeleteState = true;
            control.Update(birthday);
            Assert.Equal("02", control.LoadMemorialDayNames().Single().Code);
            Assert.Equal("01", control.dLoadMemorialDNames().Single().Code);
            // Both the list and the count include the deleted name.
            Assert.Equal(2, control.LoadMemorialDayNameList().Count);
            Assert.Equal(2, control.GetMemorialDayNameDataCount());

            control.UpdateLoadNames(birthday.Id);
            // Once restored, 01 is listed again ahead of 02.
            Assert.Equal(new[] { "01", "02" }, control.LoadMemorialDayNames().Select(n => n.Code));
        }
    }
}
