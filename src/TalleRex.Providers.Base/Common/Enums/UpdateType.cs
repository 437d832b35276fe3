namespace TalleRex.Providers.Base.Common.Enums;

/// <summary>
/// Whether members are added to or removed from a group.
/// </summary>
public enum UpdateType
{
    Add,
    Remove,
}
