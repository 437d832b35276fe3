/*
 * Renders a dashboard widget of documentation links, showing each link only when the user's menu
 * includes its control and the matching documentation setting is on. BuildRenderTree gives
 * WidgetLayout a localized title and two fragments. BuildHeader wires the inherited Filters
 * dictionary and the clear, remove and change callbacks into an Options component. BuildBody emits
 * the links and seeds Filters with one flag per available section. OnInitializedAsync loads the
 * authorizer policy for UserId, and until that finishes the body shows a spinner where the
 * authorizer link would go.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    public class Documentation : WidgetBase
    {
        /// <summary>
        /// Null until the fetch in OnInitializedAsync returns, and null again after a failed fetch,
        /// which BuildBody treats as no authorizer entry at all.
        /// </summary>
        private AuthorizerPolicyUi _authorizerPolicy;
        /// <summary>
        /// Starts true because Blazor can render while OnInitializedAsync is still awaiting, and
        /// that first render must show the spinner rather than read the null policy as absent.
        /// </summary>
        private bool _isLoadingPolicy = true;

        [Inject] private IDocumentationPoliciesController DocumentationPoliciesController { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<WidgetLayout>(0);
            builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Title", null));
            // Header and body are passed as method-group fragments, so they run whenever
            // WidgetLayout renders them and read the current Filters, Settings and policy state.
            builder.AddAttribute(2, "HeaderContent", (RenderFragment)BuildHeader);
            builder.AddAttribute(3, "BodyContent", (RenderFragment)BuildBody);
            builder.CloseComponent();
        }

        private void BuildHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Options>(0);
            builder.AddComponentParameter(1, "Data", Filters);
            // Callbacks created with this component as receiver re-render the widget after each
            // event is handled.
            builder.AddComponentParameter(2, "OnClear", EventCallback.Factory.Create(this, () => Clear()));
            builder.AddComponentParameter(3, "OnRemove", EventCallback.Factory.Create(this, () => Remove("Documentation")));
            builder.AddComponentParameter(4, "OnChanged", EventCallback.Factory.Create<IDictionary<string, bool>>(this, OnFiltersChanged));
            builder.CloseComponent();
        }

        private void BuildBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "documentation");

            // Every section follows one pattern. Menu access decides whether the section exists.
            // TryAdd stores its setting in Filters only when the key is absent, so a value already
            // stored survives later renders. For example, with asset access and ShowAssets false,
            // Filters gets "ShowAssets" = false and no Assets link is drawn; without asset access,
            // neither happens. A null DocumentationSettings counts as false for every flag.
            if (IsMenuControlContains(Control.DocumentationAssetManager_AssetIndex))
            {
                Filters.TryAdd("ShowAssets", Settings.DocumentationSettings?.ShowAssets ?? false);
                if (Settings.DocumentationSettings?.ShowAssets ?? false)
                {
                    // Each section has its own fixed outer sequence number (2 to 8, then 10), so
                    // diffing matches every link to its own slot whether or not its neighbours
                    // render.
                    AddLinkButton(builder, 2, UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetIndex, UserId, null, null, null), "brilalin-asset", "Assets");
                }
            }

            if (IsMenuControlContains(Control.DocumentationCertificates_Index))
            {
                Filters.TryAdd("ShowCertificates", Settings.DocumentationSettings?.ShowCertificates ?? false);
                if (Settings.DocumentationSettings?.ShowCertificates ?? false)
                {
                    AddLinkButton(builder, 3, UrlInfo.BuildUrl(Control.DocumentationCertificates_Index, UserId, null, null, null), "brilalin-certificate", "Certificates");
                }
            }

            if (IsMenuControlContains(Control.DocumentationNotes_Index))
            {
                Filters.TryAdd("ShowNotes", Settings.DocumentationSettings?.ShowNotes ?? false);
                if (Settings.DocumentationSettings?.ShowNotes ?? false)
                {
                    AddLinkButton(builder, 4, UrlInfo.BuildUrl(Control.DocumentationNotes_Index, UserId, null, null, null), "brilalin-note", "Notes");
                }
            }

            if (IsMenuControlContains(Control.DocumentationPrivilegedAccessManagement_Index))
            {
                Filters.TryAdd("ShowPAM", Settings.DocumentationSettings?.ShowPAM ?? false);
                if (Settings.DocumentationSettings?.ShowPAM ?? false)
                {
                    AddLinkButton(builder, 5, UrlInfo.BuildUrl(Control.DocumentationPrivilegedAccessManagement_Index, UserId, null, null, null), "brilalin-pam", "PAM");
                }
            }

            if (IsMenuControlContains(Control.DocumentationPhotoGallery_Index))
            {
                Filters.TryAdd("ShowPhotos", Settings.DocumentationSettings?.ShowPhotos ?? false);
                if (Settings.DocumentationSettings?.ShowPhotos ?? false)
                {
                    AddLinkButton(builder, 6, UrlInfo.BuildUrl(Control.DocumentationPhotoGallery_Index, UserId, null, null, null), "brilalin-photo", "Photos");
                }
            }

            if (IsMenuControlContains(Control.DocumentationPAMRequestHistory_Index))
            {
                Filters.TryAdd("ShowPAMHistory", Settings.DocumentationSettings?.ShowPAMHistory ?? false);
                if (Settings.DocumentationSettings?.ShowPAMHistory ?? false)
                {
                    AddLinkButton(builder, 7, UrlInfo.BuildUrl(Control.DocumentationPAMRequestHistory_Index, UserId, null, null, null), "brilalin-pam-histoty", "PAMHistory");
                }
            }

            if (IsMenuControlContains(Control.DocumentationPasswords_Index))
            {
                Filters.TryAdd("ShowPasswords", Settings.DocumentationSettings?.ShowPasswords ?? false);
                if (Settings.DocumentationSettings?.ShowPasswords ?? false)
                {
                    AddLinkButton(builder, 8, UrlInfo.BuildUrl(Control.DocumentationPasswords_Index, UserId, null, null, null), "brilalin-lock-s", "Passwords");
                }
            }

            // The spinner holds sequence 9 while the policy loads. Afterwards the authorizer entry
            // takes its place, or nothing is drawn if the load left the policy null.
            if (_isLoadingPolicy)
            {
                builder.OpenComponent<Spinner>(9);
                builder.CloseComponent();
            }
            else if (_authorizerPolicy != null)
            {
                Filters.TryAdd("ShowAuthorizerSettings", Settings.DocumentationSettings?.ShowAuthorizerSettings ?? false);
                // The link needs both the ShowAuthorizerSettings flag and the policy's
                // EnableAuthorizerSettings. The filter key is seeded from the flag alone, so it
                // exists even when the policy turns the link off. This entry is gated by the
                // loaded policy instead of a menu control check.
                if ((Settings.DocumentationSettings?.ShowAuthorizerSettings ?? false) && _authorizerPolicy.EnableAuthorizerSettings)
                {
                    AddLinkButton(builder, 10, UrlInfo.BuildUrl(Control.SpaceExchangeServer_AuthorizerSettings, UserId, null, null, null), "brilalin-lock-user", "AuthorizerSettings");
                }
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Puts one localized LinkButton in a region opened at the caller's sequence, so inner
        /// sequence numbers can restart at 0 on every call without colliding.
        /// </summary>
        private void AddLinkButton(RenderTreeBuilder builder, int sequence, string url, string iconClass, string textKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<LinkButton>(0);
            builder.AddComponentParameter(1, "Url", url);
            builder.AddComponentParameter(2, "IconClass", iconClass);
            builder.AddComponentParameter(3, "Class", "documentation-item");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, textKey, null))));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            // Reset before the base call so that any render during the awaits below shows the
            // spinner.
            _isLoadingPolicy = true;
            await base.OnInitializedAsync();

            try
            {
                _authorizerPolicy = await DocumentationPoliciesController.GetAuthorizerPolicySettings(UserId);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error loading Authorizer Policy settings: " + ex.Message);
                _authorizerPolicy = null;
            }
            finally
            {
                _isLoadingPolicy = false;
                StateHasChanged();
            }
        }
    }
}
