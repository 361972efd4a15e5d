/*
 * Manages service items (UnitInfo) and their per-job royalty settings (UnitRoyalty). Most methods
 * pass straight through to one UnitInfoDAL, but the object-typed Save and SaveList write through
 * an XControl_Writer instead. SaveList inserts each item and derives its code from the new Id. It
 * then adds one zero-valued royalty row for every job that JobInfoControl returns, and commits
 * everything with a single call at the end.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 单项信息控制
    /// </summary>
    public class UnitInfoControl : LogicBase
    {
        /// <summary>
        /// One DAL per control, created by the field initializer without the connectionTarget
        /// passed to the second constructor.
        /// </summary>
        private UnitInfoDAL _unitInfoDAL = new UnitInfoDAL();

        /// <summary>
        /// 构建实例
        /// </summary>
        public UnitInfoControl()
            : base()
        {
        }

        public UnitInfoControl(ConnectionTargetType connectionTarget) : base(connectionTarget)
        {
        }

        protected override Type TargetType
        {
            get { return typeof(UnitInfo); }
        }

        /// <summary>
        /// The item and its royalty list go to the DAL together; Update below takes the same pair.
        /// </summary>
        public void Save(UnitInfo info, IList<UnitRoyalty> royalties)
        {
            _unitInfoDAL.Save(info, royalties);
        }

        /// <summary>
        /// 返回单项列表
        /// </summary>
        public IList<UnitInfo> LoadUnitInfoAll(string code)
        {
            return _unitInfoDAL.LoadUnitInfoAll(code);
        }

        /// <summary>
        /// Takes only a numeric id; what it changes is decided inside the DAL.
        /// </summary>
        public void UpdateLoadUnitInfo(long id)
        {
            _unitInfoDAL.UpdateLoadUnitInfo(id);
        }

        public void Update(UnitInfo info, IList<UnitRoyalty> royalties)
        {
            _unitInfoDAL.Update(info, royalties);
        }

        /// <summary>
        /// 加载有效单项列表
        /// </summary>
        public IList LoadValidList(string shopcode)
        {
            return _unitInfoDAL.LoadValidList(shopcode);
        }

        /// <summary>
        /// 加载有效单项列表
        /// </summary>
        public IList LoadValidList(string shopcode, string UnitSeriesCode)
        {
            // Narrows the one-argument list to a single series code.
            return _unitInfoDAL.LoadValidList(shopcode , UnitSeriesCode);
        }

        /// <summary>
        /// 直接加载指定单位
        /// </summary>
        /// <param name="code">单位代码</param>
        public UnitInfo Load(string code)
        {
            return _unitInfoDAL.Load(code);
        }


        /// <summary>
        /// 直接加载指定单位
        /// </summary>
        /// <param name="UnitName">单位名</param>
        public  UnitInfo LoadByName(string UnitName)
        {
            return _unitInfoDAL.LoadByName(UnitName);
            
        }

        /// <summary>
        /// 直接加载指定单位
        /// </summary>
        /// <param name="code">单位代码</param>
        /// <param name="shopCode">分店代码</param>
        public UnitInfo LoadByCode(string code, string shopCode)
        {
            return _unitInfoDAL.LoadByCode(code, shopCode);
        }

        /// <summary>
        /// 根据单项代码得到单项名称
        /// </summary>
        public string Load(string name,string strnull)
        {
            return _unitInfoDAL.Load(name,strnull);
        }

        /// <summary>
        ///  取得项目
        /// </summary>
        public UnitRoyalty LoadUnitRoyalty(string unitCode, string jobCode)
        {
            // There are two ways to find a royalty row: by the pair of item code and job code, or
            // by its numeric id in the overload below.
            return _unitInfoDAL.LoadUnitRoyalty(unitCode, jobCode);
        }
        /// <summary>
        /// 根据助记符查询
        /// </summary>
        public UnitInfo LoadUnitByInputCode(String inputcode)
        {
            return _unitInfoDAL.LoadUnitByInputCode(inputcode);
        }
        public UnitRoyalty LoadUnitRoyalty(long id)
        {
            return _unitInfoDAL.LoadUnitRoyalty(id);
        }

        /// <summary>
        /// 按单项类别取得单项列表
        /// </summary>
        public IList<UnitInfo> LoadByUnitType(string code)
        {
            return _unitInfoDAL.LoadByUnitType(code);
        }

        /// <summary>
        /// 按分店取得单项列表
        /// </summary>
        public IList<UnitInfo> LoadByUnitInfoList(string shopCode)
        {
            return _unitInfoDAL.LoadByUnitInfoList(shopCode);
        }

        /// <summary>
        /// 按分店取得全部单项列表
        /// </summary>
        public IList<UnitInfo> LoadAllUnitInfo(string shopCode)
        {
            return _unitInfoDAL.LoadAllUnitInfo(shopCode);
        }

        public IList<UnitInfo> LoadSelectedUnitList(string code, string type, string item, string shopCode)
        {
            return _unitInfoDAL.LoadSelectedUnitList(code, type, item, shopCode);
        }

        //根据店铺代码取项目信息
        public IList<UnitInfo> LoadByShopCode(string shopCode)
        {
            return _unitInfoDAL.LoadByShopCode(shopCode);
        }

        /// <summary>
        /// 按单项服务类别取得单项列表
        /// </summary>
        public IList<UnitInfo> LoadBySericeType(string code)
        {
            return _unitInfoDAL.LoadBySericeType(code);
        }

        /// <summary>
        /// 把UnitInfo里没有绑定的提成项取出来
        /// </summary>
        public void UpdateUnitInfoRoyalty()
        {
            _unitInfoDAL.UpdateUnitInfoRoyalty();
        }

        #region   扩展方法
        /// <summary>
        /// Update and SaveOrUpdate go through the DAL, but this method inserts with a fresh writer
        /// and discards the commit result.
        /// </summary>
        public void Save(object target)
        {
            XControl_Writer xcontrol_Writer = new XControl_Writer();
            xcontrol_Writer.AddInsertObject(target);
            xcontrol_Writer.SaveAndCommit();
        }

        /// <summary>
        /// Returns the result of the final SaveAndCommit. An empty list adds nothing and goes
        /// straight to that commit.
        /// </summary>
        public bool SaveList(IList<UnitInfo> targetList)
        {
            XControl_Writer xcontrol_Writer = new XControl_Writer();
            foreach (UnitInfo unitInfo in targetList)
            {
                xcontrol_Writer.AddInsertObject(unitInfo);
                // Save runs before Id is read below, because the item's code and its royalty rows
                // are built from that Id.
                xcontrol_Writer.Save();

                //添加默认提成方案
                unitInfo.Code = unitInfo.Id.ToString("000");
                // The job list is fetched again for every item in the list, through a new
                // JobInfoControl each time.
                JobInfoControl jobInfoControl = new JobInfoControl();
                IList<JobInfo> jobInfoList = jobInfoControl.GetListByRoyaltyAndType();
                // Adds one royalty row per job, so two items and three jobs add six UnitRoyalty
                // rows to the same writer.
                foreach (JobInfo jobInfo in jobInfoList)
                {
                    UnitRoyalty unitRoyalty = new UnitRoyalty();
                    unitRoyalty.UnitCode = unitInfo.Code;
                    unitRoyalty.UnitName = unitInfo.Name;
                    unitRoyalty.JobCode = jobInfo.Code;
                    unitRoyalty.JobName = jobInfo.Name;
                    // Cash, member-card and times-card royalties default to Percent with zero
                    // appoint and turn amounts. Only the largess royalty defaults to Changeless.
                    unitRoyalty.CashRoyaltyTypeCode = RoyaltyComputeType.Percent.Code;
                    unitRoyalty.CashRoyaltyType = RoyaltyComputeType.Percent.Name;
                    unitRoyalty.CashRoyaltyAppoint = 0M;
                    unitRoyalty.CashRoyaltyTurn = 0M;
                    unitRoyalty.MemberCardRoyaltyTypeCode = RoyaltyComputeType.Percent.Code;
                    unitRoyalty.MemberCardRoyaltyType = RoyaltyComputeType.Percent.Name;
                    unitRoyalty.MemberCardRoyaltyAppoint = 0M;
                    unitRoyalty.MemberCardRoyaltyTurn = 0M;
                    unitRoyalty.TimesCardRoyaltyTypeCode = RoyaltyComputeType.Percent.Code;
                    unitRoyalty.TimesCardRoyaltyType = RoyaltyComputeType.Percent.Name;
                    unitRoyalty.TimesCardRoyaltyAppoint = 0M;
                    unitRoyalty.TimesCardRoyaltyTurn = 0M;
                    unitRoyalty.LargessRoyaltyTypeCode = RoyaltyComputeType.Changeless.Code;
                    unitRoyalty.LargessRoyaltyType = RoyaltyComputeType.Changeless.Name;
                    unitRoyalty.LargessRoyaltyAppoint = 0M;
                    unitRoyalty.LargessRoyaltyTurn = 0M;
                    unitRoyalty.AddDate = DateTime.Now;
                    xcontrol_Writer.AddInsertObject(unitRoyalty);
                }
            }
            // A single commit covers the whole list, and its bool becomes the method's result.
            return xcontrol_Writer.SaveAndCommit();
        }

        public void Update(object target)
        {
            _unitInfoDAL.Update(target);
        }

        public void SaveOrUpdate(object target)
        {
            _unitInfoDAL.SaveOrUpdate(target);
        }
        public bool UnitCodeExist(string code)
        {
            return _unitInfoDAL.UnitCodeExist(code);
        }
        #endregion

        /// <summary>
        /// Loads an item with its price for one shop, passing code and ShopCode to the DAL
        /// unchanged.
        /// </summary>
        public UnitInfo LoadUnitPrice(string code, string ShopCode)
       {
            return _unitInfoDAL.LoadUnitPrice(code, ShopCode);
        }

        public IList<UnitInfo> LoadUnitListByTypeAndSerice(string UnitTypeCode, string UnitSericeCode, string ShopCode)
        {
            return _unitInfoDAL.LoadUnitListByTypeAndSerice(UnitTypeCode, UnitSericeCode, ShopCode);
        }
    }
}
