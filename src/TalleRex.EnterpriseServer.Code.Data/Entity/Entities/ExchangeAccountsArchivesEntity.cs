/*
 * Maps an archive record stored for an account, with a name, path, date, type code and size, and
 * links it to its transfer log entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ExchangeAccountsArchives")]
    public partial class ExchangeAccountsArchivesEntity
    {
        [Key]
        public int ID { get; set; }
        public int AccountID { get; set; }
        public string Name { get; set; }
        public string ArchivePath { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime Date { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Size is a long, so values beyond the int range fit.
        /// </summary>
        public long Size { get; set; }

        [ForeignKey("AccountID")]
        [InverseProperty("ExchangeAccountsArchives")]
        public virtual ExchangeAccountsEntity Account { get; set; }
        /// <summary>
        /// This starts as an empty list, so new instances can add log entries without a null check.
        /// The Archive navigation on ArchiveTransferLogEntity forms the other side.
        /// </summary>
        [InverseProperty("Archive")]
        public virtual ICollection<ArchiveTransferLogEntity> ArchiveTransferLog { get; set; } = new List<ArchiveTransferLogEntity>();
    }
}
