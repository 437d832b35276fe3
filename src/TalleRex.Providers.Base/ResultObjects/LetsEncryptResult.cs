namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// Outcome of a Let's Encrypt request; on success Certificate holds the issued PFX bytes.
/// </summary>
public class LetsEncryptResult : ResultObject
{
    public byte[] Certificate { get; set; }
}
