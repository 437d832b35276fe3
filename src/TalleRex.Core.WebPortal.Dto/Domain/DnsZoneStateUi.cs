/*
 * Zone states numbered 0 to 3, with Unknown at 0 as the default value.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public enum DnsZoneStateUi
{
    Unknown = 0,
    Running = 1,
    Paused = 2,
    Unsupported = 3
}
