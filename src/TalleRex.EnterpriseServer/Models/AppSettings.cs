namespace TalleRex.EnterpriseServer.Models
{
    /// <summary>
    /// Settings of the Enterprise Server layer, one instance for the whole process
    /// (<c>AddEsClient</c>), also taken as <c>IOptions&lt;AppSettings&gt;</c>.
    /// </summary>
    public class AppSettings
    {
    }
}
