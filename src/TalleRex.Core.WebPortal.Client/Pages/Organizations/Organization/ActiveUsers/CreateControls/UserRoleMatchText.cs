/*
 * Turns the conditions that made a user role match into readable text, such as "Job Title = Sales,
 * Location = Default location". ForHistory joins each matched condition's name and value with
 * commas. ConditionName and ConditionValue are public so that other callers can supply their own
 * default-location wording.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

internal static class UserRoleMatchText
{
    public static string ForHistory(UserRoleMatchExplanationUi explanation)
    {
        return string.Join(", ", explanation.MatchedOn.Select(
            c => ConditionName(c.ConditionType) + " = " + ConditionValue(c, "Default location")));
    }

    public static string ConditionName(UserRoleConditionType type)
        => type switch
        {
            UserRoleConditionType.JobTitle => "Job Title",
            UserRoleConditionType.Department => "Department",
            UserRoleConditionType.Location => "Location",
            _ => type.ToString(),
        };

    public static string ConditionValue(UserRoleMatchConditionUi condition, string defaultLocationText)
    {
        // A location whose value is "0", or which has neither a value nor display text, is shown
        // as defaultLocationText.
        if (condition.ConditionType == UserRoleConditionType.Location
            && (condition.Value == "0" || string.IsNullOrWhiteSpace(condition.DisplayValue) && string.IsNullOrWhiteSpace(condition.Value)))
        {
            return defaultLocationText;
        }

        // Otherwise display text wins, and a null Value becomes an empty string.
        return string.IsNullOrWhiteSpace(condition.DisplayValue)
            ? condition.Value ?? string.Empty
            : condition.DisplayValue;
    }
}
