/*
 * Renders the mailbox edit header and tab strip, with a desktop tab list and a mobile dropdown
 * that share the same tab items. The items are built once at initialization, one per tab value
 * except UserGeneral, and each URL carries the user, package, organization, mailbox name and
 * account identifiers. UserGeneral is used only for the header's edit-user link. After the first
 * render, a JavaScript click-outside handler is registered against the mobile container, and it
 * calls back into OnClickOutside to close the dropdown. DisposeAsync and the render callback share
 * an _isDisposed flag so that a handler arriving after disposal is still released.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs
{
    public class MailboxTabs : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Added to every rendered element, and written literally into the icon markup, so the
        /// element-scoped styles match all of them.
        /// </summary>
        private const string ScopeAttribute = "b-oob09eueov";

        /// <summary>
        /// Filled in OnInitialized and never rebuilt, so later changes to SelectedTab or the ID
        /// parameters do not update the tab URLs or the active tab.
        /// </summary>
        private NavTabItem[] _navTabItems = null!;
        private string? _activeTabText;
        private string? _activeTabUrl;
        private bool _isDropdownOpen;
        private ElementReference _mobileDropdownRef;
        private IJSObjectReference? _clickOutsideHandler;
        private DotNetObjectReference<MailboxTabs>? _dotNetRef;
        private bool _isDisposed;

        [Inject]
        private CommonJS CommonJs { get; set; } = default!;

        [Parameter, EditorRequired]
        public int OrgItemId { get; set; }

        [Parameter, EditorRequired]
        public int PackageId { get; set; }

        [Parameter, EditorRequired]
        public int AccountId { get; set; }

        [Parameter, EditorRequired]
        public int UserId { get; set; }

        [Parameter, EditorRequired]
        public string Name { get; set; } = default!;

        [Parameter]
        public Tabs SelectedTab { get; set; }

        protected override void OnInitialized()
        {
            // A Tabs value missing from GetControl throws here, during initialization, before
            // anything renders.
            _navTabItems = Enum.GetValues<Tabs>()
                .Cast<Tabs>()
                .Where(tab => tab != Tabs.UserGeneral)
                .Select(tab => new NavTabItem
                {
                    Text = GetControl(tab).Title,
                    Url = BuildUrl(tab),
                    IsActive = tab == SelectedTab
                })
                .ToArray();

            // Falls back to the first tab when SelectedTab is excluded or unmatched. For example,
            // SelectedTab = UserGeneral marks no item active, so the mobile link shows the first
            // remaining tab.
            var activeTab = _navTabItems.FirstOrDefault(t => t.IsActive) ?? _navTabItems.FirstOrDefault();
            _activeTabText = activeTab?.Text;
            _activeTabUrl = activeTab?.Url;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                if (_isDisposed)
                    return;

                // The element reference is captured during rendering, so it is only usable from
                // the first after-render call onward.
                if (firstRender)
                {
                    _dotNetRef = DotNetObjectReference.Create(this);
                    _clickOutsideHandler = await CommonJs.InitMenuClickOutside(_mobileDropdownRef, false, _dotNetRef);
                    // Disposal may have run while the setup call was pending, so release the
                    // handler that arrived afterwards.
                    if (_isDisposed)
                        await DisposeAsync();
                }
            }
            catch (ObjectDisposedException)
            {
                // Reaching this point means the component was torn down during setup, so the flag
                // is set to stop further work.
                _isDisposed = true;
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Called from JavaScript rather than through a Blazor event, so StateHasChanged must be
        /// called explicitly to re-render. When the dropdown is already closed, it returns without
        /// re-rendering.
        /// </summary>
        [JSInvokable]
        public void OnClickOutside()
        {
            if (_isDropdownOpen)
            {
                _isDropdownOpen = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Runs through an EventCallback, which re-renders the component afterwards without an
        /// explicit StateHasChanged.
        /// </summary>
        private void ToggleDropdown()
        {
            _isDropdownOpen = !_isDropdownOpen;
        }

        private void CloseDropdown()
        {
            _isDropdownOpen = false;
        }

        private string BuildUrl(Tabs tab)
        {
            var control = GetControl(tab);
            // Passed as nullable ints because UrlInfo.BuildUrl takes them in that form. Each one
            // always has a value here.
            int? userId = UserId;
            int? packageId = PackageId;
            int? orgId = OrgItemId;
            // The context value is "User" only for UserGeneral, so the header's edit-user link
            // gets Context=User and every listed tab gets Context=EO.
            var customParameters = new QueryParams
            {
                { QueryParam.SpaceExchangeServer_Name, Name },
                { QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_AccountId, AccountId.ToString() },
                { QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_Context, tab == Tabs.UserGeneral ? "User" : "EO" }
            };

            return UrlInfo.BuildUrl(control, userId, packageId, orgId, customParameters);
        }


        /// <summary>
        /// Maps each tab to the control page its URL points at. An unmapped value throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static Control GetControl(Tabs tab)
            => tab switch
            {
                Tabs.General => Control.SpaceExchangeServer_EoMailboxEditGeneral,
                Tabs.Settings => Control.SpaceExchangeServer_EoMailboxEditFeatures,
                Tabs.Rules => Control.SpaceExchangeServer_EoMailboxRules,
                Tabs.Organization => Control.SpaceExchangeServer_EoMailboxEditOrganization,
                Tabs.Addresses => Control.SpaceExchangeServer_EoMailboxEditEmailaddresses,
                Tabs.MailFlow => Control.SpaceExchangeServer_EoMailboxMailflow,
                Tabs.Delegation => Control.SpaceExchangeServer_EoMailboxEditDelegation,
                Tabs.OutOfOffice => Control.SpaceExchangeServer_EoMailboxOutofoffice,
                Tabs.Usage => Control.SpaceExchangeServer_EoMailboxEditUsage,
                Tabs.MailTip => Control.SpaceExchangeServer_EoMailboxEditMailtip,
                Tabs.Mobile => Control.SpaceExchangeServer_EoMailboxMobile,
                Tabs.MemberOf => Control.SpaceExchangeServer_EoMailboxEditMemberof,
                Tabs.UserGeneral => Control.SpaceExchangeServer_EditUser,
                Tabs.SignatureManagement => Control.SpaceExchangeServer_EoMailboxSignatures,
                _ => throw new IndexOutOfRangeException()
            };

        public async ValueTask DisposeAsync()
        {
            // Set before any await, so an OnAfterRenderAsync call still awaiting the setup sees it
            // and releases the handler itself.
            _isDisposed = true;

            if (_clickOutsideHandler is not null)
            {
                try
                {
                    // Asks the script object to remove its listener before the reference is
                    // released. A disconnected circuit means the browser side is already gone, so
                    // that exception is ignored.
                    await _clickOutsideHandler.InvokeVoidAsync("dispose");
                    await _clickOutsideHandler.DisposeAsync();
                }
                catch (JSDisconnectedException)
                {
                }

                // Cleared so that a second DisposeAsync call does not invoke the script again.
                _clickOutsideHandler = null;
            }

            _dotNetRef?.Dispose();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The header links to the user edit page through the UserGeneral URL and hides its
            // mailbox link and actions.
            builder.OpenComponent<UserHeader>(0);
            builder.AddComponentParameter(1, "AccountId", AccountId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(3, "PackageId", PackageId);
            builder.AddComponentParameter(4, "EditUserUrl", BuildUrl(Tabs.UserGeneral));
            builder.AddComponentParameter(5, "HideMailboxLink", true);
            builder.AddComponentParameter(6, "HideActions", true);
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\r\n\r\n");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "mailbox-tabs");
            builder.AddAttribute(10, ScopeAttribute);

            // Both the desktop tab list and the mobile dropdown are always rendered from the same
            // items, and the CSS classes decide which one is shown.
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "mailbox-tabs-desktop");
            builder.AddAttribute(13, ScopeAttribute);
            builder.OpenComponent<NavTabs>(14);
            builder.AddComponentParameter(15, "Items", _navTabItems);
            builder.AddComponentParameter(16, "Class", "mb-2");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n\r\n    ");

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "mailbox-tabs-mobile");
            builder.AddAttribute(20, ScopeAttribute);
            // Captures the container that the click-outside handler watches, so clicks inside the
            // trigger or the options do not count as outside.
            builder.AddElementReferenceCapture(21, value => _mobileDropdownRef = value);

            builder.OpenElement(22, "a");
            builder.AddAttribute(23, "class", "mailbox-tabs-mobile-active");
            builder.AddAttribute(24, "href", _activeTabUrl);
            builder.AddAttribute(25, ScopeAttribute);
            builder.AddContent(26, _activeTabText);
            builder.CloseElement();
            builder.AddMarkupContent(27, "\r\n        ");

            builder.OpenElement(28, "button");
            builder.AddAttribute(29, "type", "button");
            builder.AddAttribute(30, "class", "mailbox-tabs-mobile-trigger");
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDropdown));
            builder.AddAttribute(32, ScopeAttribute);
            builder.AddMarkupContent(33, "<i class=\"brilalin-context-menu\" b-oob09eueov></i>");
            builder.CloseElement();

            // Rendered only while open, so closing the dropdown removes the options from the DOM.
            if (_isDropdownOpen)
            {
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "mailbox-tabs-mobile-dropdown");
                builder.AddAttribute(36, ScopeAttribute);
                // Each iteration reuses sequence numbers 37 to 42, which is the usual pattern for
                // loops in hand-written render trees.
                foreach (var item in _navTabItems ?? Array.Empty<NavTabItem>())
                {
                    builder.OpenElement(37, "a");
                    builder.AddAttribute(38, "class", "mailbox-tabs-mobile-option " + (item.IsActive ? "active" : ""));
                    builder.AddAttribute(39, "href", item.Url);
                    // Closes the dropdown when an option is chosen, before the link navigates
                    // away.
                    builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDropdown));
                    builder.AddAttribute(41, ScopeAttribute);
                    builder.AddContent(42, item.Text);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
