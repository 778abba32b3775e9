/*
 * Names a database by int id, name and Guid, and lists its contacts, rolls, services and service
 * groups. Many DTOs here refer back to it through a DatabaseId and a Database navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Dynamic;

namespace Enhanced.Mobile.Forms.Dto
{
    public class Database
    {
        #region Properties

        [Required] public virtual int DatabaseId { get; set; }
        public virtual string Name { get; set; }
        [Required] public virtual Guid Guid { get; set; }

        #region Navigation

        public virtual List<Contact> Contacts { get; set; }
        public virtual List<Roll> Rolls { get; set; }
        public virtual List<Service> Services { get; set; }
        public virtual List<ServiceGroup> ServiceGroups { get; set; }

        #endregion

        #endregion
    }
}
