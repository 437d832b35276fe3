using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// An address of a pool (IP address, or phone number for the phone pools), bound to a server or, for a location's
/// external address, to none.
/// </summary>
[Table("IPAddresses")]
[Index(nameof(ExternalIP))]
public class IPAddressesEntity
{
    [Key]
    public int AddressID { get; set; }

    /// <summary>Wide enough for a textual IPv6 address or an international phone number.</summary>
    [StringLength(64)]
    [Unicode(false)]
    public string ExternalIP { get; set; } = null!;

    [StringLength(64)]
    [Unicode(false)]
    public string? InternalIP { get; set; }

    public int? ServerID { get; set; }

    [StringLength(64)]
    [Unicode(false)]
    public string? SubnetMask { get; set; }

    [StringLength(64)]
    [Unicode(false)]
    public string? DefaultGateway { get; set; }

    [Column(TypeName = "ntext")]
    public string? Comments { get; set; }

    /// <summary>The <c>IPAddressPool</c> value, which decides what the address can be allotted to.</summary>
    public int PoolID { get; set; }
}
