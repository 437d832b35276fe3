/*
 * Holds two Intune switches plus string-keyed settings in three dictionaries, one each for text,
 * boolean and integer values; none has a default instance, so each may be null.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceIntuneSettingsUi
{
    public bool IntuneAssignmentEnabled { get; set; }
    public bool IntuneProfileEnabled { get; set; }
    public Dictionary<string, string> TextSettings { get; set; }
    public Dictionary<string, bool> ToggleSettings { get; set; }
    public Dictionary<string, int> SelectSettings { get; set; }
}
