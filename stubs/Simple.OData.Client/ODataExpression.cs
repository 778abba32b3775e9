// Stand-in for Simple.OData.Client's ODataExpression<T>, written from this app's calls: a filter
// predicate that can be built up with | before it is given to Filter.
using System;
using System.Linq.Expressions;

namespace Simple.OData.Client
{
    public class ODataExpression<T>
    {
        public ODataExpression(Expression<Func<T, bool>> predicate)
        {
            Predicate = predicate;
        }

        internal Expression<Func<T, bool>> Predicate { get; }

        /// <summary>
        /// Either predicate holds (OData "or").
        /// </summary>
        public static ODataExpression<T> operator |(ODataExpression<T> left, ODataExpression<T> right)
        {
            return new ODataExpression<T>(Combine(left.Predicate, right.Predicate, Expression.OrElse));
        }

        /// <summary>
        /// Joins two predicates over one parameter: the right body is rewritten to use the left
        /// parameter.
        /// </summary>
        internal static Expression<Func<T, bool>> Combine(Expression<Func<T, bool>> left,
            Expression<Func<T, bool>> right, Func<Expression, Expression, BinaryExpression> combine)
        {
            var parameter = left.Parameters[0];
            var rightBody = new ParameterReplacer(right.Parameters[0], parameter).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(combine(left.Body, rightBody), parameter);
        }

        private sealed class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly ParameterExpression _to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                _from = from;
                _to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return node == _from ? _to : node;
            }
        }
    }
}
