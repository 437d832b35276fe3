/*
 * Setting kinds of a user role: SecurityGroup to SendOnBehalfDelegate take 0 to 10, Flag and Value
 * jump to 20 and 21, and MailboxSize to Agreements continue at 22 to 24, while SharePoint shares
 * SharePointPermission's 5.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleSettingKindUi
{
    SecurityGroup,
    DistributionList,
    Microsoft365Group,
    RdsCollection,
    SharedFolder,
    SharePointPermission,
    License,
    IntuneApp,
    FullAccessDelegate,
    SendAsDelegate,
    SendOnBehalfDelegate,
    Flag = 20,
    Value = 21,
    // SharePoint is the page parts' name for SharePointPermission.
    SharePoint = SharePointPermission,
    MailboxSize = 22,
    ActionsRestrictedForPerformers = 23,
    Agreements = 24,
}
