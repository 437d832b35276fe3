/*
 * Relationship statuses numbered 0 to 10 in alphabetical order, ending with UnknownFutureValue at
 * 10; Activating is the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

public enum DelegatedAdminRelationshipStatus
{
    Activating = 0,
    Active = 1,
    ApprovalPending = 2,
    Approved = 3,
    Created = 4,
    Expired = 5,
    Expiring = 6,
    Terminated = 7,
    Terminating = 8,
    TerminationRequested = 9,
    UnknownFutureValue = 10
}
