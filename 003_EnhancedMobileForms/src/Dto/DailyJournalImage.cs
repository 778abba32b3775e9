namespace Enhanced.Mobile.Forms.Dto
{
    /// <summary>
    /// An image belonging to one daily journal. It adds only that navigation.
    /// </summary>
    public class DailyJournalImage : Image
    {
        #region Navigation

        public virtual DailyJournal DailyJournal { get; set; }

        #endregion
    }
}
