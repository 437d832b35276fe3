/*
 * Lists, creates and deletes the authentication methods registered to one directory user through
 * Microsoft Graph, mapping each Graph model to the program's own AuthMethod types. Every operation
 * first turns the principal name into a Graph user with GetUserOrThrow, so an unknown user raises
 * BusinessErrorException, carrying that operation's code, before any method request is sent. The
 * user's object id then addresses the request on the inherited Client. Listing passes each
 * returned method through seven type-matching Add helpers, and each Convert fills the local
 * object, tags its AuthMethodType and calls Serialize before returning it.
 */
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using Microsoft.Graph.Models;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Adds authentication-method calls to MicrosoftGraphApiClient and holds no state of its own;
    /// it relies on the inherited Client and GetGraphUserByObjectId.
    /// </summary>
    public class MicrosoftGraphApiClientEntraAuth : MicrosoftGraphApiClient
    {
        /// <summary>
        /// Credentials go unchanged to the base constructor, which owns the Graph connection.
        /// </summary>
        public MicrosoftGraphApiClientEntraAuth(string clientId, string clientSecret, string tenantId) : 
            base(clientId, clientSecret, tenantId)
        {
        }

        /// <summary>
        /// Returns the user's methods in the order Graph lists them. A method whose runtime type
        /// none of the seven helpers tests is left out of the array.
        /// </summary>
        public async Task<AuthMethod[]> GetUserAuthMethodsAsync(string userPrincipalName)
        {
            var result = new List<AuthMethod>();

            // The lookup runs before the Graph request, so a missing user fails with code
            // "GetUserAuthMethods" and no method request is made.
            var user = GetUserOrThrow(userPrincipalName, "GetUserAuthMethods");

            var methods = await Client.Users[user.Id].Authentication.Methods.GetAsync();

            // A null response or a null Value list gives an empty array rather than null, so
            // callers can always enumerate the result.
            if (methods == null || methods.Value == null)
            {
                return result.ToArray()!;
            }

            // Each helper appends only when the method is its own Graph subtype. For example, a
            // list holding a phone method then an email method yields a PhoneAuthMethod then an
            // EmailAuthMethod.
            foreach (var method in methods.Value)
            {
                AddPhoneMethodIfMatch(method, result);
                AddEmailMethodIfMatch(method, result);
                AddTemporaryAccessPassMethodIfMatch(method, result);
                AddMicrosoftAuthenticatorMethodIfMatch(method, result);
                AddFido2AuthenticatorMethodIfMatch(method, result);
                AddSoftwareOathAuthenticatorMethodIfMatch(method, result);
                AddWindowsHelloForBusinessAuthenticatorMethodIfMatch(method, result);
            }
            
            return result.ToArray()!;
        }

        /// <summary>
        /// Looks the user up by principal name; a missing user is a BusinessErrorException with
        /// the given code.
        /// </summary>
        private User GetUserOrThrow(string userPrincipalName, string code) =>
            GetGraphUserByObjectId(null, userPrincipalName) ?? throw new BusinessErrorException(new[]
            {
                new BusinessError { Code = code, Message = $"User '{userPrincipalName}' not found" }
            });

        /// <summary>
        /// Each Add…IfMatch helper follows the same pattern: a type test with a pattern variable,
        /// then the matching Convert overload. To support another method type, add both a helper
        /// and a Convert, then call the helper from the listing loop.
        /// </summary>
        private static void AddTemporaryAccessPassMethodIfMatch(AuthenticationMethod method, ICollection<AuthMethod> result)
{
    if (method is TemporaryAccessPassAuthenticationMethod temporaryAccessPassAuthMethod)
    {
        result.Add(Convert(temporaryAccessPassAuthMethod));
    }
}

private static void AddMicrosoftAuthenticatorMethodIfMatch(AuthenticationMethod method, ICollection<AuthMethod> result)
{
    if (method is MicrosoftAuthenticatorAuthenticationMethod microsoftAuthenticator)
    {
        result.Add(Convert(microsoftAuthenticator));
    }
}

private static void AddFido2AuthenticatorMethodIfMatch(AuthenticationMethod method, ICollection<AuthMethod> result)
{
    if (method is Fido2AuthenticationMethod fido2Authenticator)
    {
        result.Add(Convert(fido2Authenticator));
    }
}

private static void AddSoftwareOathAuthenticatorMethodIfMatch(AuthenticationMethod method, ICollection<AuthMethod> result)
{
    if (method is SoftwareOathAuthenticationMethod softwareOathAuthentication)
    {
        result.Add(Convert(softwareOathAuthentication));
    }
}

private static void AddWindowsHelloForBusinessAuthenticatorMethodIfMatch(AuthenticationMethod method, ICollection<AuthMethod> result)
{
    if (method is WindowsHelloForBusinessAuthenticationMethod windowsHelloForBusiness)
    {
        result.Add(Convert(windowsHelloForBusiness));
    }
}

private static void AddEmailMethodIfMatch(AuthenticationMethod method, ICollection<AuthMethod> result)
{
    if (method is EmailAuthenticationMethod emailAuthenticationMethod)
    {
        result.Add(Convert(emailAuthenticationMethod));
    }
}

/// <summary>
/// Copies the pass's timing and usage fields together with the pass value. Convert also maps the
/// response of CreateTemporaryAccessPassAuthMethodAsync.
/// </summary>
private static TemporaryAccessPassAuthMethod Convert(TemporaryAccessPassAuthenticationMethod temporaryAccessPassAuthMethod)
{
    var result = new TemporaryAccessPassAuthMethod
    {
        Id = temporaryAccessPassAuthMethod.Id,
        OdataType = temporaryAccessPassAuthMethod.OdataType,
        StartDateTime = temporaryAccessPassAuthMethod.StartDateTime,
        LifeTimeMinutes = temporaryAccessPassAuthMethod.LifetimeInMinutes,
        IsUsableOnce = temporaryAccessPassAuthMethod.IsUsableOnce,
        TemporaryAccessPass = temporaryAccessPassAuthMethod.TemporaryAccessPass,
        AuthMethodType = AuthMethodType.TemporaryAccessPass
    };
    // Serialize runs after the initializer has set every property, including AuthMethodType, so
    // whatever it records reflects the finished object.
    result.Serialize();
    return result;
}

/// <summary>
/// Keeps display name, device tag and app version. No create call for this type is exposed here,
/// only listing and deletion.
/// </summary>
private static MicrosoftAuthenticatorAuthMethod Convert(MicrosoftAuthenticatorAuthenticationMethod microsoftAuthenticator)
{
    var result = new MicrosoftAuthenticatorAuthMethod
    {
        Id = microsoftAuthenticator.Id,
        OdataType = microsoftAuthenticator.OdataType,
        DisplayName = microsoftAuthenticator.DisplayName,
        DeviceTag = microsoftAuthenticator.DeviceTag,
        PhoneAppVersion = microsoftAuthenticator.PhoneAppVersion,
        AuthMethodType = AuthMethodType.MicrosoftAuthenticator
    };
    result.Serialize();
    return result;
}

/// <summary>
/// Only the id, OData type and SecretKey are carried over from the Graph model.
/// </summary>
private static SoftwareOathAuthMethod Convert(SoftwareOathAuthenticationMethod softwareOathAuthentication)
{
    var result = new SoftwareOathAuthMethod
    {
        Id = softwareOathAuthentication.Id,
        OdataType = softwareOathAuthentication.OdataType,
        SecretKey = softwareOathAuthentication.SecretKey,
        AuthMethodType = AuthMethodType.SoftwareOath
    };
    result.Serialize();
    return result;
}

/// <summary>
/// Tagged as AuthMethodType.Whfb. Only the display name is kept beyond id and OData type.
/// </summary>
private static WindowsHelloForBusinessAuthMethod Convert(WindowsHelloForBusinessAuthenticationMethod windowsHelloForBusiness)
{
    var result = new WindowsHelloForBusinessAuthMethod
    {
        Id = windowsHelloForBusiness.Id,
        OdataType = windowsHelloForBusiness.OdataType,
        DisplayName = windowsHelloForBusiness.DisplayName,
        AuthMethodType = AuthMethodType.Whfb
    };
    result.Serialize();
    return result;
}

/// <summary>
/// Keeps display name and model. The type is reachable here only by listing or deleting.
/// </summary>
private static Fido2AuthMethod Convert(Fido2AuthenticationMethod fido2Authenticator)
{
    var result = new Fido2AuthMethod
    {
        Id = fido2Authenticator.Id,
        OdataType = fido2Authenticator.OdataType,
        DisplayName = fido2Authenticator.DisplayName,
        Model = fido2Authenticator.Model,
        AuthMethodType = AuthMethodType.Fido2
    };
    result.Serialize();
    return result;
}

/// <summary>
/// Shared by listing and by CreateEmailAuthMethodAsync, so both paths produce identically shaped
/// EmailAuthMethod objects.
/// </summary>
private static EmailAuthMethod Convert(EmailAuthenticationMethod emailAuthenticationMethod)
{
    var result = new EmailAuthMethod
    {
        Id = emailAuthenticationMethod.Id,
        OdataType = emailAuthenticationMethod.OdataType,
        EmailAddress = emailAuthenticationMethod.EmailAddress,
        AuthMethodType = AuthMethodType.Email
    };
    result.Serialize();
    return result;
}

/// <summary>
/// The phone type maps Mobile to Mobile and AlternateMobile to Alternate; every other value falls
/// to Office, a null type included. SmsSignInState is stored as its enum name text rather than as
/// the Graph enum.
/// </summary>
private static PhoneAuthMethod Convert(PhoneAuthenticationMethod phoneAuthenticationMethod)
{
    var result = new PhoneAuthMethod
    {
        Id = phoneAuthenticationMethod.Id,
        OdataType = phoneAuthenticationMethod.OdataType,
        PhoneNumber = phoneAuthenticationMethod.PhoneNumber,
        PhoneType = phoneAuthenticationMethod.PhoneType switch
        {
            AuthenticationPhoneType.Mobile => AuthPhoneType.Mobile,
            AuthenticationPhoneType.AlternateMobile => AuthPhoneType.Alternate,
            _ => AuthPhoneType.Office
        },
        SmsSignInState = phoneAuthenticationMethod.SmsSignInState.ToString(),
        AuthMethodType = AuthMethodType.Phone
    };
    result.Serialize();

    return result;
}

/// <summary>
/// Placed after the Convert overloads but called first in the listing loop. The position has no
/// effect, since only one helper can match a given method.
/// </summary>
private static void AddPhoneMethodIfMatch(AuthenticationMethod method, ICollection<AuthMethod> result)
{
    if (method is PhoneAuthenticationMethod phoneAuthenticationMethod)
    {
        result.Add(Convert(phoneAuthenticationMethod));
    }
}

        /// <summary>
        /// Sends only the address in the request body. The created method returned by Graph is
        /// converted with the same mapping the listing uses, so its Id can be passed to
        /// DeleteEmailAuthMethodAsync.
        /// </summary>
        public async Task<EmailAuthMethod> CreateEmailAuthMethodAsync(string userPrincipalName, string emailAddress)
        {
            var user = GetUserOrThrow(userPrincipalName, "CreateEmailAuthMethod");
            var requestBody = new EmailAuthenticationMethod
            {
                EmailAddress = emailAddress
            };

            var emailAuthenticationMethod = await Client.Users[user.Id].Authentication.EmailMethods.PostAsync(requestBody);
            return Convert(emailAuthenticationMethod);
        }

        /// <summary>
        /// emailMethodId is the Id of an EmailAuthMethod from listing or creation. The user is
        /// resolved by principal name even though the method id selects the item.
        /// </summary>
        public async Task DeleteEmailAuthMethodAsync(string userPrincipalName, string emailMethodId)
        {
            var user = GetUserOrThrow(userPrincipalName, "DeleteEmailAuthMethod");
            await Client.Users[user.Id].Authentication.EmailMethods[emailMethodId].DeleteAsync();
        }

        /// <summary>
        /// The phone type maps the other way here: Alternate becomes AlternateMobile and anything
        /// else becomes Office. A phone created as Alternate therefore comes back from the response
        /// as Alternate through Convert.
        /// </summary>
        public async Task<PhoneAuthMethod> CreatePhoneAuthMethodAsync(string userPrincipalName, string phoneNumber, AuthPhoneType phoneType)
        {
            var user = GetUserOrThrow(userPrincipalName, "CreatePhoneAuthMethod");
            var requestBody = new PhoneAuthenticationMethod
            {
                PhoneNumber = phoneNumber,
                PhoneType = phoneType switch
                {
                    AuthPhoneType.Mobile => AuthenticationPhoneType.Mobile,
                    AuthPhoneType.Alternate => AuthenticationPhoneType.AlternateMobile,
                    _ => AuthenticationPhoneType.Office
                }
            };

            var phoneAuthenticationMethod = await Client.Users[user.Id].Authentication.PhoneMethods.PostAsync(requestBody);
            return Convert(phoneAuthenticationMethod);
        }

        /// <summary>
        /// Removes one phone method by its Id, which comes from listing or from
        /// CreatePhoneAuthMethodAsync.
        /// </summary>
        public async Task DeletePhoneAuthMethodAsync(string userPrincipalName, string phoneMethodId)
        {
            var user = GetUserOrThrow(userPrincipalName, "DeletePhoneAuthMethod");
            await Client.Users[user.Id].Authentication.PhoneMethods[phoneMethodId].DeleteAsync();
        }

        /// <summary>
        /// Posts the EnableSmsSignIn action with no body on one phone method. Afterward, the
        /// SmsSignInState a later listing shows is the way to observe the result.
        /// </summary>
        public async Task PhoneAuthMethodEnableSmsSignInAsync(string userPrincipalName, string phoneMethodId)
        {
            var user = GetUserOrThrow(userPrincipalName, "PhoneAuthMethodEnableSmsSignIn");
            await Client.Users[user.Id].Authentication.PhoneMethods[phoneMethodId].EnableSmsSignIn.PostAsync();
        }

        /// <summary>
        /// Mirror of the enable call: it posts DisableSmsSignIn with no body on the same phone
        /// method path.
        /// </summary>
        public async Task PhoneAuthMethodDisableSmsSignInAsync(string userPrincipalName, string phoneMethodId)
        {
            var user = GetUserOrThrow(userPrincipalName, "PhoneAuthMethodDisableSmsSignIn");
            await Client.Users[user.Id].Authentication.PhoneMethods[phoneMethodId].DisableSmsSignIn.PostAsync();
        }

        /// <summary>
        /// Each nullable argument is copied as given, so a null leaves that property null in the
        /// request body. The response, which may carry the generated pass, is returned through
        /// Convert.
        /// </summary>
        public async Task<TemporaryAccessPassAuthMethod> CreateTemporaryAccessPassAuthMethodAsync(string userPrincipalName,  
                                                                                                   int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime)
        {
            var user = GetUserOrThrow(userPrincipalName, "CreateTemporaryAccessPassAuthMethod");
            var requestBody = new TemporaryAccessPassAuthenticationMethod
            {
                LifetimeInMinutes = lifeTimeMinutes,
                IsUsableOnce = isUsableOnce,
                StartDateTime = startDateTime
            };
            var temporaryAccessPassAuthMethodObject = await Client.Users[user.Id].Authentication.TemporaryAccessPassMethods.PostAsync(requestBody);
            return Convert(temporaryAccessPassAuthMethodObject);
        }

        /// <summary>
        /// methodId is the Id of a TemporaryAccessPassAuthMethod from listing or creation.
        /// </summary>
        public async Task DeleteTemporaryAccessPassAuthMethodAsync(string userPrincipalName, string methodId)
        {
            var user = GetUserOrThrow(userPrincipalName, "DeleteTemporaryAccessPassAuthMethod");
            await Client.Users[user.Id].Authentication.TemporaryAccessPassMethods[methodId].DeleteAsync();
        }

        /// <summary>
        /// The FIDO2, Authenticator, software OATH and Windows Hello deletes below share one shape:
        /// resolve the user, then delete by the Id taken from GetUserAuthMethodsAsync, since none
        /// of these types is created here.
        /// </summary>
        public async Task DeleteFido2AuthMethodAsync(string userPrincipalName, string methodId)
        {
            var user = GetUserOrThrow(userPrincipalName, "DeleteFido2AuthMethod");
            await Client.Users[user.Id].Authentication.Fido2Methods[methodId].DeleteAsync();
        }

        public async Task DeleteMicrosoftAuthenticatorMethodAsync(string userPrincipalName, string methodId)
        {
            var user = GetUserOrThrow(userPrincipalName, "DeleteMicrosoftAuthenticatorMethod");
            await Client.Users[user.Id].Authentication.MicrosoftAuthenticatorMethods[methodId].DeleteAsync();
        }

        public async Task DeleteSoftwareOathMethodAsync(string userPrincipalName, string methodId)
        {
            var user = GetUserOrThrow(userPrincipalName, "DeleteSoftwareOathMethod");
            await Client.Users[user.Id].Authentication.SoftwareOathMethods[methodId].DeleteAsync();
        }

        /// <summary>
        /// Uses the WindowsHelloForBusinessMethods collection, which matches methods listed with
        /// AuthMethodType.Whfb.
        /// </summary>
        public async Task DeleteWindowsHelloForBusinessMethodAsync(string userPrincipalName, string methodId)
        {
            var user = GetUserOrThrow(userPrincipalName, "DeleteWindowsHelloForBusinessMethod");
            await Client.Users[user.Id].Authentication.WindowsHelloForBusinessMethods[methodId].DeleteAsync();
        }
    }
}
