using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// When the password of a Microsoft 365 user (a partner account) expires, and whether to notify about it.
/// </summary>
public class MsolUserPasswordExpiryInfo
{
    public string UserPrincipalName { get; set; }
    public DateTime? PasswordExpiryLocalTime { get; set; }
    public bool IsNeedNotification { get; set; }
}
