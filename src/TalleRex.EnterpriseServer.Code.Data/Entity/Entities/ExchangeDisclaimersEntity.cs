/*
 * Holds named disclaimer texts per service item. ItemID is a plain int with no navigation, so this
 * class maps no relationship for it.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

[Table("ExchangeDisclaimers")]
public class ExchangeDisclaimersEntity
{
    [Key]
    public int ExchangeDisclaimerId { get; set; }

    public int ItemID { get; set; }

    [StringLength(300)]
    public string? DisclaimerName { get; set; }

    public string? DisclaimerText { get; set; }
}
