using System.Collections.Generic;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 权限控信
    /// </summary>
    public class PurviewControl : LogicBase
    {
        PurviewDAL _purviewDAL = new PurviewDAL();

        /// <summary>
        /// 构造函数
        /// </summary>
        public PurviewControl() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionTarget">连接对象参数</param>
        public PurviewControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget) { }

        /// <summary>
        /// 目标类型
        /// </summary>
        protected override System.Type TargetType
        {
            get { return typeof(XManager.Model.PurviewModel); }
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="purview">权限列表</param>
        /// <param name="employeCode">员工编码</param>
        /// <param name="strSql"></param>
        /// <returns>是否保存成功</returns>
        public bool SavePurview(IList<PurviewModel> purview, string employeCode, string strSql)
        {
            // strSql is passed straight to the DAL together with the permission list.
            return _purviewDAL.SavePurview(purview, employeCode, strSql);
        }

        /// <summary>
        /// 根据员工获取权限
        /// </summary>
        /// <param name="employeeCode">员工编码</param>
        /// <returns>权限体</returns>
        public IList<PurviewModel> GetPurview(string employeeCode)
        {
            return _purviewDAL.GetPurview(employeeCode);
        }

        /// <summary>
        /// 根据员工Code和权限地址判断是否有权限
        /// </summary>
        /// <param name="employeeCode"></param>
        /// <param name="purview"></param>
        /// <returns></returns>
        public bool HasPurview(string employeeCode, string purview)
        {
            return _purviewDAL.HasPurview(employeeCode, purview);
        }

        /// <summary>
        /// 根据账号密码和权限地址判断是否有权限
        /// </summary>
        /// <param name="number"></param>
        /// <param name="password"></param>
        /// <param name="purview"></param>
        /// <returns></returns>
        public bool HasPurview(string number, string password, string purview)
        {
            // Checks the account number and password and the permission in a single call.
            return _purviewDAL.HasPurview(number, password, purview);
        }


        /// <summary>
        /// 判断员工是否有修改折扣权限
        /// </summary>
        /// <param name="OperatorCode">员工code</param>
        /// <returns></returns>
        public bool HasPurviewPasswordCheck(string OperatorCode)
        {
            return _purviewDAL.HasPurviewPasswordCheck(OperatorCode);
        }

        #region 单实例操作
        private static PurviewControl _purviewControl;

        /// <summary>
        /// 单实例权限控信
        /// </summary>
        /// <returns></returns>
        public static PurviewControl Instance()
        {
            // This lazy singleton has no lock, so concurrent first calls can each create an
            // instance. After that, every caller shares the one instance.
            if (_purviewControl == null)
            {
                _purviewControl = new PurviewControl();
            }
            return _purviewControl;
        }
        #endregion


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="target"></param>
        public void Save(object target)
        {
            _purviewDAL.Save(target);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="target"></param>
        public void Update(object target)
        {
            _purviewDAL.Update(target);
        }

        /// <summary>
        /// 保存或修改
        /// </summary>
        /// <param name="target"></param>
        public void SaveOrUpdate(object target)
        {
            _purviewDAL.SaveOrUpdate(target);
        }

        /// <summary>
        /// 获取所有权限列表
        /// </summary>
        /// <returns></returns>
        public IList<PurviewModel> NewGetPurview()
        {
            return _purviewDAL.NewGetPurview();
        }

    }
}
