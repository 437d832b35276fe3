/*
 * Maps a ticket board routing row owned by one user. The string columns have no StringLength, so
 * they are not length-capped by this mapping.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("TicketBoardRouting")]
    public partial class TicketBoardRoutingEntity
    {
        [Key]
        public int Id { get; set; }
        public int UserID { get; set; }
        /// <summary>
        /// Request, CompanyIdentifier, Validation and SourceBoardIds are required strings whose
        /// internal format is not defined by this entity.
        /// </summary>
        public string Request { get; set; } = null!;
        /// <summary>
        /// Nullable, so a row can exist with no destination board.
        /// </summary>
        public int? DestinationBoardId { get; set; }
        public string CompanyIdentifier { get; set; } = null!;
        public string Validation { get; set; } = null!;
        public string SourceBoardIds { get; set; } = null!;
        public bool SendToSocProcessor { get; set; }

        /// <summary>
        /// Required link through UserID, paired with UsersEntity.TicketBoardRouting.
        /// </summary>
        [ForeignKey("UserID")]
        [InverseProperty("TicketBoardRouting")]
        public virtual UsersEntity User { get; set; } = null!;
    }
}
