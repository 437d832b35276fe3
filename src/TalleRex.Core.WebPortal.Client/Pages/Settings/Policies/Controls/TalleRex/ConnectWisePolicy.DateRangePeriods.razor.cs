/*
 * Supplies the policy control with a fixed set of dropdown items generated from the
 * DateRangePeriod enum, for choosing a date range period.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

public partial class ConnectWisePolicy : ControlBase<ConnectWisePolicyUi>
{
    /// <summary>
    /// Readonly and initialized per component instance, so the array reference is built once at
    /// construction and never reassigned.
    /// </summary>
    private readonly DropdownItem<DateRangePeriod>[] _dateRangePeriods = EnumExtensions.GetDropdownItems<DateRangePeriod>();
}
