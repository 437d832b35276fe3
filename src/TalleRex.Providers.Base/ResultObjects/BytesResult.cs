namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// A result carrying binary data (a picture, a file).
/// </summary>
public class BytesResult : ResultObject
{
    public byte[] Value { get; set; }
}
