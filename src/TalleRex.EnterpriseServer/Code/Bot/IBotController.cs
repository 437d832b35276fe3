namespace TalleRex.EnterpriseServer.Code.Bot
{
    /// <summary>
    /// The Teams bot service that scheduling and other services message technicians through.
    /// </summary>
    public interface IBotController
    {
    }
}
