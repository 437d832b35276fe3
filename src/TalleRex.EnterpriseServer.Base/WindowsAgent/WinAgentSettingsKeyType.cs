namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Kind of a Windows agent setting key: Bool and MultiValue keys hold a switch (their BoolValue is
/// kept on save), Software keys hold the installer of an application the agent deploys, Core keys
/// the agent's own configuration.
/// </summary>
public enum WinAgentSettingsKeyType
{
    Bool,
    Core,
    Software,
    MultiValue,
}
