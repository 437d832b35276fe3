/*
 * Maps a row of the RDSCollectionUsers table for Entity Framework Core, linking one account to one
 * RDS collection. AccountID and RdsCollectionID are the foreign keys behind the Account and
 * RdsCollection navigations. Each navigation is paired with the RDSCollectionUsers collection on
 * the other entity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[System.ComponentModel.DataAnnotations.Schema.Table("RDSCollectionUsers")]
public class RDSCollectionUsersEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    public int ID { get; set; }

    public int RdsCollectionID { get; set; }

    public int AccountID { get; set; }

    /// <summary>
    /// These flags are nullable, so a row may hold no value for them, and readers must treat null
    /// apart from false.
    /// </summary>
    public bool? NewRecord { get; set; }

    public bool? MarkedForDeletion { get; set; }

    public bool? IsLocalAdmin { get; set; }

    public bool? AdminNewRecord { get; set; }

    public bool? AdminMarkedForDeletion { get; set; }

    [ForeignKey("AccountID")]
    [InverseProperty("RDSCollectionUsers")]
    public virtual ExchangeAccountsEntity Account { get; set; }

    [ForeignKey("RdsCollectionID")]
    [InverseProperty("RDSCollectionUsers")]
    public virtual RDSCollectionsEntity RdsCollection { get; set; }
}
