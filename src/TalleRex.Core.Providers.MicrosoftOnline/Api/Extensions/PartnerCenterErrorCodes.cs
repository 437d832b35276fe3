using System.Globalization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;

/// <summary>
/// Partner Center error codes (the numeric "code" of its error bodies, <see cref="HttpRequestExceptionExt.PartnerCenterErrorCode"/>)
/// as business error codes.
/// </summary>
public static class PartnerCenterErrorCodes
{
    /// <summary>
    /// The Code of a BusinessError for a Partner Center error code: the code in invariant decimal digits
    /// (e.g. 800002 gives "800002"), the numeric form the Enterprise Server reads a business error's Code in.
    /// </summary>
    public static string ToBusinessErrorCode(int partnerCenterErrorCode)
    {
        return partnerCenterErrorCode.ToString(CultureInfo.InvariantCulture);
    }
}
