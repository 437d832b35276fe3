/*
 * Adds a form field to this partial control, which is bound to the
 * GlobalExchangeOnlineSecurityPolicyUi model.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;

using FormModel = GlobalExchangeOnlineSecurityPolicyUi;

public partial class GlobalExchangeOnlineSecurityPolicy :
    ControlBase<GlobalExchangeOnlineSecurityPolicyUi>
{
    /// <summary>
    /// FormModel aliases GlobalExchangeOnlineSecurityPolicyUi, so this form uses the same model
    /// type as ControlBase.
    /// </summary>
    private FormBase<FormModel> _form;
}
