/*
 * Logic-layer wrapper for business income/expense records (BusinessOutBalanceAndPay), their
 * category names (BusinessOutBalanceAndPayName) and related MemberForGoodsChange entries. Every
 * method forwards to one BalanceAndPayDAL field and returns its result unchanged, so lookups by
 * code, name, shop, year and month are all resolved in the DAL. Several operations come in two
 * forms, one void and one returning bool, letting callers choose whether to learn the outcome.
 */
using System;
using System.Collections.Generic;

using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public class BalanceAndPayControl : LogicBase
    {
        private BalanceAndPayDAL _balanceAndPayDAL = new BalanceAndPayDAL();
        #region 构造函数

        public BalanceAndPayControl()
        {
        }

        /// <summary>
        /// Passes the connection target to LogicBase only; _balanceAndPayDAL is created by its
        /// field initializer without it.
        /// </summary>
        public BalanceAndPayControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }

        #endregion

        protected override Type TargetType
        {
            get
            {
                return typeof(BusinessOutBalanceAndPay);
            }
        }

        public IList<BusinessOutBalanceAndPayName> GetBalanceAndPayName()
        {
            // Overload without a shop code; the shop-filtered version follows.
            return _balanceAndPayDAL.GetBalanceAndPayName();
        }

        /// <summary>
        /// 根据门店编码，获取区分收益
        /// </summary>
        /// <returns></returns>
        public IList<BusinessOutBalanceAndPayName> GetBalanceAndPayName(string ShopCode)
        {
            // Passes ShopCode to the DAL's overload of the same name.
            return _balanceAndPayDAL.GetBalanceAndPayName(ShopCode);
        }

        /// <summary>
        /// 获取所有收支信息
        /// </summary>
        /// <returns></returns>
        public IList<BusinessOutBalanceAndPay> GetAllBalanceAndPay()
        {
            return _balanceAndPayDAL.GetAllBalanceAndPay();
        }

        /// <summary>
        /// 添加收支信息
        /// </summary>
        /// <param name="balanceAndPay"></param>
        /// <returns></returns>
        public bool AddBusinessOutBalanceAndPay(BusinessOutBalanceAndPay balanceAndPay)
        {
            return _balanceAndPayDAL.AddBusinessOutBalanceAndPay(balanceAndPay);
        }

        /// <summary>
        /// 获取名品
        /// </summary>
        /// <returns></returns>
        public IList<BusinessOutBalanceAndPayName> GetName()
        {
            return _balanceAndPayDAL.GetName();
        }

        /// <summary>
        /// 根据门店编码和区分id获取名品区分
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public BusinessOutBalanceAndPayName GetNamebycode(string code, string shopcode)
        {
            // Both values are forwarded in the order (code, shopcode); a missing match is handled
            // by the DAL.
            return _balanceAndPayDAL.GetNamebycode(code, shopcode);
        }

        /// <summary>
        /// 根据名称查找
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public BusinessOutBalanceAndPayName GetNamebyname(string name, string shopcode)
        {
            // Same pair lookup, keyed by name instead of code.
            return _balanceAndPayDAL.GetNamebyname(name, shopcode);
        }

        /// <summary>
        /// 删除名品
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public int DelName(string code)
        {
            // Returns the DAL's int unchanged; its meaning is set by the DAL.
            return _balanceAndPayDAL.DelName(code);
        }

        /// <summary>
        /// 保存名品
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public void SaveName(BusinessOutBalanceAndPayName name)
        {
            // Void form of the name save: any outcome reaches the caller only as an exception,
            // while NSaveName below returns a bool.
            _balanceAndPayDAL.SaveName(name);
        }

        /// <summary>
        /// 保存名品战败
        /// 改成bool
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool NSaveName(BusinessOutBalanceAndPayName name)
        {
            return _balanceAndPayDAL.NSaveName(name);
        }


        public void Save(object target)
        {
            _balanceAndPayDAL.Save(target);
        }
        public void Update(object target)
        {
            _balanceAndPayDAL.Update(target);
        }
        //增加修改返回bool
        public bool NUpdate(object target)
        {
            // Bool counterpart of Update, returning the DAL's NUpdate result.
            return _balanceAndPayDAL.NUpdate(target);
        }
        public void SaveOrUpdate(object target)
        {
            _balanceAndPayDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// 根据年月查询该花名册，日常业务支出对应的关联项
        /// </summary>
        /// <returns></returns>
        public IList<BusinessOutBalanceAndPay> GetList(string _shopcode, int year, int month)
        {
            // Year and month go to the DAL as separate ints, for example 2024 and 2 for February,
            // together with the shop code.
            return _balanceAndPayDAL.GetList(_shopcode, year, month);
        }

        /// <summary>
        /// 在区分名品中根据类型和门店ID获取关联代码
        /// </summary>
        /// <param name="type"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public IList<MemberForGoodsChange> GetMember(string type, string shopcode)
        {
            // Parameter order here is (type, shopcode), while GetMemberById and GetMemberByName
            // take the key first and type second.
            return _balanceAndPayDAL.GetMember(type, shopcode);
        }

        /// <summary>
        /// 根据编码删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DeleteMember(string id)
        {
            return _balanceAndPayDAL.DeleteMember(id);
        }

        /// <summary>
        /// 根据id和类型查询关联对象
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public MemberForGoodsChange GetMemberById(string id, string type)
        {
            return _balanceAndPayDAL.GetMemberById(id, type);
        }
        /// <summary>
        /// 根据关联代码名称查询关联对象
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public MemberForGoodsChange GetMemberByName(string name, string type)
        {
            return _balanceAndPayDAL.GetMemberByName(name, type);
        }

        /// <summary>
        /// 获取门店编码最大的值
        /// </summary>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public int GetId(string shopcode)
        {
            // Returns the DAL's int for this shop code unchanged.
            return _balanceAndPayDAL.GetId(shopcode);
        }

    }
}
