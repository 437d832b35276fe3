/*
 * Maps a GalleryAlbum row: a named album that belongs to a user and holds a collection of image
 * records. Creation and update times and user IDs are stored alongside it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("GalleryAlbum")]
    public class GalleryAlbumEntity
    {
        /// <summary>
        /// GalleryImageInfo starts empty so images can be added to an unsaved album.
        /// </summary>
        public GalleryAlbumEntity()
        {
            GalleryImageInfo = new List<GalleryImageInfoEntity>();
        }

        [Key]
        public long Id { get; set; }
        public int UserId { get; set; }
        [StringLength(100)]
        public string Name { get; set; }
        /// <summary>
        /// Both timestamps are non-null datetime columns. A default DateTime.MinValue falls below
        /// SQL Server's datetime range and fails on save, so both must be set.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime UpdatedDate { get; set; }
        public int CreatedBy { get; set; }
        public int UpdatedBy { get; set; }
        public bool IsPrivate { get; set; }
        /// <summary>
        /// Type is a raw int with no mapping to a named set here.
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// UserId is a non-nullable int, so every album requires an existing user. The user's
        /// GalleryAlbum collection is the other end of this link.
        /// </summary>
        [ForeignKey("UserId")]
        [InverseProperty("GalleryAlbum")]
        public virtual UsersEntity User { get; set; }
        [InverseProperty("GalleryAlbum")]
        public virtual ICollection<GalleryImageInfoEntity> GalleryImageInfo { get; set; }
    }
}
