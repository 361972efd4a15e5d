/*
 * Reads and saves contact-way records through one ContactWayDAL, forwarding each call unchanged.
 * Load and the parameterless LoadAllContactWay take no filter, and the shop overload passes a shop
 * code. LoadContactWay returns a single ContactWay rather than a list.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using NHibernate;
using NHibernate.Criterion;

using XManager.Common;
using XManager.Model;
using XManager.DAL;


namespace XManager.Logic
{
    public class ContactWayControl : LogicBase
    {
        private ContactWayDAL _contactWayDAL = new ContactWayDAL();

        /// <summary>
        /// No constructor here takes a connection target.
        /// </summary>
        public ContactWayControl() { }

        protected override Type TargetType
        {
            get { return typeof(ContactWay); }
        }

        /// <summary>
        /// 获取全部联系方式
        /// </summary>
        /// <returns>联系方式集合</returns>
        public IList<ContactWay> Load()
        {
            return _contactWayDAL.Load();
        }
        public IList<ContactWay> LoadAllContactWay(string shopCode)
        {
            return _contactWayDAL.LoadAllContactWay(shopCode);
        }

        public ContactWay LoadContactWay(string shopCode)
        {
            return _contactWayDAL.LoadContactWay(shopCode);
        }

        public IList<ContactWay> LoadAllContactWay()
        {
            return _contactWayDAL.LoadAllContactWay();
        }


        /// <summary>
        /// Passes the record straight to the DAL with no checks.
        /// </summary>
        public void Save(ContactWay ContactWay)
        {
            _contactWayDAL.Save(ContactWay);
        }

    }
}
