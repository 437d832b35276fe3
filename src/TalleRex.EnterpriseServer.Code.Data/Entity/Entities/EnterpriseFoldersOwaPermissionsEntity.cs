/*
 * Maps an EnterpriseFoldersOwaPermissions row that joins one account to one storage folder through
 * two required foreign keys.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("EnterpriseFoldersOwaPermissions")]
    public partial class EnterpriseFoldersOwaPermissionsEntity
    {
        [Key]
        public int ID { get; set; }
        public int FolderID { get; set; }
        public int AccountID { get; set; }

        [ForeignKey("AccountID")]
        [InverseProperty("EnterpriseFoldersOwaPermissions")]
        public virtual ExchangeAccountsEntity Account { get; set; }
        /// <summary>
        /// Both navigations use the same inverse name, and each points to a collection on its own
        /// principal type.
        /// </summary>
        [ForeignKey("FolderID")]
        [InverseProperty("EnterpriseFoldersOwaPermissions")]
        public virtual StorageSpaceFoldersEntity Folder { get; set; }
    }
}
