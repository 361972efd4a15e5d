/*
 * Works out how a commission is split among up to three employees on one job. SearchEmployeeType
 * loads each employee by shop and employee code, maps each job code to a small-category code
 * through tbEmployeeJobInFo, and passes the three categories to SearchType. SearchType builds a
 * combination key from the distinct categories, reads the matching rule from
 * tbEmployeeJobPerformanceSetup and returns category-share pairs such as "3-20,5-30,12-50,".
 * SearchEmployeeType then rewrites those pairs with employee codes, or marks each employee 已选 or
 * 未选 when no rule matches. Intermediate results live in instance fields, so overlapping calls on
 * one instance would overwrite each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;
using XManager.Common;
using XManager.DAL;
using System.Collections;


namespace XManager.Logic
{
    public class EmployeePerformanceCalculationControl : LogicBase
    {
        /// <summary>
        /// These lists, the lei fields and the job code fields are instance state. Each call
        /// clears the lists and the lei fields before its lookups.
        /// </summary>
        private IList <EmployeeJobInFo> employee1;
        private IList <EmployeeJobInFo> employee2;
        private IList <EmployeeJobInFo> employee3;
        /// <summary>
        /// Small-category codes taken from the first matching tbEmployeeJobInFo row for each
        /// employee; "" means no category was found for that employee.
        /// </summary>
        private string lei1 = "";
        private string lei2 = "";
        private string lei3 = "";
        /// <summary>
        /// Not cleared at the start of a call, but each call reassigns all three from the employee
        /// records, which are never null by then, so no value carries over from a previous call.
        /// </summary>
        private string employeeCode1 = "";//岗位编号1
        private string employeeCode2 = "";//岗位编号2
        private string employeeCode3 = "";//岗位编号3

        public EmployeePerformanceCalculationControl()
        {
        }

        public EmployeePerformanceCalculationControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { 
        }

        /// <summary>
        /// Names EmployeeInfo as the entity type for the base class.
        /// </summary>
        protected override Type TargetType
        {
            get { return typeof(EmployeeInfo); }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null passes through and then adds nothing to the concatenated query.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// 传入员工号，调用方法查询出小类编码，然后和模版里的小类编码做对比得到提成
        /// </summary>
        /// <param name="Code1"></param>
        /// <param name="Code2"></param>
        /// <param name="Code3"></param>
        /// <param name="thisName"></param>
        /// <param name="shopcode"></param>
        /// <returns></returns>
        public string SearchEmployeeType(string Code1, string Code2, string Code3, string thisName,string shopcode)
        {
                string gz = ""; string SSS = "";
                // Resetting here keeps a previous call's lists and categories from leaking into
                // this one when a lookup below is skipped or finds nothing.
                employee1 = null; employee2 = null; employee3 = null; lei1 = ""; lei2 = ""; lei3 = "";
                //实例化类
                EmployeeDAL emp = new EmployeeDAL();
                //由员工号查询出员工编号
                EmployeeInfo EmployeeCode1 = emp.NewloadByEmployCode(shopcode, Code1);
                // An unknown employee becomes a blank record with an empty JobCode, so its
                // category lookup is skipped and later code can read its fields without null
                // checks.
                if (EmployeeCode1 == null) { EmployeeCode1 = new EmployeeInfo(); EmployeeCode1.JobCode = ""; }

                EmployeeInfo EmployeeCode2 = emp.NewloadByEmployCode(shopcode,Code2);
                if (EmployeeCode2 == null) { EmployeeCode2 = new EmployeeInfo(); EmployeeCode2.JobCode = ""; }

                EmployeeInfo EmployeeCode3 = emp.NewloadByEmployCode(shopcode,Code3);
            if(EmployeeCode3 == null){EmployeeCode3 = new EmployeeInfo();EmployeeCode3.JobCode = ""; }

                // These checks always pass, since missing records were replaced with blank ones
                // above.
                if (EmployeeCode1 != null)
                {
                    //由员工编号拿到岗位信息编号
                    employeeCode1 = EmployeeCode1.JobCode;
                }
                if (EmployeeCode2 != null)
                {
                    employeeCode2 = EmployeeCode2.JobCode;
                }
                if (EmployeeCode3 != null)
                {
                    employeeCode3 = EmployeeCode3.JobCode;
                }
                //由岗位小类编码先模糊查询小类编码，得到小类编码
                if (employeeCode1 != "")
                {
                    // Matches by substring: a job code of 01 also finds small job codes such as
                    // 1015 or 2010, and only enabled rows of the type named by thisName count.
                    string sql1 = @"select [id]
      ,[typename]
      ,[jobcode]
      ,[smalljobname]
      ,[smalljobcode]
      ,[adddate]
      ,[type]
      ,[enabled]
      ,[sid]
      ,[shopcode]
      ,[shopname]
      ,[lastmodifiedticks]
      ,[checkcode]
      ,[lastmodifiedshopcode]
      ,[lastmodifiedshopname] from tbEmployeeJobInFo where Enabled = '1' and smalljobCode like'%" + EscapeSql(employeeCode1) + "%' and type = '" + EscapeSql(thisName) + "'";
                    employee1 = LoadListFroSQL<EmployeeJobInFo>(sql1, "tbEmployeeJobInFo");
                }

                if (employeeCode2 != "")
                {
                    string sql2 = @"select [id]
      ,[typename]
      ,[jobcode]
      ,[smalljobname]
      ,[smalljobcode]
      ,[adddate]
      ,[type]
      ,[enabled]
      ,[sid]
      ,[shopcode]
      ,[shopname]
      ,[lastmodifiedticks]
      ,[checkcode]
      ,[lastmodifiedshopcode]
      ,[lastmodifiedshopname] from tbEmployeeJobInFo where Enabled = '1' and smalljobCode like'%" + EscapeSql(employeeCode2) + "%' and type = '" + EscapeSql(thisName) + "'";
                    employee2 = LoadListFroSQL<EmployeeJobInFo>(sql2, "tbEmployeeJobInFo");
                }
                if (employeeCode3 != "")
                {
                    string sql3 = @"select [id]
      ,[typename]
      ,[jobcode]
      ,[smalljobname]
      ,[smalljobcode]
      ,[adddate]
      ,[type]
      ,[enabled]
      ,[sid]
      ,[shopcode]
      ,[shopname]
      ,[lastmodifiedticks]
      ,[checkcode]
      ,[lastmodifiedshopcode]
      ,[lastmodifiedshopname] from tbEmployeeJobInFo where Enabled = '1' and smalljobCode like'%" + EscapeSql(employeeCode3) + "%' and type = '" + EscapeSql(thisName) + "'";

                    employee3 = LoadListFroSQL<EmployeeJobInFo>(sql3, "tbEmployeeJobInFo");
                }
                // Only the first returned row's JobCode is used as the category; an empty or
                // skipped lookup leaves the category as "".
                if (employee1 != null && employee1.Count !=0 )
                {
                    lei1  = employee1[0].JobCode;
                }
                if (employee2 != null && employee2.Count != 0)
                {
                    lei2 = employee2[0].JobCode;
                }
                if (employee3 != null && employee3.Count != 0)
                {
                    lei3 = employee3[0].JobCode;
                }
                //把小类变量传入得到员工所选的提成模式
                gz = SearchType(lei1, lei2, lei3, employeeCode1, employeeCode2, employeeCode3, thisName);

                //分两种，一种类别为1(只选一个)
                if (gz == "")
                {
                    // No rule matched, so each employee is reported by the code passed in, as 已选
                    // when a category was found and 未选 otherwise, e.g. "E01-已选,E02-已选,E03-未选,".
                    if (lei1 != "" ) { SSS = SSS + Code1 + "-已选,"; } else { SSS = SSS + Code1 + "-未选,"; }
                    if (lei2 != "" ) { SSS = SSS + Code2 + "-已选,"; } else { SSS = SSS + Code2 + "-未选,"; }
                    if (lei3 != "") { SSS = SSS + Code3 + "-已选,"; } else { SSS = SSS + Code3 + "-未选,"; }
                    return SSS;
                }
                // Splitting on both separators turns "3-20,5-30,12-50," into 3, 20, 5, 30, 12, 50
                // and a trailing empty string, so each share sits at an odd index.
                string[] Number = gz.Split(new char[] { '-', ',' });
                SSS = "";
                // Seven parts means three pairs in employee order, so each share is attached to
                // the matching code argument, e.g. "E01-20,E02-30,E03-50,".
                if (Number.Length == 7)
                {
                    SSS = SSS + Code1 + "-" + Number[1] + ",";
                    SSS = SSS + Code2 + "-" + Number[3] + ",";
                    SSS = SSS + Code3 + "-" + Number[5] + ",";
                    return SSS;//处理员工岗位状况
                }
                 //另一种分一二三比重大小
                string[] EmployeeName = new string[] { EmployeeCode1.EmployeeNum == null?" ":EmployeeCode1.EmployeeNum, EmployeeCode2.EmployeeNum, EmployeeCode3.EmployeeNum };
                // Any other shape, such as the two pairs "3-45,5-55," that split into five parts,
                // is rebuilt from the loaded records' EmployeeNum, with slot i reading the share
                // at index 2i+1.
                string[] smallType = new string[] { EmployeeCode1.JobCode, EmployeeCode2.JobCode, EmployeeCode3.JobCode };
                for (int i = 0; i < smallType.Length; i++ )
                {
                    int x = 0;
                    if (i == 0) { x = 1; }
                    if (i == 1) { x = 3; }
                    if (i == 2) { x = 5; }
                    // Every employee whose job code equals slot i's gets an entry with slot i's
                    // share, so employees that share a job code are listed once per matching slot.
                    if (smallType[i] == EmployeeCode1.JobCode && EmployeeCode1.JobCode!="" )
                    {
                        
                        SSS = SSS + EmployeeCode1.EmployeeNum + "-" + Number[x] + ",";
                    }
                    if (smallType[i] == EmployeeCode2.JobCode && EmployeeCode2.JobCode != "")
                    {
                        
                        SSS = SSS + EmployeeCode2.EmployeeNum + "-" + Number[x] + ",";
                    }
                    if (smallType[i] == EmployeeCode3.JobCode)
                    {
                        if (EmployeeCode3.JobCode != "")
                        { 
                            // In a two-pair result Number[4] is the empty string left by the
                            // trailing comma, so the third employee is written as 未选 under its
                            // code argument even when it has a job code.
                            if (Number[4] != "")
                            {
                                SSS = SSS + EmployeeCode3.EmployeeNum + "-" + Number[x] + ",";
                            }
                            else 
                            {
                                SSS = SSS + Code3 + "-未选,";
                            }
                        }
                        else 
                        {
                            SSS = SSS + Code3 + "-未选,";
                        }

                       
                    }
                }
                return SSS;
            
        }
        /// <summary>
        /// 根据现在的小类查询符合的提成模式
        /// </summary>
        /// <param name="lei1"></param>
        /// <param name="lei2"></param>
        /// <param name="lei3"></param>
        /// <returns></returns>
        public string SearchType(string lei1, string lei2, string lei3, string Code1, string Code2, string Code3,string thisName)
        {
            IList<EmployeeJobPerformanceSetup> gangweiListSetting = null;
            string[] word = new string[] { lei1, lei2, lei3 };
            List<string> result = new List<string>();//找出中间值
            List<string> newWord = new List<string>();
            string jieguo = "";
            int ca = 0; 
            // result keeps the distinct non-empty categories in first-seen order, while newWord
            // keeps every non-empty one, duplicates included, since ca is at least 1 after the
            // first; e.g. 3, 3, 5 gives result [3, 5] and newWord [3, 3, 5].
            foreach (string n in word)
            {
                if (n != "")
                {
                    if (!result.Contains(n))   //根据result进行循环
                    {
                        result.Add(n);
                        ca += 1;
                    }
                    if (ca == 1)
                    {
                        newWord.Add(n);
                    }
                    if (ca == 2)
                    {
                        newWord.Add(n);
                    }
                    if (ca == 3)
                    {
                        newWord.Add(n);
                    }
                }
            }
            // Two categories are ordered numerically, so 12 and 3 give "3,12"; int.Parse throws
            // FormatException on a non-numeric category.
            if (result.Count == 2)
            {
                if (int.Parse(result[0]) > int.Parse(result[1]))
                {
                    jieguo = result[1].ToString() + "," + result[0].ToString();
                }
                else
                {
                    jieguo = result[0].ToString() + "," + result[1].ToString();
                }
            }
            // Three categories are sorted as strings, not numbers, so 12, 3 and 5 give "12,3,5".
            if (result.Count == 3)
            {
                string[] finalresult = new string[] { result[0].ToString(), result[1].ToString(), result[2].ToString() };
                Array.Sort(finalresult);
                jieguo = finalresult[0].ToString() + "," + finalresult[1].ToString() + "," + finalresult[2].ToString();
            }

            // With fewer than two distinct categories jieguo stays "" and the query looks for a
            // rule whose Combination is empty.
            string sql = @"select [id]
      ,[combinationtype]
      ,[combinationtypecode]
      ,[combination]
      ,[value]
      ,[adddate]
      ,[enabled]
      ,[type]
      ,[deletestate]
      ,[reportname]
      ,[sid]
      ,[shopcode]
      ,[shopname]
      ,[lastmodifiedticks]
      ,[checkcode]
      ,[lastmodifiedshopcode]
      ,[lastmodifiedshopname] from tbEmployeeJobPerformanceSetup where Enabled = '1' and Combination = '" + EscapeSql(jieguo) + "' and type = '" + EscapeSql(thisName) + "'";
            gangweiListSetting = LoadListFroSQL<EmployeeJobPerformanceSetup>(sql, "tbEmployeeJobPerformanceSetup");


            string ss = "";
            // No enabled rule for this combination and type yields "", which SearchEmployeeType
            // treats as no rule found.
            if (gangweiListSetting.Count == 0)
            {
                return "";
            }
            gangweiListSetting[0].Value.ToString();
            // Only the first rule's Value is read; it holds category-share pairs, e.g.
            // "3-20,5-30,12-50" splits into six parts and "3-60,5-40" into four.
            string[] lei = gangweiListSetting[0].Value.ToString().Split(new char[] { '-', ',' });
            //分两种类别，一种类别为1，0，0
            if (lei.Length == 6)
            {
                // The three-pair rule reads result[0..2], so it needs three distinct categories.
                // The categories stay in the employees' order, as SearchEmployeeType pairs the
                // shares by position; each takes the share the rule names beside it.
                string[] results = new string[] { result[0].ToString(), result[1].ToString(), result[2].ToString() };
                string[] names = new string[] { lei[0], lei[2], lei[4] };
                // Example: Value "3-20,5-30,12-50" with result [12, 3, 5] gives
                // "12-50,3-20,5-30,".
                ss = ss + results[0] + "-" + lei[Array.IndexOf(names, results[0]) * 2 + 1] + ",";
                ss = ss + results[1] + "-" + lei[Array.IndexOf(names, results[1]) * 2 + 1] + ",";
                ss = ss + results[2] + "-" + lei[Array.IndexOf(names, results[2]) * 2 + 1] + ",";
            }
            //另一种类别为1，1，0，匹配完算一个
                string[] results1 = new string[] { newWord[0], newWord[1] };
                Array.Sort(results1);
                if (lei.Length == 4)
                {
                    // Each share belongs to the category the rule names beside it (lei[0], lei[2]).
                    string share1 = lei1 == lei[0] ? lei[1] : lei[3];
                    string share2 = lei2 == lei[0] ? lei[1] : lei[3];
                    string share3 = lei3 == lei[0] ? lei[1] : lei[3];
                    // With no third category, lei1 and lei2 each take their category's share.
                    if (lei3 == "")
                    {
                        ss = ss + lei1 + "-" + share1 + ",";
                        ss = ss + lei2 + "-" + share2 + ",";
                    }
                    //1，2  1，3
                    if (lei1 == lei2)
                    {
                        // Two employees share one category and split its share. For example, a
                        // share of 60 gives 30 each, and the third employee gets the other share.
                        ss = ss + lei1 + "-" + Convert.ToString(decimal.Parse(share1) / 2) + ",";
                        ss = ss + lei2 + "-" + Convert.ToString(decimal.Parse(share2) / 2) + ",";
                        ss = ss + lei3 + "-" + share3+",";
                    }
                    //2，3 1，2
                    if (lei2 == lei3)
                    {
                        // Here lei2 and lei3 halve their category's share, while lei1 takes its own.
                        ss = ss + lei1 + "-" + share1 + ",";
                        // Convert.ToString formats the halved decimal with the current culture,
                        // e.g. a share of 45 becomes 22.5, so split shares can carry a decimal
                        // part.
                        ss = ss + lei2 + "-" + Convert.ToString(decimal.Parse(share2) /2) + ",";
                        ss = ss + lei3 + "-" + Convert.ToString(decimal.Parse(share3) /2) + ",";

                    }//1，3 1，2
                    if (lei1 == lei3)
                    {
                        // Here lei1 and lei3 halve their category's share, while lei2 takes its own.
                        ss = ss + lei1 + "-" + Convert.ToString(decimal.Parse(share1) / 2) + ",";
                        ss = ss + lei2 + "-" + share2 + ",";
                        ss = ss + lei3 + "-" + Convert.ToString(decimal.Parse(share3)/2) + ",";
                    }
                }

            // The pairs end with a comma; if the rule has neither four nor six parts, or no case
            // above applies, ss stays "" and the caller reports each employee as 已选 or 未选.
            return ss;
            
            
            
        }
    }
}
