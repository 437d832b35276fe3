/*
 * Represents locations of an organization item in OrganizationLocations. Each location has an
 * optional manager account and its IP address rows, and two separate collections hold the users
 * that point back at it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("OrganizationLocations")]
  public class OrganizationLocationsEntity
  {
    
    [Key]
    public int ID { get; set; }

    public int ItemID { get; set; }

    [StringLength(300)]
    public string LocationName { get; set; }

    [StringLength(300)]
    public string LocationId { get; set; }

    /// <summary>
    /// ManagerAccountId is nullable, so a location can exist without a manager account.
    /// </summary>
    public int? ManagerAccountId { get; set; }

    public bool ExcludeFromManagerRequirement { get; set; }

    public bool UpdateAddressOfAllAssociatedLocationUsers { get; set; }

    public Guid? AzureObjectId { get; set; }

    [StringLength(300)]
    public string LocationCode { get; set; }

    [StringLength(256)]
    public string WebsiteUrl { get; set; }

    [ForeignKey("ManagerAccountId")]
    public ExchangeAccountsEntity ManagerAccount { get; set; }

    [InverseProperty("Location")]
    public virtual ICollection<PackageIPAddressesEntity> PackageIPAddresses { get; set; } = new List<PackageIPAddressesEntity>();

    /// <summary>
    /// On a collection navigation, ForeignKey names the property on UsersEntity. LocationId here
    /// therefore refers to a UsersEntity column, not to this class's string LocationId.
    /// </summary>
    [ForeignKey("LocationId")]
    [InverseProperty("Location")]
    public virtual ICollection<UsersEntity> User { get; set; } = new List<UsersEntity>();

    [InverseProperty("OrganizationLocation")]
    public virtual ICollection<ExchangeAccountsEntity> OrganizationUsers { get; set; } = new List<ExchangeAccountsEntity>();
  }
}
