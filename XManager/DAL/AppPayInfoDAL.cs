using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 支付数据访问 (records only: no payment service is called)
    /// </summary>
    public class AppPayInfoDAL : RecordDAL
    {
        public bool SaveAppPay(AppPayInfo pay)
        {
            return TryWrite("支付数据保存失败", session => session.Save(pay));
        }
    }
}
