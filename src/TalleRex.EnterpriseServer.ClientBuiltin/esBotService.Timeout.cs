namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public partial class esBotService
    {
        /// <summary>
        /// How long a caller lets a call run (the policy page's Excel report transfers set an hour). The facade runs the
        /// calls in-process, with no transport to cut them off, so it only keeps the value.
        /// </summary>
        public TimeSpan Timeout { get; set; }
    }
}
