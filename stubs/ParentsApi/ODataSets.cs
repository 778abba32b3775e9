// Stand-in for the provider's OData service: the entity sets the app reads (children, rolls, daily
// journals, observations, fee types) over the app's own DTO classes, each holding only what the
// calling parent may see (a journal or observation names only the parent's own children);
// $filter, $expand, $select, $orderby and $top run through Microsoft.AspNetCore.OData.
using System.Collections.Generic;
using System.Linq;
using Enhanced.Mobile.Forms.Dto;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;

namespace ParentsApi
{
    public static class ODataSets
    {
        public const string RoutePrefix = "odata";

        /// <summary>
        /// Set names as the app's name resolver finds them: ApiChild and ApiRoll lose their "Api"
        /// prefix and are pluralised; property names are those of the C# classes.
        /// </summary>
        public static IEdmModel Model()
        {
            var builder = new ODataConventionModelBuilder();
            builder.EntitySet<ApiChild>("Children");
            builder.EntitySet<ApiRoll>("Rolls");
            builder.EntitySet<DailyJournal>("DailyJournals");
            builder.EntitySet<Observation>("Observations");
            builder.EntitySet<FeeType>("FeeTypes");
            // Images are entities by their ImageId; the sync database is not served.
            builder.EntityType<Image>().HasKey(i => i.ImageId);
            builder.EntityType<FeeType>().Ignore(f => f.Database);
            builder.EntityType<BookingPattern>().Ignore(b => b.Database);
            return builder.GetEdmModel();
        }
    }

    [Route(ODataSets.RoutePrefix)]
    public sealed class SetsController : ODataController
    {
        private const int MaxNodes = 10000;
        private readonly Store _store;

        public SetsController(Store store)
        {
            _store = store;
        }

        private ParentRecord Parent => Api.Caller(HttpContext);

        private IQueryable<T> Visible<T>(System.Func<ParentRecord, IEnumerable<T>> items)
        {
            lock (_store.Gate)
            {
                return items(Parent).ToList().AsQueryable();
            }
        }

        [HttpGet("Children")]
        [EnableQuery(MaxExpansionDepth = 6, MaxAnyAllExpressionDepth = 4, MaxNodeCount = MaxNodes)]
        public IQueryable<ApiChild> Children() => Visible(p => _store.ChildrenOf(p));

        [HttpGet("Rolls")]
        [EnableQuery(MaxExpansionDepth = 6, MaxAnyAllExpressionDepth = 4, MaxNodeCount = MaxNodes)]
        public IQueryable<ApiRoll> Rolls() => Visible(p => _store.ServicesOf(p).SelectMany(s => _store.Services[s].Rolls));

        [HttpGet("DailyJournals")]
        [EnableQuery(MaxExpansionDepth = 6, MaxAnyAllExpressionDepth = 4, MaxNodeCount = MaxNodes)]
        public IQueryable<DailyJournal> DailyJournals() => Visible(p =>
        {
            var children = _store.ChildrenOf(p).ToList();
            return _store.Journals.Where(j => j.Children.Any(children.Contains)).Select(j => new DailyJournal
            {
                DatabaseId = j.DatabaseId, DailyJournalId = j.DailyJournalId, RollId = j.RollId, Date = j.Date, Title = j.Title, Status = j.Status,
                WhatHappened = j.WhatHappened, Reflection = j.Reflection, IntentionalTeaching = j.IntentionalTeaching, Roll = j.Roll, Images = j.Images,
                Children = j.Children.Where(children.Contains).ToList(),
            });
        });

        [HttpGet("Observations")]
        [EnableQuery(MaxExpansionDepth = 6, MaxAnyAllExpressionDepth = 4, MaxNodeCount = MaxNodes)]
        public IQueryable<Observation> Observations() => Visible(p =>
        {
            var children = _store.ChildrenOf(p).ToList();
            return _store.Observations.Where(o => o.Children.Any(children.Contains)).Select(o => new Observation
            {
                DatabaseId = o.DatabaseId, ObservationId = o.ObservationId, Date = o.Date, Title = o.Title, Status = o.Status, Observations = o.Observations,
                Reflection = o.Reflection, IntentionalTeaching = o.IntentionalTeaching, Roll = o.Roll, Images = o.Images,
                Children = o.Children.Where(children.Contains).ToList(),
                FrameworkSectionItems = o.FrameworkSectionItems.Where(f => f.Child == null || children.Contains(f.Child)).ToList(),
            });
        });

        [HttpGet("FeeTypes")]
        [EnableQuery(MaxExpansionDepth = 6, MaxAnyAllExpressionDepth = 4, MaxNodeCount = MaxNodes)]
        public IQueryable<FeeType> FeeTypes() => Visible(p => _store.FeeTypes.Values.Where(f => _store.ServicesOf(p).Contains(f.Service.ServiceId)));
    }
}
