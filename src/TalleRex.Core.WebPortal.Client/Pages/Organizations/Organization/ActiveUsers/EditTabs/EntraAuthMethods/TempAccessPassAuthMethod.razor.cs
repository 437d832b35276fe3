/*
 * Renders a read-only summary of a temporary access pass as five labelled rows: one-time use,
 * start time, end time, duration and whether it can still be used. The end time, the duration text
 * and the usability row are all derived from the Model parameter's StartDateTime and
 * LifeTimeMinutes through the private properties below. The render method reads those properties
 * again on every render. Labels come from the injected localizer, and dates use the current
 * culture's general ("G") format.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

public class TempAccessPassAuthMethod : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(0);
        __builder.AddComponentParameter(1, "Label", (object?)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)L["One-time use"]));
        __builder.AddComponentParameter(2, "WidthClass", (object?)"w-75");
        __builder.AddAttribute(3, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(4, ModelIsUsableOnce ? L["Yes"] : L["No"]);
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(5, "\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(6);
        __builder.AddComponentParameter(7, "Label", (object?)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)L["Valid from"]));
        __builder.AddComponentParameter(8, "WidthClass", (object?)"w-75");
        __builder.AddAttribute(9, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Reading StartDateTime.Value throws InvalidOperationException when the start time is
            // null, so the model must carry a start time before this renders. ValidUntil below
            // relies on the same precondition.
            __builder2.AddContent(10, Model.StartDateTime.Value.ToString("G", System.Globalization.CultureInfo.CurrentCulture));
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(11, "\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(12);
        __builder.AddComponentParameter(13, "Label", (object?)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)L["Valid until"]));
        __builder.AddComponentParameter(14, "WidthClass", (object?)"w-75");
        __builder.AddAttribute(15, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(16, global::Microsoft.AspNetCore.Components.BindConverter.FormatValue(ValidUntil, "G", global::System.Globalization.CultureInfo.CurrentCulture));
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(17, "\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(18);
        __builder.AddComponentParameter(19, "Label", (object?)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)L["Duration"]));
        __builder.AddComponentParameter(20, "WidthClass", (object?)"w-75");
        __builder.AddAttribute(21, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.AddContent(22, Duration);
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(23, "\r\n");
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.FlexLabel>(24);
        __builder.AddComponentParameter(25, "Label", (object?)global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>((string)L["Is usable"]));
        __builder.AddComponentParameter(26, "WidthClass", (object?)"w-75");
        __builder.AddAttribute(27, "Body", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Expiry is checked against the local clock only when the component renders, so this
            // row does not switch to expired by itself while it stays on screen. The one-time flag
            // plays no part in this check.
            __builder2.AddContent(28, ValidUntil < DateTimeOffset.Now ? L["No - Expired"] : L["Yes"]);
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Start time plus lifetime: a start of 10:00 with 90 minutes gives 11:30. A null lifetime
    /// counts as 0, so the pass ends at its start and shows as expired once that moment has passed.
    /// </summary>
    private DateTimeOffset ValidUntil => Model.StartDateTime.Value.AddMinutes(ModelLifeTimeMinutes);
    /// <summary>
    /// Lifetimes of an hour or more are split into whole hours plus leftover minutes, with
    /// localized words: 90 gives "1 Hours 30 Minutes ", 120 gives "2 Hours" followed by two spaces
    /// because the minutes part is empty, and 45 stays "45 Minutes".
    /// </summary>
    private string Duration => ModelLifeTimeMinutes >= 60
        ? $"{ModelLifeTimeMinutes / 60} {L["Hours"]} {LifeTimeInHoursAndMinutes} "
        : $"{ModelLifeTimeMinutes} {L["Minutes"]}";

    /// <summary>
    /// Leftover minutes after the whole hours, or an empty string when the lifetime is an exact
    /// number of hours.
    /// </summary>
    private string LifeTimeInHoursAndMinutes => ModelLifeTimeMinutes % 60 > 0 ? (ModelLifeTimeMinutes % 60) + " " + L["Minutes"] : "";
    /// <summary>
    /// A null lifetime maps to 0, and every derived value above then treats the pass as lasting
    /// zero minutes.
    /// </summary>
    private int ModelLifeTimeMinutes => Model.LifeTimeMinutes ?? default;
    private bool ModelIsUsableOnce => Model.IsUsableOnce;      

    [Inject] private IStringLocalizer<TempAccessPassAuthMethod> L { get; set; } = null!;

    [Parameter] public TemporaryAccessPassAuthMethodUi Model { get; set; } = new();
}
