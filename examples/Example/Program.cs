using System;
using System.IO;
using XManager;
using XManager.Common;
using XManager.Logic;
using XManager.Model;

namespace Example
{
    /// <summary>
    /// Does what the UI program does at start-up, on a fresh database, then calls a few jobs.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // 1. Point the settings at a fresh database; the first open creates the schema.
            UserConfig.DataFolder = Path.Combine(Path.GetTempPath(), "XManagerExample", DateTime.Now.ToString("yyyyMMddHHmmss"));
            Console.WriteLine("Data folder: " + UserConfig.DataFolder);

            // 2. Save the shop (a blank code is made from the name) and read it back as the local shop.
            ShopInfoControl shops = new ShopInfoControl();
            shops.Save(new ShopInfo { ShopCode = "", ShopName = "美丽总店", GroupName = "华东" });
            RunTimeData.Instance.LocalShop = shops.GetLocalShop();
            Console.WriteLine("Local shop: " + RunTimeData.Instance.LocalShop.ShopCode + " " + RunTimeData.Instance.LocalShop.ShopName);

            // 3. Create an employee who may log in, log them in and set them as the operator.
            EmployeeControl employees = new EmployeeControl();
            employees.Save(new EmployeeInfo { Name = "张三", Number = "001", Password = "123456", CanLogin = true, ShopCode = RunTimeData.Instance.LocalShop.ShopCode, ShopName = RunTimeData.Instance.LocalShop.ShopName });
            RunTimeData.Instance.CurrentOperator = employees.Login("张三", "123456", RunTimeData.Instance.LocalShop.ShopCode);
            Console.WriteLine("Operator: " + RunTimeData.Instance.CurrentOperator.EmployeeNum + " " + RunTimeData.Instance.CurrentOperator.Name);

            // 4. Call some jobs.
            new SystemConfigurationWriter_ToDB().SetString("会员卡有效天数", "365").Flash();
            Console.WriteLine("Setting 会员卡有效天数: " + new SystemConfigurationReader_FromDB().SetKey("会员卡有效天数").ReadString());

            LoginLogInfoControl logins = new LoginLogInfoControl();
            logins.Save(logins.SetLoginLogInfo(RunTimeData.Instance.CurrentOperator.Name, RunTimeData.Instance.CurrentOperator.EmployeeNum));
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            Console.WriteLine("Logins today: " + logins.GetTodayLoginInfo(today + " 00:00:00", today + " 23:59:59").Count);

            Console.WriteLine("Registered with the server: " + new RegisterServerControl(ConnectionTargetType.GSI).Register(RunTimeData.Instance.LocalShop.ShopCode, RunTimeData.Instance.LocalShop.ShopName));
        }
    }
}
