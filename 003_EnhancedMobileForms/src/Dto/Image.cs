/*
 * Base for child, daily journal and observation images: a DatabaseId, an ImageId and a date, with
 * each subclass adding its owner navigation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Enhanced.Mobile.Forms.Dto
{
    public class Image
    {
        #region Properties

        [Required] public virtual int DatabaseId { get; set; }
        [Required] public virtual int ImageId { get; set; }
        [Required] public virtual DateTimeOffset Date { get; set; }

        #endregion
    }
}
