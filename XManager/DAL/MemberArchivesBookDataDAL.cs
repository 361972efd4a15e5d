/*
 * Stores and reads electronic archive books. Each book has a head (MemberArchivesBookInformation)
 * and entries (MemberArchivesBookData), keyed by member, archive code and shop. Saving hands every
 * write to the inherited TryWrite as a single unit and returns its result. Each read is a single
 * HQL query.
 */
using System;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 会员档案电子存档数据访问
    /// </summary>
    public class MemberArchivesBookDataDAL : DALBase
    {
        /// <summary>
        /// 保存电子存档：the book's head and entries, and the member's data when given, in one
        /// transaction.
        /// </summary>
        public bool SaveMemberArchivesBookData(IList<MemberArchivesBookData> _memberArchivesBookData, MemberData _memberData, MemberArchivesBookInformation _memberArchivesBookInformation)
        {
            // The Chinese text is the message passed to TryWrite for a failed save. The member
            // data is written first, then the head, then the entries.
            return TryWrite("电子存档保存失败", session =>
            {
                // Member data and head are each optional; when one is null, only the other parts
                // are written.
                if (_memberData != null)
                {
                    session.SaveOrUpdate(_memberData);
                }
                if (_memberArchivesBookInformation != null)
                {
                    session.SaveOrUpdate(_memberArchivesBookInformation);
                }
                // A null list of entries is treated as empty, so a call can save only the head and
                // the member data.
                foreach (MemberArchivesBookData data in _memberArchivesBookData ?? new List<MemberArchivesBookData>())
                {
                    session.SaveOrUpdate(data);
                }
            });
        }

        public bool HaveTheSameArchivesCode(string ArchivesCode)
        {
            // The check spans all shops. An archive code used in any shop counts as taken.
            return QueryFirst<MemberArchivesBookInformation>("from MemberArchivesBookInformation where ArchivesCode = :code", "code", ArchivesCode) != null;
        }

        public IList<MemberArchivesBookData> LoadMemberArchivesBookData(string MemberCode, string ArchivesBookCode, string shopCode)
        {
            return Query<MemberArchivesBookData>("from MemberArchivesBookData where MemberCode = :member and ArchivesCode = :code and ShopCode = :shop order by Id",
                "member", MemberCode, "code", ArchivesBookCode, "shop", shopCode);
        }

        /// <summary>
        /// 指定时间的电子存档：heads of the shop added from start to end (both included).
        /// </summary>
        public IList<MemberArchivesBookInformation> LoadMemberArchivesBookInformation(string shopCode, DateTime start, DateTime end)
        {
            // "between" includes both ends and does not round to whole days. An end at midnight
            // therefore leaves out everything added later on that day.
            return Query<MemberArchivesBookInformation>("from MemberArchivesBookInformation where ShopCode = :shop and AddDate between :start and :end order by AddDate, Id",
                "shop", shopCode, "start", start, "end", end);
        }
    }
}
