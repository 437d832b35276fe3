using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// A Temporary Access Pass; TemporaryAccessPass holds the pass only in the response that creates it.
/// </summary>
public class TemporaryAccessPassAuthMethod : AuthMethod
{
    public DateTimeOffset? StartDateTime { get; set; }
    public int? LifeTimeMinutes { get; set; }
    public bool? IsUsableOnce { get; set; }
    public string TemporaryAccessPass { get; set; }
}
