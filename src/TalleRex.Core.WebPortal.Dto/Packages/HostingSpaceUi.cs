/*
 * Lists a hosting space by id, name and server, with a creation date that may be unknown and its
 * package status.
 */
using TalleRex.Core.WebPortal.Dto.Users;
using System;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public sealed class HostingSpaceUi
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Server { get; set; }
    public DateTime? CreationDate { get; set; }
    public PackageStatusUi Status { get; set; }
}
