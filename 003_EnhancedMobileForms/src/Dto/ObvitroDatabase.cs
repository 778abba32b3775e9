/*
 * Extends Database with a required Modified timestamp and a list of ObvitroLogoImage links to
 * images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class ObvitroDatabase : Database
    {
        #region Properties

        [Required] public virtual DateTimeOffset Modified { get; set; }

        #region Navigation

        public virtual List<ObvitroLogoImage> Images { get; set; }

        #endregion

        #endregion
    }
}
