/*
 * One day's entry within a BookingPattern, with fee details, notes, a kindy flag and up to two
 * in/out time pairs.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class BookingPatternDay
    {
        #region Properties

        public virtual int? BookingPatternId { get; set; }
        /// <summary>
        /// DayIdInt and DayId are stored side by side; nothing here keeps the int in step with the
        /// enum.
        /// </summary>
        [Required] public virtual int DayIdInt { get; set; }
        [Required] public virtual DayId DayId { get; set; }
        public virtual int? FeeTypeId { get; set; }
        public virtual FeeVariant FeeVariant { get; set; }
        public virtual string Notes { get; set; }
        [Required] public virtual bool KindyProgram { get; set; }
        /// <summary>
        /// Nullable times; TimeIn2 and TimeOut2 form a second in/out pair and may be null
        /// independently of the first.
        /// </summary>
        public virtual TimeSpan? TimeIn { get; set; }
        public virtual TimeSpan? TimeOut { get; set; }
        public virtual TimeSpan? TimeIn2 { get; set; }
        public virtual TimeSpan? TimeOut2 { get; set; }

        #region Navigation

        public virtual BookingPattern BookingPattern { get; set; }

        #endregion

        #endregion
    }
}
