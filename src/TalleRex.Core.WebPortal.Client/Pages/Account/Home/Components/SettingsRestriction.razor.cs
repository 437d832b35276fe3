/*
 * Renders a collapsible panel for the portal IP-address restriction settings of the IpRestrictUi
 * it is given. A checkbox turns the restriction on or off. While it is on, a text area edits the
 * restriction list, and a button beside it sits inside a popover that opens on click and accepts
 * HTML. Both controls write straight into the passed IpRestrict object, and IpRestrictChange is
 * not invoked here, so the parent sees edits through that shared object. A localized text is put
 * on the button as its data-content attribute during initialization.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components;

public class SettingsRestriction : ComponentBase
{
    [Inject] private IHomeController HomeController { get; set; } = null!;
    
    [Parameter] public IpRestrictUi? IpRestrict { get; set; }
    [Parameter] public EventCallback<IpRestrictUi> IpRestrictChange { get; set; }

    /// <summary>
    /// Filled once in OnInitializedAsync, and the same dictionary instance is handed to the button
    /// on every render.
    /// </summary>
    private Dictionary<string,object> InputAttr = new ();
    
    protected override async Task OnInitializedAsync()
    {
        // Dictionary.Add throws on a duplicate key. OnInitializedAsync runs once per component
        // instance, so this key is added only once.
        InputAttr.Add("data-content", LocalizationHelper.Localize<SettingsRestriction>(this, "DataContent"));
        
        await base.OnInitializedAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddAttribute(1, "Header", (RenderFragment)(header =>
            header.AddContent(2, LocalizationHelper.Localize<SettingsRestriction>(this, "SettingsRestriction"))));
        builder.AddAttribute(3, "Body", (RenderFragment)(body =>
        {
            // Without an IpRestrict object the panel still shows its header, but the body stays
            // empty.
            if (IpRestrict == null)
                return;

            body.OpenComponent<CheckBoxFor<bool>>(4);
            body.AddComponentParameter(5, "For", (Expression<Func<bool>>)(() => IpRestrict!.PortalIPAddressRestrictionsEnabled));
            body.AddComponentParameter(6, "Value", IpRestrict.PortalIPAddressRestrictionsEnabled);
            body.AddComponentParameter(7, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, (Action<bool>)(value => IpRestrict!.PortalIPAddressRestrictionsEnabled = value)));
            body.CloseComponent();

            // Turning the restriction off only hides the editor. The text in
            // PortalIPAddressRestrictions stays on the object.
            if (IpRestrict.PortalIPAddressRestrictionsEnabled)
            {
                body.OpenElement(8, "div");
                body.AddAttribute(9, "class", "row");

                body.OpenElement(10, "div");
                body.AddAttribute(11, "class", "col");
                body.OpenComponent<TextAreaInput>(12);
                body.AddComponentParameter(13, "Value", IpRestrict.PortalIPAddressRestrictions);
                body.AddComponentParameter(14, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, (Action<string>)(value => IpRestrict!.PortalIPAddressRestrictions = value)));
                body.CloseComponent();
                body.CloseElement();

                body.OpenElement(15, "div");
                body.AddAttribute(16, "class", "col");
                body.OpenComponent<Popover>(17);
                body.AddComponentParameter(18, "Placement", PopoverPlacement.Bottom);
                body.AddComponentParameter(19, "IsHtml", true);
                body.AddComponentParameter(20, "Trigger", "click");
                body.AddAttribute(21, "ChildContent", (RenderFragment)(popover =>
                {
                    popover.OpenComponent<Button>(22);
                    popover.AddComponentParameter(23, "Style", ButtonStyle.Primary);
                    popover.AddComponentParameter(24, "InputAttributes", InputAttr);
                    popover.AddAttribute(25, "ChildContent", (RenderFragment)(button =>
                        button.AddContent(26, LocalizationHelper.Localize<SettingsRestriction>(this, "Usage"))));
                    popover.CloseComponent();
                }));
                body.CloseComponent();
                body.CloseElement();

                body.CloseElement();
            }
        }));
        builder.CloseComponent();
    }
}
