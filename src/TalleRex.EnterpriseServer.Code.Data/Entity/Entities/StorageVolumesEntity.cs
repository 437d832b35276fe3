/*
 * Maps a StorageVolumes row describing a volume that belongs to one service through ServiceId,
 * with its path, file system, drive letter, file server and two byte sizes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("StorageVolumes")]
    public class StorageVolumesEntity
    {
        [Key]
        public int ID { get; set; }

        [StringLength(300)]
        public string Name { get; set; }

        public int ServiceId { get; set; }

        public string Path { get; set; }

        [StringLength(50)]
        [Unicode(false)]
        public string FileSystem { get; set; }

        /// <summary>
        /// Held as long because byte counts above about 2 GB would overflow an int.
        /// </summary>
        public long SizeBytesPerformance { get; set; }

        public long SizeBytesCapacity { get; set; }

        [StringLength(330)]
        public string DriveLetter { get; set; }

        [StringLength(255)]
        public string FileServer { get; set; }

        [ForeignKey("ServiceId")]
        [InverseProperty("StorageVolumes")]
        public virtual ServicesEntity Service { get; set; }
    }
}
