/*
 * Records one T_StoreActive row per call, stamped with the local shop and the current time, and
 * saves it through LogicBase.
 */
using System;
using XManager.DAL;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic
{
    public class StoreActiveControl : LogicBase
    {
        protected override Type TargetType
        {
            get { return typeof(T_StoreActive); }
        }

        public void StoreActiveRecord(string activeType)
        {
            T_StoreActive model = new T_StoreActive();
            // The format-and-parse round trip drops fractions of a second: 14:05:33.742 becomes
            // 14:05:33.
            model.AddDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            model.ActiveType = activeType;
            model.CheckCode = "";
            // Keeps only the date: the same moment gives midnight of that day.
            model.DATE = Convert.ToDateTime(DateTime.Now.ToShortDateString());
            model.Isuse = true;
            // RunTimeData.Instance.LocalShop must be set before this call.
            model.LastModifiedShopCode = RunTimeData.Instance.LocalShop.ShopCode;
            model.LastModifiedShopName = RunTimeData.Instance.LocalShop.ShopName;
            model.ShopCode = RunTimeData.Instance.LocalShop.ShopCode;
            model.ShopName = RunTimeData.Instance.LocalShop.ShopName;
            model.SID = Guid.NewGuid();
            base.Save(model);
        }
    }
}
