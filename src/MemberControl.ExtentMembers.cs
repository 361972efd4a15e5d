/*
 * Keeps an in-memory cache of ExtentMember records, built by joining MemberInfo with MemberData on
 * member number and shop and skipping rows whose DeleteState is not 0, together with a high-water
 * Id in _maxId. RefreshExtentMemberList rebuilds the cache whole. GetData and
 * BeginLoadExetentMemberValidList top it up through GetList, either appending rows above the
 * highest known Id or swapping in rows whose LastModifiedTicks or EntityCardCode changed. The two
 * RefreshExtentMemberListForMemberCode overloads replace or add single members and index the cache
 * directly, so it must already be loaded. The remaining methods look up a member or card, or queue
 * times-card records on an XControl_Writer that commits them together.
 */
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using NHibernate.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using XManager.Common;
using XManager.DAL;
using XManager.Model;
using XManager.SMSInterface;

namespace XManager.Logic
{

    /// <summary>
    /// 会员管理操作类
    /// </summary>
    public partial class MemberControl : LogicBase
    {


        /// <summary>
        /// 更新扩展会员列表
        /// </summary>
        public void RefreshExtentMemberList()
        {
            ISession ss = OpenSession();
            StringBuilder sql = new StringBuilder();
            sql.Append(" from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data");
            sql.Append(" where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode");
            // An HQL query naming two entities with no select clause returns each row as an
            // object[] holding MemberInfo then MemberData, in the order listed, which is the order
            // the loop below reads as ms[0] and ms[1].
            IQuery qur = ss.CreateQuery(sql.ToString());
            IList list = null;
            try
            {
                // Errors from the query are caught and discarded here, and the session is closed
                // after the try either way.
                list = qur.List();
            }
            catch (Exception)
            {
                
            }
            ss.Close();
            //将会员列表装配成扩展会员列表
            IList<ExtentMember> extentMemberList = new List<ExtentMember>();
            // Starting at 0 means an empty result sets _maxId to 0, so the next GetData("INSERT")
            // asks for every row with Id above 0.
            long maxId = 0;
            foreach (object[] ms in list)
            {
                ExtentMember extentMember = new ExtentMember();
                MemberInfo memberInfo = ms[0] as MemberInfo;
                MemberData memberData = ms[1] as MemberData;
                // Only joined, non-deleted rows count toward maxId. Example: if the table's top Id
                // 10 is deleted and the highest loaded Id is 8, _maxId becomes 8; GetMaxId later
                // returns 10, so GetData("INSERT") queries Id > 8, appends only rows that pass the
                // filter, then sets _maxId to 10.
                maxId = Math.Max(maxId, memberInfo.Id);
                extentMember.AddDate = memberInfo.AddDate;
                extentMember.Address = memberInfo.Address;
                extentMember.CheckCode = memberInfo.CheckCode;
                extentMember.Birthday = memberInfo.Birthday;
                extentMember.DeleteState = memberInfo.DeleteState;
                // EntityCardCode is the one value taken from MemberData; every other field comes
                // from MemberInfo. The same field mapping is repeated in GetList and in both
                // RefreshExtentMemberListForMemberCode overloads, so a new field has to be added
                // in all four places.
                extentMember.EntityCardCode = memberData.EntityCardCode;
                extentMember.Id = memberInfo.Id;
                extentMember.LastModifiedShopCode = memberInfo.LastModifiedShopCode;
                extentMember.LastModifiedShopName = memberInfo.LastModifiedShopName;
                extentMember.LastModifiedTicks = memberInfo.LastModifiedTicks;
                extentMember.LastServerEmployeeName = memberInfo.LastServerEmployeeName;
                extentMember.LastServiceEmployeeCode = memberInfo.LastServiceEmployeeCode;
                extentMember.LastServiceEmployeeName = memberInfo.LastServiceEmployeeName;
                extentMember.Lunar = memberInfo.Lunar;
                extentMember.MemberNum = memberInfo.MemberNum;
                extentMember.Memo = memberInfo.Memo;
                extentMember.Mobile = memberInfo.Mobile;
                extentMember.Name = memberInfo.Name;
                extentMember.Nickname = memberInfo.Nickname;
                extentMember.Phone = memberInfo.Phone;
                extentMember.Photo = memberInfo.Photo;
                extentMember.PhotoPath = memberInfo.PhotoPath;
                extentMember.Sex = memberInfo.Sex;
                extentMember.ShopCode = memberInfo.ShopCode;
                extentMember.ShopName = memberInfo.ShopName;
                extentMember.SID = memberInfo.SID;
                extentMember.Solar = memberInfo.Solar;
                extentMember.ServiceEmployeeCode = memberInfo.ServiceEmployeeCode;
                extentMember.ServiceEmployeeName = memberInfo.ServiceEmployeeName;
                extentMember.Unit1 = memberInfo.Unit1;
                extentMember.Unit10 = memberInfo.Unit10;
                extentMember.Unit2 = memberInfo.Unit2;
                extentMember.Unit3 = memberInfo.Unit3;
                extentMember.Unit4 = memberInfo.Unit4;
                extentMember.Unit5 = memberInfo.Unit5;
                extentMember.Unit6 = memberInfo.Unit6;
                extentMember.Unit7 = memberInfo.Unit7;
                extentMember.Unit8 = memberInfo.Unit8;
                extentMember.Unit9 = memberInfo.Unit9;
                extentMember.Zjm = memberInfo.Zjm;
                extentMemberList.Add(extentMember);
            }
            // The whole cache is replaced in one assignment, which drops any entries merged in
            // earlier; GetData("INSERT") then fetches only members above its highest Id.
            _extentMemberList = extentMemberList;
            _maxId = maxId;
        }


        /// <summary>
        /// 获取 最大ID
        /// </summary>
        /// <returns></returns>
        public long GetMaxId()
        {
            try
            {
                // Raw SQL against tbMemberInfo rather than HQL, with no DeleteState filter, so the
                // result includes deleted members that the cache queries leave out.
                string sql = "select top 1 id from tbMemberInfo order by id desc";
                IList result = LoadListFroSQL(sql);
                if (result != null)
                {
                    // The boxed value is unboxed straight to long, which succeeds only when the
                    // driver returns the column as a long.
                    return (long)result[0];
                }

            }
            catch
            {
                 
            }
            // A null result, and any exception caught above, both end here with 0;
            // GetData("INSERT") then finds no Id greater than _maxId and appends nothing.
            return 0;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="sql"></param>
        private void GetList(string sql,string type)
        {
            // The HQL in sql must yield MemberInfo and MemberData pairs, in that order. Each row
            // is mapped to an ExtentMember and merged into _extentMemberList according to type.
            // Any exception stops the work wherever it has reached and is discarded, so the caller
            // never learns whether the merge happened.
            try
            {
                
                // Opens its session from Factory, not through OpenSession() as the other methods
                // here do.
                ISession ss = Factory.OpenSession();
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append(sql);
                IList list = ss.CreateQuery(strSQL.ToString()).List();
                IList<TelBook> telBooks = Instance().LoadAllTelBook();
                IList<ExtentMember> extentMemberList = new List<ExtentMember>();
                foreach (object[] ms in list)
                {
                    ExtentMember extentMember = new ExtentMember();
                    MemberInfo memberInfo = ms[0] as MemberInfo;
                    MemberData memberData = ms[1] as MemberData;
                    extentMember.AddDate = memberInfo.AddDate;
                    extentMember.Address = memberInfo.Address;
                    extentMember.CheckCode = memberInfo.CheckCode;
                    extentMember.Birthday = memberInfo.Birthday;
                    extentMember.DeleteState = memberInfo.DeleteState;
                    extentMember.EntityCardCode = memberData.EntityCardCode;
                    extentMember.Id = memberInfo.Id;
                    extentMember.LastModifiedShopCode = memberInfo.LastModifiedShopCode;
                    extentMember.LastModifiedShopName = memberInfo.LastModifiedShopName;
                    extentMember.LastModifiedTicks = memberInfo.LastModifiedTicks;
                    extentMember.LastServerEmployeeName = memberInfo.LastServerEmployeeName;
                    extentMember.LastServiceEmployeeName = memberInfo.LastServiceEmployeeName;
                    extentMember.LastServiceEmployeeCode = memberInfo.LastServiceEmployeeCode;
                    extentMember.Lunar = memberInfo.Lunar;
                    extentMember.MemberNum = memberInfo.MemberNum;
                    extentMember.Memo = memberInfo.Memo;
                    extentMember.Mobile = memberInfo.Mobile;
                    extentMember.Name = memberInfo.Name;
                    extentMember.Nickname = memberInfo.Nickname;
                    extentMember.Phone = memberInfo.Phone;
                    extentMember.Photo = memberInfo.Photo;
                    extentMember.PhotoPath = memberInfo.PhotoPath;
                    extentMember.Sex = memberInfo.Sex;
                    extentMember.ShopCode = memberInfo.ShopCode;
                    extentMember.ShopName = memberInfo.ShopName;
                    extentMember.SID = memberInfo.SID;
                    extentMember.Solar = memberInfo.Solar;
                    extentMember.ServiceEmployeeCode = memberInfo.ServiceEmployeeCode;
                    extentMember.ServiceEmployeeName = memberInfo.ServiceEmployeeName;
                    extentMember.Unit1 = memberInfo.Unit1;
                    extentMember.Unit10 = memberInfo.Unit10;
                    extentMember.Unit2 = memberInfo.Unit2;
                    extentMember.Unit3 = memberInfo.Unit3;
                    extentMember.Unit4 = memberInfo.Unit4;
                    extentMember.Unit5 = memberInfo.Unit5;
                    extentMember.Unit6 = memberInfo.Unit6;
                    extentMember.Unit7 = memberInfo.Unit7;
                    extentMember.Unit8 = memberInfo.Unit8;
                    extentMember.Unit9 = memberInfo.Unit9;
                    extentMember.Zjm = memberInfo.Zjm;
                    IList<TelBook> TelBookList = new List<TelBook>();
                    foreach (TelBook tb in telBooks)
                    {
                        if (extentMember.MemberNum == tb.MemberCode)
                        {
                            TelBookList.Add(tb);
                        }
                    }
                    extentMemberList.Add(extentMember);
                }
                ss.Close();

                // The mode is matched case-insensitively. INSERT appends every fetched row.
                if (type.ToUpper() == "INSERT")
                {
                    // Nothing is appended when the cache is null, so GetList can add to an
                    // existing cache but can never create one; only RefreshExtentMemberList
                    // assigns a new list.
                    if (_extentMemberList != null && extentMemberList != null && extentMemberList.Count > 0)
                    {
                        foreach (ExtentMember em in extentMemberList)
                        {
                            _extentMemberList.Add(em);
                        }

                    }
                }
                else
                {
                    // In any mode other than INSERT, a fetched member only replaces a cached entry
                    // that has the same Id. It is never appended, so a member missing from the
                    // cache stays missing.
                    if (_extentMemberList != null && extentMemberList != null && extentMemberList.Count > 0)
                    {
                        foreach (ExtentMember em in extentMemberList)
                        {
                            for (int p = 0; p < _extentMemberList.Count; p++)
                            {
                                // Example: cached Id 7 with ticks 100 and fetched Id 7 with ticks
                                // 105 means the slot is replaced. Equal ticks and an equal
                                // EntityCardCode leave the cached entry untouched.
                                if ((em.Id == _extentMemberList[p].Id && em.LastModifiedTicks != _extentMemberList[p].LastModifiedTicks)
                                        || (em.Id == _extentMemberList[p].Id && em.EntityCardCode != _extentMemberList[p].EntityCardCode))
                                {
                                    _extentMemberList[p] = em;
                                    // Only the first cached slot with a matching Id is replaced
                                    // for each fetched member.
                                    break;
                                }

                            }
                        }
                    }
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        public void GetData(string OptionType, Fields fields)
        {
            // The lock serializes GetData calls with one another only. The other methods that read
            // or write _extentMemberList and _maxId take no lock.
            lock (this)
            {
                try
                {
                    // A null OptionType throws in ToUpper and is swallowed by the catch below.
                    // Values other than INSERT and UPDATE, in any letter case, do nothing.
                    switch (OptionType.ToUpper())
                    {
                        case "INSERT":
                            long newMaxID = GetMaxId();
                            // Example: _maxId 120 and a table maximum of 123 gives a query for
                            // info.Id > 120, appending rows 121 to 123 that pass the join and
                            // DeleteState filter. When the two values are equal, no query runs.
                            if (_maxId < newMaxID)
                            {
                                StringBuilder strSQL2 = new StringBuilder();
                                strSQL2.Append(" from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data");
                                strSQL2.Append(" where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode");
                                strSQL2.Append(" and info.Id > " + _maxId);
                                GetList(strSQL2.ToString(), OptionType);
                                // _maxId is re-read from the table rather than taken from the rows
                                // just appended, so it also counts deleted rows and any Id written
                                // after the query above ran.
                                _maxId = GetMaxId();

                            }
                            break;
                        case "UPDATE":
                            // UPDATE does nothing without fields. The row with fields.ID is
                            // fetched and replaces its cached entry only when the ticks or card
                            // code differ; a member not yet cached is not added.
                            if (fields != null)
                            {
                                StringBuilder strSQL2 = new StringBuilder();
                                strSQL2.Append(" from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data");
                                strSQL2.Append(" where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode");
                                strSQL2.Append(" and info.Id=" + fields.ID);
                                GetList(strSQL2.ToString(), OptionType);
                            }
                            break;
                    }
                }
                catch
                {
                    
                }
            }
        }


        /// <summary>
        /// 根据会员编号更新会员列表
        /// </summary>
        /// <param name="memberCode"></param>
        public void RefreshExtentMemberListForMemberCode(string memberCode)
        {

            // Unlike GetList, nothing here is caught, so query errors reach the caller.
            // _extentMemberList must be non-null, because the loop below reads its Count; call
            // RefreshExtentMemberList first.
            ISession ss = OpenSession();
            StringBuilder sql = new StringBuilder();
            sql.Append(" from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data");
            sql.Append(" where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode and info.MemberNum = :memberCode");
            // SetAnsiString binds the member code as a non-Unicode string parameter, not by
            // joining it into the query text.
            IList list = ss.CreateQuery(sql.ToString()).SetAnsiString("memberCode", memberCode).List();
            ss.Close();
            //将会员列表装配成扩展会员列表
            IList<ExtentMember> extentMemberList = new List<ExtentMember>();
            foreach (object[] ms in list)
            {
                ExtentMember extentMember = new ExtentMember();
                MemberInfo memberInfo = ms[0] as MemberInfo;
                MemberData memberData = ms[1] as MemberData;
                extentMember.AddDate = memberInfo.AddDate;
                extentMember.Address = memberInfo.Address;
                extentMember.CheckCode = memberInfo.CheckCode;
                extentMember.Birthday = memberInfo.Birthday;
                extentMember.DeleteState = memberInfo.DeleteState;
                extentMember.EntityCardCode = memberData.EntityCardCode;
                extentMember.Id = memberInfo.Id;
                extentMember.LastModifiedShopCode = memberInfo.LastModifiedShopCode;
                extentMember.LastModifiedShopName = memberInfo.LastModifiedShopName;
                extentMember.LastModifiedTicks = memberInfo.LastModifiedTicks;
                extentMember.LastServerEmployeeName = memberInfo.LastServerEmployeeName;
                extentMember.LastServiceEmployeeCode = memberInfo.LastServiceEmployeeCode;
                extentMember.LastServiceEmployeeName = memberInfo.LastServiceEmployeeName;
                extentMember.Lunar = memberInfo.Lunar;
                extentMember.MemberNum = memberInfo.MemberNum;
                extentMember.Memo = memberInfo.Memo;
                extentMember.Mobile = memberInfo.Mobile;
                extentMember.Name = memberInfo.Name;
                extentMember.Nickname = memberInfo.Nickname;
                extentMember.Phone = memberInfo.Phone;
                extentMember.Photo = memberInfo.Photo;
                extentMember.PhotoPath = memberInfo.PhotoPath;
                extentMember.Sex = memberInfo.Sex;
                extentMember.ShopCode = memberInfo.ShopCode;
                extentMember.ShopName = memberInfo.ShopName;
                extentMember.SID = memberInfo.SID;
                extentMember.Solar = memberInfo.Solar;
                extentMember.ServiceEmployeeCode = memberInfo.ServiceEmployeeCode;
                extentMember.ServiceEmployeeName = memberInfo.ServiceEmployeeName;
                extentMember.Unit1 = memberInfo.Unit1;
                extentMember.Unit10 = memberInfo.Unit10;
                extentMember.Unit2 = memberInfo.Unit2;
                extentMember.Unit3 = memberInfo.Unit3;
                extentMember.Unit4 = memberInfo.Unit4;
                extentMember.Unit5 = memberInfo.Unit5;
                extentMember.Unit6 = memberInfo.Unit6;
                extentMember.Unit7 = memberInfo.Unit7;
                extentMember.Unit8 = memberInfo.Unit8;
                extentMember.Unit9 = memberInfo.Unit9;
                extentMember.Zjm = memberInfo.Zjm;
                bool isExt = false;
                for (int i = 0; i < _extentMemberList.Count; i++)
                {
                    // The match is on MemberNum alone, not ShopCode, so the first cached entry
                    // with that number is the one replaced.
                    if (_extentMemberList[i].MemberNum == memberCode)
                    {
                        _extentMemberList[i] = extentMember;
                        isExt = true;
                        break;
                    }
                }
                // When no cached entry matches, the member is added to the cache.
                if (!isExt)
                {
                    _extentMemberList.Add(extentMember);
                }
            }
        }


        /// <summary>
        /// 根据会员编号更新会员列表
        /// </summary>
        /// <param name="memberCode"></param>
        public void RefreshExtentMemberListForMemberCode(string memberCode, string shopCode)
        {

            // Same flow as the single-argument overload, with a query narrowed to one shop. It has
            // the same need for a loaded cache and the same lack of exception handling.
            ISession ss = OpenSession();
            StringBuilder sql = new StringBuilder();
            sql.Append(" from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data");
            // data.ShopCode is bound as a parameter, so only the member's row in that shop is
            // returned.
            sql.Append(" where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode and data.ShopCode= :shopCode and info.MemberNum = :memberCode");
            IList list = ss.CreateQuery(sql.ToString()).SetAnsiString("shopCode", shopCode).SetAnsiString("memberCode", memberCode).List();
            ss.Close();
            //将会员列表装配成扩展会员列表
            IList<ExtentMember> extentMemberList = new List<ExtentMember>();
            foreach (object[] ms in list)
            {
                ExtentMember extentMember = new ExtentMember();
                MemberInfo memberInfo = ms[0] as MemberInfo;
                MemberData memberData = ms[1] as MemberData;
                extentMember.AddDate = memberInfo.AddDate;
                extentMember.Address = memberInfo.Address;
                extentMember.CheckCode = memberInfo.CheckCode;
                extentMember.Birthday = memberInfo.Birthday;
                extentMember.DeleteState = memberInfo.DeleteState;
                extentMember.EntityCardCode = memberData.EntityCardCode;
                extentMember.Id = memberInfo.Id;
                extentMember.LastModifiedShopCode = memberInfo.LastModifiedShopCode;
                extentMember.LastModifiedShopName = memberInfo.LastModifiedShopName;
                extentMember.LastModifiedTicks = memberInfo.LastModifiedTicks;
                extentMember.LastServerEmployeeName = memberInfo.LastServerEmployeeName;
                extentMember.LastServiceEmployeeCode = memberInfo.LastServiceEmployeeCode;
                extentMember.LastServiceEmployeeName = memberInfo.LastServiceEmployeeName;
                extentMember.Lunar = memberInfo.Lunar;
                extentMember.MemberNum = memberInfo.MemberNum;
                extentMember.Memo = memberInfo.Memo;
                extentMember.Mobile = memberInfo.Mobile;
                extentMember.Name = memberInfo.Name;
                extentMember.Nickname = memberInfo.Nickname;
                extentMember.Phone = memberInfo.Phone;
                extentMember.Photo = memberInfo.Photo;
                extentMember.PhotoPath = memberInfo.PhotoPath;
                extentMember.Sex = memberInfo.Sex;
                extentMember.ShopCode = memberInfo.ShopCode;
                extentMember.ShopName = memberInfo.ShopName;
                extentMember.SID = memberInfo.SID;
                extentMember.Solar = memberInfo.Solar;
                extentMember.ServiceEmployeeCode = memberInfo.ServiceEmployeeCode;
                extentMember.ServiceEmployeeName = memberInfo.ServiceEmployeeName;
                extentMember.Unit1 = memberInfo.Unit1;
                extentMember.Unit10 = memberInfo.Unit10;
                extentMember.Unit2 = memberInfo.Unit2;
                extentMember.Unit3 = memberInfo.Unit3;
                extentMember.Unit4 = memberInfo.Unit4;
                extentMember.Unit5 = memberInfo.Unit5;
                extentMember.Unit6 = memberInfo.Unit6;
                extentMember.Unit7 = memberInfo.Unit7;
                extentMember.Unit8 = memberInfo.Unit8;
                extentMember.Unit9 = memberInfo.Unit9;
                extentMember.Zjm = memberInfo.Zjm;
                bool isExt = false;
                for (int i = 0; i < _extentMemberList.Count; i++)
                {
                    // The cache is still searched by MemberNum alone, so a cached entry with the
                    // same number from another shop can be the slot that is overwritten.
                    if (_extentMemberList[i].MemberNum == memberCode)
                    {
                        _extentMemberList[i] = extentMember;
                        isExt = true;
                        break;
                    }
                }
                // When no cached entry has this member number, the fetched member is appended to
                // the end of the cache.
                if (!isExt)
                {
                    _extentMemberList.Add(extentMember);
                }
            }
        }


        /// <summary>
        /// Returns at most count cloned members from the cache after bringing it up to date. count
        /// is boxed to object for the private method, which unboxes it as an int.
        /// </summary>
        public IList<ExtentMember> LoadExetentMemberValidList(int count, bool isRefresh)
        {
            return BeginLoadExetentMemberValidList(count, isRefresh);
        }

        /// <summary>
        /// 加数个数
        /// </summary>
        /// <returns></returns>
        private IList<ExtentMember> BeginLoadExetentMemberValidList(object value, bool isRefresh)
        {
            // value must be a boxed int; any other boxed type throws InvalidCastException here.
            int count = (int)value;
            // The non-short-circuit | evaluates both operands, which makes no difference for two
            // bools. The cache is rebuilt when it has never been loaded or when a refresh is
            // requested.
            if (_extentMemberList == null | isRefresh)
            {
                RefreshExtentMemberList();
            }
            // maxId comes from the cache itself rather than from _maxId, and is 0 when the cache
            // is empty, in which case every matching row is fetched below.
            long maxId = 0;
            foreach (ExtentMember em in _extentMemberList)
            {
                if (maxId < em.Id)
                {
                    maxId = em.Id;
                }
            }
            StringBuilder strSQL1 = new StringBuilder();
            strSQL1.Append(" from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data");
            strSQL1.Append(" where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode");
            // Rows above maxId are appended to the cache as new members, and _maxId is advanced
            // so GetData("INSERT") does not append them again.
            strSQL1.Append(" and info.Id > " + maxId);
            GetList(strSQL1.ToString(), "INSERT");
            _maxId = GetMaxId();
            StringBuilder strSQL2 = new StringBuilder();
            strSQL2.Append(" from XManager.Model.MemberInfo as info,XManager.Model.MemberData as data");
            strSQL2.Append(" where info.MemberNum=data.MemberCode and DeleteState=0 and info.ShopCode=data.ShopCode");
            // The >= re-fetches the row at maxId along with the rows just appended. Example: cache
            // top Id 500 with rows 501 and 502 in the table appends 501 and 502 first, then
            // compares 500 to 502 against the cache and swaps in any whose ticks or card code
            // changed.
            strSQL2.Append(" and info.Id >= " + maxId);
            GetList(strSQL2.ToString(), "UPDATE");

            // Clones are returned so callers can modify them without touching the cached objects.
            IList<ExtentMember> members = new List<ExtentMember>();
            int i = 0;
            // The first count entries are taken in cache order: the order of the full refresh
            // query, followed by appended rows. A count of 0 or less returns an empty list, and
            // the loop still walks the whole cache.
            foreach (ExtentMember member in _extentMemberList)
            {
                if (i < count)
                {
                    members.Add(member.Clone());
                    i++;
                }
            }
            return members;
        }


        /// <summary>
        /// 根据会员编号查找
        /// </summary>
        /// <param name="memberCode">会员编号</param>
        /// <returns>会员信息</returns>
        public MemberInfo GetByCode(string memberCode,string shopCode)
        {
            ISession ss = OpenSession();
            // The code and shop are bound as parameters, and members whose deletestate is not 0
            // are excluded.
            IList reslut = ss.CreateQuery("from XManager.Model.MemberInfo  where deletestate=0 and MemberNum=:code and ShopCode=:shopCode")
                .SetAnsiString("code", memberCode).SetAnsiString("shopCode", shopCode).List();
            ss.Close();
            // No match returns null. With several matches, the first row in query order is
            // returned.
            if (reslut.Count <= 0)
            {
                return null;
            }
            return (MemberInfo)reslut[0];
        }

        public bool CheckCardUsed(string entityCard,string shopCode)
        {
            ISession ss = OpenSession();
            // One binding of :code serves both comparisons, so the card counts as used when it
            // matches either the current or the old card code within that shop.
            IList reslut = ss.CreateQuery("from XManager.Model.MemberCardInfo where (EntityCardCode=:code or OldCardCode=:code) and shopCode=:shopCode ")
                .SetAnsiString("code", entityCard).SetAnsiString("shopCode", shopCode).List();
            ss.Close();
            // Any matching row, including more than one, gives true; no rows gives false.
            return reslut.Count > 0;
        }
        /// <summary>
        /// 服务等级变更申请(适用于频繁申请) dic要求key一致
        /// </summary>
        /// <returns></returns>
        public bool ApplyCardNew(Dictionary<int, MemberTimesCard> DicmemberTimesCard, Dictionary<int, IList<MemberTimesCardItem>> DicmemberTimesCardItemList, Dictionary<int, IList<MemberTimesCardServiceMatter>> DicMemberTimesCardServiceMatterList, Dictionary<int, MemberData> DicmemberData, Dictionary<int, r_MemberTimesCard> Dicr_memtimescard)
        {
            // Every record for every key is queued on this single writer and committed once at the
            // end.
            XControl_Writer cw = new XControl_Writer();
            // Each key of DicmemberTimesCard must also be present in DicmemberData,
            // Dicr_memtimescard, DicmemberTimesCardItemList and
            // DicMemberTimesCardServiceMatterList, or the Dictionary indexer throws
            // KeyNotFoundException. An empty DicmemberTimesCard commits an empty writer.
            foreach (var item in DicmemberTimesCard)
            {
                //保存会员数据 
                //新建储值卡，插入。

                cw.AddUpdateObject(DicmemberData[item.Key]);
                cw.AddInsertObject(item.Value);
                // The key must exist in Dicr_memtimescard even when no relation record is wanted;
                // a null value just skips the insert.
                if (Dicr_memtimescard[item.Key] != null)
                {
                    cw.AddInsertObject(Dicr_memtimescard[item.Key]);
                }
                // The item list for each key must be non-null. Items get ConsumptionCode cleared
                // and keep whatever TimesCardCode the caller set.
                foreach (MemberTimesCardItem mtci in DicmemberTimesCardItemList[item.Key])
                {
                    mtci.ConsumptionCode = "";
                    cw.AddInsertObject(mtci);
                }

                if (DicMemberTimesCardServiceMatterList[item.Key] != null && DicMemberTimesCardServiceMatterList[item.Key].Count > 0)
                {
                    // One generated ticket code is shared by all service matters of the same card,
                    // and each key gets its own code.
                    string str = GenerateTimesCardCode();
                    foreach (MemberTimesCardServiceMatter serviceMatter in DicMemberTimesCardServiceMatterList[item.Key])
                    {
                        serviceMatter.TicketNum = str;
                        // The card's Code is used as given, because this method never saves the
                        // card first to derive a code.
                        serviceMatter.TimesCardCode = item.Value.Code;
                        serviceMatter.EntityCardCode = item.Value.EntityCardCode;
                        cw.AddInsertObject(serviceMatter);
                    }
                }
            }
            // The result reports whether the single commit for all keys succeeded.
            return cw.SaveAndCommit();
        }


        /// <summary>
        /// 服务等级变更申请
        /// </summary>
        /// <param name="memberCard"></param>
        /// <param name="timesCard"></param>
        /// <param name="metterList"></param>
        /// <param name="memberData"></param>
        /// <param name="consumption"></param>
        /// <param name="royaltyList"></param>
        /// <param name="payMatterList"></param>
        /// <param name="changeList"></param>
        /// <param name="largessList"></param>
        /// <param name="totalRoyaltyList"></param>
        /// <param name="arrearage"></param>
        /// <returns></returns>
        public bool ApplyCard(MemberCardInfo memberCard, MemberTimesCard timesCard,
                        IList<MemberTimesCardItem> metterList, MemberData memberData, ConsumptionInformation consumption,
                        IList<ConsumptionRoyalty> royaltyList, IList<ConsumptionForPayMatter> payMatterList,
                        IList<TimesCardChangeInfo> changeList, IList<MemberCardInfo> largessList,
                        IList<TotalRoyalty> totalRoyaltyList, ArrearageInfo arrearage, XManager.Model.MemberIntegralDetailInfo _memberIntegralDetailInfo, IList<MemberTimesCardServiceMatter> serviceMatterList
                        , OperationSuspend suspendObject,r_MemberTimesCard r_memtimescard)
        {
            // Records are queued on one writer. A mid-way Save assigns the card's Id, and the
            // final SaveAndCommit commits everything together.
            XControl_Writer cw = new XControl_Writer();
            string ConsumptionCode = "";
            // memberCard, arrearage and _memberIntegralDetailInfo all dereference consumption
            // further down, so passing any of them requires a non-null consumption.
            if (consumption != null)
            {
                ConsumptionControl cc = new ConsumptionControl(cw);
                // The consumption, its royalty and payment rows go onto the same writer.
                // SetGoodsCode receives the card's Code as passed in, before it is rewritten
                // below.
                cc.Add(consumption).AddRange(royaltyList).AddRange(payMatterList)
                    .SetGoodsCode(timesCard.Code);
                cc.Save();
                // The consumption code is read after cc.Save() and stamped on the card, its items
                // and, further down, the arrearage and integral detail. It stays empty when there
                // is no consumption.
                ConsumptionCode = consumption.ConsumptionCode;
            }
            if (memberCard != null)
            {
                cw.AddUpdateObject(memberCard);
            }
            cw.AddUpdateObject(memberData);
            timesCard.ConsumptionCode = ConsumptionCode;               //保存储值卡
            cw.AddInsertObject(timesCard);
            if (r_memtimescard != null)
            {
                cw.AddInsertObject(r_memtimescard);
            }
            // This intermediate save comes before any commit so that timesCard.Id can be read on
            // the next line.
            cw.Save();
            // In the custom format "ck00000", c and k are literal characters and 00000 pads the Id
            // to at least five digits: Id 42 becomes ck00042 and Id 123456 becomes ck123456.
            timesCard.Code = timesCard.Id.ToString("ck00000");
            if (consumption != null)
            {
                // The saved consumption is given the derived card code after its own save.
                consumption.ConsumeGoodsCode = timesCard.Code;
            }

            // metterList must be non-null; each item is linked to the new card code and the
            // consumption code.
            foreach (MemberTimesCardItem mtci in metterList)   //建立储值卡对应的划卡项
            {
                mtci.TimesCardCode = timesCard.Code;
                mtci.ConsumptionCode = ConsumptionCode;
                cw.AddInsertObject(mtci);
            }
            if (changeList != null)
            {
                foreach (TimesCardChangeInfo tcci in changeList)   //建立储值卡对应的划卡项
                {
                    tcci.TimesCardCode = timesCard.Code;
                    // The change records are stamped with the operator currently held in
                    // RunTimeData.Instance.
                    tcci.OperaterCode = RunTimeData.Instance.CurrentOperator.EmployeeNum;
                    tcci.OperaterName = RunTimeData.Instance.CurrentOperator.Name;
                    cw.AddInsertObject(tcci);
                }
            }
            if (largessList != null && largessList.Count > 0)         //建立赠品会员卡信息
            {
                // The whole list of gift cards is queued as a single update call.
                cw.AddUpdateObject(largessList);
            }

            if (totalRoyaltyList != null && totalRoyaltyList.Count > 0)        //储值汇总
            {
                // Royalty totals may already exist, so they are queued as insert-or-update rather
                // than plain inserts.
                cw.AddInsertOrUpdateObject(totalRoyaltyList);
            }

            if (arrearage != null)                         //如果是欠款
            {
                // The arrearage is keyed to the consumption code through its Ticket.
                arrearage.Ticket = consumption.ConsumptionCode;
                cw.AddInsertObject(arrearage);
            }

            if (memberCard != null)                     //虚拟卡支付
            {
                // The consumption is tagged with the card's code and type name.
                consumption.MemberCardCode = memberCard.Code;
                consumption.MemberCardTypeName = memberCard.MemberCardTypeName;
            }
            //插入会员积分明细
            if (_memberIntegralDetailInfo != null)
            {
                // The integral detail points at both the consumption code and the newly derived
                // card code.
                _memberIntegralDetailInfo.Ticket = consumption.ConsumptionCode;
                _memberIntegralDetailInfo.ConsumeCode = timesCard.Code;
                cw.AddInsertObject(_memberIntegralDetailInfo);
            }

            if (serviceMatterList != null && serviceMatterList.Count > 0)
            {
                // One generated ticket code is shared by every service matter of this card.
                string str = GenerateTimesCardCode();
                foreach (MemberTimesCardServiceMatter serviceMatter in serviceMatterList)
                {
                    serviceMatter.TicketNum = str;
                    serviceMatter.TimesCardCode = timesCard.Code;
                    serviceMatter.EntityCardCode = timesCard.EntityCardCode;
                    cw.AddInsertObject(serviceMatter);
                }
            }
            //判断是否挂账	
            if (suspendObject != null)
            {
                // A non-null suspendObject is updated in the same commit.
                cw.AddUpdateObject(suspendObject);
            }
            // Returns the writer's result for the final commit covering every record queued above.
            return cw.SaveAndCommit();
        }


    }
}
