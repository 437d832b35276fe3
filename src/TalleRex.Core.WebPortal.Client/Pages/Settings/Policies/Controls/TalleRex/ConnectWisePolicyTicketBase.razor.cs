/*
 * Declares the parameters of a ConnectWise ticket settings control. Model and ModelChanged follow
 * Blazor's two-way binding naming, and four flags switch parts of the control, with the status
 * options off and priority and auto-close on unless a parent sets them.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public partial class ConnectWisePolicyTicketBase
    {
        [Parameter]
        public ConnectWisePolicyTicket Model { get; set; } = null!;
        [Parameter]
        public EventCallback<ConnectWisePolicyTicket> ModelChanged { get; set; }
        [Parameter]
        public bool CloseStatusNameEnabled { get; set; } = false;
        [Parameter]
        public bool StatusEnabled { get; set; } = false;
        [Parameter]
        public bool UsePriority { get; set; } = true;
        [Parameter]
        public bool UseAutoClose { get; set; } = true;
    }
}
