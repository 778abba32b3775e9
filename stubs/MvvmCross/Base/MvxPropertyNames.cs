// Stand-in for MvvmCross's property-name lookup (written from this app's calls): the name of the
// property in an expression such as () => this.Title.
using System;
using System.Linq.Expressions;

namespace MvvmCross.Base
{
    internal static class MvxPropertyNames
    {
        public static string From(LambdaExpression expression)
        {
            var body = expression.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }

            if (body is MemberExpression member)
            {
                return member.Member.Name;
            }

            throw new ArgumentException($"Expected a property access, got {expression}.", nameof(expression));
        }
    }
}
