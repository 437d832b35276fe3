/*
 * Renders the action controls for one Office 365 license in two layouts at once: a row of small
 * desktop buttons and a mobile split button with a drop-down menu. Both layouts read the same
 * License flags (IsAddon, IsExternal, empty OfferUrl) plus IsDeleting. Both route clicks through
 * OnDeleteCallback and OnChangeCallback to the parent's OnDelete and OnChange. On mobile, when any
 * of those flags holds, the split button's main part shows that status as a label that cannot be
 * clicked, and change moves into the menu; otherwise the main part itself triggers change. All
 * text comes from the injected localizer L.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365
{
    public class Office365LicenseButtons : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute to every element this component emits, and also spliced
        /// into the raw icon markup, so all of them match the component's scoped styles.
        /// </summary>
        private const string ScopeAttribute = "b-wbadkt7od5";

        /// <summary>
        /// Must be set before rendering, because every property and render path reads it without a
        /// null check.
        /// </summary>
        [Parameter]
        public O365UserLicenseUi License { get; set; }

        /// <summary>
        /// When true, the delete button and the delete menu action are left out in both layouts.
        /// </summary>
        [Parameter]
        public bool IsDeleting { get; set; }

        [Parameter]
        public EventCallback OnDelete { get; set; }

        [Parameter]
        public EventCallback OnChange { get; set; }

        /// <summary>
        /// True when the license has any status that takes the mobile main slot; the main part is
        /// then a label rather than the change action.
        /// </summary>
        private bool HasMainButton => License.IsExternal || License.IsAddon || System.String.IsNullOrEmpty(License.OfferUrl);

        /// <summary>
        /// Status priority is external, then add-on, then missing offer. For example, a license
        /// that is both external and an add-on shows the external title, and its add-on notice goes
        /// into the menu.
        /// </summary>
        private string MainButtonLabel => License.IsExternal ?
            L["IsExternalTitle"] :
            License.IsAddon ? L["AddOn"] : System.String.IsNullOrEmpty(License.OfferUrl) ? L["OfferNotExists"] : L["ChangeLicense"];

        /// <summary>
        /// Status labels get the tertiary style; the main style is kept for when the main part is
        /// the clickable change action.
        /// </summary>
        private ButtonStyle MobileSplitButtonStyle => HasMainButton ? ButtonStyle.Tertiary : ButtonStyle.Main;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "license-buttons-container");
            builder.AddAttribute(2, ScopeAttribute);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "desktop-buttons");
            builder.AddAttribute(5, ScopeAttribute);
            // Each desktop button owns a block of ten sequence numbers, since AddDesktopButton
            // uses sequence through sequence+7. Sequence numbers stay fixed per call site so
            // diffing works when conditional buttons come and go.
            if (License.IsAddon)
                AddDesktopButton(builder, 10, "AddOnTitle", "AddOn", null, null);
            if (License.IsExternal)
                AddDesktopButton(builder, 20, "IsExternalTitle", "IsExternalTitle", null, null);
            if (System.String.IsNullOrEmpty(License.OfferUrl))
                AddDesktopButton(builder, 30, "OfferNotExistsTitle", "OfferNotExists", null, null);
            if (!IsDeleting)
                AddDesktopButton(builder, 40, "DeleteLicenseTitle", "DeleteLicense", OnDeleteCallback, "brilalin-trash");
            // The change button is always shown on desktop, whatever the license flags are.
            AddDesktopButton(builder, 50, "Change", "ChangeLicense", OnChangeCallback, "brilalin-pencil");
            builder.CloseElement();

            builder.AddMarkupContent(60, "\r\n\r\n    \r\n    ");

            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "mobile-buttons");
            builder.AddAttribute(63, ScopeAttribute);
            builder.OpenComponent<SplitButton>(64);
            builder.AddComponentParameter(65, "Style", MobileSplitButtonStyle);
            builder.AddComponentParameter(66, "MainClickable", !HasMainButton);
            // OnMainClick is always wired to change; MainClickable decides whether the main part
            // responds.
            builder.AddComponentParameter(67, "OnMainClick", EventCallback.Factory.Create(this, new Func<Task>(OnChangeCallback)));
            builder.AddAttribute(68, "ChildContent", (RenderFragment)(content => content.AddContent(0, MainButtonLabel)));
            // The menu fragment gets its own builder, so its sequence numbers start again at zero.
            builder.AddAttribute(69, "MenuContent", (RenderFragment)BuildMobileMenu);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        private void AddDesktopButton(RenderTreeBuilder builder, int sequence, string titleKey, string contentKey, Func<Task> onClick, string iconClass)
        {
            builder.OpenComponent<Button>(sequence);
            builder.AddComponentParameter(sequence + 1, "Style", ButtonStyle.Tertiary);
            builder.AddComponentParameter(sequence + 2, "Size", ButtonSize.Small);
            builder.AddComponentParameter(sequence + 3, "title", L[titleKey]);
            // Status buttons pass no handler and so get no access level, handler or icon; only
            // delete and change require write access.
            if (onClick != null)
            {
                builder.AddComponentParameter(sequence + 4, "Access", (AuthAccessType?)AuthAccessType.Write);
                builder.AddComponentParameter(sequence + 5, "OnClick", EventCallback.Factory.Create(this, onClick));
                builder.AddComponentParameter(sequence + 6, "IconClass", iconClass);
            }
            builder.AddAttribute(sequence + 7, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)L[contentKey])));
            builder.CloseComponent();
        }

        private void BuildMobileMenu(RenderTreeBuilder builder)
        {
            // A status notice is repeated in the menu only if IsMainButton says it is not already
            // the main label. For example, an add-on that is not external has AddOn as its main
            // label, so its notice is skipped.
            if (License.IsAddon && !IsMainButton("AddOn"))
                AddMenuInfo(builder, 0, "AddOnTitle", "AddOn");
            if (License.IsExternal && !IsMainButton("External License"))
                AddMenuInfo(builder, 10, "IsExternalTitle", "IsExternalTitle");
            // IsMainButton returns false for this label, so the missing-offer notice is listed
            // whenever OfferUrl is null or empty.
            if (System.String.IsNullOrEmpty(License.OfferUrl) && !IsMainButton("OfferNotExists"))
                AddMenuInfo(builder, 20, "OfferNotExistsTitle", "OfferNotExists");
            if (!IsDeleting)
                AddMenuAction(builder, 30, "brilalin-trash", "DeleteLicense", OnDeleteCallback);
            // When a status fills the main slot, the main part cannot be clicked, so change is
            // offered here instead. With no status, change stays on the main part and is not
            // repeated.
            if (HasMainButton || IsMainButton("External License") || IsMainButton("AddOn"))
                AddMenuAction(builder, 40, "brilalin-pencil", "ChangeLicense", OnChangeCallback);
        }

        private void AddMenuInfo(RenderTreeBuilder builder, int sequence, string titleKey, string contentKey)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "actions-option");
            builder.AddAttribute(sequence + 2, "title", (string)L[titleKey]);
            builder.AddAttribute(sequence + 3, ScopeAttribute);
            builder.AddContent(sequence + 4, (string)L[contentKey]);
            builder.CloseElement();
        }

        private void AddMenuAction(RenderTreeBuilder builder, int sequence, string iconClass, string contentKey, Func<Task> onClick)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "actions-option");
            // The handler ignores the mouse arguments; passing this as receiver re-renders the
            // component after the click.
            builder.AddAttribute(sequence + 2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddAttribute(sequence + 3, ScopeAttribute);
            // The icon is emitted as raw markup, so it has to carry the scope attribute itself.
            builder.AddMarkupContent(sequence + 4, "<i class=\"" + iconClass + "\" " + ScopeAttribute + "></i>\r\n                        ");
            builder.AddContent(sequence + 5, (string)L[contentKey]);
            builder.CloseElement();
        }

        /// <summary>
        /// Only these two labels are recognized, and any other label yields false. External takes
        /// precedence over add-on, matching MainButtonLabel.
        /// </summary>
        private bool IsMainButton(string label)
        {
            if (label == "External License")
                return License.IsExternal;

            if (label == "AddOn")
                return License.IsAddon && !License.IsExternal;

            return false;
        }

        /// <summary>
        /// Wraps the parent's EventCallback as a Func&lt;Task&gt; so it can be handed to the button
        /// helpers.
        /// </summary>
        private async Task OnDeleteCallback()
        {
            await OnDelete.InvokeAsync();
        }

        private async Task OnChangeCallback()
        {
            await OnChange.InvokeAsync();
        }

        /// <summary>
        /// This localizer is keyed on Office365Licenses, and every title and label above is looked
        /// up here.
        /// </summary>
        [Inject]
        private IStringLocalizer<Office365Licenses> L { get; set; }
    }
}
