/*
 * Gives daily-summary figures by creating a new 日结DAL for each call and returning its result
 * unchanged. The only input is the employee code for the personal summary; all other methods take
 * no parameters.
 */
using System.Collections.Generic;
using XManager.DAL;

namespace XManager.Logic
{
    public class 日结BLL
    {
        /// <summary>
        /// 获取当日员工考勤列表
        /// </summary>
        /// <returns></returns>
        public IList<IDictionary<string, object>> Get今日员工考勤List()
        {
            // Each row comes back as a dictionary of column name to value, as the DAL builds it.
            return new 日结DAL().Get今日员工考勤List();
        }

        /// <summary>
        /// 获取今日到店客数
        /// </summary>
        /// <returns></returns>
        public int Get今日到店客数List()
        {
            return new 日结DAL().Get今日到店客数List();
        }

        /// <summary>
        /// 获取今日次卡耗卡
        /// </summary>
        /// <returns></returns>
        public double Get今日次卡耗卡List()
        {
            return new 日结DAL().Get今日次卡耗卡List();
        }

        /// <summary>
        /// The employee code is passed through as given, with no check for null or empty.
        /// </summary>
        public IList<IDictionary<string, object>> Get员工个人业绩汇总List(string employeeCode)
        {
            return new 日结DAL().Get员工个人业绩汇总List(employeeCode);
        }
    }
}
