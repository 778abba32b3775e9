/*
 * Adds to Child four lists of related records (daily journals, observations, images and services),
 * each null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ApiChild : Child
    {
        #region Properties

        public virtual List<DailyJournal> DailyJournals { get; set; }
        public virtual List<Observation> Observations { get; set; }
        public virtual List<ChildImage> Images { get; set; }
        public virtual List<ApiService> Services { get; set; }

        #endregion
    }
}
