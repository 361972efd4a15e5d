using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Cfg.MappingSchema;
using NHibernate.Mapping.ByCode;
using XManager.Model;

namespace XManager.DAL
{
    /// <summary>
    /// 映射：every class of XManager.Model (and of its performance results namespace
    /// EmployeeServicePerformanceEarningTotal) that derives from BasicInfo is mapped by convention to
    /// the table "tb" + class name (or the name src/'s SQL gives it below), with the identity key
    /// Id and every property a column of the same name (but for the few listed below).
    /// </summary>
    public static class XManagerMapping
    {
        private static readonly Dictionary<string, string> _tableNames = new Dictionary<string, string>
        {
            { "UnitType", "mUnitType" },
            { "MemberSource", "mMemberSource" },
            { "MemberCardLevelSetup", "mMemberCardLevelSetup" },
            { "ELROLINMemberCode", "mELROLINMemberCode" },
            { "ViewMemberTimesCard", "v_MemberTimesCard" },
        };

        /// <summary>
        /// Entities read from a view of Views.sql: they get no table.
        /// </summary>
        private static readonly HashSet<string> _views = new HashSet<string> { "ViewMemberTimesCard" };

        /// <summary>
        /// Entities whose table has no SID column (src/'s SQL reads them without one).
        /// </summary>
        private static readonly HashSet<string> _withoutSID = new HashSet<string> { "TransTable" };

        /// <summary>
        /// Properties the code works out and no table stores (src/'s SQL lists the table's columns
        /// without them).
        /// </summary>
        private static readonly HashSet<string> _notStored = new HashSet<string> { "MemberInfo.LastServerEmployeeName" };

        /// <summary>
        /// Properties stored under another column name: src/'s SQL names an unqualified JobCode
        /// where tbConsumptionRoyalty is joined with tbEmployeeInfo, so that table has no JobCode.
        /// </summary>
        private static readonly Dictionary<string, string> _columnNames = new Dictionary<string, string>
        {
            { "ConsumptionRoyalty.JobCode", "RoyaltyJobCode" },
        };

        /// <summary>
        /// The entities stored in tables (those read from a view left out).
        /// </summary>
        public static IEnumerable<Type> EntityTypes
        {
            get { return MappedTypes.Where(t => !_views.Contains(t.Name)); }
        }

        private static IEnumerable<Type> MappedTypes
        {
            get { return typeof(BasicInfo).Assembly.GetTypes().Where(IsEntity).OrderBy(t => t.FullName); }
        }

        public static bool IsEntity(Type type)
        {
            return type.IsClass && !type.IsAbstract && (type.Namespace == "XManager.Model" || type.Namespace == "XManager.Model.EmployeeServicePerformanceEarningTotal") && typeof(BasicInfo).IsAssignableFrom(type) && type != typeof(BasicInfo);
        }

        /// <summary>
        /// 实体对应的表名
        /// </summary>
        public static string TableName(Type type)
        {
            string name;
            return _tableNames.TryGetValue(type.Name, out name) ? name : "tb" + type.Name;
        }

        public static HbmMapping Compile()
        {
            ConventionModelMapper mapper = new ConventionModelMapper();
            mapper.IsEntity((type, declared) => IsEntity(type));
            mapper.IsRootEntity((type, declared) => IsEntity(type));
            mapper.IsPersistentId((member, declared) => member.Name == "Id");
            mapper.BeforeMapClass += (inspector, type, map) =>
            {
                map.Table(TableName(type));
                map.Lazy(false);
                if (_views.Contains(type.Name))
                {
                    map.SchemaAction(SchemaAction.None);
                }
                map.Id(type.GetProperty("Id"), id => id.Generator(Generators.Native));
            };
            mapper.BeforeMapProperty += (inspector, member, map) =>
            {
                string column;
                if (_columnNames.TryGetValue(member.LocalMember.DeclaringType.Name + "." + member.LocalMember.Name, out column))
                {
                    map.Column(column);
                }
            };
            HbmMapping mapping = mapper.CompileMappingFor(MappedTypes);
            // Class names come namespace-qualified once the mapped types span two namespaces.
            foreach (HbmClass map in mapping.RootClasses)
            {
                string name = map.Name.Split(',')[0].Split('.').Last();
                map.Items = map.Items.Where(item => !(item is HbmProperty && IsLeftOut(name, ((HbmProperty)item).Name))).ToArray();
            }
            return mapping;
        }

        private static bool IsLeftOut(string entity, string property)
        {
            return (property == "SID" && _withoutSID.Contains(entity)) || _notStored.Contains(entity + "." + property);
        }
    }
}
