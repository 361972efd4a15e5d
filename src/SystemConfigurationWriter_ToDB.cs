/*
 * Writes one system setting per instance. A setter picks the key and a bool, string or whole
 * configuration object and returns the same instance; Flash then merges that value into the stored
 * setting and saves it through XControl_Writer. _valueFrom records which setter ran last (1 bool,
 * 2 string, 3 object, -1 none), and Flash depends on it, so a setter must come before Flash.
 * SaveSystemConfig and DeleVideoCardInSystemConfig work separately, each through a fixed SQL
 * delete on tbSystemConfig.
 */
using System;
using System.Collections.Generic;
using XManager.DAL;
using XManager.Common;
using XManager.Model;

namespace XManager.Logic
{
    /// <summary>
    /// 系统设置改变时，写入DB。
    /// 描述：
    /// 当系统设置的数据存入数据库时，调用此类保存。
    /// <example> 
    /// 如下所示：
    /// <code>
    /// new SystemConfigurationWriter_ToDB().SetConfiguration(keyName, configuration).Flash();
    /// new SystemConfigurationWriter_ToDB().SetBool(keyName, _checkBox.Checked).Flash();
    /// new SystemConfigurationWriter_ToDB().SetString(keyName, view1Panel.ReturnTextBox1.Text.Trim()).Flash();
    /// </code>
    /// </example>
    /// </summary>
    public class SystemConfigurationWriter_ToDB : LogicBase, ISystemConfigurationWriter
    {
        #region 构造函数
        public SystemConfigurationWriter_ToDB()
        {
        }

        public SystemConfigurationWriter_ToDB(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        { 
        }
        #endregion

        #region 方法

        public ISystemConfigurationWriter SetBool(string keyName, bool value)
        {
            _keyName = keyName;
            _boolValue = value;
            _valueFrom = 1;
            return this;
        }

        public ISystemConfigurationWriter SetString(string keyName, string value)
        {
            _keyName = keyName;
            _stringValue = value;
            _valueFrom = 2;
            return this;
        }

        /// <summary>
        /// The passed object is changed in place, since its KeyName is overwritten with keyName. A
        /// null configuration throws at that assignment.
        /// </summary>
        public ISystemConfigurationWriter SetConfiguration(string keyName, ISystemConfig configuration)
        {
            _keyName = keyName;
            _configuration = configuration;
            _configuration.KeyName = _keyName;
            _valueFrom = 3;
            return this;
        }

        /// <summary>
        /// Same as Flash(false), which saves with SaveAndCommit rather than SaveLocal.
        /// </summary>
        public bool Flash()
        {
            return Flash(false);
        }

        public bool Flash(bool disableGenTransferInfo)
        {
            // If no setter has been called, nothing is read or written and false is returned.
            if (_valueFrom == -1) return false;
            ISystemConfig newConfig = null;

            // A fresh reader is used, so the current value is looked up under the local shop code
            // that its constructor finds.
            ISystemConfigurationReader sysReader = new SystemConfigurationReader_FromDB();
            // Once SetConfiguration has run, _configuration stays set on this instance. This
            // branch is then skipped, and later SetBool or SetString values on the same instance
            // are not written.
            if (_configuration == null)
            {
                newConfig = sysReader.SetKey(_keyName).ReadConfig();
                if (newConfig == null)
                {
                    // Example: SetBool("k", true) with no stored row builds KeyName "k" with an
                    // empty Memo, empty Value1 to Value5 and OnOff false; the switch below then
                    // sets OnOff to true.
                    newConfig = new SystemConfig();
                    newConfig.KeyName = _keyName;
                    newConfig.Memo = "";
                    newConfig.OnOff = false;
                    newConfig.Value1 = newConfig.Value2 = newConfig.Value3 = newConfig.Value4 = newConfig.Value5 = "";
                }

                // Only the field tied to the last setter changes. A bool write leaves Value1 to
                // Value5 and Memo as stored, and a string write changes only Value1.
                switch (_valueFrom)
                {
                    case 1:     newConfig.OnOff = _boolValue;       break;
                    case 2:     newConfig.Value1 = _stringValue;    break;
                    case 3:     newConfig = _configuration;         break;
                    default:                                        break;
                }
            }
            else
            {
                newConfig = _configuration;
            }

            XControl_Writer xcw = new XControl_Writer();

            // Insert-or-update covers both a freshly built record and one read back from storage
            // above.
            xcw.AddInsertOrUpdateObject(newConfig);

            bool result = false;

            if (disableGenTransferInfo)
            {
                result = xcw.SaveLocal();//不生成单据传了
            } 
            else
            {
                result = xcw.SaveAndCommit();
            }

            ((SystemConfigurationReader_FromDB)sysReader).Refresh();
            return result;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 类型为bool值
        /// </summary>
        private bool _boolValue;

        /// <summary>
        /// 类型为string值
        /// </summary>
        private string _stringValue;

        /// <summary>
        /// 类型为对象值
        /// </summary>
        private ISystemConfig _configuration;

        /// <summary>
        /// -1 means no setter has been called yet, which Flash treats as nothing to write.
        /// </summary>
        private int _valueFrom = -1;

        private string _keyName = "";
        #endregion

        protected override Type TargetType
        {
            get { return typeof(SystemConfig); }
        }

        /// <summary>
        /// 保存同步信息数据
        /// </summary>
        /// <param name="sys"></param>
        /// <returns></returns>
        public bool SaveSystemConfig(IList<SystemConfig> sys)
        {
            // The delete runs through ExecuteSQLForSingle before the list is queued, and it runs
            // even when sys is empty. The list is then added as inserts, not insert-or-update.
            XControl_Writer xcw = new XControl_Writer();

            try
            {
                string sql = " delete from tbSystemConfig where KeyName='界面隐藏' ";
                this.ExecuteSQLForSingle(sql);
                xcw.AddInsertObject(sys);
                // Returns the result of SaveAndCommit. Any exception from the delete or the save
                // gives false.
                return xcw.SaveAndCommit();
                
            }
            catch (Exception)
            {
                return false;
               
            }
        }

        /// <summary>
        /// 删除SystemConfig表里面的可视卡
        /// </summary>
        public void DeleVideoCardInSystemConfig()
        {
            string sql = " delete from tbSystemConfig where KeyName='可视卡' ";
            // There is no try/catch here, so a failing delete propagates to the caller, whereas
            // SaveSystemConfig turns exceptions into false.
            this.ExecuteSQLForSingle(sql);
        }
    }
}
