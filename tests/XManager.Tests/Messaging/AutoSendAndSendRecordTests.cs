/*
 * Tests the automatic-send controls and the send log: template lookup by name that skips deleted
 * templates, the auto-send switch read from system configuration, auto-send records, and
 * date-bounded listing of sent texts per shop.
 */
using System;
using System.Linq;
using Xunit;
using XManager.Logic;
using XManager.Model;

namespace XManager.Tests.Messaging
{
    public class AutoSendAndSendRecordTests : DatabaseTest
    {
        [Fact]
        public void AutoSendKeepsRecordsFindsTemplatesAndReadsItsSetting()
        {
            StartShop();
            AutoSendControl control = new AutoSendControl();
            MessageTemplateControl templates = new MessageTemplateControl();
            MessageTemplate old = new MessageTemplate { Name = "生日", Content = "旧", DeleteState = true };
            templates.SaveTemp(old);
            templates.SaveTemp(new MessageTemplate { Name = "生日", Content = "生日快乐" });
            // Both templates are named 生日; the deleted one is skipped, and a name with no template
            // gives null.
            Assert.Equal("生日快乐", control.messageTemp("生日").Content);
            Assert.Null(control.messageTemp("卡到期"));

            Assert.False(control.CheckAutoSend());
            // The switch stays off until the 自动发送 key is written to the database through the
            // writer's Flash.
            Assert.True(new SystemConfigurationWriter_ToDB().SetBool("自动发送", true).Flash());
            Assert.True(control.CheckAutoSend());
            Assert.Equal("自动发送", control.SystemConfig().Single().KeyName);

            control.AddAutoSendRecord(new[]
            {
                new AutoSendRecord { KeyName = "生日", MemberCode = "M2", SendDate = new DateTime(2024, 5, 7), SendState = true },
                new AutoSendRecord { KeyName = "生日", MemberCode = "M1", SendDate = new DateTime(2024, 5, 6), SendState = true },
            });
            // Records come back ordered by send date: M1 on 6 May is first even though it was
            // added second.
            AutoSendRecord first = control.GetAutoSendRecord()[0];
            Assert.Equal("M1", first.MemberCode);
            first.SendState = false;
            control.Update(first);
            Assert.False(control.GetAutoSendRecord()[0].SendState);
        }

        [Fact]
        public void TheSendLogListsTheShopsTextsThroughTheEndDay()
        {
            StartShop();
            SendRecordControl control = new SendRecordControl();
            SendRecords late = new SendRecords { SendTel = "13800000001", SendDate = new DateTime(2024, 5, 7, 21, 0, 0), ShopCode = "S001" };
            control.Save(late);
            control.Save(new SendRecords { SendTel = "13800000002", SendDate = new DateTime(2024, 5, 6, 9, 0, 0), ShopCode = "S001" });
            control.SaveOrUpdate(new SendRecords { SendTel = "13800000003", SendDate = new DateTime(2024, 5, 6), ShopCode = "S002" });
            control.Save(new SendRecords { SendTel = "13800000004", SendDate = new DateTime(2024, 5, 8, 9, 0, 0), ShopCode = "S001" });
            late.SendState = true;
            control.Update(late);

            // A start time of 12:00 on 6 May still admits that day's 09:00 text, the end day 7 May
            // takes in its 21:00 text, and the 8 May text and shop S002's are left out; the newer
            // text is listed first.
            var records = control.GetSendRecords(new DateTime(2024, 5, 6, 12, 0, 0), new DateTime(2024, 5, 7), "S001");
            Assert.Equal(new[] { "13800000001", "13800000002" }, records.Select(r => r.SendTel));
            Assert.True(records[0].SendState);
        }
    }
}
