/*
 * Holds two-factor setup view state: permission, OTP setup data, the typed confirmation code and a
 * manual-QR display flag.
 */
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.User.Components;

public class TwoFactorQrCodeModel
{
    public bool HasPermission { get; set; }

    public AuthOtpSetupUi? AuthOtpSetup { get; set; }

    public int? ConfirmCode { get; set; }

    public bool ShowManualQr { get; set; }
}
