/*
 * Reads and writes ShopManagementType records through one DAL instance, forwarding each call
 * unchanged.
 */
using NHibernate;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System;
using System.Collections;


namespace XManager.Logic
{
    public class ShopManagementTypeControl : LogicBase
    {
        /// <summary>
        /// Holds the ShopManagementTypeDAL that every method uses; it is created without the
        /// connection target given to the second constructor.
        /// </summary>
        private ShopManagementTypeDAL shopManagementType = new ShopManagementTypeDAL();

        protected override Type TargetType
        {
            get { return typeof(ShopManagementType); }
        }

        public ShopManagementTypeControl() { }

        public ShopManagementTypeControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }

        public IList LoadAllTypes()
        {
            // Non-generic IList, so callers cast each element.
            return shopManagementType.LoadAllTypes();
        }

        public ShopManagementType LoadByTypeCode(string code)
        {
            return shopManagementType.LoadByTypeCode(code);
        }

        public void SaveOrUpdate(object target)
        {
            shopManagementType.SaveOrUpdate(target);
        }

        /// <summary>
        /// 店务管理
        /// </summary>
        /// <returns></returns>
        public IList<ShopManagementType> GetShopManagementTypeList()
        {
            // Calls the DAL's GetShopManagementType, which returns a typed list.
            return shopManagementType.GetShopManagementType();
        }

        public bool Save(ShopManagementType shopmanaType)
        {
            // Returns the DAL's bool, while SaveOrUpdate returns nothing.
            return shopManagementType.Save(shopmanaType);
        }
    }
}
