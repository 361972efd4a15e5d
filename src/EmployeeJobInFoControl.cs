/*
 * Business logic for employee job records, split into service and sales jobs. Some reads are
 * forwarded to an EmployeeJobInFoDAL instance, while LoadServiceALL and the parameterless
 * LoadSaleJob run their own SQL through LoadListFroSQL from LogicBase. Saves of a whole list are
 * handed to the DAL in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.DAL;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic
{
    public class EmployeeJobInFoControl : LogicBase
    {
        /// <summary>
        /// One DAL instance per control, shared by every forwarding method.
        /// </summary>
        private EmployeeJobInFoDAL _employeeJobInFoDAL = new EmployeeJobInFoDAL();
        #region 构造
        public EmployeeJobInFoControl() { }
        public EmployeeJobInFoControl(ConnectionTargetType connectionTarget) : base(connectionTarget) { }
        #endregion
        protected override Type TargetType
        {
            get { return typeof(EmployeeJobInFo); }
        }
        
        /// <summary>
        /// 查询数据表中所有的属于服务人员的职位
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeJobInFo> LoadServiceJob()
        {
            return _employeeJobInFoDAL.LoadServiceJob();
        }
        /// <summary>
        /// 查询数据表中所有的属于服务人员的职位
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeJobInFo> LoadServiceALL()
        {
            // The query returns every job whose type is the service value, with no Enabled filter,
            // so disabled service jobs are included. Compare this with LoadSaleJob below.
            string sql = string.Format(@"select [id]
      ,[typename]
      ,[jobcode]
      ,[smalljobname]
      ,[smalljobcode]
      ,[adddate]
      ,[type]
      ,[enabled]
      ,[sid]
      ,[shopcode]
      ,[shopname]
      ,[lastmodifiedticks]
      ,[checkcode]
      ,[lastmodifiedshopcode]
      ,[lastmodifiedshopname] from tbEmployeeJobInFo where type = '服务'");
            return LoadListFroSQL<EmployeeJobInFo>(sql, "tbEmployeeJobInFo");
        }
        /// <summary>
        /// 查询数据表中所有的属于销售人员的职位
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeJobInFo> LoadSaleJob()
        {
            // This query returns only enabled jobs of the sales type; Enabled is compared as the
            // text '1'.
            string sql = string.Format(@"select [id]
      ,[typename]
      ,[jobcode]
      ,[smalljobname]
      ,[smalljobcode]
      ,[adddate]
      ,[type]
      ,[enabled]
      ,[sid]
      ,[shopcode]
      ,[shopname]
      ,[lastmodifiedticks]
      ,[checkcode]
      ,[lastmodifiedshopcode]
      ,[lastmodifiedshopname] from tbEmployeeJobInFo where Enabled = '1'and type = '销售'");
            return LoadListFroSQL<EmployeeJobInFo>(sql, "tbEmployeeJobInFo");
        }
        /// <summary>
        /// 查询数据表中所有的属于销售人员的职位
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeJobInFo> LoadSaleJob(string SmallJobCode)
        {
            // This overload delegates to the DAL, filtering by the given small-job code instead of
            // the fixed SQL above.
            return _employeeJobInFoDAL.LoadSaleJob(SmallJobCode);
        }
        /// <summary>
        /// 查询数据表中所有的属于销售人员的职位
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeJobInFo> LoadSaleALL()
        {
            return _employeeJobInFoDAL.LoadSaleALL();
        }
        /// <summary>
        /// 服务项目类型保存或更新
        /// </summary>
        /// <param name="list">服务项目类型集合</param>
        /// <returns></returns>
        public bool SaveOrUpdate(IList<EmployeeJobInFo> list)
        {
            // The whole list is passed to the DAL at once, and its bool result is returned
            // unchanged.
            return _employeeJobInFoDAL.SaveOrUpdate(list);
        }
        
    }
}
