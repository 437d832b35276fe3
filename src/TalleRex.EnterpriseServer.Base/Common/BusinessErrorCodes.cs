using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// The negative result codes of the Enterprise Server's business operations: their messages, the codes that refuse
/// access, and the round trip between a code and the string Code of a <see cref="BusinessError"/>.
/// </summary>
public static class BusinessErrorCodes
{
    /// <summary>
    /// The access layer's refusals (TalleRex.Base.Access, AccessErrorKinds): -52 peer permission missing, -53 and -54
    /// scope insufficient, -55 resource denied, -57 channel not allowed. -56 is the account that is not active, which
    /// is not an access kind: the portal treats it as an ended sign-in rather than a forbidden call.
    /// </summary>
    private static readonly int[] AccessDeniedCodes = [-52, -53, -54, -55, -57];

    private const int AccountNotActiveCode = -56;

    private static readonly Dictionary<int, string> Messages = new()
    {
        [-52] = "The peer permission the operation requires is not granted.",
        [-53] = "The caller's scope is too low for the operation.",
        [-54] = "The caller's scope is too low for the operation.",
        [-55] = "Access to the resource was denied.",
        [AccountNotActiveCode] = "The user account is not active.",
        [-57] = "The channel does not accept requests.",
        [-119] = "The peer invitation code has expired.",
        [-302] = "The space's quota for this item is used up.",
        [-700] = "The server is not found.",
        [-701] = "The server does not answer at its address.",
        [-702] = "The server refused the password.",
        [-703] = "The server still has services.",
        [-704] = "The service is not found.",
        [-705] = "The service is still used by spaces.",
        [-706] = "The server name is required.",
        [-707] = "The server address is required.",
        [-708] = "The provider is not found.",
        [-709] = "The cluster still has services.",
        [-710] = "A server with this name exists.",
        [-2707] = "A required value is missing or not valid.",
        [-2734] = "A licence change failed in the tenant; the task log names it.",
        [-5319] = "The role name is required.",
        [-5321] = "Every role condition needs a value.",
        [-5327] = "Only administrators and resellers can manage user role templates.",
    };

    /// <summary>The message of the code; a code without one gives "Error" and the code, e.g. "Error -799".</summary>
    public static string Localize(int code) =>
        Messages.TryGetValue(code, out var message) ? message : $"Error {code}";

    /// <summary>The code held in a business error's Code; a Code that is not a number (e.g. a step name) gives 0.</summary>
    public static int GetIndex(string? code) =>
        int.TryParse(code, out var index) ? index : 0;

    public static bool IsAccessDenied(int code) => AccessDeniedCodes.Contains(code);

    public static bool IsAccountNotActive(int code) => code == AccountNotActiveCode;

    /// <summary>True when any error of the exception carries an access-denied code.</summary>
    public static bool HasAnyAccessDeniedCode(BusinessErrorException exception) =>
        exception.Errors?.Any(error => IsAccessDenied(GetIndex(error.Code))) ?? false;

    /// <summary>A business error exception for the code, with the code as its Code and its message.</summary>
    public static BusinessErrorException Exception(int code) =>
        new(new BusinessError { Code = code.ToString(), Message = Localize(code) });
}
