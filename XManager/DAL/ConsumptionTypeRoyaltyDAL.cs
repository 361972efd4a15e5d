/*
 * Reads and writes commission rates (ConsumptionTypeRoyalty), which are keyed by shop, consumption
 * type, item or card, job and commission kind. Lookups start from "where 1 = 1", add one HQL
 * condition per argument through HqlFilter, and order the results by Id. Writes each use a fresh
 * XControl_Writer that commits at once and return its SaveAndCommit result.
 */
using System.Collections.Generic;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 消费类型提成数据访问：rates per shop, consumption type, item or card type, job and
    /// commission kind (销售/服务); an empty argument leaves its filter out.
    /// </summary>
    public class ConsumptionTypeRoyaltyDAL : DALBase
    {
        /// <summary>
        /// 职务的提成设置（按类别，不分具体商品）
        /// </summary>
        public IList<ConsumptionTypeRoyalty> LoadJobcode(string shopCode, string ConsumptionType, string jobCode, string Type, string TypeCode)
        {
            // Code is passed as null, so no single item or card is named and only the
            // category-level filters apply.
            return Load(shopCode, ConsumptionType, null, jobCode, Type, TypeCode);
        }

        public IList<ConsumptionTypeRoyalty> LoadJobList(string jobCode)
        {
            // Returns the job's rates from every shop, because no shop condition is applied.
            return Query<ConsumptionTypeRoyalty>("from ConsumptionTypeRoyalty where JobCode = :job order by Id", "job", jobCode);
        }

        public void DeleteJob(string jobCode)
        {
            // Removes the job's rates in every shop in one statement.
            Execute("delete from ConsumptionTypeRoyalty where JobCode = :job", "job", jobCode);
        }

        public IList<ConsumptionTypeRoyalty> Load(string shopCode, string ConsumptionType, string Code, string JobCode, string Type, string TypeCode)
        {
            // The "1 = 1" term gives the where clause a start, so each condition below can be
            // joined with "and" or dropped on its own.
            HqlFilter filter = new HqlFilter("from ConsumptionTypeRoyalty r where 1 = 1")
                .And("r.ShopCode = :shop", "shop", shopCode)
                .And("r.ConsumptionType = :consumptionType", "consumptionType", ConsumptionType)
                .And("r.Code = :code", "code", Code)
                .And("r.JobCode = :job", "job", JobCode)
                .And("r.Type = :type", "type", Type)
                .And("r.TypeCode = :typeCode", "typeCode", TypeCode);
            return Query<ConsumptionTypeRoyalty>(filter.Text("order by r.Id"), filter.Args);
        }

        /// <summary>
        /// 按名称查找：the item or card type name and the job name instead of their codes.
        /// </summary>
        public IList<ConsumptionTypeRoyalty> Load1(string shopcode, string type, string name, string JobName, string TypeCode)
        {
            // Matches on Name and JobName rather than on Code and JobCode, and has no Type
            // condition, so rates of both commission kinds are returned.
            HqlFilter filter = new HqlFilter("from ConsumptionTypeRoyalty r where 1 = 1")
                .And("r.ShopCode = :shop", "shop", shopcode)
                .And("r.ConsumptionType = :consumptionType", "consumptionType", type)
                .And("r.Name = :name", "name", name)
                .And("r.JobName = :job", "job", JobName)
                .And("r.TypeCode = :typeCode", "typeCode", TypeCode);
            return Query<ConsumptionTypeRoyalty>(filter.Text("order by r.Id"), filter.Args);
        }

        public new bool Save(object target)
        {
            // Insert only: each call builds and commits its own writer.
            return new XControl_Writer().AddInsertObject(target).SaveAndCommit();
        }

        public new bool Update(object target)
        {
            return new XControl_Writer().AddUpdateObject(target).SaveAndCommit();
        }

        /// <summary>
        /// 批量保存：the whole list in one transaction.
        /// </summary>
        public bool SaveOrUpdate(IList<ConsumptionTypeRoyalty> consumptiontyperoyaltylist)
        {
            return new XControl_Writer().AddInsertOrUpdateObject(consumptiontyperoyaltylist).SaveAndCommit();
        }
    }
}
