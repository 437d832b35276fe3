/*
 * Maps a row of the RDSCollections table, the principal side of five one-to-many relationships.
 * Each child collection uses InverseProperty to name the RdsCollection navigation on the dependent
 * entity. That is how EF Core pairs the two ends when several relationships reach the same type.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[System.ComponentModel.DataAnnotations.Schema.Table("RDSCollections")]
public class RDSCollectionsEntity
{
    [System.ComponentModel.DataAnnotations.Key]
    public int ID { get; set; }

    public int ItemID { get; set; }

    /// <summary>
    /// StringLength(255) sets the column's maximum length in the model and fails DataAnnotations
    /// validation for longer values. The other text columns here have the same cap.
    /// </summary>
    [System.ComponentModel.DataAnnotations.StringLength(255)]
    public string Name { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(255)]
    public string Description { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(255)]
    public string DisplayName { get; set; }

    public int CollectionStatus { get; set; }

    [System.ComponentModel.DataAnnotations.StringLength(255)]
    public string Alias { get; set; }

    /// <summary>
    /// Starting with an empty list lets a new collection take children before it is saved, with no
    /// null check.
    /// </summary>
    [InverseProperty("RdsCollection")]
    public virtual ICollection<RDSCollectionCustomSettingsEntity> RDSCollectionCustomSettings { get; set; } = new List<RDSCollectionCustomSettingsEntity>();

    [InverseProperty("RdsCollection")]
    public virtual ICollection<RDSCollectionProfileDisksEntity> RDSCollectionProfileDisks { get; set; } = new List<RDSCollectionProfileDisksEntity>();

    [InverseProperty("RdsCollection")]
    public virtual ICollection<RDSCollectionSettingsEntity> RDSCollectionSettings { get; set; } = new List<RDSCollectionSettingsEntity>();

    [InverseProperty("RdsCollection")]
    public virtual ICollection<RDSCollectionUsersEntity> RDSCollectionUsers { get; set; } = new List<RDSCollectionUsersEntity>();

    [InverseProperty("RdsCollection")]
    public virtual ICollection<RDSServersEntity> RDSServers { get; set; } = new List<RDSServersEntity>();
}
