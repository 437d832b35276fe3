namespace TalleRex.Providers.Base.DomainRegistrar;

/// <summary>The registrar environment the settings are for.</summary>
public enum DomainRegistrarEnv
{
    Test,
    Production
}
