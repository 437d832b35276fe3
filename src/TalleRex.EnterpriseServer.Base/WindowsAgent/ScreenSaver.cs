namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: screen saver.
/// </summary>
public enum ScreenSaver
{
    None,
    Text3D,
    Blank,
    Bubbles,
    Mystify,
    Photos,
    Ribbons,
}
