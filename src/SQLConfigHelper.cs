/*
 * Builds SQL text by reading a template stored under a config key via SQLConfigReader, rendering
 * it with a shared NVelocity engine and the parameters gathered through SetPars, then handing the
 * result to LogicBase query methods. The static engine is initialized once, on the first
 * construction, so SetPath must run before any instance is created to take effect. LoadSQL returns
 * null on any exception, and the Execute methods pass that value straight to the base methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using NVelocity;
using NVelocity.App;

using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 通过配置文件获取SQL的辅助类
    /// </summary>
    public class SQLConfigHelper : LogicBase
    {
        /// <summary>
        /// One engine is shared by every instance; Init configures it only on the first
        /// construction, so template paths set later are ignored.
        /// </summary>
        private static VelocityEngine _velocity = new VelocityEngine();
        private static bool _init = false;
        private static string _templatePath = null;
        private string _configKey = "";
        private Dictionary<string, object> _parList = new Dictionary<string, object>();

        #region 构造函数

        public SQLConfigHelper(string configKey)
        {
            Init(configKey);
        }

        #endregion
        /// <summary>
        /// Takes effect only when called before the first SQLConfigHelper is constructed, since the
        /// engine is initialized just once.
        /// </summary>
        public static void SetPath(string templatePath)
        {
            _templatePath=templatePath;
        }
        #region 初始化函数
        void Init(string configKey)
        {
            if (!_init)
            {
                if (_templatePath == null)
                {
                    _velocity.Init();
                }
                else
                {
                   // Points the file resource loader at the template folder before initializing
                   // with that same path.
                   _velocity.SetProperty("file.resource.loader.path", _templatePath);
                    _velocity.Init(_templatePath);
                }
                _init = true;
            }
            _configKey = configKey;
        }

        /// <summary>
        /// 根据配置的key从xml配置文件中读取相关配置,并根据参数组装SQL语句
        /// </summary>
        /// <returns></returns>
        public String LoadSQL()
        {
            try
            {
                string strSql = SQLConfigReader.ReadSQL(_configKey);
                VelocityContext context = new VelocityContext();

                foreach (var kv in this._parList)
                {
                    // Empty or whitespace-only strings are left out of the context, so the
                    // template treats them as undefined; for example SetPars("name", " ") leaves
                    // $name unset.
                    if (! ((kv.Value is string) && (kv.Value == null || kv.Value.ToString().Trim().Length==0 )))//如果不是字符串或者是字符串但是不为空
                        context.Put(kv.Key, kv.Value);
                }
                 
                
                //输出查询的语句  
                StringWriter writer = new StringWriter();
                _velocity.Evaluate(context, writer, null, strSql);
                return writer.GetStringBuilder().ToString();
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 设定获取SQL的参数
        /// </summary>
        /// <param name="parName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public SQLConfigHelper SetPars(string parName, object value)
        {
            // Setting the same name again overwrites the earlier value; returning this allows
            // chained calls.
            if (this._parList.ContainsKey(parName))
            {
                this._parList[parName] = value;
            }
            else
            {
                this._parList.Add(parName, value);
            }
            return this;
        }

        #region LogicBase的实现
        protected override Type TargetType
        {
            // Reports ShopInfo as the target type for every query this helper runs.
            get { return typeof(ShopInfo); }
        }

        public IList ExecuteList()
        {
            return base.LoadListFroSQL(this.LoadSQL());
        }

        public object ExecuteSingle()
        {
            return base.ExecuteSQLForSingle(this.LoadSQL());
        }

        public IList<T> ExecuteList<T>()
        {
            return base.LoadListFroSQL<T>(this.LoadSQL());
        }

        public IList<T> ExecuteList<T>(string returnAlias) 
        {
            return base.LoadListFroSQL<T>(this.LoadSQL(),returnAlias);
        }
        #endregion
    }
}
