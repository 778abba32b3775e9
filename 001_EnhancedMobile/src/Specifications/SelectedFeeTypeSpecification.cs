using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Enhanced.Mobile.Forms.Dto;

namespace Enhanced.Mobile.Specifications
{
    /// <summary>
    /// The fee types whose ids are given, as an OData filter.
    /// </summary>
    public sealed class SelectedFeeTypeSpecification
    {
        public SelectedFeeTypeSpecification(IEnumerable<int> feeTypeIds)
        {
            // Copied, so a later change to the caller's set does not change the filter.
            var selectedFeeTypeIds = feeTypeIds.ToList();
            Predicate = ft => selectedFeeTypeIds.Contains(ft.FeeTypeId);
        }

        public Expression<Func<FeeType, bool>> Predicate { get; }
    }
}
