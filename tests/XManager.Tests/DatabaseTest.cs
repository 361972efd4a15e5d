using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;
using XManager.Common;
using XManager.Logic;
using XManager.Model;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XManager.Tests
{
    /// <summary>
    /// Gives each test a data folder of its own, so every database file it opens starts empty
    /// with the schema, clears what the caller would set at start-up, and starts the outside
    /// services' stand-ins afresh.
    /// </summary>
    public abstract class DatabaseTest : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "XManagerTests", Guid.NewGuid().ToString("N"));

        protected DatabaseTest()
        {
            UserConfig.DataFolder = _folder;
            RunTimeData.Instance.LocalShop = null;
            RunTimeData.Instance.CurrentOperator = null;
            RunTimeData.Instance.RoyaltyKind = null;
            RunTimeData.Instance.IsELROLINClient = false;
            XManager.Stubs.OutsideServices.Reset();
        }

        /// <summary>
        /// Saves a shop and sets it as the local shop, as a caller does at start-up.
        /// </summary>
        protected ShopInfo StartShop(string shopCode = "S001", string shopName = "总店")
        {
            ShopInfoControl control = new ShopInfoControl();
            control.Save(new ShopInfo { ShopCode = shopCode, ShopName = shopName });
            RunTimeData.Instance.LocalShop = control.GetLocalShop();
            return RunTimeData.Instance.LocalShop;
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }
    }
}
