/*
 * Records that a shop has registered with the server by keeping one Transfer_TransferStateInfo row
 * per shop code. Register looks up the row through LoadRegister's NHibernate query, then inserts a
 * new row or refreshes LastRegisterTime on the existing one. The write goes through a DataWriter
 * on the GSI connection. A progress counter is written into the error log so a failed registration
 * shows which stage it reached.
 */
using XManager.Common;
using XManager.DAL;
using XManager.Model;

namespace XManager.Logic
{
    public  class RegisterServerControl : LogicBase
    {
        /// <summary>
        /// This marks how far Register got. An exception thrown inside LoadRegister logs step 1,
        /// and one thrown while saving logs step 6.
        /// </summary>
        private int _step;
        public RegisterServerControl() { }
        public RegisterServerControl(ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {
        }
        protected override System.Type TargetType
        {
            get { return typeof(Transfer_TransferStateInfo); }
        }
        /// <summary>
        /// 向服务器注册
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public bool Register(string shopCode,string shopName)
        {
            try
            {
                Transfer_TransferStateInfo transfer_TransferState = null;
                _step = 1;
                transfer_TransferState = LoadRegister(shopCode);
                _step = 2;
                // The write uses its own DataWriter bound to the GSI connection, separate from the
                // session LoadRegister opened and closed.
                DataWriter dw = new DataWriter(ConnectionTargetType.GSI);
                _step = 3;
                // No existing row means a first registration, so a new row is inserted with the
                // shop's code and name. Otherwise only the register time is updated.
                if (transfer_TransferState == null)
                {
                    _step = 4;
                    transfer_TransferState = new Transfer_TransferStateInfo();
                    transfer_TransferState.LastRegisterTime =
                        System.DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    transfer_TransferState.ShopCode = shopCode;
                    transfer_TransferState.ShopName = shopName;
                    dw.AddInsertObject(transfer_TransferState);
                }
                else
                {
                    _step = 5;
                    transfer_TransferState.LastRegisterTime =
                        System.DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    dw.AddUpdateObject(transfer_TransferState);
                }
                _step = 6;
                // The result of SaveAndClear is returned directly. Any exception from it or from
                // the steps above is logged with the step number and returns false.
                return dw.SaveAndClear();
            }
            catch(System.Exception e)
            {
                XLog.WriteError("向服务器注册失败" + _step, e);
                return false;
            }
        }
        /// <summary>
        /// 查询注册记录
        /// </summary>
        /// <returns></returns>
        public Transfer_TransferStateInfo LoadRegister(string shopCode)
        {
            // The session is closed in both branches below after the list has been read, and the
            // record is returned from the loaded list.
            NHibernate.ISession session = OpenSession();
            System.Collections.Generic.IList<Transfer_TransferStateInfo> transfer_TransferStateList =
                session.CreateQuery("from XManager.Model.Transfer_TransferStateInfo where ShopCode=:shopCode").
                    SetAnsiString("shopCode", shopCode).List<XManager.Model.Transfer_TransferStateInfo>();
            if(transfer_TransferStateList.Count==0)
            {
                session.Close();
                return null;

            }
            else
            {
                // If several rows share the shop code, only the first one in the query's result
                // order is used.
                Transfer_TransferStateInfo transfer_TransferState = transfer_TransferStateList[0];
                session.Close();
                return transfer_TransferState;
            }
        }
    }
}
