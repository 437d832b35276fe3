namespace TalleRex.Base.Installers.OSPackages
{
    /// <summary>
    /// A package source given by its URL; its name is the <see cref="TalleRex.Providers.Base.OS.WPIProduct.Title"/>
    /// when set, else the URL's host.
    /// </summary>
    public class UrlFeed : InstallerFeed
    {
        public string Url { get; set; }

        public override string NativeId => Url;
    }
}
