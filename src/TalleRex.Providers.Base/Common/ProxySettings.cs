namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// The HTTP proxy the system goes out through; with UseExistingPassword set, the stored password is
    /// kept and Password is ignored.
    /// </summary>
    public class ProxySettings
    {
        public bool Enabled { get; set; }
        public string Address { get; set; }
        public bool UseCredentials { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool UseExistingPassword { get; set; }
    }
}
