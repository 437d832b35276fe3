namespace TalleRex.Providers.Base.Core;

/// <summary>
/// A <see cref="Version"/> as plain settable parts, so that it serializes (JSON, XML) and reads back;
/// converts to and from <see cref="Version"/>. Build and Revision are -1 when not given, as in Version.
/// </summary>
public class SerializableVersion
{
    public int Major { get; set; }
    public int Minor { get; set; }
    public int Build { get; set; } = -1;
    public int Revision { get; set; } = -1;

    public SerializableVersion()
    {
    }

    public SerializableVersion(Version version)
    {
        Major = version.Major;
        Minor = version.Minor;
        Build = version.Build;
        Revision = version.Revision;
    }

    public Version ToVersion() =>
        Build < 0 ? new Version(Major, Minor) :
        Revision < 0 ? new Version(Major, Minor, Build) :
        new Version(Major, Minor, Build, Revision);

    public static implicit operator SerializableVersion(Version version) => version == null ? null : new SerializableVersion(version);

    public static implicit operator Version(SerializableVersion version) => version?.ToVersion();

    public override string ToString() => ToVersion().ToString();
}
