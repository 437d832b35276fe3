namespace TalleRex.EnterpriseServer.Code.Scheduling
{
    /// <summary>
    /// The scheduler of the Enterprise Server layer, one per scope (<c>AddEsClient</c>). Its
    /// members come with the scheduling service that runs the scheduled tasks.
    /// </summary>
    public class Scheduler
    {
    }
}
