/*
 * Maps a named email signature group with an OrgItemId. It links to Exchange accounts and to email
 * signatures.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("EmailSignatureGroups")]
public partial class EmailSignatureGroupsEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(255)]
    public string Name { get; set; } = null!;

    [StringLength(500)]
    public string? Description { get; set; }

    public int OrgItemId { get; set; }

    /// <summary>
    /// Pairs with ExchangeAccountsEntity.EmailSignatureGroup; EmailSignatureGroupId is the column
    /// on the account side that refers to this group's Id.
    /// </summary>
    [ForeignKey("EmailSignatureGroupId")]
    [InverseProperty("EmailSignatureGroup")]
    public virtual ICollection<ExchangeAccountsEntity> Account { get; set; } = new List<ExchangeAccountsEntity>();

    /// <summary>
    /// This collection and EmailSignaturesEntity.EmailSignatureGroup are both collections, so EF
    /// Core treats them as a many-to-many link. EmailSignatureGroupId names the join column for
    /// this group's side.
    /// </summary>
    [ForeignKey("EmailSignatureGroupId")]
    [InverseProperty("EmailSignatureGroup")]
    public virtual ICollection<EmailSignaturesEntity> EmailSignature { get; set; } = new List<EmailSignaturesEntity>();
}
