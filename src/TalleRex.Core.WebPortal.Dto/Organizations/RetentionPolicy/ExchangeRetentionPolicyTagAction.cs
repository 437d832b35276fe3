/*
 * Actions a retention tag can take, numbered 0 to 5 by position, with MoveToDeletedItems as the
 * default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
public enum ExchangeRetentionPolicyTagAction
{
    MoveToDeletedItems,
    MoveToFolder,
    DeleteAndAllowRecovery,
    PermanentlyDelete,
    MarkAsPastRetentionLimit,
    MoveToArchive
}
