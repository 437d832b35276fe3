/*
 * Maps a suspension record keyed by the service item's own ID; DatabaseGeneratedOption.None makes
 * the caller supply ItemId, so an item can hold at most one record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("SuspendedServiceItems")]
    public class SuspendedServiceItemsEntity
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ItemId { get; set; }

        public byte SuspendOrigin { get; set; }

        public DateTime SuspendedDate { get; set; }

        public int? SuspendedByUserId { get; set; }

        public string ProviderStateData { get; set; }
    }
}
