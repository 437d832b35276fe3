namespace TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;

/// <summary>
/// Whether a Microsoft 365 service issue is an advisory or an incident; unknown kinds are advisories.
/// </summary>
public enum ServiceHealthClassificationType
{
    Advisory = 0,
    Incident
}
