using System.Globalization;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// Reads the cloud agreement policy out of its stored settings, the inverse of what the portal's mapper
/// (WebMapper.AzureCspPolicy ToUserSettings) writes: counts as integers, the acceptance flag as "1" or "0", the minimum
/// signatures date in the round-trip format and the agreement PDF as Base64 (both written through the
/// Format methods below). A missing or unreadable key reads as its plain default (0, false, null).
/// </summary>
public class AgreementPolicy
{
    private readonly UserSettings settings;

    public AgreementPolicy(UserSettings settings)
    {
        this.settings = settings;
    }

    public int LimitOfShow => int.TryParse(settings[UserSettings.CLOUD_AGREEMENT_LIMIT_OF_SHOW], out var value) ? value : 0;
    public int LimitOfShowTime => int.TryParse(settings[UserSettings.CLOUD_AGREEMENT_LIMIT_OF_SHOWTIME], out var value) ? value : 0;

    public DateTime? MinimumSignaturesDate =>
        DateTime.TryParse(settings[UserSettings.CLOUD_AGREEMENT_MINIMUM_SIGNATURES_DATE], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var date)
            ? date
            : null;

    public string AgreementMessage => settings[UserSettings.CLOUD_AGREEMENT_POLICY_AGREEMENT_MESSAGE];
    public string ThankYouMessage => settings[UserSettings.CLOUD_AGREEMENT_POLICY_AGREEMENT_THANKYOU];
    public bool SendAcceptanceToAdmin => settings[UserSettings.CLOUD_AGREEMENT_POLICY_SEND_ACCEPTANCE_TO_ADMIN] == "1";
    public string UserAgreementFileName => settings[UserSettings.CLOUD_AGREEMENT_POLICY_AGREEMENT_PDF_FILE_NAME];

    public byte[] UserAgreementData
    {
        get
        {
            var data = settings[UserSettings.CLOUD_AGREEMENT_POLICY_AGREEMENT_PDF];
            return string.IsNullOrEmpty(data) ? null : Convert.FromBase64String(data);
        }
    }

    public static string MinimumSignaturesDateFormat(DateTime? date) =>
        date?.ToString("o", CultureInfo.InvariantCulture);

    public static string UserAgreementDataFormat(byte[] data) =>
        data == null ? null : Convert.ToBase64String(data);
}
