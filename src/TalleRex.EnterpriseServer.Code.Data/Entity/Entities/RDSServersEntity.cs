/*
 * Maps a row of the RDSServers table that describes one server. The server may belong to an RDS
 * collection and owns a list of application rows through RDSServerApplications.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[System.ComponentModel.DataAnnotations.Schema.Table("RDSServers")]
public class RDSServersEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    public int ID { get; set; }

    public int? ItemID { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(255)]
    public string Name { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(255)]
    public string FqdName { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(255)]
    public string Description { get; set; }

    /// <summary>
    /// Nullable, so a server can exist outside any collection, and the RdsCollection navigation is
    /// then null.
    /// </summary>
    public int? RdsCollectionID { get; set; }

    /// <summary>
    /// Required on a bool? makes the column non-null and rejects null during validation, even
    /// though the property type still allows null in memory.
    /// </summary>
    [System.ComponentModel.DataAnnotations.Required]
    public bool? ConnectionEnabled { get; set; }

    public int? ServerId { get; set; }

    public int? AzureServiceId { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(255)]
    public string NetBiosName { get; set; }

    [ForeignKey("RdsCollectionID")]
    [InverseProperty("RDSServers")]
    public virtual RDSCollectionsEntity RdsCollection { get; set; }

    [InverseProperty("Server")]
    public virtual ICollection<RDSServerApplicationsEntity> RDSServerApplications { get; set; } = new List<RDSServerApplicationsEntity>();
}
