/*
 * Maps a virtual group as a link row between one ServersEntity and one ResourceGroupsEntity, with
 * its own key and three optional settings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VirtualGroups")]
public class VirtualGroupsEntity
{
    [Key]
    public int VirtualGroupID { get; set; }

    public int ServerID { get; set; }

    public int GroupID { get; set; }

    /// <summary>
    /// All three settings are nullable, so a row can leave the distribution type, primary binding
    /// and cluster flag unset instead of storing defaults.
    /// </summary>
    public int? DistributionType { get; set; }

    public bool? BindDistributionToPrimary { get; set; }

    public bool? IsClusterGroup { get; set; }

    [ForeignKey("GroupID")]
    [InverseProperty("VirtualGroups")]
    public virtual ResourceGroupsEntity Group { get; set; } = null!;

    [ForeignKey("ServerID")]
    [InverseProperty("VirtualGroups")]
    public virtual ServersEntity Server { get; set; } = null!;
}
