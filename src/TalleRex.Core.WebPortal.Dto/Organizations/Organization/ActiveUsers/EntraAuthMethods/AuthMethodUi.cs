/*
 * Base shape for an Entra authentication method shown in the portal, with a subclass per method
 * type adding its own fields. The full subclass object travels as JSON in SerializedObject and is
 * rebuilt on demand according to AuthMethodType.
 */
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

public class AuthMethodUi
{
    public string Id { get; set; }

    public string OdataType { get; set; }
    
    public AuthMethodTypeUi AuthMethodType { get; set; }

    public string SerializedObject { get; set; } = string.Empty;

    /// <summary>
    /// Deserializes again on every read, so each access returns a new instance; a null or empty
    /// SerializedObject, or a type with no case here, gives null. The cast on null picks the
    /// options overload and applies default settings, under which property names match
    /// case-sensitively.
    /// </summary>
    public AuthMethodUi OriginAuthMethod => string.IsNullOrEmpty(SerializedObject)
        ? null
        : AuthMethodType switch
        {
            AuthMethodTypeUi.Phone => JsonSerializer.Deserialize<PhoneAuthMethodUi>(SerializedObject, (JsonSerializerOptions)null),
            AuthMethodTypeUi.Email => JsonSerializer.Deserialize<EmailAuthMethodUi>(SerializedObject, (JsonSerializerOptions)null),
            AuthMethodTypeUi.TemporaryAccessPass => JsonSerializer.Deserialize<TemporaryAccessPassAuthMethodUi>(SerializedObject, (JsonSerializerOptions)null),
            AuthMethodTypeUi.MicrosoftAuthenticator => JsonSerializer.Deserialize<MicrosoftAuthenticatorAuthMethodUi>(SerializedObject,
                (JsonSerializerOptions)null),
            AuthMethodTypeUi.Fido2 => JsonSerializer.Deserialize<Fido2AuthMethodUi>(SerializedObject, (JsonSerializerOptions)null),
            AuthMethodTypeUi.SoftwareOath => JsonSerializer.Deserialize<SoftwareOathAuthMethodUi>(SerializedObject, (JsonSerializerOptions)null),
            AuthMethodTypeUi.WindowsHelloForBusiness => JsonSerializer.Deserialize<WindowsHelloForBusinessAuthMethodUi>(SerializedObject,
                (JsonSerializerOptions)null),
            _ => null
        };
}
