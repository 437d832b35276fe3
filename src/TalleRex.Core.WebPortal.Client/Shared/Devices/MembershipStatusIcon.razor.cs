/*
 * Renders a single status icon for a membership status, checked in this order: while Loading it
 * shows a spinner, with no Status it renders nothing, and an unresolved status shows a muted
 * warning whose tooltip is the localized unknown text plus any note. A resolved status with no
 * missing group names shows a success check. Otherwise it shows a warning that lists the missing
 * groups.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public class MembershipStatusIcon : ComponentBase
{
    [Parameter]
    public IntuneAppMembershipStatusUi? Status { get; set; }

    [Parameter]
    public bool Loading { get; set; }
    [Inject]
    private IconsService I { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Loading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.AddComponentParameter(1, "IconClass", "fa-sm");
            builder.CloseComponent();
            return;
        }
        if (Status == null)
        {
            return;
        }
        if (!Status.IsResolved)
        {
            // Example: Note "timeout" gives " (timeout)". A null or empty note adds nothing.
            var note = string.IsNullOrEmpty(Status.Note) ? string.Empty : $" ({Status.Note})";
            AddIcon(builder, 1, IconUi.Warning, "text-muted", LocalizationHelper.Localize(this, "Status.Unknown", null) + note);
            return;
        }
        if (Status.MissingGroupNames.Count == 0)
        {
            AddIcon(builder, 2, IconUi.CheckCircle, "text-success", LocalizationHelper.Localize(this, "Status.Ok", null));
            return;
        }
        // Example: missing names ["A", "B"] are joined as "A, B" and formatted into the
        // Status.MissingGroups text.
        AddIcon(builder, 3, IconUi.Warning, "text-warning", LocalizationHelper.LocalizeFormat(this, "Status.MissingGroups", string.Join(", ", Status.MissingGroupNames)));
    }

    private void AddIcon(RenderTreeBuilder builder, int sequence, IconUi icon, string colorClass, string title)
    {
        // Outer sequences 1 to 3 tell the icon variants apart, while the region lets each one
        // reuse inner sequences 0 to 2.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "i");
        builder.AddAttribute(1, "class", I.Class(icon, IconSize.Small) + " " + colorClass);
        builder.AddAttribute(2, "title", title);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
