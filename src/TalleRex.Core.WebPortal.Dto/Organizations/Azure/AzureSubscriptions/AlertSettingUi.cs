/*
 * Alert choices numbered 0 to 3; NotDefined at 0 is the default value.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;

public enum AlertSettingUi
{
    NotDefined = 0,
    Yes = 1,
    No = 2,
    SystemPolicy = 3
}
