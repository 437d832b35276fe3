namespace TalleRex.Base.MvcWebApi.Attributes
{
    /// <summary>
    /// Classification tier of a guarded operation (<see cref="GuardedActionAttribute.Tier"/>).
    /// No caller names a tier yet, so it has no members.
    /// </summary>
    public enum ActionTier
    {
    }
}
