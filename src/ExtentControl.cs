/*
 * Builds the list of types a shop can choose from. It runs the configured GetAllType query,
 * filters the rows in memory by the three flags, and makes sure entries with codes 997 and 998 are
 * always present.
 */
using System;
using XManager.Model;
using XManager.Common;
using XManager.Model.Extent.Temp;

namespace XManager.Logic
{
    public class ExtentControl : LogicBase
    {
        public ExtentControl()
        { }

        public ExtentControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }

        protected override Type TargetType => typeof(ShopInfo);

        /// <summary>
        /// 取得所有类型
        /// </summary>
        /// <param name="isContainesTimesCardType"></param>
        /// <param name="isContainesMemberCardType"></param>
        /// <param name="isContainesBoxType"></param>
        /// <returns></returns>
        public System.Collections.Generic.IList<AllType> GetAllType(bool isContainesTimesCardType, bool isContainesMemberCardType, bool isContainesBoxType,string ShopCode)
        {
            // Each row comes back as an object array whose first four cells are read as code,
            // name, Zjm and type name.
            System.Collections.IList list = new SQLConfigHelper("GetAllType").SetPars("ShopCode", ShopCode).ExecuteList();
            System.Collections.Generic.List<AllType> returnList = new System.Collections.Generic.List<AllType>();
            bool iscsfk = false;
            bool isztfk = false;
            foreach (object[] o in list)
            {
                AllType allType = new AllType();
                allType.Code = o[0].ToString();
                allType.Name = o[1].ToString();
                allType.Zjm = o[2].ToString();
                allType.TypeName = o[3].ToString();
                // A row is kept only when its type name is one of the three listed and the
                // matching flag is true; rows of any other type are always dropped.
                if (allType.TypeName == "次卡" & isContainesTimesCardType)
                {
                    returnList.Add(allType);
                }
                else if (allType.TypeName == "会员卡" & isContainesMemberCardType)
                {
                    returnList.Add(allType);
                }
                else if (allType.TypeName == "套盒" & isContainesBoxType)
                {
                    returnList.Add(allType);
                }
                // Codes are tracked whether or not the row was kept. For example, a 998 row of
                // type 会员卡 with isContainesMemberCardType false is dropped but still sets isztfk,
                // so only the 997 entry is appended below.
                if (allType.Code == "998")
                {
                    isztfk = true;
                }
                if (allType.Code == "997")
                {
                    iscsfk = true;
                }
            }
            // Missing entries are appended at the end, 997 before 998, even when
            // isContainesMemberCardType is false.
            if (!iscsfk)
            {
                returnList.Add(new AllType("997", "赠送卡（只能买商品）","zsspk", "会员卡"));
            }
            if (!isztfk)
            {
                returnList.Add(new AllType("998", "赠送卡（只能买项目）","zsxmk", "会员卡"));
            }
            return returnList;
        }
    }
}
