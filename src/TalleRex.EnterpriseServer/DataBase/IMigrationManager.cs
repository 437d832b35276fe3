namespace TalleRex.EnterpriseServer.DataBase
{
    /// <summary>
    /// Migrations of the Enterprise Server database, handed to the system controller (esSystem).
    /// Its members come with the migrations that it runs.
    /// </summary>
    public interface IMigrationManager
    {
    }
}
