namespace TalleRex.Providers.Base.Database
{
    /// <summary>Whether a database is online or suspended (renamed away by SuspendDatabase).</summary>
    public enum DatabaseState
    {
        Unknown,
        Online,
        Suspended
    }
}
