using System;

namespace XManager.Logic
{
    /// <summary>
    /// 通用逻辑：reads an entity of the type given at construction by its Id.
    /// </summary>
    public class LogicGeneric : LogicBase
    {
        private readonly Type _targetType;

        public LogicGeneric(Type targetType)
        {
            _targetType = targetType;
        }

        protected override Type TargetType
        {
            get { return _targetType; }
        }

        /// <summary>
        /// The entity with the Id, or null.
        /// </summary>
        public object Load(long id)
        {
            return LoadById(id);
        }
    }
}
