/*
 * Logic-layer facade for employee records. Every public method hands its arguments unchanged to
 * one EmployeeDAL and returns that call's result, so querying, filtering and persistence all
 * happen in the DAL. SaveList is the only method with steps of its own: it queues each employee as
 * an insert on an XControl_Writer, saves it, sets EmployeeNum from the Id, and commits once at the
 * end. The DAL field is the class's only state, so the methods can be called in any order. Some
 * results can be passed back in, such as the IList from loadSeparationEmployeeAllMember.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;
using XManager.DAL;

namespace XManager.Logic
{
    /// <summary>
    /// The connection target and the TargetType below go to LogicBase, but none of the employee
    /// calls in this class go through the base class.
    /// </summary>
    public class EmployeeControl : LogicBase
    {
        /// <summary>
        /// Built by its field initialiser with EmployeeDAL's parameterless constructor, so it is
        /// the same whichever constructor of this class runs. Each EmployeeControl gets its own DAL
        /// object.
        /// </summary>
        private EmployeeDAL _employeeDAL = new EmployeeDAL();

        /// <summary>
        /// Leaves LogicBase on whatever connection target its own parameterless constructor
        /// chooses.
        /// </summary>
        public EmployeeControl()
        { }

        /// <summary>
        /// The target is passed only to LogicBase; the _employeeDAL field above is not built from
        /// it.
        /// </summary>
        public EmployeeControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { }
        /// <summary>
        /// 保存Server A 人员
        /// </summary>
        /// <param name="shopcode">店铺编号</param>
        /// <param name="shopname">店铺名字</param>
        public void saveEmployeeForServerA(string shopcode, string shopname)
        {
            // Returns nothing, so a caller can learn of a failure only through an exception raised
            // by the DAL.
            _employeeDAL.saveEmployeeForServerA(shopcode, shopname);
        }

        /// <summary>
        /// 更改Server A 人员的密码
        /// </summary>
        /// <param name="shopcode">店铺编号</param>
        /// <param name="shopname">店铺名字</param>
        /// <param name="newPassword">新密码</param>
        public void UpdateEmployeeAPassword(string shopcode, string shopname, string newPassword)
        {
            // The new password is forwarded exactly as received; this layer neither checks nor
            // transforms it.
            _employeeDAL.UpdateEmployeeAPassword(shopcode, shopname, newPassword);
        }

        /// <summary>
        /// Gives LogicBase EmployeeInfo as this control's model type; no method in this class reads
        /// it.
        /// </summary>
        protected override Type TargetType => typeof(EmployeeInfo);

        /// <summary>
        /// This overload has no shop filter at this layer; the overload below passes a shop code
        /// on.
        /// </summary>
        public IList LoadValidAllWithLiZhi()
        {
            return _employeeDAL.LoadValidAllWithLiZhi();
        }
        public IList LoadValidAllWithLiZhi(string shopcode)
        {
            return _employeeDAL.LoadValidAllWithLiZhi(shopcode);
        }

        /// <summary>
        /// 加载所有有效的
        /// </summary>
        /// <returns></returns>
        public IList LoadValidAll()
        {
            // Returns a non-generic IList, so callers must cast each item; the overload taking
            // shopcode narrows the same load to one shop.
            return _employeeDAL.LoadValidAll();
        }

        /// <summary>
        /// 根据电话号码加载员工
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public EmployeeInfo LoadEmployeeByTel(string tel)
        {
            // Looks up by telephone alone; LoadByPhone and NewLoadByPhone also take a shop code.
            return _employeeDAL.LoadEmployeeByTel(tel);
        }

        /// <summary>
        /// The second argument, named mobile here, is forwarded in second position unchanged; its
        /// meaning is defined by the DAL.
        /// </summary>
        public EmployeeInfo loadByEmployCode(string shopCode, string mobile)
        {
            return _employeeDAL.loadByEmployCode(shopCode, mobile);

        }


        public EmployeeInfo NewloadByEmployCode(string employCode)
        {
            // The single-argument form has no shop scope; the overload further down takes the shop
            // code as well.
            return _employeeDAL.NewloadByEmployCode(employCode);

        }

        /// <summary>
        /// Takes the employee code first and the shop code second, the reverse of
        /// NewloadByEmployCode(shopCode, employCode). Both are strings, so the compiler will not
        /// catch a swapped pair.
        /// </summary>
        public IList<EmployeeInfo> NewloadByEmployCodeList(string employCode, string ShopCode)
        {
            return _employeeDAL.NewloadByEmployCodeList(employCode, ShopCode);

        }
        public IList<EmployeeInfo> GetDeleteEmployCodeList(string shopCode)
        {
            return _employeeDAL.GetDeleteEmployCodeList(shopCode);

        }

        public EmployeeInfo NewloadByEmployCode(string shopCode, string employCode)
        {
            // Shop code comes first here, unlike NewloadByEmployCodeList, which takes the employee
            // code first.
            return _employeeDAL.NewloadByEmployCode(shopCode, employCode);

        }

        /// <summary>
        /// 加载某店铺所有的有效
        /// </summary>
        /// <returns></returns>
        public IList LoadValidAll(string shopcode)
        {
            return _employeeDAL.LoadValidAll(shopcode);
        }

        public Attendance LoadDeleteAttendence(EmployeeInfo e)
        {
            // Takes a whole EmployeeInfo, not a code, and returns a single Attendance or whatever
            // the DAL yields when nothing matches.
            return _employeeDAL.LoadDeleteAttendence(e);
        }


        /// <summary>
        /// 得到所有提成人员信息
        /// </summary>
        /// <returns></returns>
        public IList LoadRebateAll()
        {
            // Non-generic IList, while LoadEmployeeAll and LoadRoyaltyEmployeeList return
            // IList<EmployeeInfo>.
            return _employeeDAL.LoadRebateAll();
        }

        /// <summary>
        /// 得到所有人员信息
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> LoadEmployeeAll()
        {
            return _employeeDAL.LoadEmployeeAll();
        }

        /// <summary>
        /// 得到所有人员信息根据店铺编码
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> LoadEmployeeAll(string shopCode)
        {
            // Shop-scoped form of LoadEmployeeAll; the overload above has no shop argument.
            return _employeeDAL.LoadEmployeeAll(shopCode);
        }

        /// <summary>
        /// 获取提成人员列表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> LoadRoyaltyEmployeeList()
        {
            return _employeeDAL.LoadRoyaltyEmployeeList();
        }


        /// <summary>
        /// 获取提成人员列表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> LoadRoyaltyEmployeeList(string shopcode)
        {
            // Same lookup as the parameterless overload, with the shop code passed on for the DAL
            // to filter by.
            return _employeeDAL.LoadRoyaltyEmployeeList(shopcode);
        }

        /// <summary>
        /// 获取提成人员列表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> LoadRoyaltyEmployeeListByEmployeeCode(string EmployeeCode, string ShopCode)
        {
            // Employee code first, shop code second; both are forwarded in that order.
            return _employeeDAL.LoadRoyaltyEmployeeListByEmployeeCode(EmployeeCode, ShopCode);
        }

        /// <summary>
        /// 获取提成人员列表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> LoadRoyaltyEmployeeListByJobCode(string JobCode, string ShopCode)
        {
            // Job code first, shop code second, mirroring LoadRoyaltyEmployeeListByEmployeeCode.
            return _employeeDAL.LoadRoyaltyEmployeeListByJobCode(JobCode, ShopCode);
        }

        /// <summary>
        /// 获取部门的提成人员列表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> LoadDepartmentEmployee(string shopcode, string strdepartmentcode)
        {
            // Takes the same two strings as LoadRoyaltyEmployeeList(shopcode, strdepartmentcode)
            // but returns a typed list; the two call different DAL methods.
            return _employeeDAL.LoadDepartmentEmployee(shopcode, strdepartmentcode);
        }
        /// <summary>
        /// 获取部门的提成人员列表
        /// </summary>
        /// <returns></returns>
        public IList LoadRoyaltyEmployeeList(string shopcode, string strdepartmentcode)
        {
            // Returns a non-generic IList, unlike LoadDepartmentEmployee with the same arguments.
            return _employeeDAL.LoadRoyaltyEmployeeList(shopcode, strdepartmentcode);
        }

        /// <summary>
        /// 获取可用于登录的人员列表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> LoadLoginList()
        {
            return _employeeDAL.LoadLoginList();
        }

        /// <summary>
        /// 保存员工
        /// </summary>
        /// <param name="employee"></param>
        /// <returns></returns>
        public bool Save(EmployeeInfo employee)
        {
            // Called whenever the argument is statically typed EmployeeInfo, and returns the DAL's
            // bool. An argument typed object binds to the void Save(object) instead.
            return _employeeDAL.Save(employee);
        }

        /// <summary>
        /// 模糊查询
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public IList Search(string text)
        {
            // The search text reaches the DAL untouched; how partial matching is done is up to the
            // DAL.
            return _employeeDAL.Search(text);
        }

        /// <summary>
        /// 查询改员工是否有提成
        /// </summary>
        /// <param name="employeeCode"></param>
        /// <returns></returns>
        public bool HaveEmployeeRoyalty(string employeeCode)
        {
            // Keyed by employee code only, with no shop argument.
            return _employeeDAL.HaveEmployeeRoyalty(employeeCode);
        }

        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public IList<EmployeeInfo> LoadByNumber(string number)
        {
            // Returns a list, so more than one employee can match a number.
            return _employeeDAL.LoadByNumber(number);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public EmployeeInfo Load(string code)
        {
            // A string argument picks this overload, while an int or long argument such as 5
            // converts implicitly and picks Load(long). So "5" and 5 go to different DAL lookups.
            return _employeeDAL.Load(code);
        }

        public EmployeeInfo Load(string code, string shopcode)
        {
            // Shop-scoped string lookup; Load(long, string) is its numeric counterpart.
            return _employeeDAL.Load(code, shopcode);
        }

        public EmployeeInfo LoadByPhone(string phone, string shopcode)
        {
            // Both phone lookups take the phone first and the shop code second; this one and
            // NewLoadByPhone call different DAL methods.
            return _employeeDAL.LoadByPhone(phone, shopcode);

        }
        public EmployeeInfo NewLoadByPhone(string phone, string shopcode)
        {
            return _employeeDAL.NewLoadByPhone(phone, shopcode);

        }

        public EmployeeInfo Load(long code, string shopcode)
        {
            // Numeric key plus shop code; chosen over Load(string, string) when the first argument
            // is an integer.
            return _employeeDAL.Load(code, shopcode);
        }

        public EmployeeInfo Load(long code)
        {
            // Numeric-key lookup without a shop; see Load(string) for how the two overloads are
            // told apart.
            return _employeeDAL.Load(code);
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="name"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public EmployeeInfo Login(string name, string password)
        {
            // The name and password are passed on as given; this layer adds no checking.
            return _employeeDAL.Login(name, password);
        }
        public EmployeeInfo Login(string name, string password, string shopcode)
        {
            // Same as the two-argument Login, with a shop code added for the DAL.
            return _employeeDAL.Login(name, password, shopcode);
        }


        public EmployeeInfo IsExistsA(string name, string shopcode)
        {
            // Returns an EmployeeInfo rather than a bool, so callers test the result itself.
            return _employeeDAL.IsExistsA(name, shopcode);
        }

        /// <summary>
        /// 人员查询
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public EmployeeInfo LoadEmployeeInfo(string name)
        {
            // Looks up by name alone and returns a single record.
            return _employeeDAL.LoadEmployeeInfo(name);

        }

        public EmployeeInfo LoadByAttendance(string attendanceCode)//组织体系
        {
            // Finds the employee linked to an attendance code.
            return _employeeDAL.LoadByAttendance(attendanceCode);
        }

        /// <summary>
        /// 得到人员工资列表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> GetEmployeeWage()
        {
            // Unfiltered wage list; the overloads below add a shop code and then a job code.
            return _employeeDAL.GetEmployeeWage();
        }

        /// <summary>
        /// 得到人员工资列表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> GetEmployeeWage(string shopcode)
        {
            return _employeeDAL.GetEmployeeWage(shopcode);
        }

        /// <summary>
        /// 得到人员工资列表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeInfo> GetEmployeeWage(string shopcode, string Jobcode)
        {
            // Shop code first, then job code, both forwarded in that order.
            return _employeeDAL.GetEmployeeWage(shopcode, Jobcode);
        }

        /// <summary>
        /// 加载除A服务器外的所有有效的
        /// </summary>
        /// <returns></returns>
        public IList LoadValidAllExceptA()
        {
            // LoadValidAllExceptB below is the mirror call; both return non-generic lists.
            return _employeeDAL.LoadValidAllExceptA();
        }
        /// <summary>
        /// 加载除B服务器外的所有有效的
        /// </summary>
        /// <returns></returns>
        public IList LoadValidAllExceptB()
        {
            return _employeeDAL.LoadValidAllExceptB();
        }

        //以下是修改方法 '组织系统方法'

        /// <summary>
        /// 加载离职员工
        /// </summary>
        /// <returns></returns>
        public IList LoadSeparationAllEmployee()
        {
            // Returns a non-generic IList; its items must be cast by the caller.
            return _employeeDAL.LoadSeparationAllEmployee();
        }

        /// <summary>
        /// 获取员工最后信息编号
        /// </summary>
        /// <param name="employeeNum"></param>
        /// <returns></returns>
        public string loadSeparationEmployeeLastMember(string employeeNum)
        {
            // Returns a single string for the given employee number, where the next two methods
            // return lists.
            return _employeeDAL.loadSeparationEmployeeLastMember(employeeNum);
        }
        /// <summary>
        /// 获取员工初始信息编号
        /// </summary>
        /// <param name="employeeNum"></param>
        /// <returns></returns>
        public IList loadSeparationEmployeeFirstMember(string employeeNum)
        {
            return _employeeDAL.loadSeparationEmployeeFirstMember(employeeNum);
        }
        /// <summary>
        /// 获取员工所有信息编号
        /// </summary>
        /// <param name="employeeNum"></param>
        /// <returns></returns>
        public IList loadSeparationEmployeeAllMember(string employeeNum)
        {
            // Its IList result has the same type as the parameter of the next two methods, so it
            // can be passed straight into them.
            return _employeeDAL.loadSeparationEmployeeAllMember(employeeNum);
        }
        /// <summary>
        /// 获取员工的所有离职信息
        /// </summary>
        /// <param name="allMember"></param>
        /// <returns></returns>
        public ArrayList loadSeparationEmployeeAllMemberInformation(IList allMember)
        {
            // Returns an ArrayList built by the DAL from the given list.
            return _employeeDAL.loadSeparationEmployeeAllMemberInformation(allMember);
        }
        /// <summary>
        /// 获取员工最后的离职信息
        /// </summary>
        /// <param name="allMember"></param>
        /// <returns></returns>
        public List<string> loadSeparationEmployeeAllMemberLastEmployee(IList allMember)
        {
            // Returns a List<string> built by the DAL from the same kind of list.
            return _employeeDAL.loadSeparationEmployeeAllMemberLastEmployee(allMember);
        }

        #region 2012-12-06 增加员工标识卡号功能
        /// <summary>
        /// 检测标识卡号是否存在及检测该标识卡号是否与当前员工绑定
        /// </summary>
        /// <param name="AttendanceNum"></param>
        /// <param name="EmployeeNum"></param>
        /// <returns>
        ///     -1:不存在
        ///      0:存在
        ///      1:存在且之前已绑定
        /// </returns>
        public int checkAttendanceNum(string AttendanceNum, string EmployeeNum)
        {
            // The int result comes straight from the DAL; this layer does not map it to anything
            // else.
            return _employeeDAL.checkAttendanceNum(AttendanceNum, EmployeeNum);
        }
        #endregion

        public void Save(object target)
        {
            // Binds only when the argument is not statically an EmployeeInfo, and returns nothing,
            // unlike the bool Save(EmployeeInfo).
            _employeeDAL.Save(target);
        }
        public void Update(object target)
        {
            _employeeDAL.Update(target);
        }
        public void SaveOrUpdate(object target)
        {
            _employeeDAL.SaveOrUpdate(target);
        }
        public void Delete(long id)
        {
            // Deletes by numeric id, not by employee code.
            _employeeDAL.Delete(id);
        }

        /// <summary>
        /// 加载除A外的所有员工编号及姓名
        /// </summary>
        public IList LoadAllExceptA(string shopcode)
        {
            // Scoped to one shop, unlike the parameterless LoadValidAllExceptA.
            return _employeeDAL.LoadAllExceptA(shopcode);
        }
        //人员营业额计算
        public decimal GetEmpAchivPayMatter(string EmployeeCode, string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            // Employee code, consumption type, pay type name, shop code and the start–end range
            // are forwarded in that order; the sum is computed by the DAL.
            return _employeeDAL.GetEmpAchivPayMatter(EmployeeCode, Consumptiontype, PayTypeName, ShopCode, start, end);
        }
        //店铺营业额计算
        public decimal GetShopAchivPayMatter(string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            // Shop-wide version of the call above, without an employee code.
            return _employeeDAL.GetShopAchivPayMatter(Consumptiontype, PayTypeName, ShopCode, start, end);
        }
        //人员营业额计算(含礼品)
        public decimal GetEmpGoodsAchivPayMatter(string EmployeeCode, string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            // Same argument order as GetEmpAchivPayMatter, but calls the DAL method that includes
            // gifts.
            return _employeeDAL.GetEmpGoodsAchivPayMatter(EmployeeCode, Consumptiontype, PayTypeName, ShopCode, start, end);
        }
        //店铺营业额计算(含礼品)
        public decimal GetShopGoodsAchivPayMatter(string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            return _employeeDAL.GetShopGoodsAchivPayMatter(Consumptiontype, PayTypeName, ShopCode, start, end);
        }
        //人员营业额含套盒项目,不含礼品
        public decimal GetEmpAchivPayMatterBox(string EmployeeCode, string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            // The box variant; the shop-wide form follows below.
            return _employeeDAL.GetEmpAchivPayMatterBox(EmployeeCode, Consumptiontype, PayTypeName, ShopCode, start, end);
        }
        //店铺营业额计含的项目,不含礼品
        public decimal GetShopAchivPayMatterBox(string Consumptiontype, string PayTypeName, string ShopCode, DateTime start, DateTime end)
        {
            return _employeeDAL.GetShopAchivPayMatterBox(Consumptiontype, PayTypeName, ShopCode, start, end);
        }

        /// <summary>
        ///  获取员工消费次卡业绩
        /// </summary>
        /// <param name="EmployeeCode"></param>
        /// <param name="ShopCode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="isBox"></param>
        /// <param name="isLargess"></param>
        /// <returns></returns>
        public decimal GetEmpTimesCardAchiv(string EmployeeCode, string ShopCode, DateTime start, DateTime end, int isBox, int isLargess)
        {
            // isBox and isLargess are ints and are forwarded unchanged; which values the DAL
            // accepts is defined there.
            return _employeeDAL.GetEmpTimesCardAchiv(EmployeeCode, ShopCode, start, end, isBox, isLargess);
        }

        /// <summary>
        ///  获取店铺消费次卡业绩
        /// </summary>
        /// <param name="ShopCode"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="isBox"></param>
        /// <param name="isLargess"></param>
        /// <returns></returns>
        public decimal GetShopTimesCardAchiv(string ShopCode, DateTime start, DateTime end, int isBox, int isLargess)
        {
            // Shop-wide form of GetEmpTimesCardAchiv, with the same flags.
            return _employeeDAL.GetShopTimesCardAchiv(ShopCode, start, end, isBox, isLargess);
        }


        public bool SaveList(IList<EmployeeInfo> targetList)
        {
            // One writer for the whole batch. An empty list queues nothing and goes straight to
            // SaveAndCommit.
            XControl_Writer writer = new XControl_Writer();

            foreach (EmployeeInfo obj in targetList)
            {
                writer.AddInsertObject(obj);

                // Save runs inside the loop, right after each insert is queued, so Id is read only
                // after this call.
                writer.Save();
                // Pads the Id to at least four digits: Id 7 becomes "0007", and 23456 stays
                // "23456".
                obj.EmployeeNum = obj.Id.ToString("0000");
            }

            // The bool returned is the writer's result for the commit of everything queued above.
            return writer.SaveAndCommit();
        }
    }
}
