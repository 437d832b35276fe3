using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// The local key vault of the documentation: each row is one version of a secret (a password, its MFA secret key, a
    /// certificate) under the ObjectName and Version that PasswordsEntity and CertificatesEntity keep. No Azure key vault
    /// is reached from here, so the value is held encrypted under the configured CryptoKey instead.
    /// </summary>
    [Index(nameof(ObjectName), nameof(Version), IsUnique = true, Name = "IX_DocumentationSecrets_ObjectName_Version")]
    [Table("DocumentationSecrets")]
    public class DocumentationSecretsEntity
    {
        [Key]
        public int ID { get; set; }

        [StringLength(512)]
        public string ObjectName { get; set; } = null!;

        [StringLength(512)]
        public string Version { get; set; } = null!;

        /// <summary>
        /// Encrypted; never the plain secret.
        /// </summary>
        public string? Value { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// A disabled version stays readable in the history but is no longer the current one.
        /// </summary>
        public bool Enabled { get; set; } = true;
    }
}

namespace TalleRex.EnterpriseServer.Code.Data.Entity
{
    public partial class EnterpriseServerContext
    {
        public virtual DbSet<DocumentationSecretsEntity> DocumentationSecrets { get; set; }
    }
}
