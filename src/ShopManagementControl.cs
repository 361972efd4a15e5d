/*
 * Handles ShopManagement records by forwarding each call to one ShopManagementDAL. Save and
 * SaveOrUpdate write. The other methods read by type code, by title and shop, or in full, or
 * return a count.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using XManager.DAL;
using XManager.Common;
using XManager.Model;
using System.Collections;


namespace XManager.Logic
{
    public class ShopManagementControl:LogicBase
    {
        /// <summary>
        /// Created by its initializer, so the second constructor's connection target reaches only
        /// LogicBase.
        /// </summary>
        private ShopManagementDAL shopManagementDAL = new ShopManagementDAL();
        
        protected override Type TargetType
        {
            get { return typeof(ShopManagement); }
        }
        public ShopManagementControl() {}

        public ShopManagementControl(ConnectionTargetType connectionTarget):base(connectionTarget) {}

        /// <summary>
        /// The cast to DALBase makes the call bind to a Save declared on DALBase, so Save overloads
        /// added only on ShopManagementDAL are not candidates here.
        /// </summary>
        public void Save(ShopManagement shopManagement)
        {
            ((DALBase)shopManagementDAL).Save(shopManagement);
        }
        /// <summary>
        /// 由对象，保存或者更新数据
        /// </summary>
        /// <param name="target">Model.BasicInfo类或子类</param>
        public void SaveOrUpdate(object target)
        {
            shopManagementDAL.SaveOrUpdate(target);
        }

        public IList LoadByManaTypeCode(string ShopManagementTypeCode)
        {
            // Returns a non-generic IList, unlike the typed lists below.
            return shopManagementDAL.LoadByManaTypeCode(ShopManagementTypeCode);
        }

        public ShopManagement LoadByTitle(string ShopManagementTitle, string shopcode)
        {
            return shopManagementDAL.LoadByTitle(ShopManagementTitle,shopcode);
        }

        /// <summary>
        /// 店务管理
        /// </summary>
        /// <returns></returns>
        public IList<ShopManagement> GetShopManagementList()
        {
            // The DAL method it calls is spelled GetShopManangementList.
            return shopManagementDAL.GetShopManangementList();
        }

        public IList<ShopManagement> GetShopManangementListByCode(string typeCode)
        {
            return shopManagementDAL.GetShopManangementListByCode(typeCode);
        }

        /// <summary>
        /// 计算个数
        /// </summary>
        /// <returns></returns>
        public int GetCount()
        {
            return shopManagementDAL.GetCount();
        }

        /// <summary>
        /// 查询所有Isuse标记为使用的基础数据
        /// </summary>
        /// <returns></returns>
        public IList<ShopManagement> GetShopManangementUseList()
        {
            return shopManagementDAL.GetShopManangementUseList();
        }


    }
}
