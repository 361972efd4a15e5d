/*
 * Reads and maintains member-card discount rows for goods and items. Reads skip rows with
 * DeleteState set. SaveGoodsDiscount replaces each listed goods or item's rows with the list's
 * rows. The single-update methods copy a card's, goods' or item's name, enable flag and soft
 * deletion onto its rows. IsUnit marks what a code names: false for goods, true for items, so one
 * code can be both without their updates touching each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 商品折扣会员卡数据访问: kept in step when a card kind, goods or item changes.
    /// </summary>
    public class GoodsDiscountMemberCardsDAL : DALBase
    {
        /// <summary>
        /// The valid discounts of a goods or item.
        /// </summary>
        public IList<GoodsDiscountMemberCards> GoodsDiscountMemberCardsByCode(string code)
        {
            return Query<GoodsDiscountMemberCards>("from GoodsDiscountMemberCards where GoodsCode = :code and DeleteState = false order by CardCode, Id", "code", code);
        }

        /// <summary>
        /// All rows not marked deleted, grouped by goods and then by card.
        /// </summary>
        public IList<GoodsDiscountMemberCards> LoadValidAll()
        {
            return Query<GoodsDiscountMemberCards>("from GoodsDiscountMemberCards where DeleteState = false order by GoodsCode, CardCode, Id");
        }

        /// <summary>
        /// Replaces the discounts of each goods or item in the list with the list's rows.
        /// </summary>
        public bool SaveGoodsDiscount(IList<GoodsDiscountMemberCards> _listGoodsDiscount)
        {
            try
            {
                // Ids of every row in the list. Stored rows of a listed goods or item whose Id is
                // not here are removed below: stored 5, 6 and 7 with listed 5 and 7 removes 6.
                List<long> kept = _listGoodsDiscount.Select(item => item.Id).ToList();
                Write(session =>
                {
                    // All deletes run before any save, so the rows saved afterwards are not caught
                    // by them. This is a real delete, unlike the DeleteState flag that DelCard and
                    // DelGoods set.
                    foreach (GoodsDiscountMemberCards item in _listGoodsDiscount)
                    {
                        session.CreateQuery("delete GoodsDiscountMemberCards where GoodsCode = :code and IsUnit = :isUnit and Id not in (:kept)")
                            .SetParameter("code", item.GoodsCode).SetParameter("isUnit", item.IsUnit).SetParameterList("kept", kept).ExecuteUpdate();
                    }
                    foreach (GoodsDiscountMemberCards item in _listGoodsDiscount)
                    {
                        session.SaveOrUpdate(item);
                    }
                });
                return true;
            }
            catch (Exception e)
            {
                Common.XLog.WriteError("保存商品折扣失败", e);
                // Any failure in building the list or writing is logged and returned as false
                // instead of thrown.
                return false;
            }
        }

        /// <summary>
        /// Updates every row matching condition. args are name and value pairs for the named
        /// parameters used in both strings.
        /// </summary>
        private void Set(string assignment, string condition, params object[] args)
        {
            Execute("update GoodsDiscountMemberCards set " + assignment + " where " + condition, args);
        }

        /// <summary>
        /// Soft-deletes a card's rows for goods and items alike.
        /// </summary>
        public void DelCard(string cardCode)
        {
            Set("DeleteState = true", "CardCode = :card", "card", cardCode);
        }

        public void EnOrDisableCard(string cardCode, bool enable)
        {
            Set("Enable = :enable", "CardCode = :card", "enable", enable, "card", cardCode);
        }

        public void UpdateMemberCard(string cardCode, string CardName)
        {
            Set("CardName = :name", "CardCode = :card", "name", CardName, "card", cardCode);
        }

        public void DelGoods(string goodsCode)
        {
            Set("DeleteState = true", "GoodsCode = :code and IsUnit = false", "code", goodsCode);
        }

        public void UpdateGoods(string goodsCode, string goodsName)
        {
            Set("GoodsName = :name", "GoodsCode = :code and IsUnit = false", "name", goodsName, "code", goodsCode);
        }

        public void EnOrDisableUnit(string unitCode, bool enable)
        {
            Set("Enable = :enable", "GoodsCode = :code and IsUnit = true", "enable", enable, "code", unitCode);
        }

        public void UpdateUnit(string unitCode, string unitName)
        {
            Set("GoodsName = :name", "GoodsCode = :code and IsUnit = true", "name", unitName, "code", unitCode);
        }
    }
}
