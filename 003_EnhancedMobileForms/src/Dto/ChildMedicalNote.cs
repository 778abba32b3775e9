/*
 * A medical note for a child, with class and severity enums, free-text problem, treatment and
 * other fields, and a DailyList flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ChildMedicalNote
    {
        #region Properties

        /// <summary>
        /// The key is named Id, unlike the type-name-plus-Id keys that most DTOs here use.
        /// </summary>
        [Required] public virtual int Id { get; set; }
        public virtual int? ChildId { get; set; }
        [Required] public virtual MedicalClass Class { get; set; }
        [Required] public virtual MedicalSeverity Severity { get; set; }
        public virtual string Problem { get; set; }
        public virtual string Treatment { get; set; }
        public virtual string Other { get; set; }
        [Required] public virtual bool DailyList { get; set; }

        #region Navigation 

        public virtual Child Child { get; set; }

        #endregion

        #endregion
    }
}
