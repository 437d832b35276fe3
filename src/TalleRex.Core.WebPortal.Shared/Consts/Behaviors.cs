namespace TalleRex.Core.WebPortal.Shared.Consts;

/// <summary>
/// Behavior names that the pages pass through nameof: each name is its member's name.
/// </summary>
public static class Behaviors
{
    public const string AssetsUsingSection = nameof(AssetsUsingSection);
}
