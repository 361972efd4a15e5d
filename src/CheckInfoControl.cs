/*
 * Supports stock checks by forwarding every call to one CheckInfoDAL. Storeroom and goods lookups
 * feed a check. ResetAll writes the check results together with the storage and change-note lists.
 * The GetCheckInfo methods read saved checks back. Several lookups have a second overload that
 * adds a shop code and passes it through unchanged. Nothing is cached here, so each call reaches
 * the DAL afresh and its results or exceptions come back untouched.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using XManager.Common;
using XManager.Model;
using XManager.DAL;
using NHibernate;

namespace XManager.Logic
{
    public class CheckInfoControl : LogicBase
    {
        /// <summary>
        /// Created with no connection target; the second constructor's target reaches only
        /// LogicBase.
        /// </summary>
        private CheckInfoDAL _checkInfoDAL = new CheckInfoDAL();

        public CheckInfoControl() { }

        public CheckInfoControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        protected override Type TargetType
        {
            get { return typeof(CheckInfo); }
        }
        /// <summary>
        /// 查询库房
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IList<StoreroomInfo> GetStoreRoom()
        {
            // Takes no filter, so which storerooms come back depends only on the DAL.
            return _checkInfoDAL.GetStoreRoom();
        }

        /// <summary>
        /// 选择库房查询商品
        /// </summary>
        /// <param name="houseCode"></param>
        /// <returns></returns>
        public System.Collections.Generic.IList<GoodsStorageInfo> GetGoodsStorage(string houseCode)
        {
            return _checkInfoDAL.GetGoodsStorage(houseCode);
        }
        /// <summary>
        ///盘点-查询最大Id
        /// </summary>
        /// <returns></returns>
        public IList GetLastId()
        {
            // Returns the non-generic IList, so callers must cast each element themselves.
            return _checkInfoDAL.GetLastId();
        }

        /// <summary>
        /// 盘点保存或者修改
        /// </summary>
        /// <param name="chekInfo"></param>
        /// <param name="goodsStorageInfo"></param>
        /// <param name="goodsChangeNote"></param>
        /// <returns></returns>
        public bool ResetAll(IList<CheckInfo> chekInfo, IList<GoodsStorageInfo> goodsStorageInfo, IList<GoodsChangeNoteRegister> goodsChangeNote, IList<GoodsChangeNoteRegister> goodsChangeNote1)
        {
            // All four lists go to the DAL in one call, and the DAL's single bool is the only
            // outcome seen here. The fourth list, goodsChangeNote1, has the same
            // GoodsChangeNoteRegister type as the third, so the compiler cannot catch the two
            // being swapped.
            return _checkInfoDAL.ResetAll(chekInfo, goodsStorageInfo, goodsChangeNote, goodsChangeNote1);
        }

        /// <summary>
        /// 盘点查询商品
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IList<GoodsInfo> GetGoodsInfoList()
        {
            return _checkInfoDAL.GetGoodsInfoList();
        }

        /// <summary>
        /// 根据商品编号查询商品
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IList<GoodsInfo> GetGoodsInfoListCode(string goodsCode)
        {
            return _checkInfoDAL.GetGoodsInfoListCode(goodsCode);
        }

        /// <summary>
        /// 通过商品、仓库查询
        /// </summary>
        /// <param name="goodsCode">商品编号</param>
        /// <param name="houseCode">仓库编号</param>
        /// <returns></returns>
        public IList<GoodsStorageInfo> GetStorageInfo(string goodsCode, string houseCode)
        {
            // Arguments go to the DAL in the same order, goods code first; both are strings, so
            // swapping them compiles but queries the wrong pair.
            return _checkInfoDAL.GetStorageInfo(goodsCode, houseCode);
        }
        /// <summary>
        /// 盘点查询
        /// </summary>
        /// <param name="operatorCode"></param>
        /// <param name="Storage"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public IList GetCheckInfoList(string operatorCode, string Storage, DateTime start, DateTime end)
        {

            // The start and end dates are passed as given; this overload adds no shop code.
            return _checkInfoDAL.GetCheckInfoList(operatorCode, Storage, start, end);
        }

        /// <summary>
        /// Same query with a shop code added as the last argument.
        /// </summary>
        public IList GetCheckInfoList(string operatorCode, string Storage, DateTime start, DateTime end, string shopCode)
        {

            return _checkInfoDAL.GetCheckInfoList(operatorCode, Storage, start, end, shopCode);
        }
        /// <summary>
        /// 查询一条
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public IList<CheckInfo> GetCheckInfoByCode(string code)
        {
            // Returns a list rather than one record even though it searches by a single code.
            return _checkInfoDAL.GetCheckInfoByCode(code);
        }

        /// <summary>
        /// 查询一条
        /// </summary>
        /// <param name="code"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public IList<CheckInfo> GetCheckInfoByCode(string code, string shopCode)
        {
            // Shop-scoped form of the lookup above.
            return _checkInfoDAL.GetCheckInfoByCode(code, shopCode);
        }

        /// <summary>
        /// 由对象，创建插入一条数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void Save(object target)
        {
            _checkInfoDAL.Save(target);
        }
        /// <summary>
        /// 由对象，更新一条数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void Update(object target)
        {
            _checkInfoDAL.Update(target);
        }
        /// <summary>
        /// 由对象，保存或者更新数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void SaveOrUpdate(object target)
        {
            _checkInfoDAL.SaveOrUpdate(target);
        }
    }
}
