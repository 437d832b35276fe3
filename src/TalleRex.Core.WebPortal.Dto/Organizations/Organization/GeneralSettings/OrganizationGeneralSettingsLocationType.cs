/*
 * Location scope for a setting: All (0) or Selected (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
public enum OrganizationGeneralSettingsLocationType 
{
    All = 0, Selected
}
