/*
 * Stores and reads the shop's LAN address settings (LocalAddressIp). Save writes through an
 * XControl_Writer, while SelectLocalAddressIp queries tbLocalAddressIp with raw SQL through
 * LogicBase's LoadListFroSQL and returns the first row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XManager.Model;

namespace XManager.Logic
{
    public class LocalAddressIpContol : LogicBase
    {
        protected override Type TargetType
        {
            get
            {
                return typeof(LocalAddressIp);
            }
        }
        /// <summary>
        /// 保存局域网配置
        /// </summary>
        /// <param name="localAddressIp"></param>
        public bool Save(LocalAddressIp localAddressIp)
        {
            XControl_Writer writer=new XControl_Writer();
            // Queues the object as an insert-or-update; SaveAndCommit on the next line then
            // produces the bool that is returned.
            writer.AddInsertOrUpdateObject(localAddressIp).Save();
            return writer.SaveAndCommit();
        }
       
        /// <summary>
        /// 获取门店IP
        /// </summary>
        /// <returns></returns>
        public LocalAddressIp SelectLocalAddressIp()
        {
            string sql = string.Format(@"select [id]
      ,[ip]
      ,[shopcode]
      ,[shopname]
      ,[deletestate]
      ,[sid]
      ,[lastmodifiedticks]
      ,[checkcode]
      ,[lastmodifiedshopcode]
      ,[lastmodifiedshopname]
      ,[adddate]
      ,[isuse] from tbLocalAddressIp");
            IList<LocalAddressIp> list = base.LoadListFroSQL<LocalAddressIp>(sql, "tbLocalAddressIp");
            // The query has no WHERE or ORDER BY, so with several rows the one returned is
            // whichever the database yields first; a null or empty list gives null.
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
    }
}
