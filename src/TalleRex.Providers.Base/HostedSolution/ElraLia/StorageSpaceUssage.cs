namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>
    /// What a storage space is used by. It is only passed through to the portal so far; no caller
    /// reads a member of it, so it has none until one does.
    /// </summary>
    public class StorageSpaceUssage
    {
    }
}
