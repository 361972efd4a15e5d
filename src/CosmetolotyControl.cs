/*
 * Business-logic wrapper for CosmetologistInfo records. Each query and the activity save are
 * passed straight to one CosmetolotyDAL instance, and this class adds no logic of its own.
 * TargetType tells the LogicBase base class which model type this control handles.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.Common;
using XManager.DAL;

namespace XManager.Logic
{
    public class CosmetolotyControl : LogicBase
    {
        /// <summary>
        /// A single DAL instance is created with each control object and shared by all four
        /// methods, so they all run through the same data-access object.
        /// </summary>
        CosmetolotyDAL _cosmetolotyDAL = new CosmetolotyDAL();
        protected override Type TargetType
        {
            get { return typeof(CosmetologistInfo); }
        }

        public IList<CosmetologistInfo> LoadByShopCode(string shopCode)
        {
            return _cosmetolotyDAL.LoadByShopCode(shopCode); 
        }

        public IList<CosmetologistInfo> LoadByShopCodeNoByDelete(string shopCode)
        {
            return _cosmetolotyDAL.LoadByShopCodeNoByDelete(shopCode);
        }


        /// <summary>
        /// 通过服务员编码查询信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public CosmetologistInfo LoadByCode(string code, string shopCode)
        {
            return _cosmetolotyDAL.LoadByCode(code, shopCode);
        }

        /// <summary>
        /// 服务员启用
        /// </summary>
        /// <param name="cosmetologistInfo"></param>
        /// <returns></returns>
        public bool SaveActivity(CosmetologistInfo cosmetologistInfo)
        {
            return _cosmetolotyDAL.SaveActivity(cosmetologistInfo);
        }
    }
}
