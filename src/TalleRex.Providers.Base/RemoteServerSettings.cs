namespace TalleRex.Providers.Base
{
    /// <summary>
    /// The server a remote call goes to, as the Enterprise Server knows it.
    /// </summary>
    public class RemoteServerSettings
    {
        public int ServerId { get; set; }
    }
}
