/*
 * Tests several single-table controls against the local database and, when built with
 * ConnectionTargetType.GSI, against the server connection. Each test saves a few rows and checks a
 * lookup rule, such as which row a load returns when several match, how shops filter the rows, and
 * what clearing keeps.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Common;
using XManager.Logic;
using XManager.Model;
using Version = XManager.Model.Version;

namespace XManager.Tests.Foundation
{
    public class RecordControlTests : DatabaseTest
    {
        [Fact]
        public void BankIsLoadedByCodeAndDeletedById()
        {
            BankControl control = new BankControl();
            Assert.True(control.Save(new Bank { Code = "B01" }));
            Bank newest = new Bank { Code = "B01" };
            control.Save(newest);

            // Two banks share code B01: Load returns the later one, and after that one is deleted
            // by Id it returns the earlier one.
            Assert.Equal(newest.Id, control.Load("B01").Id);
            control.Delete(newest.Id);
            Assert.NotEqual(newest.Id, control.Load("B01").Id);
        }

        [Fact]
        public void VersionsComeFromTheLocalDatabaseAndTheServer()
        {
            VersionControl control = new VersionControl();
            control.Save(new Version { VersionNum = "1.0", AddDate = new DateTime(2024, 1, 5) });
            control.Save(new Version { VersionNum = "1.1", AddDate = new DateTime(2024, 3, 1) });
            // The 2.0 row is written only through the GSI connection, so GetCurrentVersion chooses
            // between 1.0 and 1.1 and returns 1.1.
            new DataWriter(ConnectionTargetType.GSI).AddInsertObject(new Version { VersionNum = "2.0", AddDate = new DateTime(2024, 6, 1) }).SaveAndCommit();

            Assert.Equal("1.1", control.GetCurrentVersion().VersionNum);
            Assert.Equal("2.0", control.GetServerVersion().VersionNum);
            // The date comes from the 1.0 row, the first one saved.
            Assert.Equal(new DateTime(2024, 1, 5), control.GetMinIDAddDate());
        }

        [Fact]
        public void UpdateDateIsFoundByShopAndCode()
        {
            // BankControl's object overload is used here to store an UpdateDateInfo.
            new BankControl().Save((object)new UpdateDateInfo { ShopCode = "S001", Code = "会员", UpdateDate = new DateTime(2024, 2, 3) });

            Assert.Equal(new DateTime(2024, 2, 3), new UpdateDateControl().GetUpdateDateInfoByCode("S001", "会员").UpdateDate);
            Assert.Null(new UpdateDateControl().GetUpdateDateInfoByCode("S002", "会员"));
        }

        [Fact]
        public void LocalAddressIsSavedAndReadBackThroughItsSql()
        {
            LocalAddressIpContol control = new LocalAddressIpContol();
            Assert.True(control.Save(new LocalAddressIp { Ip = "192.168.1.10", ShopCode = "S001", IsUse = true, AddDate = new DateTime(2024, 1, 1, 9, 30, 0) }));

            // The row is read back through SelectLocalAddressIp with its flag and its time to the
            // second unchanged.
            LocalAddressIp read = control.SelectLocalAddressIp();
            Assert.Equal("192.168.1.10", read.Ip);
            Assert.True(read.IsUse);
            Assert.Equal(new DateTime(2024, 1, 1, 9, 30, 0), read.AddDate);
        }

        [Fact]
        public void MerchantsAreListedByShop()
        {
            MerchantInfoControl control = new MerchantInfoControl();
            control.Save(new MerchantInfo { ShopCode = "S001" });
            control.Save(new MerchantInfo { ShopCode = "S002" });

            Assert.Equal(2, control.LoadAllMerchanInfo().Count);
            // Given a shop code, only that shop's merchants are listed.
            Assert.Equal("S002", control.LoadAllMerchanInfo("S002").Single().ShopCode);
            Assert.Equal("S001", control.LoadMerchanInfo("S001").ShopCode);
        }

        [Fact]
        public void LoginsAreRecordedForTheLocalShopAndFoundByTime()
        {
            StartShop("S001", "总店");
            LoginLogInfoControl control = new LoginLogInfoControl();
            // StartShop makes S001 the local shop, and SetLoginLogInfo stamps the new entry with
            // it as LastModifiedShopCode.
            LoginLogInfo login = control.SetLoginLogInfo("张三", "E01");
            Assert.True(control.Save(login));

            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // The bounds are strings that span today from 00:00:00 to 23:59:59.
            Assert.Equal("S001", control.GetTodayLoginInfo(today + " 00:00:00", today + " 23:59:59").Single().LastModifiedShopCode);
            Assert.Empty(control.GetTodayLoginInfo("2000-01-01", "2000-01-02"));
        }

        [Fact]
        public void InitLogsAreFilteredByDateMemberAndShop()
        {
            InitLogControl control = new InitLogControl();
            control.Save(new InitLog { MemberCode = "M1", OperationType = "开卡", ShopCode = "S001", AddDate = new DateTime(2024, 1, 10) });
            control.Save(new InitLog { MemberCode = "M2", OperationType = "开卡", ShopCode = "S001", AddDate = new DateTime(2024, 2, 10) });

            // Empty strings turn off the member, operation and shop filters, and the January range
            // keeps one of the two rows.
            Assert.Single(control.Load(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), "", "", ""));
            Assert.Equal(2, control.Load(new DateTime(2024, 1, 1), new DateTime(2024, 3, 1), "", "开卡", "S001").Count);
            Assert.Equal("M2", control.LoadMemberCard("M2", "S001").Single().MemberCode);
        }

        [Fact]
        public void RegistrationIsWrittenToTheServerOnceAndThenRefreshed()
        {
            RegisterServerControl control = new RegisterServerControl(ConnectionTargetType.GSI);
            Assert.True(control.Register("S001", "总店"));
            DateTime first = control.LoadRegister("S001").LastRegisterTime;
            // Registering the same shop again also succeeds, and it refreshes LastRegisterTime.
            Assert.True(control.Register("S001", "总店"));

            Assert.Equal("总店", control.LoadRegister("S001").ShopName);
            Assert.True(control.LoadRegister("S001").LastRegisterTime >= first);
            // A control on the default connection does not see the row written through GSI.
            Assert.Null(new RegisterServerControl().LoadRegister("S001"));
        }

        [Fact]
        public void ClearingKeepsTheShopAndSettingsUntilEverythingIsCleared()
        {
            StartShop();
            new SystemConfigurationWriter_ToDB().SetBool("自动提醒", true).Flash();
            new MerchantInfoControl().Save(new MerchantInfo { ShopCode = "S001" });
            ClearAllTableControl control = new ClearAllTableControl();

            // ClearPartTable empties the merchant rows but keeps the shop row.
            control.ClearPartTable();
            Assert.Empty(new MerchantInfoControl().Load());
            Assert.NotNull(new ShopInfoControl().Load());

            // ClearAllTalble also removes the shop and the settings, so the 自动提醒 flag reads false
            // again.
            control.ClearAllTalble();
            Assert.Null(new ShopInfoControl().Load());
            Assert.False(new SystemConfigurationReader_FromDB().SetKey("自动提醒").ReadBool());
        }

        [Fact]
        public void AftermarketRecordIsTheNewestSaved()
        {
            AftermartetControl control = new AftermartetControl();
            // load gives null on an empty table and, after saves, the newest Aftermarket.
            Assert.Null(control.load());
            control.Save(new Aftermarket());
            Aftermarket newest = new Aftermarket();
            control.Save(newest);

            Assert.Equal(newest.SID, control.load().SID);
        }
    }
}
