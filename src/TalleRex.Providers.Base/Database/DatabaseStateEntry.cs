namespace TalleRex.Providers.Base.Database
{
    /// <summary>The state of one database, as GetDatabaseStates reports it for many at once.</summary>
    public class DatabaseStateEntry
    {
        public string DatabaseName { get; set; }
        public DatabaseState State { get; set; }
    }
}
