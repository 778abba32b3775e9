/*
 * Joins a service to a statement account by nullable ids and navigations, and also points to a
 * BankAccount, for which it holds no id.
 */
namespace Enhanced.Mobile.Forms.Dto
{
    public class ServiceStatementAccount
    {
        #region Properties

        public virtual int? ServiceId { get; set; }
        public virtual int? StatementAccountId { get; set; }

        #region Navigation

        public virtual Service Service { get; set; }
        public virtual StatementAccount StatementAccount { get; set; }
        public virtual BankAccount BankAccount { get; set; }

        #endregion

        #endregion
    }
}
