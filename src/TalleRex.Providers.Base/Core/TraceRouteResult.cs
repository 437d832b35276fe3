namespace TalleRex.Providers.Base.Core
{
    /// <summary>The route to a host: the address of each hop in order, and whether the host itself answered.</summary>
    public class TraceRouteResult
    {
        public string Host { get; set; }

        public bool Reached { get; set; }

        public string[] Hops { get; set; }
    }
}
