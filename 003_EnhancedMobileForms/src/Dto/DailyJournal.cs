/*
 * A dated journal entry for a roll, with title, status and three free-text sections, linked to the
 * children it covers and to its images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class DailyJournal
    {
        #region Properties

        /// <summary>
        /// Unlike most DTOs here, DatabaseId is a required int, with no Database navigation and no
        /// SyncId, orphan flag or Version.
        /// </summary>
        [Required] public virtual int DatabaseId { get; set; }
        [Required] public virtual int DailyJournalId { get; set; }
        public virtual int? RollId { get; set; }
        [Required] public virtual DateTimeOffset Date { get; set; }
        public virtual string Title { get; set; }
        [Required] public virtual ProgramJournalStatus Status { get; set; }
        public virtual string WhatHappened { get; set; }
        public virtual string Reflection { get; set; }
        public virtual string IntentionalTeaching { get; set; }

        #region Navigation

        public virtual Roll Roll { get; set; }
        public virtual List<ApiChild> Children { get; set; }
        public virtual List<DailyJournalImage> Images { get; set; }

        #endregion

        #endregion
    }
}
