/*
 * Manages job records (JobInfo) by forwarding every call to one JobInfoDAL. Single lookups work by
 * job code, by name, or by code within a shop. List queries return all jobs, all jobs of one shop,
 * royalty jobs, or jobs filtered by royalty and type. Writes come as a typed Save plus untyped
 * Save, Update and SaveOrUpdate.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using NHibernate;
using XManager.DAL;
using System.Collections;

namespace XManager.Logic
{
    /// <summary>
    /// 职务信息类
    /// </summary>
    public class JobInfoControl : LogicBase
    {
        /// <summary>
        /// One DAL instance, created with the control and shared by all calls on it.
        /// </summary>
        private JobInfoDAL _jobInfoDAL = new JobInfoDAL();
        public JobInfoControl() { }

        public JobInfoControl(XManager.Common.ConnectionTargetType connectionTarget)
            : base(connectionTarget)
        {

        }

        protected override Type TargetType
        {
            get { return typeof(JobInfo); }
        }
        /// <summary>
        /// 保存职务信息
        /// </summary>
        /// <param name="job"></param>
        public void Save(JobInfo job)
        {
            // Passing a JobInfo selects this overload over Save(Object) below.
            _jobInfoDAL.Save(job);
        }
        public JobInfo Load(string jobCode)
        {
            return _jobInfoDAL.Load(jobCode);
        }
        public JobInfo LoadByName(string name)
        {
            return _jobInfoDAL.LoadByName(name);
        }
        public JobInfo Load(string jobCode,string shopCode)
        {
            return _jobInfoDAL.Load(jobCode, shopCode);
        }
        /// <summary>
        /// Returns a JobInfo record rather than a flag, taken as is from the DAL for the given job
        /// and shop codes.
        /// </summary>
        public JobInfo IsRebate(string jobCode, string shopCode)
        {
            return _jobInfoDAL.IsRebate(jobCode, shopCode);
        }
        public IList<JobInfo> GetAllJobInfo(string shopCode)
        {
            return _jobInfoDAL.GetAllJobInfo(shopCode);
        }
        public IList<JobInfo> GetListByRoyaltyAndType(string typeCode)
        {
            return _jobInfoDAL.GetListByRoyaltyAndType(typeCode);
        }
        /// <summary>
        /// Overload of the royalty-and-type query without a type code filter.
        /// </summary>
        public IList<JobInfo> GetListByRoyaltyAndType()
        {
            return _jobInfoDAL.GetListByRoyaltyAndType();
        }
        /// <summary>
        /// Declared without override, so it hides any LoadAll inherited from LogicBase; calls made
        /// through a LogicBase reference do not reach it.
        /// </summary>
        public IList LoadAll()
        {
            return _jobInfoDAL.LoadAll();
        }
        public IList LoadRoyaltyJobAll()
        {
            return _jobInfoDAL.LoadRoyaltyJobAll();
        }
        /// <summary>
        /// Shop-scoped variant that returns the same non-generic list type.
        /// </summary>
        public IList LoadAll(string shopcode)
        {
            return _jobInfoDAL.LoadAll(shopcode);
        }
        public void Save(Object target)
        {
            _jobInfoDAL.Save(target);
        }

        public void Update(Object target)
        {
            _jobInfoDAL.Update(target);
        }

        public void SaveOrUpdate(Object target)
        {
            _jobInfoDAL.SaveOrUpdate(target);
        }
    }
}
