// Stand-in for MvvmCross's expression parsing in fluent bindings (written from this app's calls): the
// property path written in a lambda, vm => vm.ImagesViewModel.ShowImageCommand giving
// "ImagesViewModel.ShowImageCommand" and v => v.Visibility giving "Visibility".
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace MvvmCross.Binding.BindingContext
{
    internal static class MvxBindingExpressionPath
    {
        public static string From(LambdaExpression expression)
        {
            var names = new List<string>();
            var body = expression.Body;
            while (true)
            {
                if (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                {
                    body = unary.Operand;
                    continue;
                }

                if (body is MemberExpression member)
                {
                    names.Insert(0, member.Member.Name);
                    body = member.Expression;
                    continue;
                }

                if (body is ParameterExpression)
                {
                    return names.Count == 0 ? "." : string.Join(".", names);
                }

                throw new ArgumentException($"A binding path must be a chain of properties, not {expression}.", nameof(expression));
            }
        }
    }
}
