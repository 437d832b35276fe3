namespace TalleRex.Providers.Base.Statistics
{
    public class StatsServer
    {
        public int ServerId { get; set; }

        public string Name { get; set; }

        public string Ip { get; set; }
    }
}
