namespace TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;

/// <summary>
/// Whether a service health issue is an advisory or an incident (Graph's classification names).
/// </summary>
public enum ServiceHealthClassificationType
{
    Advisory = 0,
    Incident
}
