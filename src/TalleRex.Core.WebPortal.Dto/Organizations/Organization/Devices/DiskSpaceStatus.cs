/*
 * Disk space state in which Low and NotOk both alias LowSpace (2), and 0 names no member.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum DiskSpaceStatus
{
    Ok = 1,
    LowSpace = 2,
    Low = LowSpace,
    NotOk = LowSpace,
}
