// Part of the SQL Server stand-in (see TSqlDriver.cs): turns the T-SQL that XManager writes
// into SQLite SQL with the same meaning.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace XManager.Stubs.SqlServer
{
    /// <summary>
    /// Rewrites T-SQL for SQLite on tokens, never inside string literals, comments or [names]:
    /// CONVERT/CAST, ISNULL, LEN/LEFT/RIGHT/SUBSTRING and the date functions, TOP N, WITH(NOLOCK),
    /// dbo., N'..', DELETE without FROM, string + as ||, "alias = expr" in a select list, a string
    /// column compared with a number, a number run into a keyword (0and), a number in quotes among
    /// CASE results, parenthesized UNION members and statements of a batch with no ';' between.
    /// </summary>
    public static class TSqlRewriter
    {
        private enum Kind { Space, Comment, String, Name, Number, Word, Op, Group }

        private class Node
        {
            public Kind Kind;
            public string Text;
            public List<Node> Children;

            public Node(Kind kind, string text)
            {
                Kind = kind;
                Text = text;
            }

            public bool Is(string word)
            {
                return Kind == Kind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
            }

            public bool IsOp(string op)
            {
                return Kind == Kind.Op && Text == op;
            }

            public bool Significant
            {
                get { return Kind != Kind.Space && Kind != Kind.Comment; }
            }
        }

        private static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "select", "from", "where", "and", "or", "not", "on", "join", "inner", "left", "right", "outer", "cross", "full",
            "group", "order", "by", "having", "union", "all", "except", "intersect", "as", "case", "when", "then", "else",
            "end", "in", "is", "null", "like", "between", "exists", "distinct", "top", "set", "update", "insert", "into",
            "values", "delete", "asc", "desc", "with", "limit", "escape"
        };

        private static readonly HashSet<string> StringFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "tsql_left", "tsql_right", "tsql_substring", "ltrim", "rtrim", "upper", "lower", "replace", "trim", "newid"
        };

        private static readonly HashSet<string> IntegerFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "year", "month", "day", "datepart", "datediff", "len", "charindex"
        };

        private static readonly HashSet<string> Comparisons = new HashSet<string> { "=", "<>", "!=", "<", ">", "<=", ">=" };

        public static string Rewrite(string sql)
        {
            return Rewrite(sql, null);
        }

        internal static string Rewrite(string sql, SchemaInfo schema)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }
            List<Node> nodes = Parse(Tokenize(sql));
            Transform(nodes, schema ?? new SchemaInfo());
            Batch(nodes);
            StringBuilder text = new StringBuilder(sql.Length + 32);
            Write(nodes, text);
            return text.ToString();
        }

        #region Tokens and groups

        private static List<Node> Tokenize(string sql)
        {
            List<Node> tokens = new List<Node>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new Node(Kind.Space, sql.Substring(start, i - start)));
                }
                else if (c == '-' && At(sql, i + 1) == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    tokens.Add(new Node(Kind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '/' && At(sql, i + 1) == '*')
                {
                    int close = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = close < 0 ? sql.Length : close + 2;
                    tokens.Add(new Node(Kind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && At(sql, i + 1) == '\'' && !IsWordChar(At(sql, i - 1))))
                {
                    if (c != '\'')
                    {
                        i++;
                        start = i;
                    }
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == '\'')
                        {
                            if (At(sql, i + 1) == '\'')
                            {
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        i++;
                    }
                    tokens.Add(new Node(Kind.String, sql.Substring(start, i - start)));
                }
                else if (c == '[' || c == '"' || c == '`')
                {
                    char end = c == '[' ? ']' : c;
                    // A bracketed name ends at the first ], so SQL Server's doubled ]] for a ]
                    // inside a name is not kept as one name here.
                    int close = sql.IndexOf(end, i + 1);
                    i = close < 0 ? sql.Length : close + 1;
                    tokens.Add(new Node(Kind.Name, sql.Substring(start, i - start)));
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(sql, i + 1))))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    tokens.Add(new Node(Kind.Number, sql.Substring(start, i - start)));
                    // Any letter after digits splits off, so float literals like 1e5 and binary
                    // literals like 0x1F, which SQL Server reads as one number, become a number
                    // followed by a word.
                    if (i < sql.Length && IsWordChar(sql[i]))
                    {
                        // "0and": a number run into a keyword gets its blank back.
                        tokens.Add(new Node(Kind.Space, " "));
                    }
                }
                else if (IsWordChar(c) || c == '@' || c == '#' || c == ':' && IsWordChar(At(sql, i + 1)))
                {
                    i++;
                    while (i < sql.Length && (IsWordChar(sql[i]) || char.IsDigit(sql[i]))) i++;
                    tokens.Add(new Node(Kind.Word, sql.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
                    // !< and !> pass through unchanged, though they are T-SQL operators that
                    // SQLite does not have.
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" || two == "!<" || two == "!>")
                    {
                        i += 2;
                    }
                    else
                    {
                        i++;
                    }
                    tokens.Add(new Node(Kind.Op, sql.Substring(start, i - start)));
                }
            }
            return tokens;
        }

        private static char At(string s, int i)
        {
            return i >= 0 && i < s.Length ? s[i] : '\0';
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '$' || c > 127;
        }

        private static List<Node> Parse(List<Node> tokens)
        {
            int position = 0;
            return ParseList(tokens, ref position);
        }

        private static List<Node> ParseList(List<Node> tokens, ref int position)
        {
            List<Node> list = new List<Node>();
            while (position < tokens.Count)
            {
                Node token = tokens[position++];
                if (token.IsOp("("))
                {
                    Node group = new Node(Kind.Group, "()");
                    group.Children = ParseList(tokens, ref position);
                    list.Add(group);
                }
                else if (token.IsOp(")"))
                {
                    return list;
                }
                else
                {
                    list.Add(token);
                }
            }
            return list;
        }

        private static void Write(List<Node> nodes, StringBuilder text)
        {
            foreach (Node node in nodes)
            {
                if (node.Kind == Kind.Group)
                {
                    text.Append('(');
                    Write(node.Children, text);
                    text.Append(')');
                }
                else
                {
                    text.Append(node.Text);
                }
            }
        }

        private static string Flat(IEnumerable<Node> nodes)
        {
            StringBuilder text = new StringBuilder();
            Write(nodes.ToList(), text);
            return text.ToString().Trim();
        }

        private static int Next(List<Node> nodes, int i)
        {
            for (int j = i + 1; j < nodes.Count; j++)
            {
                if (nodes[j].Significant) return j;
            }
            return -1;
        }

        private static int Previous(List<Node> nodes, int i)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                if (nodes[j].Significant) return j;
            }
            return -1;
        }

        private static Node Word(string text)
        {
            return new Node(Kind.Word, text);
        }

        private static Node Group(List<Node> children)
        {
            return new Node(Kind.Group, "()") { Children = children };
        }

        /// <summary>Splits a group's content at its top-level commas.</summary>
        private static List<List<Node>> Arguments(List<Node> children)
        {
            List<List<Node>> args = new List<List<Node>> { new List<Node>() };
            foreach (Node node in children)
            {
                if (node.IsOp(","))
                {
                    args.Add(new List<Node>());
                }
                else
                {
                    args[args.Count - 1].Add(node);
                }
            }
            return args;
        }

        private static List<Node> Join(List<List<Node>> args)
        {
            List<Node> children = new List<Node>();
            for (int i = 0; i < args.Count; i++)
            {
                if (i > 0) children.Add(new Node(Kind.Op, ","));
                children.AddRange(args[i]);
            }
            return children;
        }

        #endregion

        #region Transformations

        private static void Transform(List<Node> nodes, SchemaInfo schema)
        {
            foreach (Node node in nodes)
            {
                if (node.Kind == Kind.Group)
                {
                    Transform(node.Children, schema);
                }
            }
            Simple(nodes, schema);
            Functions(nodes, schema);
            CaseResults(nodes);
            SelectLists(nodes);
            Top(nodes);
            BracketedSelects(nodes);
            Concatenation(nodes, schema);
            // Patterns of LIKE are left as they are, so SQL Server's [a-z] character classes match
            // literally in SQLite, which knows only % and _.
            NumberComparisons(nodes, schema);
        }

        /// <summary>dbo., WITH(NOLOCK), ISNULL, DELETE without FROM.</summary>
        private static void Simple(List<Node> nodes, SchemaInfo schema)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                Node node = nodes[i];
                int next = Next(nodes, i);
                if ((node.Is("dbo") || node.Text.Equals("[dbo]", StringComparison.OrdinalIgnoreCase)) && next >= 0 && nodes[next].IsOp("."))
                {
                    nodes.RemoveRange(i, next - i + 1);
                    i--;
                }
                else if (node.Is("with") && next >= 0 && nodes[next].Kind == Kind.Group && IsTableHint(nodes[next].Children))
                {
                    nodes.RemoveRange(i, next - i + 1);
                    i--;
                }
                else if (node.Is("delete") && next >= 0 && !nodes[next].Is("from"))
                {
                    // A DELETE with a target before FROM, as in SQL Server's 'delete t from t join
                    // ...', also gets a from here and so reads 'delete from t from ...'.
                    nodes.Insert(i + 1, Word(" from"));
                }
            }
        }

        private static bool IsTableHint(List<Node> children)
        {
            List<Node> words = children.Where(n => n.Significant && !n.IsOp(",")).ToList();
            // Only these hints are removed; others that SQL Server accepts, such as TABLOCK or
            // INDEX(...), stay in the text.
            return words.Count > 0 && words.All(n => n.Kind == Kind.Word && (n.Is("nolock") || n.Is("readpast") || n.Is("rowlock") || n.Is("updlock") || n.Is("readuncommitted") || n.Is("holdlock")));
        }

        /// <summary>Function calls: a name followed by a group.</summary>
        private static void Functions(List<Node> nodes, SchemaInfo schema)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                Node node = nodes[i];
                if (node.Kind != Kind.Word || i + 1 >= nodes.Count)
                {
                    continue;
                }
                int g = Next(nodes, i);
                int before = Previous(nodes, i);
                if (g < 0 || nodes[g].Kind != Kind.Group || (before >= 0 && nodes[before].IsOp(".")))
                {
                    continue;
                }
                Node group = nodes[g];
                List<List<Node>> args = Arguments(group.Children);
                string name = node.Text.ToLowerInvariant();
                List<Node> replacement = null;
                switch (name)
                {
                    case "isnull":
                        // SQL Server's ISNULL gives the first argument's type, cutting a longer
                        // replacement to a varchar column's length; SQLite's ifnull returns the
                        // second argument unchanged.
                        node.Text = "ifnull";
                        if (args.Count == 2 && Flat(args[1]).All(char.IsDigit) && Mentions(args[0], schema.DecimalColumns))
                        {
                            // isnull(sum(money), 0) keeps the decimal type when no row is summed.
                            args[1] = new List<Node> { new Node(Kind.Number, Flat(args[1]) + ".0") };
                            group.Children = Join(args);
                        }
                        break;
                    case "convert":
                        if (args.Count >= 2)
                        {
                            List<List<Node>> rest = args.Skip(1).ToList();
                            replacement = Converted(Flat(args[0]), rest[0], rest.Count > 1 ? rest[1] : null);
                        }
                        break;
                    case "cast":
                        int asAt = group.Children.FindLastIndex(n => n.Is("as"));
                        if (asAt > 0)
                        {
                            string type = Flat(group.Children.Skip(asAt + 1));
                            if (!IsAffinity(type))
                            {
                                replacement = Converted(type, group.Children.Take(asAt).ToList(), null);
                            }
                        }
                        break;
                    case "left": case "right": case "substring":
                        node.Text = "tsql_" + name;
                        break;
                    case "round":
                        if (args.Count == 3)
                        {
                            node.Text = "tsql_round";
                        }
                        break;
                    case "getdate":
                        break;
                }
                string part = args.Count > 0 ? Flat(args[0]).Trim('[', ']') : "";
                if ((name == "datepart" || name == "datediff" || name == "dateadd") && part.Length > 0 && part.All(char.IsLetter))
                {
                    args[0] = new List<Node> { new Node(Kind.String, "'" + part + "'") };
                    group.Children = Join(args);
                }
                if (IntegerFunctions.Contains(name))
                {
                    // Cast to integer so the result compares with '2024' as SQL Server's int does.
                    replacement = new List<Node> { Word("cast"), Group(new List<Node> { node, group, Word(" as integer") }) };
                }
                if (replacement != null)
                {
                    nodes.RemoveRange(i, g - i + 1);
                    nodes.InsertRange(i, replacement);
                    i += replacement.Count - 1;
                }
            }
        }

        private static bool IsAffinity(string type)
        {
            string t = type.ToLowerInvariant();
            return t == "integer" || t == "real" || t == "text" || t == "blob";
        }

        private static List<Node> Converted(string type, List<Node> value, List<Node> style)
        {
            string t = type.Replace(" ", "").ToLowerInvariant();
            // decimal, numeric and money take real affinity, so their values are binary floating
            // point here rather than SQL Server's exact decimals.
            string affinity = t.StartsWith("int") || t.StartsWith("bigint") || t.StartsWith("smallint") || t.StartsWith("tinyint") || t == "bit" ? "integer"
                : t.StartsWith("decimal") || t.StartsWith("numeric") || t.StartsWith("money") || t.StartsWith("float") || t.StartsWith("real") ? "real"
                : "text";
            List<Node> call = new List<Node> { new Node(Kind.String, "'" + t + "'"), new Node(Kind.Op, ",") };
            call.AddRange(value);
            if (style != null)
            {
                call.Add(new Node(Kind.Op, ","));
                call.AddRange(style);
            }
            List<Node> converted = new List<Node>
            {
                Word("cast"),
                Group(new List<Node> { Word("tsql_convert"), Group(call), Word(" as " + affinity) })
            };
            if (t == "date" || t.StartsWith("datetime") || t == "smalldatetime")
            {
                // A converted date compares with a 'yyyy-MM-dd' literal as a date, like a datetime column.
                converted.Add(Word(" collate TSQLDATE"));
            }
            return converted;
        }

        private static bool Mentions(List<Node> nodes, HashSet<string> columns)
        {
            foreach (Node node in nodes)
            {
                if (node.Kind == Kind.Group ? Mentions(node.Children, columns) : (node.Kind == Kind.Word || node.Kind == Kind.Name) && columns.Contains(node.Text.Trim('[', ']', '"')))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A CASE whose results mix numbers and a number in quotes ("else '0'") gives numbers,
        /// as SQL Server converts the text to the higher-ranked numeric type.
        /// </summary>
        private static void CaseResults(List<Node> nodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!nodes[i].Is("case"))
                {
                    continue;
                }
                List<int> results = new List<int>();
                int depth = 0;
                for (int j = i; j < nodes.Count; j++)
                {
                    if (nodes[j].Is("case"))
                    {
                        depth++;
                    }
                    else if (nodes[j].Is("end") && --depth == 0)
                    {
                        break;
                    }
                    else if (depth == 1 && (nodes[j].Is("then") || nodes[j].Is("else")) && Next(nodes, j) >= 0)
                    {
                        results.Add(Next(nodes, j));
                    }
                }
                bool real = results.Any(r => (nodes[r].Kind == Kind.Number && nodes[r].Text.Contains(".")) || CastsTo(nodes, r, "real"));
                if (!real && !results.Any(r => nodes[r].Kind == Kind.Number || CastsTo(nodes, r, "integer")))
                {
                    continue;
                }
                foreach (int r in results)
                {
                    string text = nodes[r].Kind == Kind.String ? nodes[r].Text.Trim('\'') : null;
                    int after = Next(nodes, r);
                    decimal number;
                    if (text != null && after >= 0 && (nodes[after].Is("when") || nodes[after].Is("else") || nodes[after].Is("end"))
                        && decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out number))
                    {
                        nodes[r] = new Node(Kind.Number, real && !text.Contains(".") ? text + ".0" : text);
                    }
                }
            }
        }

        private static bool CastsTo(List<Node> nodes, int i, string affinity)
        {
            int g = Next(nodes, i);
            return nodes[i].Is("cast") && g >= 0 && nodes[g].Kind == Kind.Group && nodes[g].Children.Any(n => n.Kind == Kind.Word && n.Text.Trim() == "as " + affinity);
        }

        /// <summary>"alias = expr" items of a select list become "expr as alias".</summary>
        private static void SelectLists(List<Node> nodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!nodes[i].Is("select"))
                {
                    continue;
                }
                int itemStart = i + 1;
                int j = itemStart;
                for (; j <= nodes.Count; j++)
                {
                    bool end = j == nodes.Count || nodes[j].Is("from") || nodes[j].Is("union") || nodes[j].Is("into") || nodes[j].IsOp(";");
                    if (end || nodes[j].IsOp(","))
                    {
                        int first = Next(nodes, itemStart - 1);
                        while (itemStart == i + 1 && first >= 0 && first < j && (nodes[first].Is("distinct") || nodes[first].Is("all")))
                        {
                            first = Next(nodes, first);
                        }
                        if (itemStart == i + 1 && first >= 0 && first < j && nodes[first].Is("top"))
                        {
                            first = Next(nodes, Next(nodes, first));
                        }
                        int eq = first >= 0 ? Next(nodes, first) : -1;
                        // A variable before = is taken as an alias too, so SQL Server's 'select @x
                        // = col', which assigns the variable, becomes 'col as @x'.
                        if (first >= 0 && eq > 0 && eq < j && nodes[eq].IsOp("=") && (nodes[first].Kind == Kind.Name || nodes[first].Kind == Kind.String || (nodes[first].Kind == Kind.Word && !Keywords.Contains(nodes[first].Text))))
                        {
                            Node alias = nodes[first];
                            List<Node> expression = nodes.GetRange(eq + 1, j - eq - 1);
                            nodes.RemoveRange(first, j - first);
                            nodes.InsertRange(first, expression);
                            nodes.Insert(first + expression.Count, Word(" as " + alias.Text + " "));
                            j = first + expression.Count + 1;
                        }
                        if (end)
                        {
                            break;
                        }
                        itemStart = j + 1;
                    }
                }
                i = j;
            }
        }

        /// <summary>SELECT TOP N becomes LIMIT N at the end of that select.</summary>
        private static void Top(List<Node> nodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!nodes[i].Is("select"))
                {
                    continue;
                }
                int top = Next(nodes, i);
                if (top >= 0 && (nodes[top].Is("distinct") || nodes[top].Is("all")))
                {
                    top = Next(nodes, top);
                }
                if (top < 0 || !nodes[top].Is("top"))
                {
                    continue;
                }
                // Only the count is taken: PERCENT or WITH TIES after it stays in the text, and
                // TOP in UPDATE or DELETE, which follows no select, is not rewritten.
                int count = Next(nodes, top);
                string limit = nodes[count].Kind == Kind.Group ? Flat(nodes[count].Children) : nodes[count].Text;
                nodes.RemoveRange(top, count - top + 1);
                int end = i + 1;
                while (end < nodes.Count && !IsSetOperator(nodes[end]) && !nodes[end].IsOp(";"))
                {
                    end++;
                }
                bool compound = end < nodes.Count && IsSetOperator(nodes[end]);
                int before = Previous(nodes, i);
                compound |= before >= 0 && (IsSetOperator(nodes[before]) || nodes[before].Is("all"));
                List<Node> select = nodes.GetRange(i, end - i);
                select.Add(Word(" limit " + limit + " "));
                nodes.RemoveRange(i, end - i);
                if (compound)
                {
                    // A member of a UNION cannot carry its own LIMIT in SQLite: wrap it.
                    nodes.InsertRange(i, new List<Node> { Word("select * from "), Group(select), Word(" ") });
                    i += 2;
                }
                else
                {
                    nodes.InsertRange(i, select);
                    i += select.Count - 1;
                }
            }
        }

        /// <summary>
        /// "union (select ...)" and "(select ...) union": SQLite takes no parentheses around a
        /// member of a compound select, so the member selects from them.
        /// </summary>
        private static void BracketedSelects(List<Node> nodes)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].Kind != Kind.Group || !nodes[i].Children.Where(n => n.Significant).Take(1).Any(n => n.Is("select")))
                {
                    continue;
                }
                int before = Previous(nodes, i);
                int after = Next(nodes, i);
                bool member = before >= 0 ? IsSetOperator(nodes[before]) || nodes[before].Is("all") : after >= 0 && IsSetOperator(nodes[after]);
                if (member)
                {
                    nodes.Insert(i, Word("select * from "));
                    i++;
                }
            }
        }

        /// <summary>
        /// A T-SQL batch may run statements one after another with no ';' between them: a select
        /// that starts a new statement after a select, update or delete gets one.
        /// </summary>
        private static void Batch(List<Node> nodes)
        {
            int start = Next(nodes, -1);
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].IsOp(";"))
                {
                    start = Next(nodes, i);
                }
                if (!nodes[i].Is("select") || start < 0 || !(nodes[start].Is("select") || nodes[start].Is("update") || nodes[start].Is("delete")))
                {
                    continue;
                }
                int before = Previous(nodes, i);
                if (before >= 0 && !IsSetOperator(nodes[before]) && !nodes[before].Is("all") && !nodes[before].IsOp(";"))
                {
                    // Only a select starts a new statement here; an update, delete or insert that
                    // follows another statement with no ';' is not split off, though SQL Server
                    // runs it as its own statement.
                    nodes.Insert(i, new Node(Kind.Op, ";"));
                    start = ++i;
                }
            }
        }

        private static bool IsSetOperator(Node node)
        {
            return node.Is("union") || node.Is("except") || node.Is("intersect");
        }

        /// <summary>
        /// A chain of + whose operands include a string (a literal, a text column, a string
        /// function or a conversion to text) is concatenation: || in SQLite.
        /// </summary>
        private static void Concatenation(List<Node> nodes, SchemaInfo schema)
        {
            int i = 0;
            while (i < nodes.Count)
            {
                if (!IsBinaryPlus(nodes, i))
                {
                    i++;
                    continue;
                }
                List<int> pluses = new List<int>();
                List<Tuple<int, int>> operands = new List<Tuple<int, int>>();
                operands.Add(OperandBefore(nodes, i));
                int at = i;
                while (at >= 0 && IsBinaryPlus(nodes, at))
                {
                    pluses.Add(at);
                    Tuple<int, int> right = OperandAfter(nodes, at);
                    operands.Add(right);
                    at = Next(nodes, right.Item2);
                }
                // One string operand, a literal or a text column, is enough for concatenation
                // here, so '1' + 1 gives '11', where SQL Server converts the text to int by type
                // precedence and gives 2.
                if (operands.Any(o => IsString(nodes, o.Item1, o.Item2, schema)))
                {
                    foreach (int p in pluses)
                    {
                        nodes[p] = new Node(Kind.Op, "||");
                    }
                }
                i = operands[operands.Count - 1].Item2 + 1;
            }
        }

        private static bool IsBinaryPlus(List<Node> nodes, int i)
        {
            if (i < 0 || i >= nodes.Count || !nodes[i].IsOp("+"))
            {
                return false;
            }
            int before = Previous(nodes, i);
            return before >= 0 && IsOperandEnd(nodes[before]) && Next(nodes, i) >= 0;
        }

        private static bool IsOperandEnd(Node node)
        {
            return node.Kind == Kind.Group || node.Kind == Kind.String || node.Kind == Kind.Number || node.Kind == Kind.Name
                || (node.Kind == Kind.Word && (!Keywords.Contains(node.Text) || node.Is("end") || node.Is("null")));
        }

        /// <summary>The first and last index of the operand that ends just before index i.</summary>
        private static Tuple<int, int> OperandBefore(List<Node> nodes, int i)
        {
            int last = Previous(nodes, i);
            int first = last;
            if (nodes[last].Is("end"))
            {
                int depth = 0;
                for (first = last; first >= 0; first--)
                {
                    if (nodes[first].Is("end")) depth++;
                    if (nodes[first].Is("case") && --depth == 0) break;
                }
                return Tuple.Create(Math.Max(first, 0), last);
            }
            if (nodes[last].Kind == Kind.Group)
            {
                int name = Previous(nodes, last);
                if (name >= 0 && nodes[name].Kind == Kind.Word && !Keywords.Contains(nodes[name].Text))
                {
                    first = name;
                }
            }
            while (true)
            {
                int dot = Previous(nodes, first);
                int qualifier = dot >= 0 ? Previous(nodes, dot) : -1;
                if (dot >= 0 && nodes[dot].IsOp(".") && qualifier >= 0)
                {
                    first = qualifier;
                }
                else
                {
                    break;
                }
            }
            return Tuple.Create(first, last);
        }

        /// <summary>The first and last index of the operand that starts just after index i.</summary>
        private static Tuple<int, int> OperandAfter(List<Node> nodes, int i)
        {
            int first = Next(nodes, i);
            int last = first;
            if (nodes[first].IsOp("-") || nodes[first].IsOp("+"))
            {
                last = Next(nodes, first);
            }
            if (nodes[last].Is("case"))
            {
                int depth = 0;
                for (; last < nodes.Count; last++)
                {
                    if (nodes[last].Is("case")) depth++;
                    if (nodes[last].Is("end") && --depth == 0) break;
                }
                return Tuple.Create(first, Math.Min(last, nodes.Count - 1));
            }
            while (true)
            {
                int next = Next(nodes, last);
                if (next < 0)
                {
                    break;
                }
                if (nodes[next].Kind == Kind.Group && nodes[last].Kind == Kind.Word)
                {
                    last = next;
                }
                else if (nodes[next].IsOp(".") && Next(nodes, next) >= 0)
                {
                    last = Next(nodes, next);
                }
                else
                {
                    break;
                }
            }
            return Tuple.Create(first, last);
        }

        private static bool IsString(List<Node> nodes, int first, int last, SchemaInfo schema)
        {
            Node head = nodes[first];
            Node tail = nodes[last];
            if (first == last)
            {
                if (head.Kind == Kind.String)
                {
                    return true;
                }
                if (head.Kind == Kind.Group)
                {
                    List<Node> inner = head.Children.Where(n => n.Significant).ToList();
                    return inner.Any(n => n.IsOp("||")) || (inner.Count > 0 && IsString(inner, 0, inner.Count - 1, schema) && !inner.Any(n => n.Kind == Kind.Op && n.Text != "." && n.Text != "||"));
                }
                return (head.Kind == Kind.Word || head.Kind == Kind.Name) && schema.StringColumns.Contains(head.Text.Trim('[', ']', '"'));
            }
            if (head.Is("case"))
            {
                for (int j = first; j < last; j++)
                {
                    if ((nodes[j].Is("then") || nodes[j].Is("else")) && nodes[Next(nodes, j)].Kind == Kind.String)
                    {
                        return true;
                    }
                }
                return false;
            }
            if (tail.Kind == Kind.Group && head.Kind == Kind.Word)
            {
                if (head.Is("cast"))
                {
                    return tail.Children.Any(n => n.Kind == Kind.Word && n.Text.Trim().Equals("as text", StringComparison.OrdinalIgnoreCase));
                }
                if (head.Is("ifnull") || head.Is("coalesce"))
                {
                    List<List<Node>> args = Arguments(tail.Children);
                    return args.Any(a => a.Count(n => n.Significant) == 1 && a.First(n => n.Significant).Kind == Kind.String);
                }
                return StringFunctions.Contains(head.Text);
            }
            if (tail.Kind == Kind.Word || tail.Kind == Kind.Name)
            {
                // A qualified column: t.Name.
                return schema.StringColumns.Contains(tail.Text.Trim('[', ']', '"'));
            }
            return false;
        }

        /// <summary>
        /// A text column compared with a number literal (or a list of them after IN) is compared
        /// as a number, as SQL Server converts the column: Code = 1 matches '01'.
        /// </summary>
        private static void NumberComparisons(List<Node> nodes, SchemaInfo schema)
        {
            for (int i = 0; i < nodes.Count; i++)
            {
                bool isIn = nodes[i].Is("in");
                if (!isIn && (nodes[i].Kind != Kind.Op || !Comparisons.Contains(nodes[i].Text) || !InCondition(nodes, i)))
                {
                    continue;
                }
                int left = Previous(nodes, i);
                if (isIn && left >= 0 && nodes[left].Is("not"))
                {
                    left = Previous(nodes, left);
                }
                int right = Next(nodes, i);
                if (left < 0 || right < 0)
                {
                    continue;
                }
                if (isIn)
                {
                    // Code in (1, 2): a list of numbers compares the column as a number too.
                    List<Node> list = right >= 0 && nodes[right].Kind == Kind.Group ? nodes[right].Children.Where(n => n.Significant).ToList() : null;
                    if (list != null && list.Count > 0 && list.All(n => n.Kind == Kind.Number || n.IsOp(",")) && IsColumn(nodes, left, schema))
                    {
                        // In SQLite, +0 turns text that is not a number into 0, so here and in the
                        // single comparisons below such a value equals 0, where SQL Server fails
                        // the conversion.
                        nodes[left] = Group(new List<Node> { nodes[left], new Node(Kind.Op, "+0") });
                        RemoveQualifier(nodes, left);
                    }
                    continue;
                }
                if (nodes[right].Kind == Kind.Number && IsColumn(nodes, left, schema))
                {
                    nodes[left] = Group(new List<Node> { nodes[left], new Node(Kind.Op, "+0") });
                    RemoveQualifier(nodes, left);
                }
                else if (nodes[left].Kind == Kind.Number && IsColumn(nodes, right, schema) && !(Next(nodes, right) >= 0 && nodes[Next(nodes, right)].IsOp(".")))
                {
                    nodes[right] = Group(new List<Node> { nodes[right], new Node(Kind.Op, "+0") });
                }
            }
        }

        /// <summary>True unless the comparison is an assignment of an UPDATE's SET list.</summary>
        private static bool InCondition(List<Node> nodes, int i)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                Node node = nodes[j];
                if (node.Is("set"))
                {
                    return false;
                }
                if (node.Is("where") || node.Is("on") || node.Is("having") || node.Is("when") || node.Is("and") || node.Is("or") || node.Is("not"))
                {
                    return true;
                }
            }
            return true;
        }

        private static bool IsColumn(List<Node> nodes, int i, SchemaInfo schema)
        {
            Node node = nodes[i];
            return (node.Kind == Kind.Word || node.Kind == Kind.Name) && schema.StringColumns.Contains(node.Text.Trim('[', ']', '"'));
        }

        /// <summary>Moves a qualifier (t.) into the group just made of its column.</summary>
        private static void RemoveQualifier(List<Node> nodes, int column)
        {
            int dot = Previous(nodes, column);
            int qualifier = dot >= 0 ? Previous(nodes, dot) : -1;
            if (dot >= 0 && nodes[dot].IsOp(".") && qualifier >= 0)
            {
                List<Node> inner = nodes[column].Children;
                inner.InsertRange(0, nodes.GetRange(qualifier, column - qualifier));
                nodes.RemoveRange(qualifier, column - qualifier);
            }
        }

        #endregion
    }
}
