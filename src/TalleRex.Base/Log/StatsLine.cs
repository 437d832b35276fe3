namespace TalleRex.Base.Log
{
    /// <summary>
    ///     Class StatsLine.
    /// </summary>
    public class StatsLine
    {
        /// <summary>
        ///     The bytes received
        /// </summary>
        public long BytesReceived;
        /// <summary>
        ///     The bytes sent
        /// </summary>
        public long BytesSent;
    }
}
