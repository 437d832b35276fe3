/*
 * Azure activity log categories numbered 0 to 6, with Administrative first.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

public enum ActivityLogCategoryUi
{
    Administrative = 0,
    Security,
    Recommendation,
    Policy,
    Autoscale,
    ResourceHealth,
    ServiceHealth
}
