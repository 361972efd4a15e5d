// Stand-in for NVelocity, the .NET port of the Apache Velocity template engine, which no registry
// here serves: VelocityEngine and VelocityContext with the members XManager calls. It renders the
// part of the template language the SQLConfig templates use: references $name, $!name (quiet),
// $name.Property and $name.Method("literal", ...), and #if/#elseif/#else/#end on a reference (set
// and not false) or on "operand == operand" (references and whole numbers). As in Velocity, an unset or
// null reference renders as written ($!name as nothing), and == compares numbers by value and
// values of different types by their text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace NVelocity
{
    /// <summary>
    /// The values a template sees, by name.
    /// </summary>
    public class VelocityContext
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object Put(string key, object value)
        {
            object old = Get(key);
            _values[key] = value;
            return old;
        }

        public object Get(string key)
        {
            object value;
            return _values.TryGetValue(key, out value) ? value : null;
        }
    }
}

namespace NVelocity.App
{
    /// <summary>
    /// Renders template text against a context. Evaluate takes the template text itself, so no
    /// resource loader, property or properties file is needed: Init and SetProperty do nothing.
    /// </summary>
    public class VelocityEngine
    {
        public void Init()
        {
        }

        public void Init(string propsFilename)
        {
        }

        public void SetProperty(string key, object value)
        {
        }

        /// <summary>
        /// Writes the rendered template; a malformed #if block throws.
        /// </summary>
        public bool Evaluate(VelocityContext context, TextWriter writer, string logTag, string inString)
        {
            // A malformed template throws InvalidOperationException here, where NVelocity reports
            // template syntax errors with its own ParseErrorException.
            writer.Write(new Renderer(context, inString).Render());
            return true;
        }

        private class Renderer
        {
            private readonly VelocityContext _context;
            private readonly string _text;
            private int _pos;

            public Renderer(VelocityContext context, string text)
            {
                _context = context;
                _text = text ?? "";
            }

            public string Render()
            {
                StringBuilder output = new StringBuilder();
                if (Block(true, output) != null)
                {
                    throw new InvalidOperationException("#elseif, #else or #end without #if at " + _pos);
                }
                return output.ToString();
            }

            /// <summary>
            /// Renders up to the end or to a directive that closes a block, which it returns.
            /// </summary>
            private string Block(bool emit, StringBuilder output)
            {
                while (_pos < _text.Length)
                {
                    char c = _text[_pos];
                    if (c == '$')
                    {
                        int start = _pos;
                        object value;
                        bool quiet;
                        if (Reference(out value, out quiet, emit))
                        {
                            if (emit)
                            {
                                output.Append(value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : quiet ? "" : _text.Substring(start, _pos - start));
                            }
                            continue;
                        }
                    }
                    else if (c == '#')
                    {
                        // Only the spellings #if(, #elseif(, #else and #end are recognised.
                        // Velocity's braced forms such as #{else} and #{end}, escapes such as
                        // \$name, and directives such as #set or #foreach are not handled: they
                        // pass through as plain text, and a reference after a backslash is still
                        // rendered.
                        if (Directive("#if("))
                        {
                            If(emit, output);
                            continue;
                        }
                        if (Directive("#elseif("))
                        {
                            return "elseif";
                        }
                        if (Directive("#else"))
                        {
                            return "else";
                        }
                        if (Directive("#end"))
                        {
                            return "end";
                        }
                    }
                    if (emit)
                    {
                        output.Append(c);
                    }
                    _pos++;
                }
                return null;
            }

            private void If(bool emit, StringBuilder output)
            {
                bool taken = Condition(emit);
                string stop = Block(emit && taken, output);
                while (stop == "elseif")
                {
                    bool holds = Condition(emit && !taken);
                    stop = Block(emit && !taken && holds, output);
                    taken |= holds;
                }
                if (stop == "else")
                {
                    stop = Block(emit && !taken, output);
                }
                if (stop != "end")
                {
                    throw new InvalidOperationException("#if without #end");
                }
            }

            private bool Directive(string word)
            {
                if (string.CompareOrdinal(_text, _pos, word, 0, word.Length) != 0)
                {
                    return false;
                }
                int after = _pos + word.Length;
                if (!word.EndsWith("(") && after < _text.Length && char.IsLetterOrDigit(_text[after]))
                {
                    return false;
                }
                _pos = after;
                return true;
            }

            /// <summary>
            /// Reads "operand [== operand])": an operand is a reference or a number; the condition
            /// holds when the comparison does, or when the lone reference is set (and not false).
            /// </summary>
            private bool Condition(bool evaluate)
            {
                object value = Operand(evaluate);
                if (Operator("=="))
                {
                    value = Same(value, Operand(evaluate));
                }
                Skip();
                Expect(')');
                return evaluate && (value is bool ? (bool)value : value != null);
            }

            private object Operand(bool evaluate)
            {
                Skip();
                object value;
                bool quiet;
                if (_pos < _text.Length && _text[_pos] == '$' && Reference(out value, out quiet, evaluate))
                {
                    return value;
                }
                int start = _pos;
                while (_pos < _text.Length && char.IsDigit(_text[_pos]))
                {
                    _pos++;
                }
                if (_pos > start)
                {
                    return decimal.Parse(_text.Substring(start, _pos - start), CultureInfo.InvariantCulture);
                }
                throw new InvalidOperationException("A reference or number expected in a condition at " + start);
            }

            /// <summary>
            /// $name or $!name, then .Property or .Method("literal", ...) steps.
            /// False (nothing read) when no name follows the $.
            /// </summary>
            private bool Reference(out object value, out bool quiet, bool evaluate)
            {
                value = null;
                int start = _pos++;
                quiet = _pos < _text.Length && _text[_pos] == '!';
                if (quiet)
                {
                    _pos++;
                }
                string name = Name();
                if (name == null)
                {
                    _pos = start;
                    return false;
                }
                value = evaluate ? _context.Get(name) : null;
                while (_pos + 1 < _text.Length && _text[_pos] == '.' && char.IsLetter(_text[_pos + 1]))
                {
                    _pos++;
                    string member = Name();
                    List<object> args = null;
                    if (Operator("(", false))
                    {
                        args = new List<object>();
                        Skip();
                        while (!Operator(")"))
                        {
                            if (args.Count > 0)
                            {
                                Expect(',');
                                Skip();
                            }
                            // Method arguments can only be double-quoted strings, taken without
                            // interpolation, and any other argument throws. Velocity also accepts
                            // numbers, single-quoted strings and references as arguments, and by
                            // default it interpolates references inside double-quoted strings.
                            args.Add(Literal());
                            Skip();
                        }
                    }
                    value = value == null ? null : Member(value, member, args);
                }
                return true;
            }

            private static object Member(object target, string name, List<object> args)
            {
                BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
                if (args == null)
                {
                    PropertyInfo property = target.GetType().GetProperty(name, flags);
                    return property != null && property.GetIndexParameters().Length == 0 ? property.GetValue(target) : null;
                }
                Type[] types = new Type[args.Count];
                for (int i = 0; i < types.Length; i++)
                {
                    types[i] = typeof(string);
                }
                MethodInfo method = target.GetType().GetMethod(name, flags, null, types, null);
                return method != null ? method.Invoke(target, args.ToArray()) : null;
            }

            private string Name()
            {
                int start = _pos;
                if (_pos < _text.Length && char.IsLetter(_text[_pos]))
                {
                    while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_'))
                    {
                        _pos++;
                    }
                }
                return _pos > start ? _text.Substring(start, _pos - start) : null;
            }

            /// <summary>
            /// A string literal in double quotes, taken as written.
            /// </summary>
            private string Literal()
            {
                int end = _pos < _text.Length && _text[_pos] == '"' ? _text.IndexOf('"', _pos + 1) : -1;
                if (end < 0)
                {
                    throw new InvalidOperationException("String literal expected at " + _pos);
                }
                string value = _text.Substring(_pos + 1, end - _pos - 1);
                _pos = end + 1;
                return value;
            }

            private bool Operator(string op, bool skip = true)
            {
                if (skip)
                {
                    Skip();
                }
                if (string.CompareOrdinal(_text, _pos, op, 0, op.Length) != 0)
                {
                    return false;
                }
                _pos += op.Length;
                return true;
            }

            private void Expect(char c)
            {
                if (_pos >= _text.Length || _text[_pos] != c)
                {
                    throw new InvalidOperationException("'" + c + "' expected at " + _pos);
                }
                _pos++;
            }

            private void Skip()
            {
                while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                {
                    _pos++;
                }
            }

            private static bool Same(object left, object right)
            {
                if (left == null || right == null)
                {
                    return left == right;
                }
                if (IsNumber(left) && IsNumber(right))
                {
                    return Convert.ToDecimal(left, CultureInfo.InvariantCulture) == Convert.ToDecimal(right, CultureInfo.InvariantCulture);
                }
                return Convert.ToString(left, CultureInfo.InvariantCulture) == Convert.ToString(right, CultureInfo.InvariantCulture);
            }

            private static bool IsNumber(object value)
            {
                return value is int || value is long || value is short || value is decimal || value is double || value is float;
            }
        }
    }
}
