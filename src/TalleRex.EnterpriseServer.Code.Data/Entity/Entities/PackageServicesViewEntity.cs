/*
 * Reads package and service id pairs mapped from PackageServicesView. Being keyless, these rows
 * can be queried but are never change-tracked or saved.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Keyless]
    [Table("PackageServicesView")]
    public class PackageServicesViewEntity
    {
        public int PackageID { get; set; }
        public int ServiceID { get; set; }
    }
}
