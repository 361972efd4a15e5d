/*
 * Thin layer over one MobilePhotoTypeDAL per instance for MobilePhotoType rows. Lookups by shop
 * code, id or code, the two unfiltered list loads, and Save and Update all forward their arguments
 * unchanged. This class adds no checks or error handling of its own.
 */
using System;
using System.Collections.Generic;
using XManager.Model;
using XManager.DAL;

namespace XManager.Logic
{
    public class MobilePhotoTypeControl : LogicBase 
    {
        MobilePhotoTypeDAL _MobilePhotoTypeDAL = new MobilePhotoTypeDAL();

        protected override Type TargetType
        {
            get { return typeof(MobilePhotoType); }
        }

        public IList<MobilePhotoType> LoadMobilePhotoTypeList(string shopcode)
        {
            return _MobilePhotoTypeDAL.LoadMobilePhotoTypeList(shopcode);
        }

        /// <summary>
        /// The id arrives as a string and is passed on without conversion.
        /// </summary>
        public MobilePhotoType LoadMobilePhotoTypeId(string id)
        {
            return _MobilePhotoTypeDAL.LoadMobilePhotoTypeId(id); 
        }
        
        public IList<MobilePhotoType> LoadMobilePhotoTypeList()
        {
            return _MobilePhotoTypeDAL.LoadMobilePhotoTypeList();
        }

        public IList<MobilePhotoType> LoadALLMobilePhotoTypeList()
        {
            return _MobilePhotoTypeDAL.LoadALLMobilePhotoTypeList();
        }

        public MobilePhotoType LoadMachineByCode(string code)
        {
            return _MobilePhotoTypeDAL.LoadMachineByCode(code);
        }

        public void Save(MobilePhotoType MobilePhotoType) {
            _MobilePhotoTypeDAL.Save(MobilePhotoType);
        }

        public void Update(MobilePhotoType MobilePhotoType)
        {
            _MobilePhotoTypeDAL.Update(MobilePhotoType);
        }
    }
}
