/*
 * Builds the queries behind the remaining times-card and box-package report. Each query method
 * creates a new SQLConfigHelper for a named configured statement, binds parameters through chained
 * SetPars calls, and runs it. Results come back either as an untyped IList or as
 * MemberTimesCardServiceMatter objects mapped under the name tbMemberTimesCardServiceMatter. The
 * card and box detail wrappers delegate to two shared loaders, fixing either the card-type code
 * list or the restriction flag. Boolean options are sent as 1/0 flags, and end dates are sent as
 * the following day's date string.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic.ManageReport
{
    /// <summary>
    /// Remaining-times-card report queries. Each one runs a named configured SQL statement.
    /// </summary>
    public class frm次卡剩余项目统计Control : LogicBase
    {
         #region 构造函数
        /// <summary>
        /// Uses LogicBase's default connection target.
        /// </summary>
        public frm次卡剩余项目统计Control() : base() { }
        /// <summary>
        /// Hands the chosen connection target to LogicBase.
        /// </summary>
        public frm次卡剩余项目统计Control(ConnectionTargetType connectionTarget) : base(connectionTarget) { }
        #endregion

        /// <summary>
        /// Returns per-item total-count rows for limited-count cards, filtered by shop, department,
        /// largess and whether invalid-dated cards are included.
        /// </summary>
        public IList 限次卡剩余项目统计_总次数列表(string shopCode, DateTime endDate, string departmentCode, bool isLargess, bool isContaiesInvalidDateCard)
        {
            // A blank or whitespace-only department code becomes null, so it is passed as no
            // department filter. The other summaries pass the code as given.
            if (departmentCode != null && departmentCode.Trim().Length == 0) departmentCode = null;
            // The end date is bound under the name consumeDate here, not endDate. The value is the
            // day after endDate with the time of day dropped, so an end date on the 31st of a
            // month is sent as the 1st of the next.
            return new SQLConfigHelper("次卡剩余项目统计_限次卡剩余项目统计_总次数")
                .SetPars("shopCode", shopCode)
                .SetPars("consumeDate", endDate.AddDays(1).ToString("yyyy-MM-dd"))
                .SetPars("departmentCode", departmentCode)
                .SetPars("isLargess", isLargess ? 1 : 0)
                .SetPars("isContaiesInvalidDateCard", isContaiesInvalidDateCard ? 1 : 0)
                .ExecuteList();
        }

        /// <summary>
        /// Takes only shop, end date and largess. This statement receives no department code and no
        /// invalid-date-card flag.
        /// </summary>
        public IList 限次卡剩余项目统计_卡项目明细列表(DateTime endDate, string shopCode, bool largess)
        {
            // As in the other queries, the date string sent is endDate plus one day in yyyy-MM-dd
            // form.
            return new SQLConfigHelper("次卡剩余项目统计_限次卡剩余项目统计_卡项目明细")
                .SetPars("shopCode", shopCode)
                .SetPars("endDate", endDate.AddDays(1).ToString("yyyy-MM-dd"))
                .SetPars("isLargess", largess ? 1 : 0)
                .ExecuteList();
        }


        /// <summary>
        /// restrictCode is a quoted, comma-separated list of card-type codes. The wrappers below
        /// supply the fixed sets.
        /// </summary>
        public IList<MemberTimesCardServiceMatter> LoadServiceMatterList_TimesCard(DateTime endDate, string shopCode, string restrictCode, bool largess, bool isContaiesInvalidDateCard)
        {
            // Here isLargess is bound as the string "1" or "0", while the other queries bind it as
            // the integer 1 or 0. restrictCode is passed through unchanged.
            return new SQLConfigHelper("次卡剩余项目统计_次卡消费明细")
                .SetPars("endDate", endDate.AddDays(1).ToString("yyyy-MM-dd"))
                .SetPars("shopCode", shopCode)
                .SetPars("restrictCode", restrictCode)
                .SetPars("isLargess", largess ? "1" : "0")
                .SetPars("isContaiesInvalidDateCard", isContaiesInvalidDateCard ? 1 : 0)
                .ExecuteList<MemberTimesCardServiceMatter>("tbMemberTimesCardServiceMatter");
        }

        /// <summary>
        /// Delegates to LoadServiceMatterList_Box, which returns mapped
        /// MemberTimesCardServiceMatter rows.
        /// </summary>
        public IList<MemberTimesCardServiceMatter> Load限次套盒消费明细List(DateTime endDate, string shopCode, bool largess)
        {
            // Limited-count box: isRestrictionTimes is true.
            return LoadServiceMatterList_Box(endDate, shopCode, true, largess);
        }

        public IList<MemberTimesCardServiceMatter> Load不限次套盒消费明细List(DateTime endDate, string shopCode, bool largess)
        {
            // Unlimited-count box: isRestrictionTimes is false.
            return LoadServiceMatterList_Box(endDate, shopCode, false, largess);
        }

        /// <summary>
        /// Shared loader for both box wrappers. isRestrictionTimes chooses limited or unlimited
        /// boxes, and no invalid-date-card flag is sent.
        /// </summary>
        public IList<MemberTimesCardServiceMatter> LoadServiceMatterList_Box(DateTime endDate, string shopCode, bool isRestrictionTimes, bool largess)
        {
            // isRestriction is bound as 1 for limited-count boxes and 0 for unlimited ones.
            return new SQLConfigHelper("次卡剩余项目统计_套盒消费明细")
                .SetPars("endDate", endDate.AddDays(1).ToString("yyyy-MM-dd"))
                .SetPars("shopCode", shopCode)
                .SetPars("isRestriction", isRestrictionTimes ? 1 : 0)
                .SetPars("isLargess", largess ? 1 : 0)
                .ExecuteList<MemberTimesCardServiceMatter>("tbMemberTimesCardServiceMatter");
        }

        /// <summary>
        /// The code list is a single string with each code already in single quotes. A new card
        /// type would be added as another quoted, comma-separated code.
        /// </summary>
        public IList<MemberTimesCardServiceMatter> Load限次卡消费明细List(DateTime endDate, string shopCode, bool largess, bool isContaiesInvalidDateCard)
        {
            // Limited-count cards use the codes '10' and '20'.
            return LoadServiceMatterList_TimesCard(endDate, shopCode, "'10','20'", largess, isContaiesInvalidDateCard);
        }

        public IList<MemberTimesCardServiceMatter> Load不限次卡消费明细List(DateTime endDate, string shopCode, bool largess, bool isContaiesInvalidDateCard)
        {
            // Unlimited cards use the code '30'.
            return LoadServiceMatterList_TimesCard(endDate, shopCode, "'30'", largess, isContaiesInvalidDateCard);
        }

        public IList<MemberTimesCardServiceMatter> Load自选项目卡消费明细List(DateTime endDate, string shopCode, bool largess, bool isContaiesInvalidDateCard)
        {
            // Optional-item cards use the code '50'.
            return LoadServiceMatterList_TimesCard(endDate, shopCode, "'50'", largess, isContaiesInvalidDateCard);
        }

        /// <summary>
        /// Returns summary rows for unlimited cards. It binds the same five parameters as the other
        /// remaining-count summaries and differs from them only in the configured statement name.
        /// </summary>
        public IList Load次卡剩余项目统计_不限次卡剩余统计List(string shopCode, DateTime endDate, string departmentCode, bool isLargess, bool isContaiesInvalidDateCard)
        {
            // endDate is sent as the next day's date string, and the two booleans are sent as
            // integer flags.
            return new SQLConfigHelper("次卡剩余项目统计_不限次卡剩余统计")
                .SetPars("shopCode", shopCode)
                .SetPars("endDate", endDate.AddDays(1).ToString("yyyy-MM-dd"))
                .SetPars("departmentCode", departmentCode)
                .SetPars("isLargess", isLargess ? 1 : 0)
                .SetPars("isContaiesInvalidDateCard", isContaiesInvalidDateCard ? 1 : 0)
                .ExecuteList();
        }

        /// <summary>
        /// Same parameter set as the unlimited-card summary, but it runs the optional-item card
        /// statement.
        /// </summary>
        public IList Load次卡剩余项目统计_自选项目卡剩余统计List(string shopCode, DateTime endDate, string departmentCode, bool isLargess, bool isContaiesInvalidDateCard)
        {
            return new SQLConfigHelper("次卡剩余项目统计_自选项目卡剩余统计")
                .SetPars("shopCode", shopCode)
                .SetPars("endDate", endDate.AddDays(1).ToString("yyyy-MM-dd"))
                .SetPars("departmentCode", departmentCode)
                .SetPars("isLargess", isLargess ? 1 : 0)
                .SetPars("isContaiesInvalidDateCard", isContaiesInvalidDateCard ? 1 : 0)
                .ExecuteList();
        }

        /// <summary>
        /// Summary for limited-count boxes. Its parameters match the card summaries, so one
        /// department code and flag pair can drive every summary.
        /// </summary>
        public IList Load次卡剩余项目统计_限次套盒卡剩余项目统计List(string shopCode, DateTime endDate, string departmentCode, bool isLargess, bool isContaiesInvalidDateCard)
        {
            return new SQLConfigHelper("次卡剩余项目统计_限次套盒卡剩余项目统计")
                .SetPars("shopCode", shopCode)
                .SetPars("endDate", endDate.AddDays(1).ToString("yyyy-MM-dd"))
                .SetPars("departmentCode", departmentCode)
                .SetPars("isLargess", isLargess ? 1 : 0)
                .SetPars("isContaiesInvalidDateCard", isContaiesInvalidDateCard ? 1 : 0)
                .ExecuteList();
        }

        /// <summary>
        /// Summary for unlimited-count boxes. It binds the same parameters as the limited-box
        /// summary.
        /// </summary>
        public IList Load次卡剩余项目统计_不限次套盒卡剩余项目统计List(string shopCode, DateTime endDate, string departmentCode, bool isLargess, bool isContaiesInvalidDateCard)
        {
            return new SQLConfigHelper("次卡剩余项目统计_不限次套盒卡剩余项目统计")
                .SetPars("shopCode", shopCode)
                .SetPars("endDate", endDate.AddDays(1).ToString("yyyy-MM-dd"))
                .SetPars("departmentCode", departmentCode)
                .SetPars("isLargess", isLargess ? 1 : 0)
                .SetPars("isContaiesInvalidDateCard", isContaiesInvalidDateCard ? 1 : 0)
                .ExecuteList();
        }

        /// <summary>
        /// Unlike the other queries, this one takes no end date. It filters only by restrictCode
        /// and shop.
        /// </summary>
        public IList Load次卡剩余项目统计_初始化时的消费次数List(string restrictCode, string shopCode)
        {
            // Only two parameters are bound. restrictCode is passed through as given, and no date
            // or flags are sent.
            return new SQLConfigHelper("次卡剩余项目统计_初始化时的消费次数")
                .SetPars("restrictCode", restrictCode)
                .SetPars("shopCode", shopCode)
                .ExecuteList();
        }

        /// <summary>
        /// Tells LogicBase that the mapped entity type is MemberTimesCardServiceMatter.
        /// </summary>
        protected override Type TargetType
        {
            // Returning this type ties the class's base-class mapping to the same entity the
            // detail loaders produce.
            get { return typeof(MemberTimesCardServiceMatter); }
        }
    }


}
