/*
 * A transaction type with name, active flag and a Credit flag, listing its linked statement
 * accounts, plus the shared sync fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class TransactionType
    {
        #region Properties

        [Required] public virtual int TransactionTypeId { get; set; }
        public virtual string Name { get; set; }
        [Required] public virtual bool Active { get; set; }
        [Required] public virtual bool Credit { get; set; }

        #region Disconnected

        [Required] public virtual Guid SyncId { get; set; }
        public virtual int? DatabaseId { get; set; }
        [Required] public virtual bool IsOrphanRecord { get; set; }
        [Required] public virtual long Version { get; set; }

        #endregion

        #region Navigation

        /// <summary>
        /// This list and StatementAccount.TransactionTypes point at each other directly, with no
        /// join type between them.
        /// </summary>
        public virtual List<StatementAccount> StatementAccounts { get; set; }
        public virtual Database Database { get; set; }

        #endregion

        #endregion
    }
}
