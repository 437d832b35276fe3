/*
 * Publishing states of an alert template, from Undefined (0) to DeactivatedInPolicy (9).
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
public enum PublishingTypeUi
{
    Undefined       = 0,
    NotPublished,
    HalfPublished,
    FullPublished,
    Deleted,
    AccessDenied,
    Actual,
    Outdated,
    Deactivated,
    DeactivatedInPolicy,
}
