using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 自定义支付方式数据访问
    /// </summary>
    public class CustomPayTypeDAL : DALBase
    {
        /// <summary>
        /// 门店的全部支付方式，按编码正序
        /// </summary>
        public IList<CustomPayType> LoadCustomPayTypeInfoAll(string shopCode)
        {
            return Query<CustomPayType>("from CustomPayType where ShopCode = :shopCode order by Code, Id", "shopCode", shopCode);
        }

        /// <summary>
        /// 门店启用的支付方式，按顺序值
        /// </summary>
        public IList<CustomPayType> LoadCustomPayTypeList(string shopCode)
        {
            return Query<CustomPayType>("from CustomPayType where ShopCode = :shopCode and IsUse = true order by OrderVale, Code, Id", "shopCode", shopCode);
        }

        /// <summary>
        /// 计入现金的支付方式
        /// </summary>
        public IList<CustomPayType> LoadCustomPayTypeInfoCash(string shopCode)
        {
            return Query<CustomPayType>("from CustomPayType where ShopCode = :shopCode and IsCash = true order by OrderVale, Code, Id", "shopCode", shopCode);
        }

        /// <summary>
        /// 下一个编码：the largest number ending a code of the shop, plus 1, as "C_000" (C_001 first).
        /// </summary>
        public string LoadCustomPayTypeByConsumptionCode(string shopCode)
        {
            long max = 0;
            foreach (CustomPayType payType in LoadCustomPayTypeInfoAll(shopCode))
            {
                Match number = Regex.Match(payType.Code ?? "", @"\d+$");
                if (number.Success && number.Length < 18 && long.Parse(number.Value) > max)
                {
                    max = long.Parse(number.Value);
                }
            }
            return (max + 1).ToString("C_000");
        }

        /// <summary>
        /// 计入现金的支付方式名称，as a tail of a SQL in-list: ",'名称1','名称2'" (empty when none).
        /// </summary>
        public string LoadCustomPayTypeByConsumptionName(string shopCode)
        {
            StringBuilder names = new StringBuilder();
            foreach (CustomPayType payType in LoadCustomPayTypeInfoCash(shopCode))
            {
                names.Append(",'").Append((payType.Name ?? "").Replace("'", "''")).Append("'");
            }
            return names.ToString();
        }

        /// <summary>
        /// 启用：the shop's pay type of the code when it is enabled, else null.
        /// </summary>
        public CustomPayType IsEnabled(string code, string shopCode)
        {
            return QueryFirst<CustomPayType>("from CustomPayType where Code = :code and ShopCode = :shopCode and IsUse = true order by Id", "code", code, "shopCode", shopCode);
        }

        /// <summary>
        /// 门店最大的ID (0 when none)
        /// </summary>
        public long GetMaximum(string shopCode)
        {
            long? max = Query<long?>("select max(Id) from CustomPayType where ShopCode = :shopCode", "shopCode", shopCode)[0];
            return max ?? 0;
        }
    }
}
