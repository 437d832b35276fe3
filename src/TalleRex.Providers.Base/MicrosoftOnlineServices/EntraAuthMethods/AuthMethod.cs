using System.Text.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;

/// <summary>
/// One sign-in method of a user. Serialize stores the whole derived object as JSON in SerializedObject,
/// which the portal reads back into the type that AuthMethodType names.
/// </summary>
public class AuthMethod
{
    public string Id { get; set; }
    public string OdataType { get; set; }
    public AuthMethodType AuthMethodType { get; set; }
    public string SerializedObject { get; set; } = string.Empty;

    public void Serialize()
    {
        SerializedObject = string.Empty;
        SerializedObject = JsonSerializer.Serialize(this, GetType());
    }
}
