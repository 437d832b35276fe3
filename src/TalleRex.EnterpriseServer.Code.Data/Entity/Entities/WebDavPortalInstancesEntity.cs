/*
 * Registers a WebDAV portal instance by machine. The unique MachineName index allows only one row
 * per machine name, so saving a second row with the same name fails instead of adding a duplicate.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("MachineName", Name = "UC_WebDavPortalInstances", IsUnique = true)]
[Table("WebDavPortalInstances")]
public class WebDavPortalInstancesEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(128)]
    public string MachineName { get; set; } = null!;

    [StringLength(512)]
    public string ServicePath { get; set; } = null!;

    /// <summary>
    /// Machine SID, GUID, internal URL, access token and version are all optional, so an instance
    /// can be registered with only its name, service path and RegisteredUtc.
    /// </summary>
    [StringLength(256)]
    public string? MachineSid { get; set; }

    public Guid? MachineGuid { get; set; }

    [StringLength(512)]
    public string? InternalUrl { get; set; }

    [StringLength(512)]
    public string? AccessToken { get; set; }

    [StringLength(64)]
    public string? Version { get; set; }

    public DateTimeOffset RegisteredUtc { get; set; }
}
