/*
 * Tests SystemConfig settings written with SystemConfigurationWriter_ToDB and read back with
 * SystemConfigurationReader_FromDB. When a key has both a row for the local shop and a row with a
 * blank shop code, the reader picks the local shop's row.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Foundation
{
    public class SettingsTests : DatabaseTest
    {
        [Fact]
        public void WrittenSettingsAreReadBackForTheLocalShop()
        {
            StartShop();

            Assert.True(new SystemConfigurationWriter_ToDB().SetBool("自动提醒", true).Flash());
            // SetBool and SetString on the same key land in one row, so GetConfigByKey finds a
            // single entry.
            Assert.True(new SystemConfigurationWriter_ToDB().SetString("自动提醒", "30").Flash());

            SystemConfigurationReader_FromDB reader = new SystemConfigurationReader_FromDB();
            Assert.True(reader.SetKey("自动提醒").ReadBool());
            Assert.Equal("30", reader.SetKey("自动提醒").ReadString());
            Assert.Single(reader.GetConfigByKey("自动提醒"));
            // An unknown key reads as false rather than throwing.
            Assert.False(reader.SetKey("没有的设置").ReadBool());
        }

        [Fact]
        public void ShopRowOfAKeyWinsOverTheRowForEveryShop()
        {
            StartShop("S001");
            SystemConfigurationWriter_ToDB writer = new SystemConfigurationWriter_ToDB();
            // The blank shop code marks this as the row for every shop.
            writer.Save(new SystemConfig { KeyName = "皮肤", ShopCode = "", Value1 = "蓝" });
            writer.Save(new SystemConfig { KeyName = "皮肤", ShopCode = "S001", Value1 = "红" });

            Assert.Equal("红", new SystemConfigurationReader_FromDB().SetKey("皮肤").ReadString());
            SystemConfigurationReader_FromDB reader = new SystemConfigurationReader_FromDB();
            // SetKey has to come before ReadSkin, and ReadSkin returns the blank-shop row even
            // though ReadString returned the S001 row.
            reader.SetKey("皮肤");
            Assert.Equal("蓝", reader.ReadSkin().Value1);
        }

        [Fact]
        public void HiddenInterfaceSettingsAreReplacedAndVideoCardSettingsDeleted()
        {
            StartShop();
            SystemConfigurationWriter_ToDB writer = new SystemConfigurationWriter_ToDB();
            writer.Save(new SystemConfig { KeyName = "界面隐藏", Value1 = "旧" });
            writer.Save(new SystemConfig { KeyName = "可视卡", Value1 = "1" });

            // SaveSystemConfig replaces the existing 界面隐藏 rows, leaving only 新.
            Assert.True(writer.SaveSystemConfig(new List<SystemConfig> { new SystemConfig { KeyName = "界面隐藏", Value1 = "新" } }));
            // Removes the 可视卡 setting rows, so the later lookup is empty.
            writer.DeleVideoCardInSystemConfig();

            SystemConfigurationReader_FromDB reader = new SystemConfigurationReader_FromDB();
            Assert.Equal(new[] { "新" }, reader.GetConfigByKey("界面隐藏").Select(c => c.Value1));
            Assert.Empty(reader.GetConfigByKey("可视卡"));
        }
    }
}
