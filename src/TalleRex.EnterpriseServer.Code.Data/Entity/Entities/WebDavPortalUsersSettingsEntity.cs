/*
 * Maps free-form settings text for one Exchange account's WebDAV portal; Settings has no length
 * limit and may be null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("WebDavPortalUsersSettings")]
public class WebDavPortalUsersSettingsEntity
{
    [Key]
    public int ID { get; set; }

    /// <summary>
    /// No index attribute is set on AccountID, so these attributes do not stop several rows from
    /// sharing one account.
    /// </summary>
    public int AccountID { get; set; }

    public string? Settings { get; set; }

    [ForeignKey("AccountID")]
    [InverseProperty("WebDavPortalUsersSettings")]
    public virtual ExchangeAccountsEntity Account { get; set; } = null!;
}
