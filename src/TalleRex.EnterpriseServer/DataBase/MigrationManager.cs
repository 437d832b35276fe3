namespace TalleRex.EnterpriseServer.DataBase
{
    /// <summary>
    /// The scoped <see cref="IMigrationManager"/> that <c>AddEsClient</c> registers.
    /// </summary>
    public class MigrationManager : IMigrationManager
    {
    }
}
