/*
 * Base for policy DTOs that can be overridden; a new instance has OverrideEnabled false and Source
 * at SettingsSource's zero value.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies
{
    public abstract class PolicyUiBase
    {
        public SettingsSource Source { get; set; }

        public bool OverrideEnabled { get; set; }
    }
}
