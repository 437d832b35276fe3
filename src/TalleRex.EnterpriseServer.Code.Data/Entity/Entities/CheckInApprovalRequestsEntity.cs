/*
 * Maps an approval request with optional links to a time entry point and to the approving user.
 * Both use nullable foreign keys, so a request can exist without either. DailyGroupId,
 * WeeklyGroupId and AccountId are plain nullable ints with no declared relationship.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("CheckInApprovalRequests")]
    public class CheckInApprovalRequestsEntity
    {
        [Key]
        public int Id { get; set; }
        
        public int? TimeEntryPointId { get; set; }
        
        /// <summary>
        /// Status is stored as text of up to 50 characters and RequestType as an int. The code that
        /// writes them decides their allowed values, because this mapping constrains neither.
        /// </summary>
        [StringLength(50)]
        public string Status { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime CreatedAt { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime UpdatedAt { get; set; }

        public int RequestType { get; set; }
        
        public int? ApprovedById { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime? ApprovalDate { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime? WeekRangeStart { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime? WeekRangeEnd { get; set; }
        
        public int? DailyGroupId { get; set; }
        
        public int? WeeklyGroupId { get; set; }
        
        public int? AccountId { get; set; }
        
        [ForeignKey("ApprovedById")]
        [InverseProperty("CheckInApprovalRequests")]
        public virtual UsersEntity ApprovedBy { get; set; }
        
        [ForeignKey("TimeEntryPointId")]
        [InverseProperty("CheckInApprovalRequests")]
        public virtual TimeEntryPointsEntity TimeEntryPoint { get; set; }
    }
}
