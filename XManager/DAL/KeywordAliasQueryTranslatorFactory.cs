using System.Collections.Generic;
using System.Text.RegularExpressions;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Hql;
using NHibernate.Hql.Ast.ANTLR;

namespace XManager.DAL
{
    /// <summary>
    /// Reads HQL as the NHibernate src/ was written for did: an alias that NHibernate 5 made a
    /// keyword ("member", "of", from "member of") is renamed before the query is parsed.
    /// </summary>
    public class KeywordAliasQueryTranslatorFactory : IQueryTranslatorFactory
    {
        private static readonly Regex _keywordAlias = new Regex(@"\bas\s+(member|of)\b", RegexOptions.IgnoreCase);
        private readonly ASTQueryTranslatorFactory _factory = new ASTQueryTranslatorFactory();

        public IQueryTranslator[] CreateQueryTranslators(IQueryExpression queryExpression, string collectionRole, bool shallow, IDictionary<string, IFilter> filters, ISessionFactoryImplementor factory)
        {
            if (queryExpression is StringQueryExpression)
            {
                string hql = queryExpression.Key;
                foreach (Match alias in _keywordAlias.Matches(queryExpression.Key))
                {
                    string name = Regex.Escape(alias.Groups[1].Value);
                    hql = Regex.Replace(hql, @"(\bas\s+)" + name + @"\b|(?<![\w.])" + name + @"(?=\.)", m => m.Groups[1].Value + alias.Groups[1].Value + "_");
                }
                if (hql != queryExpression.Key)
                {
                    queryExpression = new StringQueryExpression(hql);
                }
            }
            return _factory.CreateQueryTranslators(queryExpression, collectionRole, shallow, filters, factory);
        }
    }
}
