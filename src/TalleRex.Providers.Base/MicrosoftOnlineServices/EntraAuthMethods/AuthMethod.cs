using System.Text.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// An authentication method registered for a user. A list of methods travels as this base type,
/// so each method carries its full subtype in SerializedObject (written by Serialize), which the
/// reader turns back into the subtype that AuthMethodType names.
/// </summary>
public class AuthMethod
{
    public string Id { get; set; }
    public string OdataType { get; set; }
    public AuthMethodType AuthMethodType { get; set; }
    public string SerializedObject { get; set; } = string.Empty;

    /// <summary>
    /// Stores this method, with the members of its runtime subtype, as JSON in SerializedObject.
    /// </summary>
    public void Serialize()
    {
        SerializedObject = string.Empty;
        SerializedObject = JsonSerializer.Serialize(this, GetType());
    }
}
