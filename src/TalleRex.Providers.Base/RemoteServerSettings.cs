namespace TalleRex.Providers.Base
{
    /// <summary>
    /// The server a remote call goes to, as the Enterprise Server knows it.
    /// </summary>
    public class RemoteServerSettings
    {
        public int ServerId { get; set; }

        /// <summary>Whether the server works with Active Directory accounts (domain groups join its permissions).</summary>
        public bool ADEnabled { get; set; }

        public string ADRootDomain { get; set; }
    }
}
