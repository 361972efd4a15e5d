using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 项目使用商品数据访问
    /// </summary>
    public class UnitUsedGoodsDAL : DALBase
    {
        private static bool Try(Action action, string message)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                XLog.WriteError(message, e);
                return false;
            }
        }

        public bool bSave(object target)
        {
            return Try(() => Save(target), "保存项目使用商品失败");
        }

        public bool bUpdate(object target)
        {
            return Try(() => Update(target), "修改项目使用商品失败");
        }

        public bool DelUnitUsedGoods(object target)
        {
            return Try(() => Delete(target), "删除项目使用商品失败");
        }

        public IList<UnitUsedGoods> Load(string code)
        {
            return Query<UnitUsedGoods>("from UnitUsedGoods where UnitCode = :code order by GoodsCode, Id", "code", code);
        }

        public IList<UnitUsedGoods> Load(string code, string GoodsCode)
        {
            return Query<UnitUsedGoods>("from UnitUsedGoods where UnitCode = :code and GoodsCode = :goods order by Id", "code", code, "goods", GoodsCode);
        }

        /// <summary>
        /// 使用该商品的项目 (UnitUsedGoods rows) of the shop.
        /// </summary>
        public IList GetUseGoodsList(string goodsCode, string ShopCode)
        {
            HqlFilter filter = new HqlFilter("from UnitUsedGoods where GoodsCode = :goods", "goods", goodsCode).And("ShopCode = :shop", "shop", ShopCode);
            return (IList)Query<UnitUsedGoods>(filter.Text("order by UnitCode, Id"), filter.Args);
        }

        /// <summary>
        /// 单品使用报表: rows of (UnitCode, UnitName, GoodsCode, GoodsName, services sold = the
        /// lines' Number, goods used = services × use per service) from the shop's item sale lines,
        /// start day to end day (a cancelled ticket's mirror lines take theirs back); an empty item
        /// or goods code matches all.
        /// </summary>
        public IList GetUnitUsedGoodsInfo(string Code, string goodsCode, DateTime startTime, DateTime endTime, string ShopCode)
        {
            HqlFilter filter = new HqlFilter("select u.UnitCode, u.UnitName, u.GoodsCode, u.GoodsName, sum(c.Number), u.Num * sum(c.Number) from UnitUsedGoods u, ConsumptionInformation c "
                    + "where c.ConsumeGoodsCode = u.UnitCode and c.ShopCode = u.ShopCode and c.ConsumptionType = :type and c.ShopCode = :shop and c.AddDate >= :start and c.AddDate < :end",
                    "type", "项目", "shop", ShopCode, "start", startTime.Date, "end", endTime.Date.AddDays(1))
                .And("u.UnitCode = :code", "code", Code)
                .And("u.GoodsCode = :goods", "goods", goodsCode);
            return (IList)Query<object[]>(filter.Text("group by u.UnitCode, u.UnitName, u.GoodsCode, u.GoodsName, u.Num order by u.UnitCode, u.GoodsCode"), filter.Args);
        }

        /// <summary>
        /// 门店项目消耗商品报表: rows of (GoodsCode, GoodsName, quantity used, amount) of the
        /// shop's 耗用 stock changes, start day to end day; an empty goods code matches all.
        /// </summary>
        public IList GetShopUnitUsedGoodsReport(DateTime start, DateTime end, string shopcode, string GoodsCode)
        {
            HqlFilter filter = new HqlFilter("select GoodsCode, GoodsName, -sum(ChangeNum), sum(Total) from GoodsChangeNoteRegister where OperateType = :type and ShopCode = :shop and AddDate >= :start and AddDate < :end",
                    "type", "耗用", "shop", shopcode, "start", start.Date, "end", end.Date.AddDays(1))
                .And("GoodsCode = :goods", "goods", GoodsCode);
            return (IList)Query<object[]>(filter.Text("group by GoodsCode, GoodsName order by GoodsCode"), filter.Args);
        }
    }
}
