/*
 * Passes member points records between callers and MemberIntegralDetailInfoDAL without changing
 * them. This logic class shares its name with the model type, so the model is always written fully
 * qualified. The typed Save turns the DAL's outcome into a bool, while the object-based Save,
 * Update and SaveOrUpdate return nothing.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 客户积分记录
    /// </summary>
    public class MemberIntegralDetailInfo : LogicBase
    {
        /// <summary>
        /// Every instance creates its own DAL object, whichever constructor was used.
        /// </summary>
        private MemberIntegralDetailInfoDAL _memberIntegralDetailInfoDAL = new MemberIntegralDetailInfoDAL();

        /// <summary>
        /// 构造函数
        /// </summary>
        public MemberIntegralDetailInfo() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public MemberIntegralDetailInfo(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }

        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            // Reports the model type, not this logic class of the same name.
            get { return typeof(XManager.Model.MemberIntegralDetailInfo); }
        }

        /// <summary>
        /// 加载客户积分信息
        /// </summary>
        /// <param name="memberType">客户积分信息类型code</param>
        /// <returns>客户积分信息IList</returns>
        public IList<XManager.Model.MemberIntegralDetailInfo> LoadAll(String Ticket, String ShopCode, String MemberCode, String StartDate, String EndDate)
        {
            // The five filter strings are passed in the same order, with no checks at this level.
            return _memberIntegralDetailInfoDAL.LoadAll(Ticket,ShopCode,MemberCode,StartDate,EndDate);
        }
        public bool Save(XManager.Model.MemberIntegralDetailInfo memberIntegralDetailInfo)
        {
            // Returns true only when the DAL reports success.
            if (_memberIntegralDetailInfoDAL.Save(memberIntegralDetailInfo))
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="memberType"></param>
        public void Save(object target)
        {
            _memberIntegralDetailInfoDAL.Save(target);
        }

        /// <summary>
        /// 修改客户积分信息
        /// </summary>
        /// <param name="memberType"></param>
        public void Update(object target)
        {
            _memberIntegralDetailInfoDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改客户积分信息
        /// </summary>
        /// <param name="memberType"></param>
        public void SaveOrUpdate(object target)
        {
            _memberIntegralDetailInfoDAL.SaveOrUpdate(target);
        }
    }
}
