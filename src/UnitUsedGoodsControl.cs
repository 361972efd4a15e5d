/*
 * Reads and writes the goods that each service item consumes. Every call is forwarded to one
 * UnitUsedGoodsDAL. The b-prefixed save and update return the DAL's bool, while the plain Save,
 * Update and SaveOrUpdate return nothing. The report methods pass date ranges, goods codes and
 * shop codes straight through and return untyped lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using XManager.Model;
using XManager.Common;
using XManager.DAL;
using NHibernate.Criterion;
namespace XManager.Logic
{
    public class UnitUsedGoodsControl : LogicBase
    {
        private UnitUsedGoodsDAL _unitUsedGoodsDAL = new UnitUsedGoodsDAL();

        public UnitUsedGoodsControl()
            : base()
        {
        }

        public UnitUsedGoodsControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(UnitUsedGoods); }
        }

        public void Save(object target)
        {
            _unitUsedGoodsDAL.Save(target);
        }

        public bool bSave(object target)
        {
            return _unitUsedGoodsDAL.bSave(target);
        }

        public bool bUpdate(object target)
        {
            return _unitUsedGoodsDAL.bUpdate(target);
        }
        public void Update(object target)
        {
            _unitUsedGoodsDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            _unitUsedGoodsDAL.SaveOrUpdate(target);
        }

        //加载项目使用商品
        public IList<UnitUsedGoods> Load(string code)
        {
             return _unitUsedGoodsDAL.Load(code);
        }
        //加载项目使用指定商品
        public IList<UnitUsedGoods> Load(string code, string GoodsCode)
        {
            return _unitUsedGoodsDAL.Load(code, GoodsCode); 
        }
        //单项使用商品删除
        public bool DelUnitUsedGoods(object target)
        {
            return _unitUsedGoodsDAL.DelUnitUsedGoods(target);
        }

        //单品使用报表
        public IList GetUnitUsedGoodsInfo(string Code, string goodsCode, DateTime startTime, DateTime endTime, string ShopCode)
        {
            return _unitUsedGoodsDAL.GetUnitUsedGoodsInfo(Code, goodsCode, startTime, endTime, ShopCode);
        }
        public IList GetUseGoodsList(string goodsCode, string ShopCode)
        {
            return _unitUsedGoodsDAL.GetUseGoodsList(goodsCode, ShopCode);
        }
        //门店项目消耗商品报表
        public IList GetShopUnitUsedGoodsReport(DateTime start, DateTime end, string shopcode, string GoodsCode)
        {
            return _unitUsedGoodsDAL.GetShopUnitUsedGoodsReport(start, end, shopcode, GoodsCode);
        }
    }
}
