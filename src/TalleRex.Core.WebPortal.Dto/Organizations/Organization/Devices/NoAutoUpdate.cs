/*
 * Automatic update switch; Default (-1) is marked ExcludeFromSelectList, Disabled is 0 and Enabled
 * is 1.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public enum NoAutoUpdate
{
    [ExcludeFromSelectList]
    Default = -1,
    Disabled = 0,
    Enabled = 1
}
