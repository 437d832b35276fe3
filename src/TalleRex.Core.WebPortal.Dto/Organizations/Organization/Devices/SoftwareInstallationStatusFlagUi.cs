/*
 * Install status flags in which Success is 0, with no bit set; HasFlag(Success) is true for every
 * value, so test for Success by comparing with it instead.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

[Flags]
public enum SoftwareInstallationStatusFlagUi
{
    Success,
    RebootPending = 0x1,
    OldOfficeVersionInstalled = 0x2
}
