/*
 * Works out per-employee commission results for one sale. Each employee code is resolved to a job
 * and then to a sales job type, and the mix of types "001", "002" and "003" present decides how
 * amounts are assigned. When two or three types occur, the matching combination setup ("组合1" to
 * "组合4") is loaded, and each row's Value is split evenly among the employees of that type. When
 * one type occurs, every resolved employee gets "100" marked "平分". Codes that cannot be resolved
 * get "0" marked "未选" and come first in the returned list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic
{
    public class SaleEmployeePerformanceCalculation:LogicBase  
    {
        public SaleEmployeePerformanceCalculation()
        { 
        }

        /// <summary>
        /// Passes the connection target to LogicBase; the EmployeeControl and setup controls used
        /// below are built with their default constructors.
        /// </summary>
        public SaleEmployeePerformanceCalculation(ConnectionTargetType connectionTarget) : base(connectionTarget)
        {
        }

        #region implement

        protected override System.Type TargetType
        {
            get { return typeof(EmployeeInfo); }
        }

        /// <summary>
        /// 查询提成表
        /// </summary>
        /// <returns></returns>
        public IList<EmployeeResult> SearchEmployeeType(List<string> employeeList, string shopcode, string TypeName, string SalePerformanceCode)
        {
            // Collects every output row: unresolved codes are added during the first loop and
            // computed ones after it, so unresolved entries come first, in input order.
            IList<EmployeeResult> employeeResults = new List<EmployeeResult>();
            // Holds only codes that resolved to both an employee and a sales job type; only these
            // are counted and paid.
            List<TempEmployee> tempEmployees = new List<TempEmployee>();
            foreach (string codes in employeeList)
            {
                EmployeeResult EmployeeResult = new EmployeeResult();
                // Empty codes are skipped entirely and produce no result row.
                if (codes == "")
                {
                    continue;
                }
                TempEmployee tempEmployee = new TempEmployee();
                // Only the first matching employee is used; its JobCode drives the job type
                // lookup.
                IList<EmployeeInfo> employees = new EmployeeControl().NewloadByEmployCodeList(codes, shopcode);
                // An unknown code is not dropped: it yields a result with 提成额 "0" and 是否平分 "未选".
                if (employees.Count == 0)
                {
                    EmployeeResult.是否平分 = "未选";
                    EmployeeResult.提成额 = "0";
                    EmployeeResult.员工编号 = codes;
                    employeeResults.Add(EmployeeResult);
                    continue; 
                }
                tempEmployee.员工编号 = codes;
                // 职位编号 is stored but not read again in this method.
                tempEmployee.职位编号 = employees[0].JobCode;
                // Looks up the sales job setup for this job, sale type and performance code in the
                // shop; only the first row's JobCode is kept as the employee's 类型.
                IList<SelaEmployeeJobInFo> selajobInfo = new SelaEmployeeJobInFoContorl().LoadSaleJob(employees[0].JobCode, TypeName, SalePerformanceCode, shopcode);
                // A job with no setup is handled like an unknown employee, with "0" and "未选".
                if (selajobInfo.Count == 0)
                {
                    EmployeeResult.是否平分 = "未选";
                    EmployeeResult.提成额 = "0";
                    EmployeeResult.员工编号 = codes;
                    employeeResults.Add(EmployeeResult);
                    continue;
                }
                tempEmployee.类型 = selajobInfo[0].JobCode;
                tempEmployees.Add(tempEmployee);
            }
            // Counts employees per type code; a type other than "001", "002" or "003" stays in
            // tempEmployees but adds to none of these counts.
            int count1 = 0;
            int count2 = 0;
            int count3 = 0;
            foreach (TempEmployee tempEmployee in tempEmployees)
            {
                if (tempEmployee.类型 == "001")
                {
                    count1++;
                }
                if (tempEmployee.类型 == "002")
                {
                    count2++;
                }
                if (tempEmployee.类型 == "003")
                {
                    count3++;
                }
            }
            // Declared once and carried across loop passes; it is set from a setup row whenever
            // the matched type is "001", "002" or "003".
            decimal result = 0;
            // The seven count patterns tested below are mutually exclusive, so at most one branch
            // adds results; if no employee has one of the three codes, none runs and only
            // unresolved rows are returned.
            if (count1 != 0 && count2 != 0 && count3 != 0)
            {
                // All three types present: load the "组合4" setup rows for this sale type and
                // performance code.
                IList<SelaEmployeeJobPerformanceSetup> tempJobTypeList = new SelaEmployeeJobPerformanceSetupContorl().LoadSaleType("组合4", TypeName, SalePerformanceCode, shopcode); 
                foreach (TempEmployee tempEmployee in tempEmployees)
                {
                    // An employee gets one result per setup row whose Combination equals its type,
                    // so duplicate rows for a type give duplicate results.
                    for (int i = 0; i < tempJobTypeList.Count; i++)
                    {
                        if (tempEmployee.类型 == tempJobTypeList[i].Combination)
                        {
                            EmployeeResult EmployeeResult = new EmployeeResult();
                            EmployeeResult.员工编号 = tempEmployee.员工编号;
                            if (tempEmployee.类型 == "001")
                            {
                                if (count1 != 0)
                                {
                                    // Each type's Value is split evenly among that type's
                                    // employees. Example: Value "60" with count1 = 2 gives "30.00"
                                    // per "001" employee, and Value "20" split three ways gives
                                    // "6.67". A Value that decimal.Parse rejects throws out of
                                    // this method.
                                    result = decimal.Parse(tempJobTypeList[i].Value) / count1;
                                }
                                else
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value);
                                }
                            }
                            if (tempEmployee.类型 == "002")
                            {
                                if (count2 != 0)
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value) / count2;
                                }
                                else
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value);
                                }
                            }
                            if (tempEmployee.类型 == "003")
                            {
                                if (count3 != 0)
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value) / count3;
                                }
                                else
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value);
                                }
                            }
                            // Combination results leave 是否平分 unset.
                            EmployeeResult.提成额 = result.ToString("0.00");
                            employeeResults.Add(EmployeeResult);
                        }
                    }
                }
            }
            if (count1 != 0 && count2 != 0 && count3 == 0)
            {
                // Only "001" and "002" present: uses the "组合1" setup.
                IList<SelaEmployeeJobPerformanceSetup> tempJobTypeList = new SelaEmployeeJobPerformanceSetupContorl().LoadSaleType("组合1", TypeName, SalePerformanceCode, shopcode); 
                foreach (TempEmployee tempEmployee in tempEmployees)
                {
                    for (int i = 0; i < tempJobTypeList.Count; i++)
                    {
                        if (tempEmployee.类型 == tempJobTypeList[i].Combination)
                        {
                            if (tempEmployee.类型 == "001")
                            {
                                if (count1 != 0)
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value) / count1;
                                }
                                else
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value);
                                }
                            }
                            if (tempEmployee.类型 == "002")
                            {
                                if (count2 != 0)
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value) / count2;
                                }
                                else
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value);
                                }
                            }
                            EmployeeResult EmployeeResult = new EmployeeResult();
                            EmployeeResult.员工编号 = tempEmployee.员工编号;
                            EmployeeResult.提成额 = result.ToString("0.00");
                            employeeResults.Add(EmployeeResult);
                        }
                    }
                }
            }
            if (count2 != 0 && count3 != 0 && count1 == 0)
            {
                // Only "002" and "003" present: uses the "组合3" setup.
                IList<SelaEmployeeJobPerformanceSetup> tempJobTypeList = new SelaEmployeeJobPerformanceSetupContorl().LoadSaleType("组合3", TypeName, SalePerformanceCode, shopcode); 
                foreach (TempEmployee tempEmployee in tempEmployees)
                {
                    for (int i = 0; i < tempJobTypeList.Count; i++)
                    {
                        if (tempEmployee.类型 == tempJobTypeList[i].Combination)
                        {
                            if (tempEmployee.类型 == "002")
                            {
                                if (count2 != 0)
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value) / count2;
                                }
                                else
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value);
                                }
                            }
                            if (tempEmployee.类型 == "003")
                            {
                                if (count3 != 0)
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value) / count3;
                                }
                                else
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value);
                                }
                            }
                            EmployeeResult EmployeeResult = new EmployeeResult(); 
                            EmployeeResult.员工编号 = tempEmployee.员工编号;
                            EmployeeResult.提成额 = result.ToString("0.00");
                            employeeResults.Add(EmployeeResult);
                        }
                    }
                }
            }
            if (count1 != 0 && count3 != 0 && count2 == 0)
            {
                // Only "001" and "003" present: uses the "组合2" setup.
                IList<SelaEmployeeJobPerformanceSetup> tempJobTypeList = new SelaEmployeeJobPerformanceSetupContorl().LoadSaleType("组合2", TypeName, SalePerformanceCode, shopcode); 
                foreach (TempEmployee tempEmployee in tempEmployees)
                {
                    for (int i = 0; i < tempJobTypeList.Count; i++)
                    {
                        if (tempEmployee.类型 == tempJobTypeList[i].Combination)
                        {
                            if (tempEmployee.类型 == "001")
                            {
                                if (count1 != 0)
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value) / count1;
                                }
                                else
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value);
                                }
                            }
                            if (tempEmployee.类型 == "003")
                            {
                                if (count3 != 0)
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value) / count3;
                                }
                                else
                                {
                                    result = decimal.Parse(tempJobTypeList[i].Value);
                                }
                            }
                            EmployeeResult EmployeeResult = new EmployeeResult();
                            EmployeeResult.员工编号 = tempEmployee.员工编号;
                            EmployeeResult.提成额 = result.ToString("0.00");
                            employeeResults.Add(EmployeeResult);
                        }
                    }
                }
            }
            // Only "001" present: no setup is read, and every entry in tempEmployees, whatever its
            // type, gets the fixed text "100" with 是否平分 "平分". The amount is not divided, e.g.
            // three employees each get "100".
            if (count1 != 0 && count2 == 0 && count3 == 0)
            {
                foreach (TempEmployee tempEmployee in tempEmployees)
                {
                    EmployeeResult EmployeeResult = new EmployeeResult(); 
                    EmployeeResult.员工编号 = tempEmployee.员工编号;
                    EmployeeResult.提成额 = "100";
                    EmployeeResult.是否平分 = "平分";
                    employeeResults.Add(EmployeeResult);
                }
            }
            // Only "002" present: the same fixed "100" and "平分" for every entry.
            if (count2 != 0 && count1 == 0 && count3 == 0)
            {
                foreach (TempEmployee tempEmployee in tempEmployees)
                {
                    EmployeeResult EmployeeResult = new EmployeeResult(); 
                    EmployeeResult.员工编号 = tempEmployee.员工编号;
                    EmployeeResult.提成额 = "100";
                    EmployeeResult.是否平分 = "平分";
                    employeeResults.Add(EmployeeResult);
                }
            }
            // Only "003" present: the same fixed "100" and "平分" for every entry.
            if (count3 != 0 && count1 == 0 && count2 == 0)
            {
                foreach (TempEmployee tempEmployee in tempEmployees)
                {
                    EmployeeResult EmployeeResult = new EmployeeResult(); 
                    EmployeeResult.员工编号 = tempEmployee.员工编号;
                    EmployeeResult.提成额 = "100";
                    EmployeeResult.是否平分 = "平分";
                    employeeResults.Add(EmployeeResult);
                }
            }
            // The list is returned even when empty; this method itself never returns null.
            return employeeResults;
        }
        #endregion
    }
}
