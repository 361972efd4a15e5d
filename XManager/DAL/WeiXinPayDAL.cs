using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 微信支付记录数据访问 (records only: no payment service is called)
    /// </summary>
    public class WeiXinPayDAL : RecordDAL
    {
        public bool Save(WeiXinPay weixinpay)
        {
            return TryWrite("微信支付记录保存失败", session => session.Save(weixinpay));
        }

        /// <summary>
        /// The newest record of the WeChat trade number, or null.
        /// </summary>
        public WeiXinPay Load(string code)
        {
            return QueryFirst<WeiXinPay>("from WeiXinPay w where w.TicketCode = :code order by w.Id desc", "code", code);
        }
    }
}
