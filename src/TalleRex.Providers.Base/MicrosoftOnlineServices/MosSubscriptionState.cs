namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

public enum MosSubscriptionState
{
    Unknown,
    Active,
    Enabled,
    Warning,
    Suspended
}
