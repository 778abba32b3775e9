// Stand-in for Simple.OData.Client's expression translation, written from this app's calls: turns
// the lambdas given to Filter, Expand, Select and OrderBy into OData v4 query option text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml;

namespace Simple.OData.Client
{
    internal static class ODataQueryFormatter
    {
        public static string FormatFilter(LambdaExpression predicate, ServiceMetadata metadata)
        {
            return FilterFormatter.Format(predicate, metadata);
        }

        /// <summary>
        /// A single property path, e.g. o => o.Roll.Name gives "Roll/Name".
        /// </summary>
        public static string FormatPath(LambdaExpression expression)
        {
            return string.Join("/", GetMemberPaths(expression.Body, expression.Parameters[0]).Single());
        }

        /// <summary>
        /// Expanded navigations form a tree; a selected path goes to the node of its navigation
        /// prefix (the root for a plain property).
        /// </summary>
        public static SelectExpandNode BuildSelectExpand(IEnumerable<LambdaExpression> expands,
            IEnumerable<LambdaExpression> selects)
        {
            var root = new SelectExpandNode(null);
            foreach (var expand in expands)
            {
                foreach (var path in GetMemberPaths(expand.Body, expand.Parameters[0]))
                {
                    path.Aggregate(root, (node, segment) => node.GetOrAddExpand(segment));
                }
            }

            foreach (var select in selects)
            {
                foreach (var path in GetMemberPaths(select.Body, select.Parameters[0]))
                {
                    var node = path.Take(path.Count - 1).Aggregate(root, (n, segment) => n.GetOrAddExpand(segment));
                    node.AddSelect(path[path.Count - 1]);
                }
            }

            return root;
        }

        /// <summary>
        /// The property paths that a selector names: x => x.A, x => x.A.B, x => new { x.A, x.B },
        /// and x => x.List.Select(i => i.C) (the path of List, then the paths inside the lambda).
        /// </summary>
        private static IEnumerable<List<string>> GetMemberPaths(Expression expression, ParameterExpression parameter)
        {
            expression = StripConvert(expression);
            switch (expression)
            {
                case ParameterExpression p when p == parameter:
                    return new[] { new List<string>() };

                case MemberExpression member when member.Expression != null:
                    return GetMemberPaths(member.Expression, parameter)
                        .Select(prefix => prefix.Concat(new[] { member.Member.Name }).ToList());

                case NewExpression newExpression:
                    return newExpression.Arguments.SelectMany(a => GetMemberPaths(a, parameter)).ToList();

                case MethodCallExpression call when call.Method.DeclaringType == typeof(Enumerable)
                                                    && call.Method.Name == nameof(Enumerable.Select)
                                                    && StripConvert(call.Arguments[1]) is LambdaExpression lambda:
                    return GetMemberPaths(call.Arguments[0], parameter)
                        .SelectMany(prefix => GetMemberPaths(lambda.Body, lambda.Parameters[0])
                            .Select(inner => prefix.Concat(inner).ToList()))
                        .ToList();
            }

            throw new NotSupportedException($"The expression {expression} does not name properties of {parameter.Type.Name}.");
        }

        private static Expression StripConvert(Expression expression)
        {
            while (expression is UnaryExpression unary && (expression.NodeType == ExpressionType.Convert
                                                           || expression.NodeType == ExpressionType.ConvertChecked
                                                           || expression.NodeType == ExpressionType.TypeAs
                                                           || expression.NodeType == ExpressionType.Quote))
            {
                expression = unary.Operand;
            }

            return expression;
        }

        /// <summary>
        /// One level of $select / $expand; the root has no name.
        /// </summary>
        internal sealed class SelectExpandNode
        {
            private readonly List<string> _selects = new List<string>();

            public SelectExpandNode(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public List<SelectExpandNode> Expands { get; } = new List<SelectExpandNode>();

            public SelectExpandNode GetOrAddExpand(string name)
            {
                var node = Expands.FirstOrDefault(e => e.Name == name);
                if (node == null)
                {
                    Expands.Add(node = new SelectExpandNode(name));
                }

                return node;
            }

            public void AddSelect(string name)
            {
                if (!_selects.Contains(name))
                {
                    _selects.Add(name);
                }
            }

            /// <summary>
            /// The selected properties, or null for all. Expanded navigations are left out: they
            /// come with the entry whatever $select says.
            /// </summary>
            public string FormatSelect()
            {
                var selects = _selects.Where(s => Expands.All(e => e.Name != s)).ToList();
                return selects.Count == 0 ? null : string.Join(",", selects);
            }

            public string FormatExpand()
            {
                return string.Join(",", Expands.Select(e => e.Format()));
            }

            /// <summary>
            /// Name(options), e.g. Roll($expand=Service) or Images($select=Date,ImageId).
            /// </summary>
            private string Format()
            {
                var options = new List<string>();
                var select = FormatSelect();
                if (select != null)
                {
                    options.Add("$select=" + select);
                }

                if (Expands.Count > 0)
                {
                    options.Add("$expand=" + FormatExpand());
                }

                return options.Count == 0 ? Name : Name + "(" + string.Join(";", options) + ")";
            }
        }

        /// <summary>
        /// Writes a predicate as $filter text. Parts that do not depend on the lambda parameters
        /// (constants, captured variables, member reads on them) are evaluated and written as
        /// literals.
        /// </summary>
        private sealed class FilterFormatter
        {
            private const int OrPrecedence = 1;
            private const int AndPrecedence = 2;
            private const int EqualityPrecedence = 3;
            private const int RelationalPrecedence = 4;
            private const int AdditivePrecedence = 5;
            private const int MultiplicativePrecedence = 6;
            private const int UnaryPrecedence = 7;
            private const int PrimaryPrecedence = 8;

            private readonly ServiceMetadata _metadata;

            /// <summary>
            /// Lambda parameters in scope with their OData name; the filtered entry's parameter has
            /// none (its properties are written unprefixed).
            /// </summary>
            private readonly Dictionary<ParameterExpression, string> _rangeVariables =
                new Dictionary<ParameterExpression, string>();

            private FilterFormatter(ServiceMetadata metadata)
            {
                _metadata = metadata;
            }

            public static string Format(LambdaExpression predicate, ServiceMetadata metadata)
            {
                var formatter = new FilterFormatter(metadata);
                formatter._rangeVariables[predicate.Parameters[0]] = null;
                return formatter.Visit(predicate.Body).Text;
            }

            private Term Visit(Expression expression)
            {
                if (!HasFreeParameters(expression))
                {
                    return new Term(FormatLiteral(Evaluate(expression), null), PrimaryPrecedence);
                }

                switch (expression.NodeType)
                {
                    case ExpressionType.AndAlso:
                    case ExpressionType.And:
                        return VisitLogical((BinaryExpression)expression, true);
                    case ExpressionType.OrElse:
                    case ExpressionType.Or:
                        return VisitLogical((BinaryExpression)expression, false);
                    case ExpressionType.Equal:
                        return VisitComparison((BinaryExpression)expression, "eq", EqualityPrecedence);
                    case ExpressionType.NotEqual:
                        return VisitComparison((BinaryExpression)expression, "ne", EqualityPrecedence);
                    case ExpressionType.LessThan:
                        return VisitComparison((BinaryExpression)expression, "lt", RelationalPrecedence);
                    case ExpressionType.LessThanOrEqual:
                        return VisitComparison((BinaryExpression)expression, "le", RelationalPrecedence);
                    case ExpressionType.GreaterThan:
                        return VisitComparison((BinaryExpression)expression, "gt", RelationalPrecedence);
                    case ExpressionType.GreaterThanOrEqual:
                        return VisitComparison((BinaryExpression)expression, "ge", RelationalPrecedence);
                    case ExpressionType.Add:
                    case ExpressionType.AddChecked:
                        return VisitBinary((BinaryExpression)expression, "add", AdditivePrecedence, true);
                    case ExpressionType.Subtract:
                    case ExpressionType.SubtractChecked:
                        return VisitBinary((BinaryExpression)expression, "sub", AdditivePrecedence, false);
                    case ExpressionType.Multiply:
                    case ExpressionType.MultiplyChecked:
                        return VisitBinary((BinaryExpression)expression, "mul", MultiplicativePrecedence, true);
                    case ExpressionType.Divide:
                        return VisitBinary((BinaryExpression)expression, "div", MultiplicativePrecedence, false);
                    case ExpressionType.Modulo:
                        return VisitBinary((BinaryExpression)expression, "mod", MultiplicativePrecedence, false);
                    case ExpressionType.Not when expression.Type == typeof(bool) || expression.Type == typeof(bool?):
                        var operand = Visit(((UnaryExpression)expression).Operand);
                        return new Term("not " + Wrap(operand, UnaryPrecedence), UnaryPrecedence);
                    case ExpressionType.Convert:
                    case ExpressionType.ConvertChecked:
                    case ExpressionType.TypeAs:
                    case ExpressionType.Quote:
                        return Visit(((UnaryExpression)expression).Operand);
                    case ExpressionType.MemberAccess:
                        return VisitMember((MemberExpression)expression);
                    case ExpressionType.Parameter:
                        return new Term(_rangeVariables[(ParameterExpression)expression] ?? "$it", PrimaryPrecedence);
                    case ExpressionType.Call:
                        return VisitCall((MethodCallExpression)expression);
                }

                throw new NotSupportedException($"The expression {expression} cannot be written as an OData filter.");
            }

            /// <summary>
            /// A side that is a known true/false drops out: false || x is x, true && x is x, so the
            /// app's "start from false, or in each child" filters stay short.
            /// </summary>
            private Term VisitLogical(BinaryExpression binary, bool isAnd)
            {
                foreach (var (known, other) in new[] { (binary.Left, binary.Right), (binary.Right, binary.Left) })
                {
                    if (!HasFreeParameters(known) && Evaluate(known) is bool value)
                    {
                        return value == isAnd ? Visit(other) : new Term(FormatLiteral(value, null), PrimaryPrecedence);
                    }
                }

                return isAnd
                    ? VisitBinary(binary, "and", AndPrecedence, true)
                    : VisitBinary(binary, "or", OrPrecedence, true);
            }

            private Term VisitBinary(BinaryExpression binary, string op, int precedence, bool associative)
            {
                return Combine(Visit(binary.Left), op, Visit(binary.Right), precedence, associative);
            }

            /// <summary>
            /// Enum properties reach comparisons as numbers (Convert(x.Status) == 1); the number
            /// is written as the enum member.
            /// </summary>
            private Term VisitComparison(BinaryExpression binary, string op, int precedence)
            {
                var left = StripConvert(binary.Left);
                var right = StripConvert(binary.Right);
                var enumType = GetEnumType(left.Type) ?? GetEnumType(right.Type);
                return Combine(VisitOperand(left, enumType), op, VisitOperand(right, enumType), precedence, false);
            }

            private Term VisitOperand(Expression operand, Type enumType)
            {
                return HasFreeParameters(operand)
                    ? Visit(operand)
                    : new Term(FormatLiteral(Evaluate(operand), enumType), PrimaryPrecedence);
            }

            private static Term Combine(Term left, string op, Term right, int precedence, bool associative)
            {
                var rightText = right.Precedence < precedence || (right.Precedence == precedence && !associative)
                    ? "(" + right.Text + ")"
                    : right.Text;
                return new Term(Wrap(left, precedence) + " " + op + " " + rightText, precedence);
            }

            private static string Wrap(Term term, int precedence)
            {
                return term.Precedence < precedence ? "(" + term.Text + ")" : term.Text;
            }

            /// <summary>
            /// x.Roll.ServiceId is Roll/ServiceId; inside a lambda, c.ChildId is c/ChildId.
            /// Nullable .Value is the value itself, .HasValue is "ne null".
            /// </summary>
            private Term VisitMember(MemberExpression member)
            {
                if (member.Expression != null && Nullable.GetUnderlyingType(member.Expression.Type) != null)
                {
                    if (member.Member.Name == nameof(Nullable<int>.Value))
                    {
                        return Visit(member.Expression);
                    }

                    if (member.Member.Name == nameof(Nullable<int>.HasValue))
                    {
                        return new Term(Wrap(Visit(member.Expression), EqualityPrecedence) + " ne null", EqualityPrecedence);
                    }
                }

                var owner = StripConvert(member.Expression);
                if (owner is ParameterExpression parameter)
                {
                    var rangeVariable = _rangeVariables[parameter];
                    return new Term(rangeVariable == null ? member.Member.Name : rangeVariable + "/" + member.Member.Name,
                        PrimaryPrecedence);
                }

                // A member read on a non-parameter operand becomes one more path segment, so
                // x.Name.Length gives Name/Length and x.Date.Year gives Date/Year in this stub,
                // whereas Simple.OData.Client writes them as the functions length(Name) and
                // year(Date).
                return new Term(Visit(owner).Text + "/" + member.Member.Name, PrimaryPrecedence);
            }

            /// <summary>
            /// Only Any, All, string Contains, StartsWith and EndsWith, and a captured list's
            /// Contains are written here; any other call throws at the end. Simple.OData.Client
            /// also writes calls such as ToLower or ToUpper as the OData tolower and toupper
            /// functions.
            /// </summary>
            private Term VisitCall(MethodCallExpression call)
            {
                var method = call.Method;
                if (method.DeclaringType == typeof(Enumerable)
                    && (method.Name == nameof(Enumerable.Any) || method.Name == nameof(Enumerable.All)))
                {
                    return VisitLambdaOperator(call, method.Name.ToLowerInvariant());
                }

                if (method.DeclaringType == typeof(string) && call.Object != null && call.Arguments.Count == 1)
                {
                    switch (method.Name)
                    {
                        case nameof(string.Contains):
                            return VisitStringFunction("contains", call);
                        case nameof(string.StartsWith):
                            return VisitStringFunction("startswith", call);
                        case nameof(string.EndsWith):
                            return VisitStringFunction("endswith", call);
                    }
                }

                if (method.Name == nameof(Enumerable.Contains))
                {
                    return VisitIn(call);
                }

                throw new NotSupportedException($"The method {method.DeclaringType?.Name}.{method.Name} cannot be written as an OData filter.");
            }

            /// <summary>
            /// source.Any() is source/any(); source.Any(c => ...) is source/any(c:...), the same for All.
            /// </summary>
            private Term VisitLambdaOperator(MethodCallExpression call, string op)
            {
                var source = Visit(call.Arguments[0]).Text;
                if (call.Arguments.Count == 1)
                {
                    return new Term(source + "/" + op + "()", PrimaryPrecedence);
                }

                var lambda = (LambdaExpression)StripConvert(call.Arguments[1]);
                var parameter = lambda.Parameters[0];
                var rangeVariable = NewRangeVariable(parameter);
                _rangeVariables[parameter] = rangeVariable;
                try
                {
                    return new Term(source + "/" + op + "(" + rangeVariable + ":" + Visit(lambda.Body).Text + ")",
                        PrimaryPrecedence);
                }
                finally
                {
                    _rangeVariables.Remove(parameter);
                }
            }

            private Term VisitStringFunction(string function, MethodCallExpression call)
            {
                return new Term(function + "(" + Visit(call.Object).Text + "," + Visit(call.Arguments[0]).Text + ")",
                    PrimaryPrecedence);
            }

            /// <summary>
            /// A captured list's Contains(x.Prop) is "Prop in (v1,v2)" (enum members there are plain
            /// 'Member': the service reads the list as JSON); an empty list matches nothing. Covers Enumerable.Contains, a collection's own Contains and, for arrays,
            /// MemoryExtensions.Contains over the span the compiler makes.
            /// </summary>
            private Term VisitIn(MethodCallExpression call)
            {
                Expression source;
                Expression item;
                if (call.Object == null && call.Arguments.Count == 2)
                {
                    source = call.Arguments[0];
                    item = call.Arguments[1];
                }
                else if (call.Object != null && call.Arguments.Count == 1)
                {
                    source = call.Object;
                    item = call.Arguments[0];
                }
                else
                {
                    throw new NotSupportedException($"The call {call} cannot be written as an OData filter.");
                }

                source = StripSpanConversion(source);
                if (HasFreeParameters(source) || !typeof(IEnumerable).IsAssignableFrom(source.Type))
                {
                    throw new NotSupportedException($"The call {call} cannot be written as an OData filter: only a captured list's Contains is.");
                }

                var values = ((IEnumerable)Evaluate(source))?.Cast<object>().ToList() ?? new List<object>();
                if (values.Count == 0)
                {
                    return new Term("false", PrimaryPrecedence);
                }

                item = StripConvert(item);
                var enumType = GetEnumType(item.Type);
                return new Term(Wrap(Visit(item), PrimaryPrecedence) + " in ("
                                + string.Join(",", values.Select(v => FormatLiteral(v, enumType, false))) + ")",
                    RelationalPrecedence);
            }

            private static Expression StripSpanConversion(Expression expression)
            {
                while (true)
                {
                    expression = StripConvert(expression);
                    if (expression is MethodCallExpression call && call.Method.Name == "op_Implicit" && call.Arguments.Count == 1)
                    {
                        expression = call.Arguments[0];
                        continue;
                    }

                    return expression;
                }
            }

            private string NewRangeVariable(ParameterExpression parameter)
            {
                var name = parameter.Name;
                if (string.IsNullOrEmpty(name) || !(char.IsLetter(name[0]) || name[0] == '_')
                                               || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
                {
                    name = "x";
                }

                var candidate = name;
                for (var i = 1; _rangeVariables.ContainsValue(candidate); i++)
                {
                    candidate = name + i.ToString(CultureInfo.InvariantCulture);
                }

                return candidate;
            }

            private static Type GetEnumType(Type type)
            {
                type = Nullable.GetUnderlyingType(type) ?? type;
                return type.IsEnum ? type : null;
            }

            /// <summary>
            /// OData v4 literals. Enums are Namespace.Type'Member' with the service's name for the
            /// type ('Member' alone if the metadata has none); dates are unquoted ISO 8601 with
            /// offset; DateTime is taken as DateTimeOffset (UTC if its Kind says so, else local).
            /// </summary>
            private string FormatLiteral(object value, Type enumType, bool qualifyEnum = true)
            {
                if (value == null)
                {
                    return "null";
                }

                if (enumType != null && !(value is Enum))
                {
                    value = Enum.ToObject(enumType, value);
                }

                switch (value)
                {
                    case Enum enumValue:
                        var member = enumValue.ToString().Replace(" ", string.Empty);
                        var typeName = qualifyEnum ? _metadata?.QualifyEnumType(enumValue.GetType()) : null;
                        return typeName == null ? "'" + member + "'" : typeName + "'" + member + "'";
                    case string text:
                        return "'" + text.Replace("'", "''") + "'";
                    case char character:
                        return "'" + (character == '\'' ? "''" : character.ToString()) + "'";
                    case bool boolean:
                        return boolean ? "true" : "false";
                    case DateTimeOffset dateTimeOffset:
                        return FormatDateTimeOffset(dateTimeOffset);
                    case DateTime dateTime:
                        return FormatDateTimeOffset(new DateTimeOffset(dateTime));
                    case TimeSpan timeSpan:
                        return "duration'" + XmlConvert.ToString(timeSpan) + "'";
                    case Guid guid:
                        return guid.ToString("D");
                    case double number:
                        return FormatFloatingPoint(number);
                    case float number:
                        return FormatFloatingPoint(number);
                    case decimal number:
                        return number.ToString(CultureInfo.InvariantCulture);
                    case IFormattable number when value.GetType().IsPrimitive:
                        return number.ToString(null, CultureInfo.InvariantCulture);
                }

                throw new NotSupportedException($"A value of type {value.GetType().Name} cannot be written as an OData literal.");
            }

            private static string FormatDateTimeOffset(DateTimeOffset value)
            {
                var text = value.ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
                return text + (value.Offset == TimeSpan.Zero ? "Z" : value.ToString("zzz", CultureInfo.InvariantCulture));
            }

            private static string FormatFloatingPoint(double value)
            {
                if (double.IsNaN(value))
                {
                    return "NaN";
                }

                if (double.IsInfinity(value))
                {
                    return value > 0 ? "INF" : "-INF";
                }

                return value.ToString("R", CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Reads a value that depends on no lambda parameter: constants and captured variables
            /// by reflection, anything else by compiling it.
            /// </summary>
            private static object Evaluate(Expression expression)
            {
                switch (expression)
                {
                    case ConstantExpression constant:
                        return constant.Value;
                    case MemberExpression member when member.Member is FieldInfo field:
                        return field.GetValue(member.Expression == null ? null : Evaluate(member.Expression));
                    case MemberExpression member when member.Member is PropertyInfo property:
                        return property.GetValue(member.Expression == null ? null : Evaluate(member.Expression));
                }

                return Expression.Lambda<Func<object>>(Expression.Convert(expression, typeof(object))).Compile()();
            }

            /// <summary>
            /// Whether the expression uses a lambda parameter that it does not declare itself.
            /// </summary>
            private static bool HasFreeParameters(Expression expression)
            {
                var finder = new FreeParameterFinder();
                finder.Visit(expression);
                return finder.Found;
            }

            private sealed class FreeParameterFinder : ExpressionVisitor
            {
                private readonly HashSet<ParameterExpression> _declared = new HashSet<ParameterExpression>();

                public bool Found { get; private set; }

                protected override Expression VisitLambda<TDelegate>(Expression<TDelegate> node)
                {
                    _declared.UnionWith(node.Parameters);
                    return base.VisitLambda(node);
                }

                protected override Expression VisitParameter(ParameterExpression node)
                {
                    if (!_declared.Contains(node))
                    {
                        Found = true;
                    }

                    return node;
                }
            }

            private readonly struct Term
            {
                public Term(string text, int precedence)
                {
                    Text = text;
                    Precedence = precedence;
                }

                public string Text { get; }

                public int Precedence { get; }
            }
        }
    }
}
