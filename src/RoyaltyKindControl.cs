/*
 * Manages royalty configuration and monthly royalty totals. Most methods forward to one
 * RoyaltyKindDAL instance. The three total-loading methods instead query TotalRoyalty through
 * LogicBase's HQL loader. When no row exists for the employee and month, they build one with zero
 * amounts and the current royalty type codes and names, insert it through a DataWriter, then
 * reload it by Id. The first call for an employee and month therefore writes a row, and later
 * calls return the stored one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
namespace XManager.Logic
{
    /// <summary>
    /// 提成种类
    /// </summary>
    public class RoyaltyKindControl : LogicBase
    {
        /// <summary>
        /// A single DAL instance created by field initializer; the connection target passed to the
        /// constructor reaches only LogicBase.
        /// </summary>
        private RoyaltyKindDAL _royaltyKindDAL = new RoyaltyKindDAL();

        public RoyaltyKindControl()
            : base()
        {

        }
        public RoyaltyKindControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {

        }
        protected override Type TargetType
        {
            get
            {
                return typeof(RoyaltyKind);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a single-quoted HQL literal, for
        /// example a'b becomes a''b. Null stays null, and string concatenation then puts nothing
        /// between the quotes.
        /// </summary>
        private static string EscapeHql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 基础方法
        /// <summary>
        /// 提成种类－－读取
        /// </summary>
        /// <returns>提成种类</returns>
        public RoyaltyKind Load()
        {
            // Returns the single RoyaltyKind the DAL loads; LoadKind and PadServerLoadTotalRoyalty
            // both reach this method.
            return _royaltyKindDAL.Load();
        }

        /// <summary>
        /// 提成种类－－保存
        /// </summary>
        /// <param name="royalty">提成种类 实体</param>
        /// <param name="royaltyMatterList">商品类型 集合</param>
        /// <param name="exceptionsList">例外设置 集合</param>
        /// <returns>是否保存成功</returns>
        public bool Save(RoyaltyKind royalty, IList<RoyaltyMatter> royaltyMatterList, IList<RoyaltyKindExceptions> exceptionsList)
        {
            // Saves the kind, its matter list and its exception list in one DAL call and returns
            // the DAL's success flag.
            return _royaltyKindDAL.Save(royalty, royaltyMatterList, exceptionsList);
        }
        #endregion

        #region 代替上面基础方法
        /// <summary>
        /// 提成种类－－读取
        /// </summary>
        /// <returns>提成种类</returns>
        public RoyaltyKind LoadKind()
        {
            // Only calls Load, so both methods return the same result.
            return Load();
        }


        /// <summary>
        /// 商品类型－－读取
        /// </summary>
        /// <returns>商品类型 集合</returns>
        public IList<RoyaltyMatter> LoadRoyaltyMatterList()
        {
            return _royaltyKindDAL.LoadRoyaltyMatterList();
        }

        /// <summary>
        /// 商品类型－－读取
        /// </summary>
        /// <returns>商品类型 集合</returns>
        public IList<RoyaltyMatter> LoadRoyaltyMatterList(string type)
        {
            // The type string goes to the DAL unchanged; the parameterless overload applies no
            // filter at this layer.
            return _royaltyKindDAL.LoadRoyaltyMatterList(type);
        }

        /// <summary>
        /// 例外设置－－读取
        /// </summary>
        /// <returns>例外设置 集合</returns>
        public IList<RoyaltyKindExceptions> LoadExceptionsList()
        {
            return _royaltyKindDAL.LoadExceptionsList();
        }

        /// <summary>
        /// 判断商品是否是例外设置
        /// </summary>
        /// <param name="code">商品编码</param>
        /// <returns>true：是</returns>
        public bool CheckGoodsIsExceptions(string code)
        {
            // Goods, units and times cards are each checked by a separate DAL method, so the same
            // code string can give different answers depending on which check is called.
            return _royaltyKindDAL.CheckGoodsIsExceptions(code);
        }

        /// <summary>
        /// 判断项目是否是例外设置
        /// </summary>
        /// <param name="code">项目编码</param>
        /// <returns>true：是</returns>
        public bool CheckUnitIsExceptions(string code)
        {
            return _royaltyKindDAL.CheckUnitIsExceptions(code);
        }

        /// <summary>
        /// 判断次卡是否是例外设置
        /// </summary>
        /// <param name="code">次卡编码</param>
        /// <returns>true：是</returns>
        public bool CheckTimesCardIsExceptions(string code)
        {
            return _royaltyKindDAL.CheckTimesCardIsExceptions(code);
        }

        /// <summary>
        /// 根据员工获取总提成信息
        /// </summary>
        /// <param name="employee">员工</param>
        /// <param name="date">日期</param>
        /// <returns>总提成信息</returns>
        public TotalRoyalty LoadTotalRoyalty(EmployeeInfo employee, DateTime date)
        {
            // Created up front but only used when a new row has to be inserted.
            DataWriter _writer = new DataWriter();

            // Finds the employee's row for the month. The year is written without padding and the
            // month with two digits, so month 3 is matched as '03'.
            IList _planList = base.LoadListFromHQL("from XManager.Model.TotalRoyalty where EmployeeCode='" + EscapeHql(employee.EmployeeNum)
                + "' and TheYear='" + date.Year.ToString() + "' and TheMonth='" + date.Month.ToString("00") + "'");
            // Only a non-null list with no rows leads to creating a row; any other result goes to
            // the else branch, which returns the first element.
            if (_planList != null && _planList.Count == 0)
            {
                // Every amount starts at zero and the type codes and names are copied from
                // RunTimeData.Instance.RoyaltyKind, so that configuration must already be loaded
                // when this branch runs.
                TotalRoyalty _finalObj = new TotalRoyalty();
                _finalObj.EmployeeCode = employee.EmployeeNum;
                _finalObj.EmployeeName = employee.Name;
                _finalObj.MultiRoaylty = 0;
                _finalObj.SavingRoyalty = 0;
                _finalObj.SavingRoyaltyCode = RunTimeData.Instance.RoyaltyKind.SavingRoyaltyTypeCode;
                _finalObj.SavingRoyaltyName = RunTimeData.Instance.RoyaltyKind.SavingRoyaltyTypeName;
                _finalObj.SavingTotal = 0;
                _finalObj.SellGoodsRoyalty = 0;
                _finalObj.SellGoodsRoyaltyCode = RunTimeData.Instance.RoyaltyKind.GoodsRoyaltyTypeCode;
                _finalObj.SellGoodsRoyaltyName = RunTimeData.Instance.RoyaltyKind.GoodsRoyaltyTypeName;
                _finalObj.SellGoodsTotal = 0;
                _finalObj.SellTimesCardRoyalty = 0;
                _finalObj.SellTimesCardTotal = 0;
                _finalObj.SellTimesRoyaltyCode = RunTimeData.Instance.RoyaltyKind.TimesCardRoyaltyTypeCode;
                _finalObj.SellTimesRoyaltyName = RunTimeData.Instance.RoyaltyKind.TimesCardRoyaltyTypeName;
                // The new row is stamped with the requested year and month.
                _finalObj.TheMonth = date.Month.ToString("00");
                _finalObj.TheYear = date.Year.ToString("0000");
                _finalObj.UnitRoyalty = 0;
                _finalObj.UnitRoyaltyCode = RunTimeData.Instance.RoyaltyKind.UnitRoyaltyTypeCode;
                _finalObj.UnitRoyaltyName = RunTimeData.Instance.RoyaltyKind.UnitRoyaltyTypeName;
                _finalObj.UnitTotal = 0;


                // AddInsertObject registers the row and SaveLocal writes it; the reload below
                // depends on that order.
                _writer.AddInsertObject(_finalObj);
                _writer.SaveLocal();

                // Reloads by the Id on the object after saving, so the caller gets the instance
                // read back through LogicGeneric rather than the one built here. The as cast gives
                // null if the load returns anything other than a TotalRoyalty.
                _finalObj = new LogicGeneric(typeof(TotalRoyalty)).Load(_finalObj.Id) as TotalRoyalty;
                return _finalObj;
            }
            else
            {
                // Returns the first match; any further rows for the same employee and month are
                // ignored.
                return _planList[0] as TotalRoyalty;
            }
        
        }

        #region 获取指定员工指定月份的总提成信息

        /// <summary>
        /// 获取指定员工指定月份的总提成信息
        /// </summary>
        /// <param name="date"></param>
        /// <param name="employee"></param>
        /// <returns></returns>
        public TotalRoyalty PadServerLoadTotalRoyalty(EmployeeInfo employee, DateTime date)
        {
            // Follows the same flow as LoadTotalRoyalty(EmployeeInfo, DateTime), but takes the
            // type codes and names from a RoyaltyKind loaded here instead of from RunTimeData.
            DataWriter _writer = new DataWriter();


            IList _planList = base.LoadListFromHQL("from XManager.Model.TotalRoyalty where EmployeeCode='" + EscapeHql(employee.EmployeeNum)
                + "' and TheYear='" + date.Year.ToString() + "' and TheMonth='" + date.Month.ToString("00") + "'");

            //系统配置
            RoyaltyKindControl _royaltyKindControl = new RoyaltyKindControl();
            // A new control is created and Load is called on every call, even when a row already
            // exists and rk goes unused. rk must be non-null whenever the insert branch runs.
            RoyaltyKind rk = _royaltyKindControl.Load();

            if (_planList != null && _planList.Count == 0)
            {
                TotalRoyalty _finalObj = new TotalRoyalty();
                _finalObj.EmployeeCode = employee.EmployeeNum;
                _finalObj.EmployeeName = employee.Name;
                _finalObj.MultiRoaylty = 0;
                _finalObj.SavingRoyalty = 0;
                _finalObj.SavingRoyaltyCode = rk.SavingRoyaltyTypeCode;
                _finalObj.SavingRoyaltyName = rk.SavingRoyaltyTypeName;
                _finalObj.SavingTotal = 0;
                _finalObj.SellGoodsRoyalty = 0;
                _finalObj.SellGoodsRoyaltyCode = rk.GoodsRoyaltyTypeCode;
                _finalObj.SellGoodsRoyaltyName = rk.GoodsRoyaltyTypeName;
                _finalObj.SellGoodsTotal = 0;
                _finalObj.SellTimesCardRoyalty = 0;
                _finalObj.SellTimesCardTotal = 0;
                _finalObj.SellTimesRoyaltyCode = rk.TimesCardRoyaltyTypeCode;
                _finalObj.SellTimesRoyaltyName = rk.TimesCardRoyaltyTypeName;
                // The new row is stamped with the requested month and year.
                _finalObj.TheMonth = date.Month.ToString("00");
                _finalObj.TheYear = date.Year.ToString("0000");
                _finalObj.UnitRoyalty = 0;
                _finalObj.UnitRoyaltyCode = rk.UnitRoyaltyTypeCode;
                _finalObj.UnitRoyaltyName = rk.UnitRoyaltyTypeName;
                _finalObj.UnitTotal = 0;


                _writer.AddInsertObject(_finalObj);
                _writer.SaveLocal();

                _finalObj = new LogicGeneric(typeof(TotalRoyalty)).Load(_finalObj.Id) as TotalRoyalty;
                return _finalObj;
            }
            else
            {
                return _planList[0] as TotalRoyalty;
            }

        }

        #endregion

        /// <summary>
        /// Takes an employee code and numeric year and month instead of objects. The month is
        /// formatted with two digits, so 7 is matched as '07'.
        /// </summary>
        public TotalRoyalty LoadTotalRoyalty(string employeeCode, int year, int month)
        {
            DataWriter _writer = new DataWriter();

            IList _planList = base.LoadListFromHQL("from XManager.Model.TotalRoyalty where EmployeeCode='" + EscapeHql(employeeCode)
                + "' and TheYear='" + year.ToString() + "' and TheMonth='" + month.ToString("00") + "'");
            // The employee is loaded after the query, so the query runs even for an unknown code.
            // An unknown employee returns null and nothing is inserted.
            EmployeeInfo _emp = new EmployeeDAL().Load(employeeCode);
            if (_emp == null)
            {
                return null;
            }
            if (_planList != null && _planList.Count == 0)
            {
                TotalRoyalty _finalObj = new TotalRoyalty();
                _finalObj.EmployeeCode = _emp.EmployeeNum;
                _finalObj.EmployeeName = _emp.Name;
                _finalObj.MultiRoaylty = 0;
                _finalObj.SavingRoyalty = 0;
                _finalObj.SavingRoyaltyCode = RunTimeData.Instance.RoyaltyKind.SavingRoyaltyTypeCode;
                _finalObj.SavingRoyaltyName = RunTimeData.Instance.RoyaltyKind.SavingRoyaltyTypeName;
                _finalObj.SavingTotal = 0;
                _finalObj.SellGoodsRoyalty = 0;
                _finalObj.SellGoodsRoyaltyCode = RunTimeData.Instance.RoyaltyKind.GoodsRoyaltyTypeCode;
                _finalObj.SellGoodsRoyaltyName = RunTimeData.Instance.RoyaltyKind.GoodsRoyaltyTypeName;
                _finalObj.SellGoodsTotal = 0;
                _finalObj.SellTimesCardRoyalty = 0;
                _finalObj.SellTimesCardTotal = 0;
                _finalObj.SellTimesRoyaltyCode = RunTimeData.Instance.RoyaltyKind.TimesCardRoyaltyTypeCode;
                _finalObj.SellTimesRoyaltyName = RunTimeData.Instance.RoyaltyKind.TimesCardRoyaltyTypeName;
                // The new row is stamped with the year and month arguments.
                _finalObj.TheMonth = month.ToString("00");
                _finalObj.TheYear = year.ToString("0000");
                _finalObj.UnitRoyalty = 0;
                _finalObj.UnitRoyaltyCode = RunTimeData.Instance.RoyaltyKind.UnitRoyaltyTypeCode;
                _finalObj.UnitRoyaltyName = RunTimeData.Instance.RoyaltyKind.UnitRoyaltyTypeName;
                _finalObj.UnitTotal = 0;
                // Only this overload assigns SID; the other two loaders leave it as constructed.
                _finalObj.SID = Guid.Empty;

                _writer.AddInsertObject(_finalObj);
                _writer.SaveLocal();

                _finalObj = new LogicGeneric(typeof(TotalRoyalty)).Load(_finalObj.Id) as TotalRoyalty;
                return _finalObj;
            }
            else
            {
                return _planList[0] as TotalRoyalty;
            }
        }

        /// <summary>
        /// 提成统计
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public IList<TotalRoyalty> GetTotalRoyalty(string year, string month)
        {
            // year and month are strings here, unlike the numeric overload above. Rows written by
            // the loaders in this class store the month as two digits, such as '03'.
            return _royaltyKindDAL.GetTotalRoyalty(year, month);
        }
        /// <summary>
        /// 提成统计(根据门店编码)
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public IList<TotalRoyalty> GetTotalRoyalty(string year, string month,string shopcode)
        {
            return _royaltyKindDAL.GetTotalRoyalty(year, month, shopcode);
        }
        #endregion

        /// <summary>
        /// 根据年月获得提成信息
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> GetConsumptionRoyaltyByDate(string year, string month)
        {
            return _royaltyKindDAL.GetConsumptionRoyaltyByDate(year, month);
        }

        /// <summary>
        /// 根据年月获得提成信息(根据门店编码)
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> GetConsumptionRoyaltyByDate(string year, string month, string shopcode)
        {
            // Shop-filtered variant; the overload above takes no shop code at all.
            return _royaltyKindDAL.GetConsumptionRoyaltyByDate(year, month, shopcode);
        }

        /// <summary>
        /// 根据消费单编号获得提成信息
        /// </summary>
        /// <param name="consumptionCode"></param>
        /// <returns></returns>
        public IList<ConsumptionRoyalty> GetByConsumptionCode(string consumptionCode)
        {
            return _royaltyKindDAL.GetByConsumptionCode(consumptionCode);
        }


        /// <summary>
        /// Save, Update and SaveOrUpdate take any object and pass it to the DAL. Overload
        /// resolution picks this Save only for single-argument calls, beside the three-argument
        /// Save above.
        /// </summary>
        public void Save(object target)
        {
            _royaltyKindDAL.Save(target);
        }
        public void Update(object target)
        {
            _royaltyKindDAL.Update(target);
        }
        public void SaveOrUpdate(object target)
        {
            _royaltyKindDAL.SaveOrUpdate(target);
        }
        
    }
}
