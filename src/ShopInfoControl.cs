/*
 * Manages shop records through one ShopInfoDAL instance: loading the first, a given or the local
 * shop, listing shops by group and areas, and saving. Save fills in a generated shop code when
 * none is given. Writes go through a DALBase cast, and the bulk methods ask the DAL to rewrite
 * shop codes and names across tables.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using System.Collections;

namespace XManager.Logic
{
    /// <summary>
    /// 门店信息
    /// </summary>
    public class ShopInfoControl : LogicBase
    {
        /// <summary>
        /// One DAL instance serves all methods; the constructor's connection target reaches only
        /// LogicBase.
        /// </summary>
        ShopInfoDAL dal = new ShopInfoDAL();

        #region 构造
        public ShopInfoControl()
            : base()
        {
        }
        public ShopInfoControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        #endregion


        /// <summary>
        /// 读取第一个对象
        /// </summary>
        /// <returns></returns>
        public ShopInfo Load()
        {
            return dal.Load();
        }

        /// <summary>
        /// 读取指定门店的数据
        /// </summary>
        /// <param name="shopCode">门店编码</param>
        /// <returns></returns>
        public ShopInfo Load(string shopCode)
        {
            return dal.Load(shopCode);
        }

        /// <summary>
        /// 获取本地门店信息
        /// </summary>
        /// <returns></returns>
        public ShopInfo GetLocalShop()
        {
            return dal.GetLocalShop();
        }

        /// <summary>
        /// 查询地区
        /// </summary>
        /// <returns></returns>
        public IList<ShopArea> GetShopArea(string areaCode, string areaName)
        {
            return dal.GetShopArea(areaCode, areaName);
        }
        /// <summary>
        /// 保存门店信息
        /// </summary>
        /// <param name="shopInfo"></param>
        public void Save(ShopInfo shopInfo)
        {
            // ShopCode must be non-null here; a code made only of whitespace counts as empty and
            // triggers generation.
            if (shopInfo.ShopCode.Trim().Length == 0)
            {
                string str = HelpCode.GetFiretPinYinOfFirestWord(shopInfo.ShopName);
                // The new code is the helper's output for the shop name followed by the current
                // DateTime ticks, a long decimal number. Saves of the same name at different ticks
                // therefore get different codes, and the digit suffix is unaffected by the later
                // question-mark replacement.
                shopInfo.ShopCode = str + DateTime.Now.Ticks.ToString();

                //替换无法识别的字符
                shopInfo.ShopCode = shopInfo.ShopCode.ToString().Replace("?", "p");

            }
            ((DALBase)dal).Save(shopInfo);
        }
        /// <summary>
        /// 查询门店信息
        /// </summary>
        /// <returns></returns>
        public IList<ShopInfo> GetListByGroup(string groupName)
        {

            return dal.GetListByGroup(groupName);
        }
        /// <summary>
        /// 门店信息类型
        /// </summary>
        protected override Type TargetType
        {
            get
            {
                return typeof(ShopInfo);
            }
        }


        #region  更改数据库中全部表的店号和店名

        /// <summary>
        /// 更改数据库中全部表的店号和店名(逐条)
        /// </summary>
        public IList updateAllTableShopNameShopCode()
        {



            // Returns a non-generic IList from the DAL; its element type is set there.
            return dal.updateAllTableShopNameShopCode();
        }
        /// <summary>
        /// 更改数据库中全部表的店号和店名
        /// </summary>
        public void updateAllTableShopNameShopCode(string shopCode, string shopName)
        {

            // Hands the new shop code and name to the DAL, which decides which tables are
            // rewritten.
            dal.updateAllTableShopNameShopCode(shopCode, shopName);
        }


        #endregion
        #region 基础方法

        /// <summary>
        /// The cast binds each call to DALBase's member. A virtual override in ShopInfoDAL would
        /// still run, but a method that only hides the base one is bypassed.
        /// </summary>
        public void Save(object target)
        {
            ((DALBase)dal).Save(target);
        }
        public void Update(object target)
        {
            ((DALBase)dal).Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            ((DALBase)dal).SaveOrUpdate(target);
        }
        #endregion

        /// <summary>
        /// 判断数据库中是否存在门店对应的表
        /// </summary>
        /// <param name="shopcode">门店编码</param>
        /// <returns>Boolean结果</returns>
        public Boolean GetAllTable(string shopcode)
        {
            // Returns the DAL's answer for the given shop code unchanged.
            return dal.GetAllTable(shopcode);
        }
    }
}
