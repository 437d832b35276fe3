namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// Outcome of a Let's Encrypt request; on success Certificate holds the issued PFX bytes.
/// </summary>
public class LetsEncryptResult : ResultObject
{
    public byte[] Certificate { get; set; }
    /// <summary>A description of the failure beside its error codes, as the portal's install status shows it.</summary>
    public string ErrorDescription { get; set; }
}
