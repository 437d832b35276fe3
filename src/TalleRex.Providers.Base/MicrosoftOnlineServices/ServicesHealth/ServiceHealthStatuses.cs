namespace TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;

/// <summary>
/// The status of a Microsoft 365 service or issue: None when unknown, then Microsoft Graph's service
/// health statuses, which the provider matches by name.
/// </summary>
public enum ServiceHealthStatuses
{
    None = 0,
    ServiceOperational,
    Investigating,
    RestoringService,
    VerifyingService,
    ServiceRestored,
    PostIncidentReviewPublished,
    ServiceDegradation,
    ServiceInterruption,
    ExtendedRecovery,
    FalsePositive,
    InvestigationSuspended,
    Resolved,
    MitigatedExternal,
    Mitigated,
    ResolvedExternal,
    Confirmed,
    Reported
}
