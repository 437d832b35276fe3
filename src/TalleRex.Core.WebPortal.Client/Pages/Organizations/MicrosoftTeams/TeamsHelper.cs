/*
 * Validates the emergency-calling notification settings of a Teams user plan. It adds a localized
 * message to the caller's list and returns true when the plan is missing or a required field is
 * empty; false means no rule failed.
 */
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams;

public static class TeamsHelper
{
    /// <summary>
    /// Stops at the first failing rule, so at most one message is added per call; errorList must be
    /// non-null when a rule fails.
    /// </summary>
    public static bool CheckPlanErrors( TeamsUserPlanUi plan, IList<string> errorList)
    {
        // A null plan counts as an error but adds no message.
        if (plan == null)
        {
            return true;
        }
         
         // Any other mode, including a null policy or a null mode, matches no case and passes.
         switch(plan.EmergencyCallingPolicy?.NotificationMode)
         { 
            case "NotificationOnly":
                // Не задана рабочая группа
                if (string.IsNullOrEmpty(plan.EmergencyCallingPolicy.NotificationGroup))
                {
                    errorList.Add(LocalizationHelper.Localize(typeof(TeamsHelper),"EMERGENCY_CALLING_POLICY_NOTIFICATION_GROUP_REQUIRED"));
                    return true;
                }
                break;
            // Both conference modes share one rule: either a group or a dial-out number is enough,
            // and the check fails only when both are null or empty.
            case "ConferenceMuted":
            case "ConferenceUnMuted":
                // Не задана рабочая группа или номер для подключения
                if (string.IsNullOrEmpty(plan.EmergencyCallingPolicy.NotificationGroup) && string.IsNullOrEmpty(plan.EmergencyCallingPolicy.NotificationDialOutNumber))
                {
                    errorList.Add(LocalizationHelper.Localize(typeof(TeamsHelper),"EMERGENCY_CALLING_POLICY_NOTIFICATION_GROUP_AND_DIAL_OUT_NUMBER_REQUIRED"));
                    return true;
                }
                break;
        }
        return false;
    }
}
