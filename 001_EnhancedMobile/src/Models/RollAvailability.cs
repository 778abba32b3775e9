/*
 * Mutable availability of a roll on one date: placement counts, limit, open flag, a note and
 * per-child entries keyed by child id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Enhanced.Mobile.Models
{
    public class RollAvailability
    {
        public int ChildrenPlaced { get; set; }

        public string Note { get; set; }

        public bool Open { get; set; }

        public int PlaceLimit { get; set; }

        public decimal UtilisedPlaces { get; set; }

        public IDictionary<int, ChildDateValue> ChildDateValues { get; set; }
    }
}
