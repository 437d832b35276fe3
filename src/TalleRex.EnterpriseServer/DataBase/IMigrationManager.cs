namespace TalleRex.EnterpriseServer.DataBase
{
    /// <summary>
    /// Migrations of the Enterprise Server database, handed to the system controller (esSystem).
    /// Its members come with the migrations that it runs.
    /// </summary>
    public interface IMigrationManager
    {
        /// <summary>
        /// Creates the database from the context's model when it doesn't exist yet, with what the first install
        /// needs; gives whether it was created.
        /// </summary>
        bool EnsureDatabase();
    }
}
