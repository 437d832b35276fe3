/*
 * Maps the UsedStorageSpaces table as keyless. Entity Framework Core can query it, but cannot
 * track, insert or update its rows through SaveChanges.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Keyless]
    [Table("UsedStorageSpaces")]
    public partial class UsedStorageSpacesEntity
    {
        public int? StorageSpaceId { get; set; }
    }
}
