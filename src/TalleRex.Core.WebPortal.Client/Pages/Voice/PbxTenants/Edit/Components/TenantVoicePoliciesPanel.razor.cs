/*
 * Renders the voice-policy section of a PBX tenant edit page by building the render tree directly
 * with fixed sequence numbers, and lets the user create, link or unlink the PSTN gateway, PSTN
 * usage, voice route and voice routing policy. The status is loaded through
 * VoicePbxController.GetTenantVoicePoliciesStatus from OnParametersSetAsync and kept in _status.
 * Every action goes through RunAsync, which replaces _status with the status the controller
 * returns. Linking goes through one of three modal dialogs, whose OnLinked callback hands back a
 * refreshed status. While a call is running, _isBusy puts every button into a loading, disabled
 * state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Voice;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components
{
    /// <summary>
    /// PSTN-Gateway- und Voice-Policy-Block auf der Tenant-Edit-Seite: pro Tenant
    /// PSTN-Gateway, PSTN-Usage, Voice-Route und Voice-Routing-Policy mit
    /// Status-Badge und Erstellen-/Verknuepfen-/Trennen-Buttons.
    /// Solange der Tenant nicht gespeichert ist, keine Org gesetzt ist, die Org
    /// schreibgeschuetzt ist oder die Teams-App fehlt, erscheint nur ein Hinweis.
    /// </summary>
    public class TenantVoicePoliciesPanel : ComponentBase
    {
        /// <summary>
        /// Passed unchanged to every controller call and to all three link modals.
        /// </summary>
        [Parameter]
        public int PackageId { get; set; }

        /// <summary>
        /// A value of 0 means the tenant is not saved yet; that blocks loading, hides the modals
        /// and shows only the save hint.
        /// </summary>
        [Parameter]
        public int PbxTenantId { get; set; }

        /// <summary>
        /// Gate flag: when false, no status is loaded and only the org hint is shown.
        /// </summary>
        [Parameter]
        public bool HasOrg { get; set; }

        /// <summary>
        /// Gate flag: when false, no status is loaded and the Teams-app hint is shown.
        /// </summary>
        [Parameter]
        public bool HasTeamsApp { get; set; }

        /// <summary>
        /// Gate flag: when true, no status is loaded and only the read-only hint is shown.
        /// </summary>
        [Parameter]
        public bool IsOrgReadOnly { get; set; }

        /// <summary>
        /// Null until the first load succeeds, and it stays null if that load throws. After that,
        /// it is replaced by the result of each action or link.
        /// </summary>
        private PbxTenantVoicePoliciesStatusUi _status;
        /// <summary>
        /// Read at render time by AddButton, so every button reflects it only after StateHasChanged
        /// re-renders the component.
        /// </summary>
        private bool _isBusy;
        /// <summary>
        /// Filled by AddComponentReferenceCapture once the modal has rendered, which only happens
        /// when PbxTenantId is above 0.
        /// </summary>
        private LinkExistingPstnGatewayModalDialog? _linkGatewayModal;
        private LinkExistingVoiceRouteModalDialog? _linkRouteModal;
        private LinkExistingVoiceRoutingPolicyModalDialog? _linkPolicyModal;

        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private IVoicePbxController VoicePbxController { get; set; } = null!;

        /// <summary>
        /// Sequence numbers are fixed literals; each helper takes a base number and uses offsets
        /// from it. AddButton uses seq to seq+7, so the next element starts 8 higher, for example
        /// 74 to 81 and then 83. Keep these ranges apart when adding elements.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            AddHeading(builder, 0, "Section_PstnGateway");

            // The checks are ordered and the first match wins, so an unsaved tenant without an org
            // shows only Info_SaveTenantFirst.
            if (PbxTenantId == 0)
            {
                AddInfo(builder, 3, "Info_SaveTenantFirst");
            }
            else if (!HasOrg)
            {
                AddInfo(builder, 6, "Info_OrgRequired");
            }
            else if (IsOrgReadOnly)
            {
                AddInfo(builder, 9, "Info_OrgReadOnly");
            }
            else if (!HasTeamsApp)
            {
                AddInfo(builder, 12, "Info_TeamsAppRequired");
            }
            else if (_status == null && _isBusy)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "d-flex align-items-center gap-2 mb-3 text-muted");
                builder.OpenComponent<Spinner>(17);
                builder.AddComponentParameter(18, "DisplayLabel", false);
                builder.CloseComponent();
                builder.OpenElement(20, "span");
                builder.AddContent(21, LocalizationHelper.Localize(this, "Loading_VoicePolicies"));
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (_status == null || !_status.Reachable)
            {
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "alert alert-warning");
                builder.AddContent(24, LocalizationHelper.Localize(this, "Error_Unreachable"));
                builder.AddContent(25, " ");
                builder.OpenElement(26, "code");
                builder.AddContent(27, _status?.ErrorMessage);
                builder.CloseElement();
                builder.CloseElement();
                AddButton(builder, 29, ButtonStyle.Secondary, "brilalin-refresh", RefreshAsync, "Button_Retry");
            }
            else
            {
                // The gateway is shown as a full card with issues, details and its own buttons,
                // not as a table row.
                builder.AddContent(37, RenderCheck(_status.PstnGateway, true));
            }

            // This depends only on _status, not on the gate chain above, so the table follows
            // whatever the last loaded status reports.
            if (_status != null && _status.TenantHasOrg && _status.Reachable)
            {
                AddHeading(builder, 38, "Section_VoicePolicies");

                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "table-responsive");
                builder.OpenElement(43, "table");
                builder.AddAttribute(44, "class", "table table-sm align-middle");

                builder.OpenElement(45, "thead");
                builder.OpenElement(46, "tr");
                // Each header cell takes three sequence numbers, even when no class is added,
                // hence the steps 47, 50, 53 and 56.
                AddHeaderCell(builder, 47, "Column_Object", null);
                AddHeaderCell(builder, 50, "Column_Identity", null);
                AddHeaderCell(builder, 53, "Column_Status", null);
                AddHeaderCell(builder, 56, "Column_Action", "text-end");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(60, "tbody");

                builder.OpenElement(61, "tr");
                AddObjectCells(builder, 62, "Object_PstnUsage", _status.PstnUsage);
                builder.OpenElement(72, "td");
                builder.AddAttribute(73, "class", "text-end");
                // The usage row has no link or unlink actions; its only action is the ensure
                // button, which appears when the status is anything other than Present.
                if (_status.PstnUsage.Status != PbxVoicePolicyStatusUi.Present)
                {
                    AddButton(builder, 74, ButtonStyle.Primary, "brilalin-check", EnsureUsageAsync, "Button_EnsureUsage");
                }
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(83, "tr");
                AddObjectCells(builder, 84, "Object_VoiceRoute", _status.VoiceRoute);
                builder.OpenElement(94, "td");
                builder.AddAttribute(95, "class", "text-end");
                // The route and routing-policy rows share RenderRowActions and differ only in the
                // three callbacks passed in.
                builder.AddContent(96, RenderRowActions(_status.VoiceRoute, CreateVoiceRouteAsync, OpenLinkVoiceRouteAsync, UnlinkVoiceRouteAsync));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(98, "tr");
                AddObjectCells(builder, 99, "Object_VoiceRoutingPolicy", _status.VoiceRoutingPolicy);
                builder.OpenElement(109, "td");
                builder.AddAttribute(110, "class", "text-end");
                builder.AddContent(111, RenderRowActions(_status.VoiceRoutingPolicy, CreateVoiceRoutingPolicyAsync, OpenLinkVoiceRoutingPolicyAsync, UnlinkVoiceRoutingPolicyAsync));
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(112, "div");
                builder.AddAttribute(113, "class", "d-flex justify-content-end");
                AddButton(builder, 114, ButtonStyle.Secondary, "brilalin-refresh", RefreshAsync, "Button_RefreshAll");
                builder.CloseElement();
            }

            // The modals are rendered whenever the tenant is saved, even while a hint is shown, so
            // their references exist before any Open method runs.
            if (PbxTenantId > 0)
            {
                builder.OpenComponent<LinkExistingPstnGatewayModalDialog>(122);
                builder.AddComponentParameter(123, "PackageId", PackageId);
                builder.AddComponentParameter(124, "PbxTenantId", PbxTenantId);
                // All three modals report back through the same OnLinkedAsync, which takes over
                // the status they return.
                builder.AddComponentParameter(125, "OnLinked", EventCallback.Factory.Create<PbxTenantVoicePoliciesStatusUi>(this, OnLinkedAsync));
                builder.AddComponentReferenceCapture(126, value => _linkGatewayModal = (LinkExistingPstnGatewayModalDialog)value);
                builder.CloseComponent();

                builder.OpenComponent<LinkExistingVoiceRouteModalDialog>(128);
                builder.AddComponentParameter(129, "PackageId", PackageId);
                builder.AddComponentParameter(130, "PbxTenantId", PbxTenantId);
                builder.AddComponentParameter(131, "OnLinked", EventCallback.Factory.Create<PbxTenantVoicePoliciesStatusUi>(this, OnLinkedAsync));
                builder.AddComponentReferenceCapture(132, value => _linkRouteModal = (LinkExistingVoiceRouteModalDialog)value);
                builder.CloseComponent();

                builder.OpenComponent<LinkExistingVoiceRoutingPolicyModalDialog>(134);
                builder.AddComponentParameter(135, "PackageId", PackageId);
                builder.AddComponentParameter(136, "PbxTenantId", PbxTenantId);
                builder.AddComponentParameter(137, "OnLinked", EventCallback.Factory.Create<PbxTenantVoicePoliciesStatusUi>(this, OnLinkedAsync));
                builder.AddComponentReferenceCapture(138, value => _linkPolicyModal = (LinkExistingVoiceRoutingPolicyModalDialog)value);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Uses seq to seq+2.
        /// </summary>
        private void AddHeading(RenderTreeBuilder builder, int seq, string labelKey)
        {
            builder.OpenElement(seq, "h5");
            builder.AddAttribute(seq + 1, "class", "mt-4 mb-3");
            builder.AddContent(seq + 2, LocalizationHelper.Localize(this, labelKey));
            builder.CloseElement();
        }

        /// <summary>
        /// Uses seq to seq+2, the same layout as AddHeading but with an info alert box.
        /// </summary>
        private void AddInfo(RenderTreeBuilder builder, int seq, string labelKey)
        {
            builder.OpenElement(seq, "div");
            builder.AddAttribute(seq + 1, "class", "alert alert-info");
            builder.AddContent(seq + 2, LocalizationHelper.Localize(this, labelKey));
            builder.CloseElement();
        }

        /// <summary>
        /// The class attribute is skipped when cssClass is null. Its sequence number seq+1 stays
        /// reserved either way.
        /// </summary>
        private void AddHeaderCell(RenderTreeBuilder builder, int seq, string labelKey, string? cssClass)
        {
            builder.OpenElement(seq, "th");
            if (cssClass != null)
            {
                builder.AddAttribute(seq + 1, "class", cssClass);
            }
            builder.AddContent(seq + 2, LocalizationHelper.Localize(this, labelKey));
            builder.CloseElement();
        }

        /// <summary>
        /// Emits three cells (label, identity and status badge) and uses seq to seq+6. The rows are
        /// spaced further apart, at 62, 84 and 99.
        /// </summary>
        private void AddObjectCells(RenderTreeBuilder builder, int seq, string labelKey, PbxVoicePolicyCheckUi check)
        {
            builder.OpenElement(seq, "td");
            builder.OpenElement(seq + 1, "strong");
            builder.AddContent(seq + 2, LocalizationHelper.Localize(this, labelKey));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(seq + 3, "td");
            builder.AddContent(seq + 4, RenderIdentity(check));
            builder.CloseElement();

            builder.OpenElement(seq + 5, "td");
            builder.AddContent(seq + 6, RenderStatusBadge(check));
            builder.CloseElement();
        }

        /// <summary>
        /// The same _isBusy value drives both IsLoading and Disabled, so during any running call no
        /// second action can be started from these buttons. The label is passed as a ChildContent
        /// fragment at seq+7.
        /// </summary>
        private void AddButton(RenderTreeBuilder builder, int seq, ButtonStyle style, string iconClass, Func<Task> onClick, string labelKey)
        {
            builder.OpenComponent<Button>(seq);
            builder.AddComponentParameter(seq + 1, "Style", style);
            builder.AddComponentParameter(seq + 2, "IconClass", iconClass);
            builder.AddComponentParameter(seq + 3, "OnClick", EventCallback.Factory.Create(this, onClick));
            builder.AddComponentParameter(seq + 4, "IsLoading", _isBusy);
            builder.AddComponentParameter(seq + 5, "Disabled", _isBusy);
            builder.AddAttribute(seq + 6, "ChildContent", (RenderFragment)(content =>
                content.AddContent(seq + 7, LocalizationHelper.Localize(this, labelKey))));
            builder.CloseComponent();
        }

        protected override async Task OnParametersSetAsync()
        {
            // Loads only while no status exists and every gate is open. After a failed load,
            // _status stays null, so each later parameter update tries again. Once a status
            // exists, changed parameters do not reload it.
            if (_status == null && PbxTenantId > 0 && HasOrg && HasTeamsApp && !IsOrgReadOnly)
            {
                await RefreshAsync();
            }
        }

        private async Task RefreshAsync()
        {
            // StateHasChanged before the await lets the spinner or disabled buttons render while
            // the request is pending.
            _isBusy = true;
            StateHasChanged();

            try
            {
                _status = await VoicePbxController.GetTenantVoicePoliciesStatus(PackageId, PbxTenantId);
            }
            catch (Exception ex)
            {
                // On failure, the previous _status is kept. On the first load, that is null, and
                // the unreachable warning with an empty code element is shown.
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                // The finally block always clears the busy flag, so the buttons are enabled again
                // after success or an error.
                _isBusy = false;
                StateHasChanged();
            }
        }

        private async Task CreateGatewayAsync()
        {
            // Asks for confirmation and puts the gateway's expected identity into the message. If
            // _status or PstnGateway is null, null is passed as the argument.
            var confirm = await JsHelper.Confirm(
                JS,
                LocalizationHelper.Localize(this, "Confirm_CreateGateway", _status?.PstnGateway?.ExpectedIdentity));
            // On cancel, the method returns before RunAsync, so the busy state is never set.
            if (!confirm)
            {
                return;
            }

            await RunAsync(() => VoicePbxController.CreatePstnGateway(PackageId, PbxTenantId),
                LocalizationHelper.Localize(this, "Success_GatewayCreated"));
        }

        /// <summary>
        /// Unlike the create actions, ensuring the usage asks for no confirmation.
        /// </summary>
        private Task EnsureUsageAsync()
            => RunAsync(() => VoicePbxController.EnsurePstnUsage(PackageId, PbxTenantId),
                LocalizationHelper.Localize(this, "Success_UsageEnsured"));

        private async Task CreateVoiceRouteAsync()
        {
            // Works the same as CreateGatewayAsync, but with the voice route's expected identity.
            var confirm = await JsHelper.Confirm(
                JS,
                LocalizationHelper.Localize(this, "Confirm_CreateRoute", _status?.VoiceRoute?.ExpectedIdentity));
            if (!confirm)
            {
                return;
            }

            await RunAsync(() => VoicePbxController.CreateVoiceRoute(PackageId, PbxTenantId),
                LocalizationHelper.Localize(this, "Success_RouteCreated"));
        }

        private async Task CreateVoiceRoutingPolicyAsync()
        {
            // Works the same as CreateGatewayAsync, but with the routing policy's expected
            // identity.
            var confirm = await JsHelper.Confirm(
                JS,
                LocalizationHelper.Localize(this, "Confirm_CreatePolicy", _status?.VoiceRoutingPolicy?.ExpectedIdentity));
            if (!confirm)
            {
                return;
            }

            await RunAsync(() => VoicePbxController.CreateVoiceRoutingPolicy(PackageId, PbxTenantId),
                LocalizationHelper.Localize(this, "Success_PolicyCreated"));
        }

        private async Task OpenLinkGatewayAsync()
        {
            // The reference is null until the modal has rendered; in that case the click does
            // nothing.
            if (_linkGatewayModal != null)
            {
                await _linkGatewayModal.OpenAsync();
            }
        }

        private async Task OpenLinkVoiceRouteAsync()
        {
            // Does nothing while the route modal reference has not been captured.
            if (_linkRouteModal != null)
            {
                await _linkRouteModal.OpenAsync();
            }
        }

        private async Task OpenLinkVoiceRoutingPolicyAsync()
        {
            // Does nothing while the policy modal reference has not been captured.
            if (_linkPolicyModal != null)
            {
                await _linkPolicyModal.OpenAsync();
            }
        }

        private async Task OnLinkedAsync(PbxTenantVoicePoliciesStatusUi refreshed)
        {
            // Uses the status returned by the modal instead of calling the controller again.
            _status = refreshed;
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Success_PolicyLinked"));
            StateHasChanged();
        }

        /// <summary>
        /// Each unlink calls LinkExistingVoicePolicies with string.Empty in the slot of the object
        /// being cleared and null in the other two. The order of the slots is gateway, route, then
        /// routing policy.
        /// </summary>
        private Task UnlinkGatewayAsync()
            => RunAsync(() => VoicePbxController.LinkExistingVoicePolicies(PackageId, PbxTenantId, string.Empty, null, null),
                LocalizationHelper.Localize(this, "Success_PolicyUnlinked"));

        /// <summary>
        /// The empty string is in the second slot, which is the voice route.
        /// </summary>
        private Task UnlinkVoiceRouteAsync()
            => RunAsync(() => VoicePbxController.LinkExistingVoicePolicies(PackageId, PbxTenantId, null, string.Empty, null),
                LocalizationHelper.Localize(this, "Success_PolicyUnlinked"));

        /// <summary>
        /// The empty string is in the third slot, which is the voice routing policy.
        /// </summary>
        private Task UnlinkVoiceRoutingPolicyAsync()
            => RunAsync(() => VoicePbxController.LinkExistingVoicePolicies(PackageId, PbxTenantId, null, null, string.Empty),
                LocalizationHelper.Localize(this, "Success_PolicyUnlinked"));

        /// <summary>
        /// A shared wrapper for controller actions that return a fresh status, following the same
        /// busy, re-render and error pattern as RefreshAsync.
        /// </summary>
        private async Task RunAsync(
            Func<Task<PbxTenantVoicePoliciesStatusUi>> op,
            string successMsg)
        {
            _isBusy = true;
            StateHasChanged();

            try
            {
                // The success toast is shown only when op completes. If op throws, _status keeps
                // its previous value and an error toast is shown instead.
                _status = await op();
                await JsHelper.ToastSuccess(JS, successMsg);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _isBusy = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Builds the gateway card: the identity and badge line, an optional issues list, an
        /// optional details table, and then the action buttons.
        /// </summary>
        private RenderFragment RenderCheck(PbxVoicePolicyCheckUi check, bool isGateway)
        {
            return builder =>
            {
                builder.OpenElement(139, "div");
                builder.AddAttribute(140, "class", "card mb-3");
                builder.OpenElement(141, "div");
                builder.AddAttribute(142, "class", "card-body");

                builder.OpenElement(143, "div");
                builder.AddAttribute(144, "class", "d-flex justify-content-between align-items-start mb-2");
                builder.OpenElement(145, "div");
                builder.OpenElement(146, "strong");
                builder.AddContent(147, LocalizationHelper.Localize(this, "Label_Identity"));
                builder.AddContent(148, ":");
                builder.CloseElement();
                builder.AddContent(149, " ");
                builder.AddContent(150, RenderIdentity(check));
                builder.CloseElement();
                builder.AddContent(152, RenderStatusBadge(check));
                builder.CloseElement();

                // The property pattern is false for both null and empty lists, so nothing is
                // rendered in either case.
                if (check.Issues is { Count: > 0 })
                {
                    builder.OpenElement(153, "ul");
                    builder.AddAttribute(154, "class", "mb-2 ps-3 small");
                    // The same sequence numbers are repeated on each loop pass, which Blazor
                    // accepts for items of one loop.
                    foreach (var issue in check.Issues)
                    {
                        builder.OpenElement(155, "li");
                        builder.AddContent(156, issue);
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }

                if (check.Details is { Count: > 0 })
                {
                    builder.OpenElement(157, "div");
                    builder.AddAttribute(158, "class", "mt-2 mb-2");
                    builder.OpenElement(159, "table");
                    builder.AddAttribute(160, "class", "table table-sm small mb-0");
                    builder.OpenElement(161, "tbody");
                    // Each detail becomes one row, with Label in a fixed-width header cell and
                    // Value in the data cell.
                    foreach (var detail in check.Details)
                    {
                        builder.OpenElement(162, "tr");
                        builder.OpenElement(163, "th");
                        builder.AddAttribute(164, "class", "text-muted");
                        builder.AddAttribute(165, "style", "width: 14rem;");
                        builder.AddContent(166, detail.Label);
                        builder.CloseElement();
                        builder.OpenElement(168, "td");
                        builder.AddContent(169, detail.Value);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(170, "div");
                builder.AddAttribute(171, "class", "d-flex gap-2");
                // Missing offers create and link. Any other status offers refresh, plus unlink
                // when linked or relink when not.
                if (check.Status == PbxVoicePolicyStatusUi.Missing)
                {
                    AddButton(builder, 172, ButtonStyle.Primary, "brilalin-plus", CreateGatewayAsync, "Button_CreateWithSopDefaults");
                    AddButton(builder, 181, ButtonStyle.Secondary, "brilalin-link", OpenLinkGatewayAsync, "Button_LinkExisting");
                }
                else
                {
                    AddButton(builder, 189, ButtonStyle.Secondary, "brilalin-refresh", RefreshAsync, "Button_Refresh");
                    if (check.IsLinked)
                    {
                        AddButton(builder, 197, ButtonStyle.Secondary, "brilalin-trash", UnlinkGatewayAsync, "Button_Unlink");
                    }
                    else
                    {
                        AddButton(builder, 205, ButtonStyle.Secondary, "brilalin-link", OpenLinkGatewayAsync, "Button_Relink");
                    }
                }
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            };
        }

        /// <summary>
        /// The callbacks and check are captured when the fragment is created, so each row acts on
        /// its own object.
        /// </summary>
        private RenderFragment RenderRowActions(
            PbxVoicePolicyCheckUi check,
            Func<Task> createCallback,
            Func<Task> linkCallback,
            Func<Task> unlinkCallback)
        {
            return builder =>
            {
                builder.OpenElement(213, "div");
                builder.AddAttribute(214, "class", "d-flex gap-2 justify-content-end");
                // The create and link buttons are not exclusive. A missing, unlinked row shows
                // Create and Link existing, while a present, linked row shows only Unlink.
                if (check.Status == PbxVoicePolicyStatusUi.Missing)
                {
                    AddButton(builder, 215, ButtonStyle.Primary, "brilalin-plus", createCallback, "Button_Create");
                }
                if (check.IsLinked)
                {
                    AddButton(builder, 223, ButtonStyle.Secondary, "brilalin-trash", unlinkCallback, "Button_Unlink");
                }
                else
                {
                    AddButton(builder, 231, ButtonStyle.Secondary, "brilalin-link", linkCallback, "Button_LinkExisting");
                }
                builder.CloseElement();
            };
        }

        /// <summary>
        /// Ident immer ohne Typ-Praefix (<c>Tag:</c> / <c>prefix/</c>) anzeigen:
        /// die Spalte traegt den Objekt-Label bereits, der Praefix ist redundant.
        /// </summary>
        private RenderFragment RenderIdentity(PbxVoicePolicyCheckUi check)
        {
            return builder =>
            {
                // If the stripped actual identity is null or empty, the stripped expected identity
                // is shown instead in muted style.
                var ident = StripIdentityPrefix(check.ActualIdentity);
                if (!string.IsNullOrEmpty(ident))
                {
                    builder.OpenElement(239, "code");
                    builder.AddContent(240, ident);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(241, "code");
                    builder.AddAttribute(242, "class", "text-muted");
                    builder.AddContent(243, StripIdentityPrefix(check.ExpectedIdentity));
                    builder.CloseElement();
                }
            };
        }

        /// <summary>
        /// Returns null or empty input unchanged. Otherwise it cuts at the last colon or slash.
        /// </summary>
        private static string StripIdentityPrefix(string raw)
        {
            if (string.IsNullOrEmpty(raw))
            {
                return raw;
            }

            var sep = raw.LastIndexOfAny(new[] { ':', '/' });
            // For example, "Tag:Main" gives "Main" and "a/b:c" gives "c", while "Tag:" is returned
            // whole because the separator is its last character.
            return sep >= 0 && sep < raw.Length - 1 ? raw.Substring(sep + 1) : raw;
        }

        /// <summary>
        /// Maps the status to a badge color and a label key, and puts all issues into the tooltip.
        /// </summary>
        private RenderFragment RenderStatusBadge(PbxVoicePolicyCheckUi check)
        {
            var vm = this;
            return builder =>
            {
                // Any status other than Present, Missing or Misconfigured falls to the last arm
                // and shows the secondary "unreachable" badge.
                var (cssClass, labelKey) = check.Status switch
                {
                    PbxVoicePolicyStatusUi.Present => ("bg-success", "Status_Present"),
                    PbxVoicePolicyStatusUi.Missing => ("bg-warning", "Status_Missing"),
                    PbxVoicePolicyStatusUi.Misconfigured => ("bg-danger", "Status_Misconfigured"),
                    _ => ("bg-secondary", "Status_Unreachable"),
                };

                // Issues are joined with newlines for the title tooltip. With no issues, the title
                // is an empty string.
                var title = check.Issues is { Count: > 0 } ? string.Join("\n", check.Issues) : string.Empty;
                builder.OpenElement(244, "span");
                builder.AddAttribute(245, "class", "badge " + cssClass);
                builder.AddAttribute(246, "title", title);
                builder.AddContent(247, LocalizationHelper.Localize(vm, labelKey));
                builder.CloseElement();
            };
        }
    }
}
