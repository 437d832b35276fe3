/*
 * Records an organization's agreement response with contact details, display counters and an
 * optional attestation id. Id is a string key, so EF Core does not generate it and the caller must
 * set it. The OrganizationId index is not unique, so one organization can hold many rows.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("CloudAgreementAcceptances")]
    [Index(nameof(OrganizationId), Name = "IX_CloudAgreementAcceptances_OrganizationId")]
    public class CloudAgreementAcceptancesEntity
    {
        [Key]
        [StringLength(256)]
        public string Id { get; set; }

        public int OrganizationId { get; set; }
        
        public bool Accepted { get; set; }
        
        [StringLength(50)]
        public string FirstName { get; set; }
        
        [StringLength(50)]
        public string LastName { get; set; }
        
        [StringLength(256)]
        public string Email { get; set; }
        
        [StringLength(20)]
        public string Phone { get; set; }
        
        /// <summary>
        /// Fifteen characters fit a dotted IPv4 address such as 255.255.255.255.
        /// </summary>
        [StringLength(15)]
        public string Ip { get; set; }
        
        [StringLength(256)]
        public string AntiForgeryKey { get; set; }
        
        [StringLength(512)]
        public string AgreementUrl { get; set; }

        /// <summary>
        /// DateAgreedUtc is nullable while LastDispayTime is required, so a row can hold no
        /// agreement date.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? DateAgreedUtc { get; set; }

        public int QuantityOfAgreementDisplay { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime LastDispayTime { get; set; }
        
        public int PeriodOfDisplayingInSec { get; set; }

        public Guid? AttestationId { get; set; }

    }
}
