// Stand-in for Simple.OData.Client's fluent typed request (what For<T>() returns), written from this
// app's calls: Filter, Expand, Select, OrderByDescending/ThenByDescending, FindEntriesAsync and
// FindEntryAsync.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Simple.OData.Client
{
    public class BoundClient<T>
        where T : class
    {
        private readonly ODataClient _client;
        private readonly List<LambdaExpression> _expands = new List<LambdaExpression>();
        private readonly List<LambdaExpression> _selects = new List<LambdaExpression>();
        private readonly List<string> _orderings = new List<string>();
        private Expression<Func<T, bool>> _filter;

        internal BoundClient(ODataClient client)
        {
            _client = client;
        }

        /// <summary>
        /// $filter; each further call must hold as well ("and").
        /// </summary>
        public BoundClient<T> Filter(Expression<Func<T, bool>> predicate)
        {
            _filter = _filter == null ? predicate : ODataExpression<T>.Combine(_filter, predicate, Expression.AndAlso);
            return this;
        }

        public BoundClient<T> Filter(ODataExpression<T> expression)
        {
            return Filter(expression.Predicate);
        }

        /// <summary>
        /// $expand of navigation paths: x => x.Images, x => x.Roll.Service,
        /// x => x.Services.Select(s => s.Rolls).
        /// </summary>
        public BoundClient<T> Expand(params Expression<Func<T, object>>[] expressions)
        {
            _expands.AddRange(expressions);
            return this;
        }

        /// <summary>
        /// $select of properties: x => x.Title, x => new { x.A, x.B }; a property below a
        /// navigation (x => x.Images.Select(i => i.Date)) is selected inside that navigation's
        /// expand.
        /// </summary>
        public BoundClient<T> Select(params Expression<Func<T, object>>[] expressions)
        {
            _selects.AddRange(expressions);
            return this;
        }

        public BoundClient<T> OrderByDescending(Expression<Func<T, object>> expression)
        {
            _orderings.Add(ODataQueryFormatter.FormatPath(expression) + " desc");
            return this;
        }

        public BoundClient<T> ThenByDescending(Expression<Func<T, object>> expression)
        {
            return OrderByDescending(expression);
        }

        /// <summary>
        /// Every entry that the request matches (all pages).
        /// </summary>
        public async Task<IEnumerable<T>> FindEntriesAsync(CancellationToken cancellationToken = default)
        {
            var uri = await GetCommandTextAsync(null, cancellationToken);
            return await _client.ReadEntriesAsync<T>(uri, cancellationToken);
        }

        /// <summary>
        /// The first entry that the request matches ($top=1), or null when none does.
        /// </summary>
        public async Task<T> FindEntryAsync(CancellationToken cancellationToken = default)
        {
            var uri = await GetCommandTextAsync(1, cancellationToken);
            return (await _client.ReadEntriesAsync<T>(uri, cancellationToken)).FirstOrDefault();
        }

        /// <summary>
        /// The entity set with the query options, relative to the service root.
        /// </summary>
        private async Task<string> GetCommandTextAsync(int? top, CancellationToken cancellationToken)
        {
            var metadata = await _client.GetMetadataAsync(cancellationToken);
            var options = new List<KeyValuePair<string, string>>();
            if (_filter != null)
            {
                options.Add(new KeyValuePair<string, string>("$filter", ODataQueryFormatter.FormatFilter(_filter, metadata)));
            }

            var selectExpand = ODataQueryFormatter.BuildSelectExpand(_expands, _selects);
            if (selectExpand.Expands.Count > 0)
            {
                options.Add(new KeyValuePair<string, string>("$expand", selectExpand.FormatExpand()));
            }

            var select = selectExpand.FormatSelect();
            if (select != null)
            {
                options.Add(new KeyValuePair<string, string>("$select", select));
            }

            if (_orderings.Count > 0)
            {
                options.Add(new KeyValuePair<string, string>("$orderby", string.Join(",", _orderings)));
            }

            if (top.HasValue)
            {
                options.Add(new KeyValuePair<string, string>("$top", top.Value.ToString()));
            }

            var entitySet = _client.GetEntitySetName(typeof(T), metadata);
            return options.Count == 0
                ? entitySet
                : entitySet + "?" + string.Join("&", options.Select(o => o.Key + "=" + Uri.EscapeDataString(o.Value)));
        }
    }
}
