/*
 * A statement account with name, active and ShowInTotal flags, linked to services through
 * ServiceStatementAccount and to its transaction types, plus the shared sync fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class StatementAccount
    {
        #region Properties

        [Required] public virtual int StatementAccountId { get; set; }
        public virtual string Name { get; set; }
        [Required] public virtual bool Active { get; set; }
        [Required] public virtual bool ShowInTotal { get; set; }

        #region Disconnected

        public virtual int? DatabaseId { get; set; }
        [Required] public virtual Guid SyncId { get; set; }
        [Required] public virtual bool IsOrphanRecord { get; set; }
        [Required] public virtual long Version { get; set; }

        #endregion

        #region Navigation

        /// <summary>
        /// Holds join records, not Service objects, so each service is reached through an entry's
        /// Service navigation.
        /// </summary>
        public virtual List<ServiceStatementAccount> Services { get; set; }
        public virtual List<TransactionType> TransactionTypes { get; set; }
        public virtual Database Database { get; set; }

        #endregion

        #endregion
    }
}
