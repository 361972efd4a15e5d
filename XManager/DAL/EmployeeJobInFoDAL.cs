/*
 * Reads job categories with HQL through DALBase and writes a list of them back. The three loaders
 * differ only in the Type text (服务 or 销售) and in whether Enabled and SmallJobCode narrow the rows.
 * All three order by JobCode, then Id.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 职位类别数据访问
    /// </summary>
    public class EmployeeJobInFoDAL : DALBase
    {
        /// <summary>
        /// 启用的服务职位
        /// </summary>
        public IList<EmployeeJobInFo> LoadServiceJob()
        {
            return Query<EmployeeJobInFo>("from EmployeeJobInFo j where j.Type = :type and j.Enabled = true order by j.JobCode, j.Id", "type", "服务");
        }

        /// <summary>
        /// 含该职位编号的启用销售职位
        /// </summary>
        public IList<EmployeeJobInFo> LoadSaleJob(string SmallJobCode)
        {
            // The code is wrapped in % on both sides, so it matches anywhere inside SmallJobCode.
            // A null or empty code gives "%%", which matches every sale job whose SmallJobCode is
            // not null.
            return Query<EmployeeJobInFo>("from EmployeeJobInFo j where j.Type = :type and j.Enabled = true and j.SmallJobCode like :code order by j.JobCode, j.Id",
                "type", "销售", "code", "%" + SmallJobCode + "%");
        }

        /// <summary>
        /// 所有销售职位，含停用的
        /// </summary>
        public IList<EmployeeJobInFo> LoadSaleALL()
        {
            return Query<EmployeeJobInFo>("from EmployeeJobInFo j where j.Type = :type order by j.JobCode, j.Id", "type", "销售");
        }

        /// <summary>
        /// 保存或更新，一个事务
        /// </summary>
        public bool SaveOrUpdate(IList<EmployeeJobInFo> list)
        {
            // Every job in the list goes through session.SaveOrUpdate inside one callback. The
            // bool comes from TryWrite, and the text is the message it is given for a failure. An
            // empty list saves nothing.
            return TryWrite("保存职位类别失败", session =>
            {
                foreach (EmployeeJobInFo job in list)
                {
                    session.SaveOrUpdate(job);
                }
            });
        }
    }
}
