/*
 * Declares an explicit public parameterless constructor for this partial control class, which
 * derives from ControlBase over BotPolicyUi.
 */
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Telrivan;

public partial class ServiceTicketsBotPolicy : ControlBase<BotPolicyUi>
{
    /// <summary>
    /// The body is empty, so constructing the control runs only the base ControlBase constructor
    /// and adds no setup of its own.
    /// </summary>
    public ServiceTicketsBotPolicy()
    {
    }
}
