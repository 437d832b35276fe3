/*
 * Renders a collapsible settings panel for the domain passed in by the parent, with a localized
 * header and a single checkbox. The checkbox is bound two-way to the domain's
 * IsDisableExpirationNotifications flag, so toggling it changes the DomainUi instance the parent
 * owns directly.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;

/// <summary>
/// Panel with auto-renew domain settings
/// </summary>
public class AutoRenewPanel : ComponentBase
{
    #region Injections

    /// <summary> Localizer </summary>
    [Inject]
    protected IStringLocalizer<AutoRenewPanel> Loc { get; set; } = null!;

    #endregion Injections

    #region Parameters

    /// <summary> Domain </summary>
    [Parameter, EditorRequired]
    public DomainUi Domain { get; set; } = null!;

    #endregion Parameters
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder) {
        // The integer arguments are render-tree sequence numbers that Blazor uses to diff renders,
        // so each must stay a fixed literal, unique within this method.
        __builder.OpenComponent<CollapsedPanel>(0);
        __builder.AddComponentParameter(1, "ThinLayout", (object) false);
        __builder.AddComponentParameter(2, "BodyClass", (object) "de-section-body");
        __builder.AddAttribute(3, "Header", (RenderFragment) (__builder2 =>
        {
            __builder2.AddContent(4, Loc["AutoRenewSection"]);
        }));
        __builder.AddAttribute(5, "Body", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "de-checkbox-group");
            __builder2.OpenComponent<CheckBoxFor<bool>>(8);
            // The property is passed as an expression rather than a value, so the control learns
            // which member it is bound to.
            __builder2.AddComponentParameter(9, "For", (Expression<Func<bool>>)(() => Domain.IsDisableExpirationNotifications));
            __builder2.AddComponentParameter(10, "Hint", (string) Loc["AutoRenewChkDesc"]);
            __builder2.AddComponentParameter(11, "Value", Domain.IsDisableExpirationNotifications);
            // The receiver is this component, so after the new value is written into Domain, this
            // panel re-renders with it.
            __builder2.AddComponentParameter(12, "ValueChanged", 
                EventCallback.Factory.Create<bool>(this,
                    EventCallback.Factory.CreateInferred(
                        this, 
                        __value => Domain.IsDisableExpirationNotifications = __value, 
                        Domain.IsDisableExpirationNotifications)));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        // Each Open call must be closed in reverse order, or the render tree is malformed.
        __builder.CloseComponent();
    }}
