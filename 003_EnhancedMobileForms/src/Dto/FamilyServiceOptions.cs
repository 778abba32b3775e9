/*
 * Per-family, per-service print, statement and receipt choices, linking a Family and a Service
 * through nullable ids and navigations. Besides the usual sync fields, it is the only DTO here
 * with a nullable RemoteIdInt.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class FamilyServiceOptions
    {
        #region Properties

        public virtual int? FamilyId { get; set; }
        public virtual int? ServiceId { get; set; }
        /// <summary>
        /// These three choices are required value types; each holds its default when unset, and
        /// that default still passes Required.
        /// </summary>
        [Required] public virtual PrintRunOptions PrintRunOptions { get; set; }
        [Required] public virtual StatementOption StatementOption { get; set; }
        [Required] public virtual ReceiptOption ReceiptOption { get; set; }

        #region Disconnected

        public virtual int? DatabaseId { get; set; }
        [Required] public virtual Guid SyncId { get; set; }
        public virtual int? RemoteIdInt { get; set; }
        [Required] public virtual bool IsOrphanRecord { get; set; }
        [Required] public virtual long Version { get; set; }

        #endregion

        #region Navigation

        public virtual Family Family { get; set; }
        public virtual Service Service { get; set; }
        public virtual Database Database { get; set; }

        #endregion

        #endregion
    }
}
