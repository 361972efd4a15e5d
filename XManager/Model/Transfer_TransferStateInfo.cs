/*
 * A shop's registration with the server, keeping the last time it registered.
 */
using System;

namespace XManager.Model
{
    /// <summary>
    /// 向服务器注册记录
    /// </summary>
    public class Transfer_TransferStateInfo : BasicInfo
    {
        public virtual string ShopCode { get; set; }

        public virtual string ShopName { get; set; }

        public virtual DateTime LastRegisterTime { get; set; }
    }
}
