/*
 * Maps a certificate row and its two child tables. History and log rows point back through their
 * CertificateId foreign keys, and those rows fill the matching collections here. UserId, CreatedBy
 * and UpdatedBy are plain integers with no navigation, so this entity declares no user foreign
 * key.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("Certificates")]
    public class CertificatesEntity
    {
        [Key]
        public int ID { get; set; }

        public int UserId { get; set; }
        
        public string Description { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime UpdatedDate { get; set; }
        
        public bool IsPrivate { get; set; }

        public int UpdatedBy { get; set; }

        public int CreatedBy { get; set; }
        
        [StringLength(512)]
        public string ObjectName { get; set; }
        
        [StringLength(512)]
        public string Version { get; set; }
        
        /// <summary>
        /// DeletedAt and Expires are nullable, so a row can carry no deletion or expiry time, while
        /// CreatedDate and UpdatedDate are required.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? DeletedAt { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime? Expires { get; set; }
        
        [StringLength(512)]
        public string PasswordName { get; set; }
        
        [StringLength(256)]
        public string Subject { get; set; }

        [StringLength(256)]
        public string SubjectAlternativeNames { get; set; }
        
        /// <summary>
        /// Both collections start as empty lists, so code can add children to a new certificate
        /// without a null check.
        /// </summary>
        [InverseProperty("Certificate")]
        public virtual ICollection<CertificatesHistoryEntity> CertificatesHistory { get; set; } = new List<CertificatesHistoryEntity>();
        
        [InverseProperty("Certificate")]
        public virtual ICollection<CertificatesLogEntity> CertificatesLog { get; set; } = new List<CertificatesLogEntity>();

    }
}
