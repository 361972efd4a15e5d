/*
 * Passes goods-discount member-card operations straight through to a GoodsDiscountMemberCardsDAL
 * and adds no checks or changes of its own. Reads come back as IList<GoodsDiscountMemberCards>.
 * Writes either return the DAL's bool or return nothing. The control's only state is its DAL
 * field, and TargetType tells LogicBase which model type this control serves.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;

namespace XManager.Logic
{
    public class GoodsDiscountMemberCardsControl:LogicBase
    {
        /// <summary>
        /// Created with the DAL's parameterless constructor when the control is built, so every
        /// call on one control instance goes through the same DAL object.
        /// </summary>
        XManager.DAL.GoodsDiscountMemberCardsDAL _goodsDiscountMemberCardsDAL = new GoodsDiscountMemberCardsDAL();
        public GoodsDiscountMemberCardsControl()
        {
        }
        /// <summary>
        /// The connection target is handed only to LogicBase; the DAL field above is built the same
        /// way by both constructors.
        /// </summary>
        public GoodsDiscountMemberCardsControl(Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        /// <summary>
        /// Names GoodsDiscountMemberCards as the model type for LogicBase.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(GoodsDiscountMemberCards); }
        }

        public IList<GoodsDiscountMemberCards> GoodsDiscountMemberCardsByCode(string code)
        {
            return _goodsDiscountMemberCardsDAL.GoodsDiscountMemberCardsByCode(code);
        }

        /// <summary>
        /// The whole list goes to the DAL in one call, and the DAL's bool is returned unchanged;
        /// nothing is caught here.
        /// </summary>
        public bool SaveGoodsDiscount(IList<GoodsDiscountMemberCards> _listGoodsDiscount)
        {
            return _goodsDiscountMemberCardsDAL.SaveGoodsDiscount(_listGoodsDiscount);
        }
        public void DelCard(string cardCode)
        {
            _goodsDiscountMemberCardsDAL.DelCard(cardCode);
        }
        /// <summary>
        /// One method covers both directions: the enable flag is passed through as given, with the
        /// card code selecting the card.
        /// </summary>
        public void EnOrDisableCard(string cardCode, bool enable)
        {
            _goodsDiscountMemberCardsDAL.EnOrDisableCard(cardCode, enable);
        }
        public void DelGoods(string goodsCode)
        {
            _goodsDiscountMemberCardsDAL.DelGoods(goodsCode);
        }
        public void EnOrDisableUnit(string unitCode, bool enable)
        {
            _goodsDiscountMemberCardsDAL.EnOrDisableUnit(unitCode, enable);
        }
        /// <summary>
        /// UpdateGoods, UpdateUnit and UpdateMemberCard each pass a code and its new name, leaving
        /// the matching of records to the DAL.
        /// </summary>
        public void UpdateGoods(string goodsCode, string goodsName)
        {
            _goodsDiscountMemberCardsDAL.UpdateGoods(goodsCode, goodsName);
        }

        public void UpdateUnit(string unitCode, string unitName)
        {
            _goodsDiscountMemberCardsDAL.UpdateUnit(unitCode, unitName);
        }
        public void UpdateMemberCard(string cardCode, string CardName)
        {
            _goodsDiscountMemberCardsDAL.UpdateMemberCard(cardCode, CardName);
        }
        public void Save(Object target)
        {
            _goodsDiscountMemberCardsDAL.Save(target);
        }

        public void Update(Object target)
        {
            _goodsDiscountMemberCardsDAL.Update(target);
        }

        public void SaveOrUpdate(Object target)
        {
            _goodsDiscountMemberCardsDAL.SaveOrUpdate(target);
        }
        /// <summary>
        /// Returns the DAL's list as is; what counts as valid is decided there.
        /// </summary>
        public IList<GoodsDiscountMemberCards> LoadValidAll()
        {
            return _goodsDiscountMemberCardsDAL.LoadValidAll();
        }
    }
}
