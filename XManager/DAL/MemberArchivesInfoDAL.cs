/*
 * Reads and writes member archive entries (MemberArchivesInfo). Entries sharing a billNum form one
 * bill. The class also loads a shop's templates, options and elements for setting up archives.
 * Saving and deleting share WriteAll, which runs every item of a list inside one TryWrite call.
 * The bill-head queries share the Heads prefix and differ only in the text appended to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using XManager.Common;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 会员档案数据访问：archive entries grouped into bills, and the set-up lists of a shop.
    /// </summary>
    public class MemberArchivesInfoDAL : DALBase
    {
        /// <summary>
        /// A bill's head row is its billNum, its templateCode and the earliest addDate among its
        /// entries. The text ends in a space because callers append "group by ..." or "and ...".
        /// Property names are lower-case on this entity, unlike the others.
        /// </summary>
        private const string Heads = "select a.billNum, a.templateCode, min(a.addDate) from MemberArchivesInfo a where a.shopCode = :shop and a.memberNum = :member ";

        /// <summary>
        /// The list passed in is replaced and never read. The query spans every shop.
        /// </summary>
        public void LoadMemberArchivesInfoList(string MemberNum, ref IList<MemberArchivesInfo> memberArchivesInfoList)
        {
            memberArchivesInfoList = Query<MemberArchivesInfo>("from MemberArchivesInfo where memberNum = :member order by addDate, Id", "member", MemberNum);
        }

        public bool SaveMemberArchivesInfo(IList<MemberArchivesInfo> memberArchivesInfoList)
        {
            return WriteAll(memberArchivesInfoList, (session, info) => session.SaveOrUpdate(info));
        }

        public bool DelMemberArchivesInfo(IList<MemberArchivesInfo> memberArchivesInfoList)
        {
            // Merge returns the session's own copy of the entry, so a detached instance from the
            // caller can be deleted through it.
            return WriteAll(memberArchivesInfoList, (session, info) => session.Delete(session.Merge(info)));
        }

        /// <summary>
        /// Every action runs inside a single TryWrite. The list must not be null, because the loop
        /// iterates it directly.
        /// </summary>
        private bool WriteAll(IList<MemberArchivesInfo> list, Action<NHibernate.ISession, MemberArchivesInfo> action)
        {
            return TryWrite("会员档案保存失败", session =>
            {
                foreach (MemberArchivesInfo info in list)
                {
                    action(session, info);
                }
            });
        }

        public IList<ProjectTemplate> LoadProjectTemplateList(string shopCode)
        {
            return Query<ProjectTemplate>("from ProjectTemplate where DeleteState = false and ShopCode = :shop order by Code", "shop", shopCode);
        }

        public IList<ProjectOption> LoadProjectOptionList(string shopCode)
        {
            // Unlike the templates and elements, options are not filtered on DeleteState.
            return Query<ProjectOption>("from ProjectOption where shopCode = :shop order by code, Id", "shop", shopCode);
        }

        public IList<ProjectElement> LoadProjectElementList(string shopCode)
        {
            return Query<ProjectElement>("from ProjectElement where DeleteState = false and ShopCode = :shop order by Code", "shop", shopCode);
        }

        /// <summary>
        /// 新档案单号：today's date and a four-digit number one above the day's highest.
        /// </summary>
        public string GetbillNum()
        {
            // NextTicket builds the number with an empty prefix, a four-digit counter, and the
            // billNum column of MemberArchivesInfo.
            return NextTicket("", 4, "billNum", "MemberArchivesInfo");
        }

        /// <summary>
        /// 档案单头：one row (billNum, templateCode, addDate) per bill of the member.
        /// </summary>
        public IList GetMemberArchivePartList(string shopCode, string memberCode)
        {
            return (IList)Query<object[]>(Heads + "group by a.billNum, a.templateCode order by a.billNum", "shop", shopCode, "member", memberCode);
        }

        /// <summary>
        /// 档案单头 of one template (code).
        /// </summary>
        public IList GetMemberArchivePartList(string shopCode, string memberCode, string code)
        {
            // The template test is inserted ahead of group by, so only bills of that template
            // yield rows.
            return (IList)Query<object[]>(Heads + "and a.templateCode = :template group by a.billNum, a.templateCode order by a.billNum", "shop", shopCode, "member", memberCode, "template", code);
        }

        public IList<MemberArchivesInfo> GetMemberArchiverByMemberNum(string memberNum, string shopCode)
        {
            // Entries come sorted by bill number and then by Id, so each bill's entries are
            // adjacent and in insertion order.
            return Query<MemberArchivesInfo>("from MemberArchivesInfo where memberNum = :member and shopCode = :shop order by billNum, Id", "member", memberNum, "shop", shopCode);
        }
    }
}
