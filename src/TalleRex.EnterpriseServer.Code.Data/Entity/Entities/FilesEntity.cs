/*
 * Maps the Files table, which stores a file's content as Base64 text with a name and an optional
 * owner user ID. It is the principal for several attachment and image relationships.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("Files")]
    public class FilesEntity
    {
        /// <summary>
        /// The four child collections start as empty lists, so a new FilesEntity can have
        /// dependents added before it is saved.
        /// </summary>
        public FilesEntity()
        {
            EcPaymentProfileTransactionAttachments = new List<EcPaymentProfileTransactionAttachmentsEntity>();
            EcProductCategories = new List<EcProductCategoriesEntity>();
            EcProducts = new List<EcProductsEntity>();
            EcTransactionAttachments = new List<EcTransactionAttachmentsEntity>();
        }

        [Key]
        public int FileId { get; set; }
        /// <summary>
        /// Base64 maps to the legacy SQL Server text type. The whole encoded content is stored
        /// inline and grows about a third larger than the raw bytes.
        /// </summary>
        [Column(TypeName = "text")]
        public string Base64 { get; set; }
        [StringLength(256)]
        public string Name { get; set; }
        /// <summary>
        /// OwnerUserId is a nullable scalar with no navigation or foreign-key attribute, so
        /// ownership is not enforced by this mapping.
        /// </summary>
        public int? OwnerUserId { get; set; }

        [InverseProperty("File")]
        public virtual ICollection<EcPaymentProfileTransactionAttachmentsEntity> EcPaymentProfileTransactionAttachments { get; set; }
        /// <summary>
        /// Product categories and products reach this file through a navigation named Image, while
        /// the two attachment types use File.
        /// </summary>
        [InverseProperty("Image")]
        public virtual ICollection<EcProductCategoriesEntity> EcProductCategories { get; set; }
        [InverseProperty("Image")]
        public virtual ICollection<EcProductsEntity> EcProducts { get; set; }
        [InverseProperty("File")]
        public virtual ICollection<EcTransactionAttachmentsEntity> EcTransactionAttachments { get; set; }
    }
}
