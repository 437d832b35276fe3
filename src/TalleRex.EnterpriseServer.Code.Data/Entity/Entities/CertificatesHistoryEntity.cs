/*
 * Maps a history row for a certificate. It repeats a subset of the certificate's columns, without
 * ObjectName, Expires, the subject fields or PasswordName, and adds its own HistoryCreatedDate.
 * The required CertificateId foreign key links it to its parent and fills
 * CertificatesEntity.CertificatesHistory.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("CertificatesHistory")]
    public class CertificatesHistoryEntity
    {
        [Key]
        public int ID { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime HistoryCreatedDate { get; set; }
        
        public int CertificateId { get; set; }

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
        public string Version { get; set; }
        
        /// <summary>
        /// CertificateId is a non-nullable int, so every history row needs an existing certificate.
        /// </summary>
        [ForeignKey("CertificateId")]
        [InverseProperty("CertificatesHistory")]
        public virtual CertificatesEntity Certificate { get; set; }
    }
}
