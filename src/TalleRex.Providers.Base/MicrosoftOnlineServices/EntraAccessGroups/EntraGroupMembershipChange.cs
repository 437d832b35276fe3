namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAccessGroups;

/// <summary>
/// What adding or removing a group member did: the change was made, or the membership was already as asked.
/// </summary>
public enum EntraGroupMembershipChange
{
    Added,
    AlreadyMember,
    Removed,
    NotMember
}
