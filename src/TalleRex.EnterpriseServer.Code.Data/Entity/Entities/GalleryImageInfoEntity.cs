/*
 * Maps a GalleryImageInfo row, the metadata for one image in a gallery album. It stores a document
 * Guid, an external path, titles and hashtags, and creation and update details.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("GalleryImageInfo")]
    public class GalleryImageInfoEntity
    {
        [Key]
        public long Id { get; set; }
        /// <summary>
        /// GalleryAlbumId is a non-nullable long matching the album's long key, so every image must
        /// belong to an existing album.
        /// </summary>
        public long GalleryAlbumId { get; set; }
        public Guid IdDocument { get; set; }
        /// <summary>
        /// ExternalPath and Hashtags have no length cap, unlike the 100-character name and title
        /// fields.
        /// </summary>
        public string ExternalPath { get; set; }
        [StringLength(100)]
        public string Name { get; set; }
        /// <summary>
        /// DateOfCreation, CreatedDate and UpdatedDate are non-null datetime columns. Each must be
        /// set to a date within SQL Server's datetime range before saving.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime DateOfCreation { get; set; }
        [StringLength(100)]
        public string Title { get; set; }
        public string Hashtags { get; set; }
        /// <summary>
        /// Nothing in this mapping limits how many images in one album have IsMainImage set.
        /// </summary>
        public bool IsMainImage { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime UpdatedDate { get; set; }
        public int CreatedBy { get; set; }
        public int UpdatedBy { get; set; }
        [StringLength(100)]
        public string PropertyName { get; set; }

        [ForeignKey("GalleryAlbumId")]
        [InverseProperty("GalleryImageInfo")]
        public virtual GalleryAlbumEntity GalleryAlbum { get; set; }
    }
}
