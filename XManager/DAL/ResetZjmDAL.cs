/*
 * Each Update method hands its list to the generic Replace, which empties that entity's table and
 * saves the given rows through TryWrite. The HQL entity name comes from typeof(T).Name, so each
 * model class must be mapped under its own class name.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 主数据整表替换：先清空表，再写入给出的各行，一个事务；成功返回true
    /// </summary>
    public class ResetZjmDAL : DALBase
    {
        public bool UpdateEmployeeInfo(IList<EmployeeInfo> _listEmp)
        {
            return Replace(_listEmp);
        }

        public bool UpdateMemberInfo(IList<MemberInfo> _listMem)
        {
            return Replace(_listMem);
        }

        public bool UpdateUnitInfo(IList<UnitInfo> _listUnit)
        {
            return Replace(_listUnit);
        }

        public bool UpdateGoodsInfo(IList<GoodsInfo> _listGoods)
        {
            return Replace(_listGoods);
        }

        public bool UpdateCustomizationTimesCardInfo(IList<CustomizationTimesCardInfo> _listTimesCard)
        {
            return Replace(_listTimesCard);
        }

        private bool Replace<T>(IList<T> list) where T : BasicInfo
        {
            return TryWrite(typeof(T).Name + "替换失败", session =>
            {
                // Runs before the saves so the new rows are not wiped. It has no shop or other
                // filter, so every existing row goes, and an empty list leaves the table empty.
                session.CreateQuery("delete from " + typeof(T).Name).ExecuteUpdate();
                foreach (T item in list)
                {
                    session.Save(item);
                }
            });
        }
    }
}
