/*
 * A bank account record with id, name, active flag and bank, branch, BSB and account number
 * strings. It carries the sync fields found on many DTOs here: a nullable DatabaseId beside a
 * Database navigation, a Guid SyncId, an orphan flag and a long Version.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class BankAccount
    {
        #region Properties

        [Required] public virtual int BankAccountId { get; set; }
        public virtual string Name { get; set; }
        [Required] public virtual bool Active { get; set; }
        public virtual string Bank { get; set; }
        public virtual string Branch { get; set; }
        /// <summary>
        /// Bsb and AccountNumber are strings, so leading zeros are kept; no format or length is
        /// enforced.
        /// </summary>
        public virtual string Bsb { get; set; }
        public virtual string AccountNumber { get; set; }

        #region Disconnected

        public virtual int? DatabaseId { get; set; }
        [Required] public virtual Guid SyncId { get; set; }
        [Required] public virtual bool IsOrphanRecord { get; set; }
        [Required] public virtual long Version { get; set; }
        
        #endregion

        #region Navigation

        /// <summary>
        /// These entries are join records, so each service is reached through an entry's Service
        /// navigation.
        /// </summary>
        public virtual List<ServiceStatementAccount> ServiceStatementAccounts { get; set; }
        public virtual Database Database { get; set; }

        #endregion

        #endregion
    }
}
