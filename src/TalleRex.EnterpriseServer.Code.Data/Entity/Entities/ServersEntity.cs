using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// A Core.Server that the Enterprise Server calls, or a virtual server (no URL) that groups services of others.
/// </summary>
[Table("Servers")]
public class ServersEntity
{
    [Key]
    public int ServerID { get; set; }

    [StringLength(100)]
    public string? ServerName { get; set; }

    [StringLength(255)]
    public string? ServerUrl { get; set; }

    /// <summary>
    /// The connection password as Core.Server's Basic authentication takes it (it accepts the password or its hash).
    /// </summary>
    [StringLength(100)]
    public string? Password { get; set; }

    public string? Comments { get; set; }

    public bool VirtualServer { get; set; }

    [StringLength(200)]
    public string? InstantDomainAlias { get; set; }

    public int? PrimaryGroupID { get; set; }

    [StringLength(200)]
    public string? ADRootDomain { get; set; }

    [StringLength(100)]
    public string? ADUsername { get; set; }

    [StringLength(100)]
    public string? ADPassword { get; set; }

    [StringLength(50)]
    public string? ADAuthenticationType { get; set; }

    public bool ADEnabled { get; set; }

    [StringLength(200)]
    public string? ADParentDomain { get; set; }

    [StringLength(200)]
    public string? ADParentDomainController { get; set; }

    [StringLength(1000)]
    public string? ADDomainControllers { get; set; }

    [StringLength(200)]
    public string? ADPrimaryDomainController { get; set; }

    public bool ADSslEnabled { get; set; }

    [StringLength(100)]
    public string? ADUsernameDomain { get; set; }

    [StringLength(100)]
    public string? PingIPAddress { get; set; }

    [StringLength(100)]
    public string? ServiceUsername { get; set; }

    [StringLength(100)]
    public string? ServicePassword { get; set; }

    public bool IsStandAlone { get; set; }

    public string? HyperVGroupNames { get; set; }

    [StringLength(500)]
    public string? ExchangePublicFolderRootNamingContext { get; set; }

    /// <summary>
    /// Core.Server's version, OS and state as last read from it (AutoDiscovery), shown in the servers list.
    /// </summary>
    [StringLength(50)]
    public string? Version { get; set; }

    [StringLength(200)]
    public string? OSVersion { get; set; }

    public bool IsWindows { get; set; }

    [StringLength(50)]
    public string? Status { get; set; }

    [StringLength(50)]
    public string? Availability { get; set; }

    public DateTime? CreatedAt { get; set; }

    public DateTime? LastModifiedAt { get; set; }

    [InverseProperty("Server")]
    public virtual ICollection<VirtualGroupsEntity> VirtualGroups { get; set; } = new List<VirtualGroupsEntity>();

    [InverseProperty("Server")]
    public virtual ICollection<VirtualServicesEntity> VirtualServices { get; set; } = new List<VirtualServicesEntity>();
}
