namespace TalleRex.EnterpriseServer.Base.AgentModel;

/// <summary>
/// Agent model settings as the model service returns and stores them (the web portal casts it to
/// AgentModelSettings to read the Id).
/// </summary>
public class AgentModelSettingsExt : AgentModelSettings
{
}
