using System.Collections.Generic;
using System.Text;

namespace XManager.DAL
{
    /// <summary>
    /// Builds an HQL query from a fixed start and optional conditions: a condition is added, with
    /// its named parameter, only when its value is given (not null, not an empty string).
    /// </summary>
    internal class HqlFilter
    {
        private readonly StringBuilder _text;
        private readonly List<object> _args = new List<object>();

        public HqlFilter(string hql, params object[] args)
        {
            _text = new StringBuilder(hql);
            _args.AddRange(args);
        }

        public HqlFilter And(string condition, string name, object value)
        {
            if (value != null && !(value is string && ((string)value).Length == 0))
            {
                _text.Append(" and ").Append(condition);
                _args.Add(name);
                _args.Add(value);
            }
            return this;
        }

        /// <summary>
        /// A "contains" condition: the value is wrapped in % for like.
        /// </summary>
        public HqlFilter AndLike(string condition, string name, string value)
        {
            return And(condition, name, string.IsNullOrEmpty(value) ? null : "%" + value + "%");
        }

        public string Text(string tail)
        {
            return _text + " " + tail;
        }

        public object[] Args
        {
            get { return _args.ToArray(); }
        }
    }
}
