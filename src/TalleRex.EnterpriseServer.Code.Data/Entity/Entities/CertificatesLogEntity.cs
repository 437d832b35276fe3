/*
 * Maps a log entry for a certificate. The required CertificateId foreign key links it to its
 * certificate and fills CertificatesEntity.CertificatesLog, while UserId has no navigation.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("CertificatesLog")]
    public class CertificatesLogEntity
    {
        [Key]
        public int ID { get; set; }
        
        public int CertificateId { get; set; }

        public int UserId { get; set; }
        
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        
        /// <summary>
        /// Comment has no StringLength, so this mapping sets no cap on its length.
        /// </summary>
        public string Comment { get; set; }
        
        [ForeignKey("CertificateId")]
        [InverseProperty("CertificatesLog")]
        public virtual CertificatesEntity Certificate { get; set; }

    }
}
