namespace TalleRex.Base.OS
{
    /// <summary>
    /// The Windows release the local machine runs, as <see cref="Contracts.ILocalOperatingSystem.WindowsVersion"/>
    /// reports it: client and server editions of one kernel are told apart.
    /// </summary>
    public enum WindowsVersions
    {
        /// <summary>Not Windows, or a release older than Windows 8 / Server 2012.</summary>
        Unknown = 0,
        Windows8,
        Windows81,
        Windows10,
        Windows11,
        Windows2012,
        Windows2012R2,
        Windows2016,
        Windows2019,
        Windows2022,
        Windows2025,

        /// <summary>The same release as <see cref="Windows2019"/>.</summary>
        WindowsServer2019 = Windows2019
    }
}
