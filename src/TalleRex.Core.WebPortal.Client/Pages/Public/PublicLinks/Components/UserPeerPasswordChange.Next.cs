using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Core.WebPortal.Client.Pages.Public.PublicLinks.Components;

public partial class UserPeerPasswordChange
{
    /// <summary>
    /// Step 0's Next (and the first load): reads the link's user and password policy. A captcha
    /// that the server asks for keeps step 0 with the captcha shown (its message only after a
    /// click); an error that the link reports ends the view with that message; otherwise step 1
    /// shows the user name and the password form, with the password input focused. A failure on
    /// the first load is kept for OnAfterRenderAsync to toast (nothing is rendered yet); on a
    /// click it is toasted at once.
    /// </summary>
    private async Task Next(bool isInit)
    {
        IsLoading = true;
        try
        {
            ErrorMessage = null;
            if (string.IsNullOrEmpty(Link))
            {
                IsInvalidCode = true;
                throw new ApiException((string)Loc["InvalidInviteCode"]);
            }

            var response = await AuthInvitationController.GetInviteUserPasswordPolicyByLinkCode(Link, Recaptcha);
            ShowRecaptcha = response.IsRecaptchaRequired;
            if (ShowRecaptcha)
            {
                if (!isInit)
                {
                    ErrorMessage = Loc["RecaptchaRequired"];
                }
                return;
            }

            var result = response.Result;
            if (!string.IsNullOrEmpty(result?.ErrorName))
            {
                _hasError = true;
                _errorMessage = result.ErrorName;
                return;
            }

            UserName = result?.UserName;
            IsPeer = result?.IsPeer;
            PasswordPolicy = result?.Policy;
            Step = 1;
            IsSetFocus = true;
        }
        catch (Exception ex)
        {
            if (isInit)
            {
                _exceptionToShow = ex;
            }
            else
            {
                await Client.Helpers.ErrorHelper.ToastError(Js, ex, null);
            }
        }
        finally
        {
            IsLoading = false;
        }
    }
}
