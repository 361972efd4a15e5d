/*
 * Wraps MonthlyStorgeGoodsInfoDAL for month-end stock data, keyed by a selected date and a shop
 * code. Every method forwards its arguments unchanged and returns whatever the DAL returns. The
 * three bulk writes, SaveDataInfo, InsertDataInfo and UpdateDataInfo, report success as a bool.
 * The single-object Save, Update and SaveOrUpdate report nothing. The logic class has the same
 * name as its model type, so the model is always written fully qualified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 月结
    /// </summary>
    public class MonthlyStorgeGoodsInfo : LogicBase
    {
        /// <summary>
        /// Each instance owns its own DAL object, created the same way by both constructors.
        /// </summary>
        MonthlyStorgeGoodsInfoDAL _monthlyStorgeGoodsInfoDAL = new MonthlyStorgeGoodsInfoDAL();

        /// <summary>
        /// 构造函数
        /// </summary>
        public MonthlyStorgeGoodsInfo() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public MonthlyStorgeGoodsInfo(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }



        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            // Refers to the model type of the same name, not this class.
            get { return typeof(XManager.Model.MonthlyStorgeGoodsInfo); }
        }

        /// <summary>
        /// 保存数据信息
        /// </summary>
        /// <param name="closingStockGoodsInfo"></param>
        /// <returns></returns>
        public bool SaveDataInfo(IList<XManager.Model.MonthlyStorgeGoodsInfo> closingStockGoodsInfo,ISystemConfig systemConfig)
        {
            // The system config goes to the DAL along with the list, and the DAL's bool comes back
            // unchanged.
            return _monthlyStorgeGoodsInfoDAL.SaveDataInfo(closingStockGoodsInfo,systemConfig);
        }

        /// <summary>
        /// 根据月份加载月结数据
        /// <returns>月结数据</returns>
        /// </summary>
        public IList LoadInfo(DateTime SelDate, string ShopCode)
        {
            // Returns untyped rows for the selected date and shop.
            return _monthlyStorgeGoodsInfoDAL.LoadInfo(SelDate, ShopCode);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            _monthlyStorgeGoodsInfoDAL.Save(target);
        }


        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _monthlyStorgeGoodsInfoDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            _monthlyStorgeGoodsInfoDAL.SaveOrUpdate(target);
        }


        /// <summary>
        /// 加载所有入账信息
        /// </summary>
        /// <returns></returns>
        public IList MonthlyStorgeInfolist(DateTime SelDate, string ShopCode)
        {
            return _monthlyStorgeGoodsInfoDAL.MonthlyStorgeInfolist(SelDate,ShopCode);
        }
        /// <summary>
        /// 判断该时间该门店是否已经月结操作
        /// </summary>
        /// <param name="SelDate">月结日期</param>
        /// <param name="ShopCode">门店编码</param>
        public bool IsCheckMonthly(DateTime SelDate, string ShopCode)
        {
            // Only asks the DAL; this class keeps no record of which months are closed.
            return _monthlyStorgeGoodsInfoDAL.IsCheckMonthly(SelDate,ShopCode);
        }

        /// <summary>
        /// 查询月结日期列表
        /// </summary>
        /// <param name="ShopCode"></param>
        /// <returns></returns>
        public IList GetInventoryDate(string ShopCode)
        {
            // Returns the list of month-end dates recorded for the shop.
            return _monthlyStorgeGoodsInfoDAL.GetInventoryDate(ShopCode);
        }

        /// <summary>
        /// 获取月结库存数据
        /// </summary>
        /// <param name="goodscode"></param>
        /// <param name="SelDate"></param>
        /// <param name="Shopcode"></param>
        /// <returns></returns>
        public XManager.Model.MonthlyStorgeGoodsInfo GetMonthlyStorgeGoodsInfo(string goodscode, DateTime SelDate, string Shopcode)
        {
            // Looks up one goods row by goods code, date and shop.
            return _monthlyStorgeGoodsInfoDAL.GetMonthlyStorgeGoodsInfo(goodscode, SelDate, Shopcode);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="closingStockGoodsInfo"></param>
        /// <returns></returns>
        public bool UpdateDataInfo(IList<XManager.Model.MonthlyStorgeGoodsInfo> closingStockGoodsInfo)
        {
            // Unlike SaveDataInfo, this passes no system config.
            return _monthlyStorgeGoodsInfoDAL.UpdateDataInfo(closingStockGoodsInfo);
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="closingStockGoodsInfo"></param>
        /// <returns></returns>
        public bool InsertDataInfo(IList<XManager.Model.MonthlyStorgeGoodsInfo> closingStockGoodsInfo)
        {
            // Also takes no system config, and returns the DAL's success flag.
            return _monthlyStorgeGoodsInfoDAL.InsertDataInfo(closingStockGoodsInfo);
        }
    }
}
