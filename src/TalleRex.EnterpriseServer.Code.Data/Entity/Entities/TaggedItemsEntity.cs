/*
 * Maps a TaggedItems row recording that a user attached a tag to an item; the tag and the linked
 * item are each stored as a type number plus an ID, with no foreign keys, and one index per column
 * supports filtering by any single one.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The first two index names say TagItem but cover the LinkedItem columns.
    /// </summary>
    [Index("LinkedItemId", Name = "IX_TaggedItems_TagItemId")]
    [Index("LinkedItemType", Name = "IX_TaggedItems_TagItemType")]
    [Index("TagType", Name = "IX_TaggedItems_TagType")]
    [Index("TagTypeId", Name = "IX_TaggedItems_TagTypeId")]
    [Index("UserId", Name = "IX_TaggedItems_UserId")]
    [Table("TaggedItems")]
    public class TaggedItemsEntity
    {
        [Key]
        public long ID { get; set; }

        public int UserId { get; set; }

        public int TagType { get; set; }

        public int TagTypeId { get; set; }

        public int LinkedItemType { get; set; }

        public int LinkedItemId { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        public string TagTypeName { get; set; }
    }
}
