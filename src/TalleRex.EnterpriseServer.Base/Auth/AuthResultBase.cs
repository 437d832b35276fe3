namespace TalleRex.EnterpriseServer.Base.Auth;

/// <summary>
/// Result of an anonymous auth call: the payload plus the flags the login pages act on.
/// </summary>
public class AuthResultBase<T>
{
    public T Result { get; set; }
    public bool IsRecaptchaRequired { get; set; }
    public bool IsLocked { get; set; }
}
