/*
 * Renders A Settings Page For The Backup Service App Of The Selected Organization's Tenant, Built
 * By Hand With RenderTreeBuilder Instead Of Razor Markup. On Initialization It Reads The
 * Organization From Menu Defaults, Completes Any Pending OAuth Round Trip Signalled By A Cookie
 * And Query Flags, Then Loads Status, Onboarding Progress And Subscriptions Through The Injected
 * Backup Controller. Buttons Either Navigate Away To An OAuth Start Url Returned By The Server, Or
 * Call The Server Directly And Store The Result In A Field That The Next Render Shows. The Three
 * Modal Dialogs Are Always Rendered And Captured By Reference So That Buttons Can Open Them.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup;

/// <summary>
/// Routable Page That Needs An Authenticated User. All Visible State Lives In Private Fields.
/// Handlers Change Those Fields, And Blazor Re-Renders After Each Event Callback Created With This
/// Component. Only The OAuth Callback Path Calls StateHasChanged Itself.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/microsoft-365/backup/settings")]
public class Settings : ComponentBase
{
    /// <summary>
    /// Formatted Into The Register Dialog's Takeover Text, And Used To Project An End Date When The
    /// Server Supplies None.
    /// </summary>
    private const int GracePeriodDays = 7; // Days From Takeover Completion Until Backup Is Fully Ours
    /// <summary>
    /// Only Formatted Into The Billing Consequence Line Of The Remove Dialog.
    /// </summary>
    private const int BillingExposureDays = 37;

    private int? _userId;
    /// <summary>
    /// Organization Id Taken From The Menu Defaults. Every Server Call Needs It. When It Is Null No
    /// Status Is Ever Loaded, So The Page Shows Only Its Heading.
    /// </summary>
    private int? _orgItemId;
    /// <summary>
    /// Null Until The First Load Finishes. LoadStatus Replaces It With A Synthetic Error Status On
    /// Failure, And FinishCancelTakeover Replaces It With The Cancellation Result. Its Status
    /// String Drives Nearly Every Branch Of The Render.
    /// </summary>
    private M365BackupServiceAppStatusUi? _serviceAppStatus;
    /// <summary>
    /// True While A Load Is Running. Together With _hasLoaded It Decides Whether The Spinner Shows
    /// When No Status Exists.
    /// </summary>
    private bool _isLoading;
    private bool _hasLoaded;
    /// <summary>
    /// Set Only By The Show Onboarding Tools Link And Never Cleared, So The Tools Stay Visible For
    /// The Rest Of The Page's Life.
    /// </summary>
    private bool _showOnboardingTools;
    private AuthUser? _currentUser;
    /// <summary>
    /// The Register, Remove And Cancel Flags Drive Both The Loading And The Disabled State Of Their
    /// Buttons. Register And Cancel Stay True After A Successful Navigation Because The Page Is
    /// Being Left.
    /// </summary>
    private bool _isRegistering;
    private bool _isRemoving;
    private bool _isCancelling;
    /// <summary>
    /// Built From The App's Base Uri Plus The OAuth Callback Path, And Shown So An Admin Knows
    /// Which Redirect Uri Must Be Accepted.
    /// </summary>
    private string? _redirectUri;
    /// <summary>
    /// Assigned Through Component Reference Capture When The Dialogs First Render. Until Then The
    /// Open Methods Fall Back To A Completed Task.
    /// </summary>
    private ModalDialog? _registerDialog;
    private ModalDialog? _cancelTakeoverDialog;
    private ModalDialog? _removeDialog;
    private string? _removeConfirmationInput;
    /// <summary>
    /// Latest Takeover Result, From Either Finishing The OAuth Round Trip Or Resuming Onboarding.
    /// It Feeds The Takeover Stage Panel.
    /// </summary>
    private M365BackupTakeoverResultUi? _takeover;
    /// <summary>
    /// Null When Loading Failed Or When Nothing Has Happened Yet. The Render Treats Both As No
    /// Onboarding Progress.
    /// </summary>
    private M365BackupTakeoverProgressUi? _progress;
    private M365BackupPreflightResultUi? _preflight;
    private M365BackupBillingPolicyResultUi? _billing;
    /// <summary>
    /// Each Server Action Has Its Own Busy Flag, Passed To Its Button As Both Loading And Disabled.
    /// </summary>
    private bool _isPreflight;
    private bool _isReadingBilling;
    private bool _isResuming;
    /// <summary>
    /// Holds Billing, Enable Or Reactivate While That Step Runs, Otherwise Null. Any Non-Null Value
    /// Disables All Three Step Buttons.
    /// </summary>
    private string? _runningStep;
    /// <summary>
    /// Reflects The Success Flag Of The Last Step, Or An Exception It Threw, And Switches The
    /// Result Box To Its Failed Style.
    /// </summary>
    private bool _stepFailed;
    /// <summary>
    /// Step Inputs Shared By The Dropdown And The Text Boxes. LoadProgress Only Fills Them While
    /// They Are Still Null.
    /// </summary>
    private string? _stepSubscriptionId;
    private string? _stepResourceGroup;
    private string? _stepRegion;
    private string? _notifyEmail;
    private bool _isEnrolling;
    /// <summary>
    /// Result Of Finishing The Notification Enrolment Round Trip. Every Other Path Leaves It Null.
    /// </summary>
    private M365BackupNotificationEnrolmentUi? _enrolment;

    /// <summary>
    /// The Page Body Goes Into PageContainerExt As A Fragment. The Dialogs Are Emitted As Siblings
    /// After It On Every Render, So Their References Exist Even Before Status Has Loaded.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_M365BackupSettings);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();

        BuildRegisterDialog(builder);
        BuildCancelTakeoverDialog(builder);
        BuildRemoveDialog(builder);
    }

    /// <summary>
    /// Renders One Of Three States. A Status Gives The Full Page. No Status While Loading Is
    /// Unfinished Gives A Spinner. No Status After Loading Has Finished, As Happens With No
    /// Organization, Gives Just The Heading.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "m365-backup-settings");
        // AddElement Uses Sequence, Sequence + 1 And Sequence + 2, So The Hand Written Sequence
        // Numbers Leave Gaps For Each Helper. Keeping Them Fixed And Distinct Lets Blazor Diff
        // This Tree Correctly.
        AddElement(builder, 7, "h4", null, LocalizationHelper.Localize<Settings>(this, "M365BackupServiceApp"));

        if (_serviceAppStatus != null)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "mbs-status");
            builder.OpenElement(13, "strong");
            builder.AddContent(15, LocalizationHelper.Localize<Settings>(this, "Status"));
            builder.AddContent(16, ":");
            builder.CloseElement();
            // A Status Outside These Seven Strings Renders The Status Label With No Badge Beside
            // It.
            switch (_serviceAppStatus.Status)
            {
                case "Active":
                    AddElement(builder, 17, "span", "mbs-badge mbs-badge--success", LocalizationHelper.Localize<Settings>(this, "StatusActive"));
                    break;
                case "PendingActive":
                    AddElement(builder, 21, "span", "mbs-badge mbs-badge--warning", LocalizationHelper.Localize<Settings>(this, "StatusPendingActive"));
                    break;
                case "PendingInactive":
                    AddElement(builder, 25, "span", "mbs-badge mbs-badge--warning", LocalizationHelper.Localize<Settings>(this, "StatusPendingInactive"));
                    break;
                case "Inactive":
                    AddElement(builder, 29, "span", "mbs-badge", LocalizationHelper.Localize<Settings>(this, "StatusInactive"));
                    break;
                case "NotRegistered":
                    AddElement(builder, 33, "span", "mbs-badge", LocalizationHelper.Localize<Settings>(this, "StatusNotRegistered"));
                    break;
                case "Unknown":
                    AddElement(builder, 37, "span", "mbs-badge mbs-badge--warning", LocalizationHelper.Localize<Settings>(this, "StatusUnknown"));
                    break;
                case "Error":
                    AddElement(builder, 41, "span", "mbs-badge mbs-badge--danger", LocalizationHelper.Localize<Settings>(this, "StatusError"));
                    break;
            }
            builder.CloseElement();

            // Also Covers The Synthetic Error Status That LoadStatus Builds From An Exception,
            // Whose Message Is The Exception Message.
            if (_serviceAppStatus.Status == "Error")
            {
                AddAlert(builder, 45, AlertStyle.Danger, "mbs-alert", alert => alert.AddContent(49, _serviceAppStatus?.ErrorMessage));
            }

            if (_serviceAppStatus.Status == "PendingActive")
            {
                AddAlert(builder, 50, AlertStyle.Warning, "mbs-alert", alert =>
                {
                    AddElement(alert, 54, "div", "mbs-alert-title", Wording("TakeoverInProgressTitle"));
                    // Shows The Effective Date Together With The Whole Days Remaining, Rounded Up
                    // By DaysRemainingText.
                    AddElement(alert, 59, "p", null, WordingFormat("TakeoverInProgressText", FormatDate(_serviceAppStatus?.EffectiveDateTime), DaysRemainingText(_serviceAppStatus?.EffectiveDateTime)));
                    AddElement(alert, 63, "p", null, Wording("TakeoverIrreversibleNote"));
                    // The Cancelling Flag Is Passed As Both Loading And Disabled, So The Button
                    // Cannot Be Pressed Again While The OAuth Start Url Is Fetched.
                    AddButton(alert, 67, ButtonStyle.Danger, AuthAccessType.Edit, _isCancelling, _isCancelling,
                        EventCallback.Factory.Create(this, OpenCancelTakeoverDialog), LocalizationHelper.Localize<Settings>(this, "CancelTakeover"));
                });
            }

            if (_serviceAppStatus.Status == "PendingInactive")
            {
                AddAlert(builder, 75, AlertStyle.Warning, "mbs-alert", alert =>
                {
                    AddElement(alert, 79, "div", "mbs-alert-title", Wording("BeingDisplacedTitle"));
                    AddElement(alert, 84, "p", null, WordingFormat("BeingDisplacedText", FormatDate(_serviceAppStatus?.EffectiveDateTime)));
                });
            }

            if (_serviceAppStatus.Status == "Unknown")
            {
                AddAlert(builder, 87, AlertStyle.Warning, "mbs-alert", alert => alert.AddContent(91, LocalizationHelper.Localize<Settings>(this, "StatusUnknownText")));
            }

            // The Existing Controller Warning Only Appears While This Panel Is Not Registered Or
            // Is Inactive. Once Its App Is Active Or Pending, The Status Alerts Above Take Its
            // Place.
            if (_serviceAppStatus.TakeoverRequired && (_serviceAppStatus.Status == "NotRegistered" || _serviceAppStatus.Status == "Inactive"))
            {
                AddAlert(builder, 92, AlertStyle.Danger, "mbs-alert", alert =>
                {
                    AddElement(alert, 96, "div", "mbs-alert-title", Wording("ExistingControllerTitle"));
                    AddElement(alert, 101, "p", null, ExistingControllerDescription);
                });
            }

            // Registration Is Offered Only In These Two States. The Same Dialog Handles Both The
            // Plain Case And The Takeover Case, Chosen By IsTakeover.
            if (_serviceAppStatus.Status == "NotRegistered" || _serviceAppStatus.Status == "Inactive")
            {
                builder.OpenElement(104, "div");
                builder.AddAttribute(105, "class", "mbs-actions");
                AddButton(builder, 107, ButtonStyle.Primary, AuthAccessType.Edit, _isRegistering, _isRegistering,
                    EventCallback.Factory.Create(this, OpenRegisterDialog), LocalizationHelper.Localize<Settings>(this, "RegisterActivateServiceApp"));
                AddNote(builder, 116, LocalizationHelper.Localize<Settings>(this, "TenantGlobalAdminSignIn"));
                // Shown Next To The Register Button So The Admin Can Check The Redirect Uri Before
                // Signing In.
                AddNote(builder, 119, LocalizationHelper.Localize<Settings>(this, "RequiredRedirectUri") + ": " + _redirectUri);
                builder.CloseElement();
            }

            // The Is Pattern Binds Tighter Than &&, So This Reads As Server Administrator And A
            // Status Among Four Values. NotRegistered, Unknown And Error Never Show The Remove
            // Button.
            if (IsServerAdministrator && _serviceAppStatus.Status is "Active" or "PendingActive" or "Inactive" or "PendingInactive")
            {
                builder.OpenElement(121, "div");
                builder.AddAttribute(122, "class", "mbs-actions");
                // Built Inline Instead Of Through AddButton Because It Also Sets A Small Size And
                // Needs Delete Access.
                builder.OpenComponent<Button>(124);
                builder.AddComponentParameter(125, "Style", ButtonStyle.Danger);
                builder.AddComponentParameter(126, "Size", ButtonSize.Small);
                builder.AddComponentParameter(127, "Access", (AuthAccessType?)AuthAccessType.Delete);
                builder.AddComponentParameter(128, "IsLoading", _isRemoving);
                builder.AddComponentParameter(129, "Disabled", _isRemoving);
                builder.AddComponentParameter(130, "OnClick", EventCallback.Factory.Create(this, OpenRemoveDialog));
                builder.AddAttribute(131, "ChildContent", (RenderFragment)(content => content.AddContent(132, LocalizationHelper.Localize<Settings>(this, "RemoveServiceApp"))));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The Apps Table Only Renders When The Status Lists At Least One App.
            if (_serviceAppStatus.ServiceApps.Count > 0)
            {
                builder.OpenElement(133, "div");
                builder.AddAttribute(134, "class", "mbs-apps");
                AddElement(builder, 136, "h5", null, LocalizationHelper.Localize<Settings>(this, "RegisteredServiceApps"));
                builder.OpenComponent<SimpleTable<M365BackupServiceAppInfoUi>>(140);
                builder.AddComponentParameter(141, "ShowInPanel", false);
                builder.AddComponentParameter(142, "ShowColumnVisibility", false);
                builder.AddComponentParameter(143, "ShowPager", false);
                builder.AddComponentParameter(144, "ShowPageSize", false);
                // SimpleTable Pulls Its Rows Through This Delegate, Which Hands Back A Snapshot
                // Array Of The Current Status's Apps.
                builder.AddComponentParameter(145, "Data", (Func<Task<M365BackupServiceAppInfoUi[]>>)LoadServiceApps);
                builder.AddAttribute(146, "Columns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<SimpleColumn<M365BackupServiceAppInfoUi>>(147);
                    columns.AddComponentParameter(148, "Title", LocalizationHelper.Localize<Settings>(this, "ApplicationId"));
                    columns.AddAttribute(149, "ChildContent", (RenderFragment<M365BackupServiceAppInfoUi>)(app => cell =>
                    {
                        AddElement(cell, 150, "span", null, app.Id);
                        // Marks The Row Belonging To This Panel With A Badge Next To Its Id.
                        if (app.IsOurApp)
                        {
                            AddElement(cell, 153, "span", "mbs-badge mbs-badge--success", Wording("ThisPanel"));
                        }
                    }));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<M365BackupServiceAppInfoUi>>(158);
                    columns.AddComponentParameter(159, "Title", LocalizationHelper.Localize<Settings>(this, "Status"));
                    columns.AddAttribute(160, "ChildContent", (RenderFragment<M365BackupServiceAppInfoUi>)(app => cell => AddElement(cell, 161, "span", null, app.RawStatus)));
                    columns.CloseComponent();

                    columns.OpenComponent<SimpleColumn<M365BackupServiceAppInfoUi>>(165);
                    columns.AddComponentParameter(166, "Title", LocalizationHelper.Localize<Settings>(this, "Effective"));
                    // Effective Dates Pass Through FormatDate, So A Missing Date Shows As A Dash.
                    columns.AddAttribute(167, "ChildContent", (RenderFragment<M365BackupServiceAppInfoUi>)(app => cell => AddElement(cell, 168, "span", null, FormatDate(app.EffectiveDateTime))));
                    columns.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // Only Set After A Finish Call Or A Resume Call During This Page's Life. A Plain Load
            // Never Sets It.
            if (_takeover != null)
            {
                builder.OpenElement(171, "div");
                builder.AddAttribute(172, "class", "mbs-alert");
                AddElement(builder, 174, "div", "mbs-alert-title", LocalizationHelper.LocalizeFormat<Settings>(this, "TakeoverStage", StageLabel(_takeover.Stage)));
                // A Refusal Reason Wins Over An Error Message, So At Most One Of The Two Is Shown.
                if (_takeover.WasRefused)
                {
                    AddElement(builder, 178, "div", null, _takeover.RefusalReason);
                }
                else if (!string.IsNullOrEmpty(_takeover.ErrorMessage))
                {
                    AddElement(builder, 181, "div", null, _takeover.ErrorMessage);
                }

                if (_takeover.CompletedSteps.Count > 0)
                {
                    // Step Names Are Localized Through StepsLabel And Joined With Commas.
                    AddElement(builder, 184, "div", null, LocalizationHelper.LocalizeFormat<Settings>(this, "TakeoverStepsCompleted", StepsLabel(_takeover.CompletedSteps)));
                }
                builder.CloseElement();
            }

            builder.OpenElement(187, "div");
            builder.AddAttribute(188, "class", "mbs-apps mbs-onboarding");
            AddElement(builder, 190, "h5", null, LocalizationHelper.Localize<Settings>(this, "OnboardingHeading"));
            // LoadProgress Nulls Out A Record That Has Never Run And Was Not Derived From The
            // Tenant, So This Note Also Covers That Case.
            if (_progress == null)
            {
                AddNote(builder, 193, LocalizationHelper.Localize<Settings>(this, "OnboardingNoProgress"));
            }
            else
            {
                builder.OpenElement(195, "div");
                builder.AddAttribute(196, "class", "mbs-status");
                // Progress Derived From The Tenant Shows Only The Observed Stage. Otherwise The
                // Page Shows The Last Run Time, The Stage With The Last Outcome, And The Run
                // Count.
                if (_progress.DerivedFromTenant)
                {
                    builder.OpenElement(198, "strong");
                    builder.AddContent(200, LocalizationHelper.Localize<Settings>(this, "OnboardingObserved"));
                    builder.AddContent(201, ":");
                    builder.CloseElement();
                    // The Badge Colour Follows LastOutcome Through ProgressBadgeClass, While Its
                    // Text Follows Stage.
                    AddElement(builder, 203, "span", "mbs-badge " + ProgressBadgeClass, StageLabel(_progress.Stage));
                }
                else
                {
                    builder.OpenElement(207, "strong");
                    builder.AddContent(209, LocalizationHelper.Localize<Settings>(this, "OnboardingLastRun"));
                    builder.AddContent(210, ":");
                    builder.CloseElement();
                    AddElement(builder, 212, "span", null, FormatDate(_progress.LastRunDateTimeUtc));
                    builder.OpenElement(216, "span");
                    builder.AddAttribute(217, "class", "mbs-badge " + ProgressBadgeClass);
                    builder.AddContent(219, StageLabel(_progress.Stage));
                    builder.AddContent(220, " - ");
                    builder.AddContent(221, _progress.LastOutcome);
                    builder.CloseElement();
                    AddElement(builder, 223, "span", "mbs-muted", LocalizationHelper.LocalizeFormat<Settings>(this, "OnboardingRuns", _progress.RunCount));
                }
                builder.CloseElement();

                if (_progress.DerivedFromTenant)
                {
                    AddElement(builder, 227, "div", "mbs-muted", LocalizationHelper.Localize<Settings>(this, "OnboardingObservedText"));
                }

                if (_progress.CompletedSteps.Count > 0)
                {
                    AddElement(builder, 231, "div", "mbs-muted", LocalizationHelper.LocalizeFormat<Settings>(this, "TakeoverStepsCompleted", StepsLabel(_progress.CompletedSteps)));
                }

                // The Last Error Of The Progress Record Is Shown Whatever The Stage.
                if (!string.IsNullOrEmpty(_progress.LastError))
                {
                    AddElement(builder, 235, "div", "mbs-danger", _progress.LastError);
                }

                // An Activation That Is Pending But Not Yet Due Only Gets A Note With Its
                // Effective Date. It Takes Priority Over The Resume Alert, So A Record That Is
                // Both Pending And Needing A Resume Shows Only The Note.
                if (_progress.ActivationPending && !_progress.ActivationDue)
                {
                    AddNote(builder, 239, LocalizationHelper.LocalizeFormat<Settings>(this, "OnboardingPendingUntil", FormatDate(_progress.ActivationEffectiveDateTimeUtc)));
                }
                else if (_progress.NeedsResume)
                {
                    AddAlert(builder, 241, AlertStyle.Warning, null, alert =>
                    {
                        AddElement(alert, 244, "div", "mbs-alert-title", LocalizationHelper.Localize<Settings>(this, "OnboardingNeedsResumeTitle"));
                        AddElement(alert, 249, "p", null, LocalizationHelper.Localize<Settings>(this, "OnboardingNeedsResumeText"));
                    });
                }
            }

            builder.OpenElement(252, "div");
            builder.AddAttribute(253, "class", "mbs-actions mbs-actions--row");
            // Reading Billing Policies Needs Only View Access, And The Button Appears In Every
            // Status That Reaches This Branch.
            AddButton(builder, 255, ButtonStyle.Secondary, AuthAccessType.View, _isReadingBilling, _isReadingBilling,
                EventCallback.Factory.Create(this, ReadBillingPolicies), LocalizationHelper.Localize<Settings>(this, "ReadBillingPolicies"));
            builder.CloseElement();

            if (_billing != null)
            {
                builder.OpenElement(263, "div");
                builder.AddAttribute(264, "class", "mbs-panel");
                AddElement(builder, 266, "div", "mbs-alert-title", LocalizationHelper.Localize<Settings>(this, "BillingHeading"));
                // A Failure Shows The Error. A Success With No Policies Shows A Warning Line. Only
                // A Success With Policies Renders The Table.
                if (!_billing.Succeeded)
                {
                    AddElement(builder, 270, "div", "mbs-danger", _billing.ErrorMessage);
                }
                else if (_billing.Policies.Count == 0)
                {
                    AddElement(builder, 274, "div", "mbs-danger", LocalizationHelper.Localize<Settings>(this, "BillingNone"));
                }
                else
                {
                    builder.OpenComponent<SimpleTable<M365BackupBillingPolicyUi>>(278);
                    builder.AddComponentParameter(279, "ShowInPanel", false);
                    builder.AddComponentParameter(280, "ShowColumnVisibility", false);
                    builder.AddComponentParameter(281, "ShowPager", false);
                    builder.AddComponentParameter(282, "ShowPageSize", false);
                    // The Table Reads From _billing. ProvisionBillingPolicy Also Overwrites That
                    // Field, So A Provisioning Step Refreshes This Panel Too.
                    builder.AddComponentParameter(283, "Data", (Func<Task<M365BackupBillingPolicyUi[]>>)LoadBillingPolicies);
                    builder.AddAttribute(284, "Columns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<SimpleColumn<M365BackupBillingPolicyUi>>(285);
                        columns.AddComponentParameter(286, "Title", LocalizationHelper.Localize<Settings>(this, "ApplicationId"));
                        columns.AddAttribute(287, "ChildContent", (RenderFragment<M365BackupBillingPolicyUi>)(policy => cell =>
                        {
                            AddElement(cell, 288, "span", null, policy.ApplicationId);
                            if (policy.IsOurApp)
                            {
                                AddElement(cell, 291, "span", "mbs-badge mbs-badge--success", Wording("ThisPanel"));
                            }
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<M365BackupBillingPolicyUi>>(296);
                        columns.AddComponentParameter(297, "Title", LocalizationHelper.Localize<Settings>(this, "BillingTarget"));
                        columns.AddAttribute(298, "ChildContent", (RenderFragment<M365BackupBillingPolicyUi>)(policy => cell =>
                        {
                            AddElement(cell, 299, "div", null, policy.AzureSubscriptionId);
                            cell.OpenElement(303, "div");
                            cell.AddAttribute(304, "class", "mbs-muted");
                            cell.AddContent(306, policy.ResourceGroup);
                            cell.AddContent(307, " / ");
                            cell.AddContent(308, policy.AzureRegion);
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<M365BackupBillingPolicyUi>>(310);
                        columns.AddComponentParameter(311, "Title", LocalizationHelper.Localize<Settings>(this, "Status"));
                        columns.AddAttribute(312, "ChildContent", (RenderFragment<M365BackupBillingPolicyUi>)(policy => cell =>
                        {
                            // IsUsableForBackup Alone Picks Both The Badge Colour And Its Text.
                            // The Raw Charges, Activation Flag And Subscription State Follow Below
                            // It For Diagnosis.
                            AddElement(cell, 313, "span", "mbs-badge " + (policy.IsUsableForBackup ? "mbs-badge--success" : "mbs-badge--danger"),
                                policy.IsUsableForBackup ? LocalizationHelper.Localize<Settings>(this, "BillingUsable") : LocalizationHelper.Localize<Settings>(this, "BillingUnusable"));
                            cell.OpenElement(318, "div");
                            cell.AddAttribute(319, "class", "mbs-muted");
                            cell.AddContent(321, policy.UsageCharges);
                            cell.AddContent(322, ", activated=");
                            cell.AddContent(323, policy.IsActivated);
                            cell.AddContent(324, ", ");
                            cell.AddContent(325, policy.SubscriptionState);
                            cell.CloseElement();
                        }));
                        columns.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }

            // When Onboarding Looks Complete, The Tools Collapse Behind A Link. The Link Only
            // Flips _showOnboardingTools, And The Re-Render After Its Callback Then Takes The Else
            // Branch.
            if (OnboardingLooksComplete && !_showOnboardingTools)
            {
                AddElement(builder, 326, "div", "mbs-muted", LocalizationHelper.Localize<Settings>(this, "OnboardingNothingToDo"));
                builder.OpenComponent<LinkButton>(331);
                builder.AddComponentParameter(332, "Access", (AuthAccessType?)AuthAccessType.View);
                builder.AddComponentParameter(333, "OnClick", EventCallback.Factory.Create(this, () => { _showOnboardingTools = true; }));
                builder.AddAttribute(334, "ChildContent", (RenderFragment)(content => content.AddContent(335, LocalizationHelper.Localize<Settings>(this, "ShowOnboardingTools"))));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(336, "div");
                builder.AddAttribute(337, "class", "mbs-actions mbs-actions--row");
                AddButton(builder, 339, ButtonStyle.Secondary, AuthAccessType.View, _isPreflight, _isPreflight,
                    EventCallback.Factory.Create(this, RunPreflight), LocalizationHelper.Localize<Settings>(this, "CheckPreflight"));
                // Resume Needs Edit Access. It Is Disabled Unless This Panel Holds Controllership,
                // And A Note Below Then Explains Why.
                AddButton(builder, 348, ButtonStyle.Primary, AuthAccessType.Edit, _isResuming, _isResuming || !HoldsControllership,
                    EventCallback.Factory.Create(this, ResumeOnboarding), LocalizationHelper.Localize<Settings>(this, "ResumeOnboarding"));
                builder.CloseElement();

                if (!HoldsControllership)
                {
                    AddElement(builder, 356, "div", "mbs-muted", LocalizationHelper.Localize<Settings>(this, "ResumeNeedsController"));
                }

                if (_preflight != null)
                {
                    builder.OpenElement(360, "div");
                    builder.AddAttribute(361, "class", "mbs-panel");
                    AddElement(builder, 363, "div", "mbs-alert-title", LocalizationHelper.Localize<Settings>(this, "PreflightHeading"));
                    if (!_preflight.Succeeded)
                    {
                        AddElement(builder, 367, "div", "mbs-danger", _preflight.ErrorMessage);
                    }
                    else
                    {
                        builder.OpenElement(371, "div");
                        // Shows Granted Roles Against Required Roles, With Granted Computed As
                        // Required Minus Missing. With Five Required And Two Missing, The Badge Is
                        // Formatted With Three And Five And Turns Red.
                        AddElement(builder, 373, "span", "mbs-badge " + (_preflight.MissingRoles.Count == 0 ? "mbs-badge--success" : "mbs-badge--danger"),
                            LocalizationHelper.LocalizeFormat<Settings>(this, "PreflightRoles", _preflight.RequiredRoles.Count - _preflight.MissingRoles.Count, _preflight.RequiredRoles.Count));
                        if (_preflight.MissingRoles.Count > 0)
                        {
                            AddElement(builder, 377, "span", "mbs-danger", LocalizationHelper.LocalizeFormat<Settings>(this, "PreflightMissing", string.Join(", ", _preflight.MissingRoles)));
                        }
                        builder.CloseElement();

                        if (_preflight.MissingRecommendedRoles.Count > 0)
                        {
                            AddElement(builder, 381, "div", "mbs-muted", LocalizationHelper.LocalizeFormat<Settings>(this, "PreflightMissingRecommended", string.Join(", ", _preflight.MissingRecommendedRoles)));
                        }

                        builder.OpenElement(385, "div");
                        // HasBackupEntitlement Has Three Values. True Shows The Count Of Entitling
                        // Plans, False Shows Not Licensed, And Null Means The Check Could Not
                        // Decide, So Its Error Is Shown Alongside.
                        if (_preflight.HasBackupEntitlement == true)
                        {
                            AddElement(builder, 387, "span", "mbs-badge mbs-badge--success", LocalizationHelper.LocalizeFormat<Settings>(this, "PreflightLicensed", _preflight.EntitlingServicePlans.Count));
                        }
                        else if (_preflight.HasBackupEntitlement == false)
                        {
                            AddElement(builder, 391, "span", "mbs-badge mbs-badge--danger", LocalizationHelper.Localize<Settings>(this, "PreflightNotLicensed"));
                        }
                        else
                        {
                            AddElement(builder, 395, "span", "mbs-badge mbs-badge--warning", LocalizationHelper.Localize<Settings>(this, "PreflightLicenceUnknown"));
                            AddElement(builder, 400, "span", "mbs-muted", _preflight.LicenceCheckError);
                        }
                        builder.CloseElement();

                        // Shows Which Application Id The Preflight Token Was Issued For.
                        AddElement(builder, 405, "div", "mbs-muted", LocalizationHelper.LocalizeFormat<Settings>(this, "PreflightToken", _preflight.TokenApplicationId));
                    }
                    builder.CloseElement();
                }

                builder.OpenElement(409, "div");
                builder.AddAttribute(410, "class", "mbs-panel");
                AddElement(builder, 412, "div", "mbs-alert-title", LocalizationHelper.Localize<Settings>(this, "StepsHeading"));
                AddNote(builder, 417, LocalizationHelper.Localize<Settings>(this, "StepsNote"));

                builder.OpenElement(420, "div");
                builder.AddAttribute(421, "class", "mbs-step-inputs");
                // The Dropdown Appears Only When Subscriptions Have Loaded. It And The Text Box
                // Below Write The Same Field, So Picking An Item Fills The Box And Typing In The
                // Box Overrides The Pick.
                if (_subscriptions.Length != 0)
                {
                    builder.OpenComponent<Dropdown<string>>(423);
                    builder.AddComponentParameter(424, "Items", SubscriptionItems);
                    builder.AddComponentParameter(425, "SelectedKey", _stepSubscriptionId);
                    builder.AddComponentParameter(426, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, value => _stepSubscriptionId = value));
                    builder.CloseComponent();
                }
                AddTextInput(builder, 427, _stepSubscriptionId, value => _stepSubscriptionId = value, LocalizationHelper.Localize<Settings>(this, "StepSubscriptionPlaceholder"));
                AddTextInput(builder, 433, _stepResourceGroup, value => _stepResourceGroup = value, LocalizationHelper.Localize<Settings>(this, "StepResourceGroupPlaceholder"));
                AddTextInput(builder, 439, _stepRegion, value => _stepRegion = value, LocalizationHelper.Localize<Settings>(this, "StepRegionPlaceholder"));
                builder.CloseElement();

                builder.OpenElement(445, "div");
                builder.AddAttribute(446, "class", "mbs-actions mbs-actions--row");
                // All Three Step Buttons Are Disabled While Any Step Runs. Only The Running One
                // Shows Its Spinner, Matched By The Step Key That RunStep Stores.
                AddButton(builder, 448, ButtonStyle.Secondary, AuthAccessType.Edit, _runningStep == "billing", _runningStep != null,
                    EventCallback.Factory.Create(this, ProvisionBillingPolicy), LocalizationHelper.Localize<Settings>(this, "StepProvisionBilling"));
                AddButton(builder, 457, ButtonStyle.Secondary, AuthAccessType.Edit, _runningStep == "enable", _runningStep != null,
                    EventCallback.Factory.Create(this, EnableBilling), LocalizationHelper.Localize<Settings>(this, "StepEnableBilling"));
                AddButton(builder, 466, ButtonStyle.Secondary, AuthAccessType.Edit, _runningStep == "reactivate", _runningStep != null,
                    EventCallback.Factory.Create(this, ReactivatePolicies), LocalizationHelper.Localize<Settings>(this, "StepReactivate"));
                builder.CloseElement();

                // RunStep Clears The Messages When Each Step Starts, So This Box Always Belongs To
                // The Most Recent Step.
                if (_stepMessages.Count > 0)
                {
                    builder.OpenElement(474, "div");
                    builder.AddAttribute(475, "class", "mbs-step-result " + (_stepFailed ? "mbs-step-result--failed" : string.Empty));
                    foreach (var message in _stepMessages)
                    {
                        AddElement(builder, 477, "div", null, message);
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // The Notification Panel Shows In Every Status Once A Status Exists, Whatever The
            // Onboarding Tools Toggle Says.
            builder.OpenElement(480, "div");
            builder.AddAttribute(481, "class", "mbs-panel");
            AddElement(builder, 483, "div", "mbs-alert-title", LocalizationHelper.Localize<Settings>(this, "NotifyHeading"));
            AddNote(builder, 488, LocalizationHelper.Localize<Settings>(this, "NotifyNote"));

            builder.OpenElement(491, "div");
            builder.AddAttribute(492, "class", "mbs-step-inputs");
            AddTextInput(builder, 494, _notifyEmail, value => _notifyEmail = value, LocalizationHelper.Localize<Settings>(this, "NotifyEmailPlaceholder"));
            builder.CloseElement();

            builder.OpenElement(500, "div");
            builder.AddAttribute(501, "class", "mbs-actions mbs-actions--row");
            // The Button Stays Disabled Until The Address Is Non-Blank And Contains An @.
            // StartNotificationEnrolment Itself Only Rejects Blank Input.
            AddButton(builder, 503, ButtonStyle.Secondary, AuthAccessType.Edit, _isEnrolling,
                _isEnrolling || string.IsNullOrWhiteSpace(_notifyEmail) || !_notifyEmail.Contains('@'),
                EventCallback.Factory.Create(this, StartNotificationEnrolment), LocalizationHelper.Localize<Settings>(this, "NotifyEnrol"));
            builder.CloseElement();

            if (_enrolment != null)
            {
                builder.OpenElement(511, "div");
                builder.AddAttribute(512, "class", "mbs-step-result " + (_enrolment.Succeeded ? string.Empty : "mbs-step-result--failed"));
                if (!_enrolment.Succeeded)
                {
                    AddElement(builder, 514, "div", null, _enrolment.ErrorMessage);
                }
                else
                {
                    // A Successful Enrolment Tells Already Enrolled Apart From Newly Enrolled,
                    // Then Lists The Enabled Flag, The Additional Events And The Recipients Joined
                    // With Commas.
                    AddElement(builder, 517, "div", null, _enrolment.AlreadyEnrolled
                        ? LocalizationHelper.LocalizeFormat<Settings>(this, "NotifyAlreadyEnrolled", _enrolment.Email)
                        : LocalizationHelper.LocalizeFormat<Settings>(this, "NotifyEnrolled", _enrolment.Email));
                    AddElement(builder, 521, "div", "mbs-muted", LocalizationHelper.LocalizeFormat<Settings>(this, "NotifyRecipients", _enrolment.IsEnabled, _enrolment.AdditionalEvents, string.Join(", ", _enrolment.Recipients)));
                }
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (!_hasLoaded || _isLoading)
        {
            builder.OpenComponent<Spinner>(525);
            builder.AddComponentParameter(526, "DisplayLabel", true);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Its OK Handler Starts The OAuth Round Trip. With CloseOnOk False The Dialog Stays Open Until
    /// RegisterServiceApp Either Navigates Away Or Closes It After A Failure.
    /// </summary>
    private void BuildRegisterDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(528);
        builder.AddComponentParameter(529, "Title", Wording("RegisterDialogTitle"));
        builder.AddComponentParameter(530, "Width", "700px");
        builder.AddComponentParameter(531, "Centered", true);
        builder.AddComponentParameter(532, "ShowOkButton", true);
        builder.AddComponentParameter(533, "CloseOnOk", false);
        // The OK Button Is Danger Styled And Asks For A Takeover Confirmation Only When The Status
        // Says A Takeover Is Required.
        builder.AddComponentParameter(534, "OkButtonStyle", IsTakeover ? ButtonStyle.Danger : ButtonStyle.Primary);
        builder.AddComponentParameter(535, "OkButtonCaption", LocalizationHelper.Localize<Settings>(this, IsTakeover ? "ConfirmTakeover" : "Continue"));
        builder.AddComponentParameter(536, "CancelButtonCaption", LocalizationHelper.Localize<Settings>(this, "Cancel"));
        builder.AddComponentParameter(537, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddComponentParameter(538, "OnOkButtonClick", EventCallback.Factory.Create(this, RegisterServiceApp));
        builder.AddAttribute(539, "ChildContent", (RenderFragment)(dialog =>
        {
            if (IsTakeover)
            {
                AddAlert(dialog, 540, AlertStyle.Danger, null, alert =>
                {
                    AddElement(alert, 543, "div", "mbs-alert-title", Wording("ExistingControllerTitle"));
                    AddElement(alert, 548, "p", null, ExistingControllerDescription);
                });
                // Formats The Grace Period Length And Its Projected End. The End Is The Server's
                // Grace Period End When Given, Otherwise Now Plus Seven Days.
                AddElement(dialog, 552, "p", null, LocalizationHelper.LocalizeFormat<Settings>(this, "RegisterDialogTakeoverText", GracePeriodDays, FormatDate(ProjectedGracePeriodEnd)));
                dialog.OpenElement(556, "ul");
                AddElement(dialog, 558, "li", null, LocalizationHelper.Localize<Settings>(this, "RegisterDialogConsequenceIrreversible"));
                AddElement(dialog, 562, "li", null, Wording("RegisterDialogConsequenceAdminCenter"));
                AddElement(dialog, 566, "li", null, LocalizationHelper.Localize<Settings>(this, "RegisterDialogConsequenceProtection"));
                // Customers Never See The Billing Consequence Line.
                if (!IsCustomer)
                {
                    AddElement(dialog, 569, "li", null, LocalizationHelper.Localize<Settings>(this, "RegisterDialogConsequenceBilling"));
                }
                dialog.CloseElement();
                // Returning Here Keeps The No Controller Text Out Of The Takeover Version.
                return;
            }

            AddElement(dialog, 572, "p", null, Wording("RegisterDialogNoControllerText"));
        }));
        builder.AddComponentReferenceCapture(575, reference => _registerDialog = (ModalDialog)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// Confirming Only Starts A New OAuth Round Trip For The Cancellation. The Cancel Itself
    /// Happens In FinishCancelTakeover After The Redirect Comes Back.
    /// </summary>
    private void BuildCancelTakeoverDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(577);
        builder.AddComponentParameter(578, "Title", LocalizationHelper.Localize<Settings>(this, "CancelTakeoverDialogTitle"));
        builder.AddComponentParameter(579, "Width", "650px");
        builder.AddComponentParameter(580, "Centered", true);
        builder.AddComponentParameter(581, "ShowOkButton", true);
        builder.AddComponentParameter(582, "CloseOnOk", false);
        builder.AddComponentParameter(583, "OkButtonStyle", ButtonStyle.Primary);
        builder.AddComponentParameter(584, "OkButtonCaption", LocalizationHelper.Localize<Settings>(this, "CancelTakeover"));
        builder.AddComponentParameter(585, "CancelButtonCaption", LocalizationHelper.Localize<Settings>(this, "Close"));
        builder.AddComponentParameter(586, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddComponentParameter(587, "OnOkButtonClick", EventCallback.Factory.Create(this, CancelTakeover));
        builder.AddAttribute(588, "ChildContent", (RenderFragment)(dialog =>
        {
            AddElement(dialog, 589, "p", null, LocalizationHelper.LocalizeFormat<Settings>(this, "CancelTakeoverDialogText", FormatDate(_serviceAppStatus?.EffectiveDateTime)));
            AddNote(dialog, 593, LocalizationHelper.Localize<Settings>(this, "TenantGlobalAdminSignIn"));
        }));
        builder.AddComponentReferenceCapture(595, reference => _cancelTakeoverDialog = (ModalDialog)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// The OK Button Starts Disabled And Only Turns On Once The Localized Confirmation Word Has
    /// Been Typed. Saving Needs Delete Access.
    /// </summary>
    private void BuildRemoveDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(597);
        builder.AddComponentParameter(598, "Title", LocalizationHelper.Localize<Settings>(this, "RemoveDialogTitle"));
        builder.AddComponentParameter(599, "Width", "700px");
        builder.AddComponentParameter(600, "Centered", true);
        builder.AddComponentParameter(601, "ShowOkButton", true);
        builder.AddComponentParameter(602, "CloseOnOk", false);
        builder.AddComponentParameter(603, "OkButtonStyle", ButtonStyle.Danger);
        builder.AddComponentParameter(604, "OkButtonCaption", LocalizationHelper.Localize<Settings>(this, "RemoveServiceApp"));
        builder.AddComponentParameter(605, "CancelButtonCaption", LocalizationHelper.Localize<Settings>(this, "Cancel"));
        // Evaluated At Each Render. OnRemoveConfirmationInputChanged Also Pushes The Same Value
        // Into The Dialog On Every Keystroke.
        builder.AddComponentParameter(606, "OkButtonDisabled", !IsRemoveConfirmationTyped);
        builder.AddComponentParameter(607, "SaveAccess", (AuthAccessType?)AuthAccessType.Delete);
        builder.AddComponentParameter(608, "OnOkButtonClick", EventCallback.Factory.Create(this, RemoveServiceApp));
        builder.AddAttribute(609, "ChildContent", (RenderFragment)(dialog =>
        {
            AddAlert(dialog, 610, AlertStyle.Danger, null, alert =>
            {
                AddElement(alert, 613, "div", "mbs-alert-title", LocalizationHelper.Localize<Settings>(this, "RemoveDialogWarningTitle"));
                alert.OpenElement(618, "ul");
                // An App That Holds Controllership Lists The Access, Billing And Offboarding
                // Consequences, Plus An Extra Line When Active. Any Other App Only Warns About
                // Unregistering. The Billing Line Embeds BillingExposureDays.
                if (HoldsControllership)
                {
                    if (_serviceAppStatus?.Status == "Active")
                    {
                        AddElement(alert, 620, "li", null, LocalizationHelper.Localize<Settings>(this, "RemoveDialogConsequenceActive"));
                    }
                    AddElement(alert, 623, "li", null, LocalizationHelper.Localize<Settings>(this, "RemoveDialogConsequenceAccess"));
                    AddElement(alert, 627, "li", null, LocalizationHelper.LocalizeFormat<Settings>(this, "RemoveDialogConsequenceBilling", BillingExposureDays));
                    AddElement(alert, 631, "li", null, LocalizationHelper.Localize<Settings>(this, "RemoveDialogConsequenceOffboarding"));
                }
                else
                {
                    AddElement(alert, 634, "li", null, LocalizationHelper.Localize<Settings>(this, "RemoveDialogConsequenceUnregister"));
                }
                alert.CloseElement();
            });

            if (HoldsControllership)
            {
                AddAlert(dialog, 637, AlertStyle.Info, null, alert =>
                {
                    AddElement(alert, 640, "div", "mbs-alert-title", LocalizationHelper.Localize<Settings>(this, "RemoveDialogHandoverTitle"));
                    AddElement(alert, 645, "p", null, LocalizationHelper.Localize<Settings>(this, "RemoveDialogHandoverText"));
                });
            }

            AddElement(dialog, 648, "p", null, LocalizationHelper.LocalizeFormat<Settings>(this, "RemoveDialogTypeToConfirm", RemoveConfirmationWord));
            // The Placeholder Is The Confirmation Word Itself, And Every Change Goes Through
            // OnRemoveConfirmationInputChanged.
            AddTextInput(dialog, 652, _removeConfirmationInput, OnRemoveConfirmationInputChanged, RemoveConfirmationWord);
        }));
        builder.AddComponentReferenceCapture(657, reference => _removeDialog = (ModalDialog)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// These Three Query Flags Arrive On The Return From An OAuth Round Trip.
    /// ProcessOAuthCallbackIfNeeded Treats Only The Exact Value 1 As Set.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "takeoverConfirmed")]
    public string? TakeoverConfirmed { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "cancelTakeover")]
    public string? CancelTakeoverRequested { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "enrolNotifications")]
    public string? EnrolNotificationsRequested { get; set; }

    /// <summary>
    /// True Only For An Administrator Role That Is Not A Peer And Whose User Id Is 1. It Gates The
    /// Remove Button.
    /// </summary>
    private bool IsServerAdministrator => _currentUser != null && _currentUser.Role == UserRoleUi.Administrator && !_currentUser.IsPeer && _currentUser.UserId == 1;

    /// <summary>
    /// A Null Status Counts As No Takeover.
    /// </summary>
    private bool IsTakeover => _serviceAppStatus?.TakeoverRequired == true;

    /// <summary>
    /// Also Hides The Billing Consequence Line In The Register Dialog.
    /// </summary>
    private bool IsCustomer => _currentUser != null && _currentUser.Role == UserRoleUi.Customer;

    // The Customer Is Viewing Their Own Tenant, So They Are Addressed Rather Than Referred To
    // In The Third Person
    private string Wording(string key) => LocalizationHelper.Localize<Settings>(this, IsCustomer ? $"{key}_Customer" : key);

    /// <summary>
    /// Makes The Same Key Choice As Wording, Then Applies Format Arguments. For A Customer,
    /// TakeoverInProgressText Becomes TakeoverInProgressText_Customer.
    /// </summary>
    private string WordingFormat(string key, params object?[] args) => LocalizationHelper.LocalizeFormat<Settings>(this, IsCustomer ? $"{key}_Customer" : key, args);

    /// <summary>
    /// Active Or PendingInactive Means This Panel's App Currently Controls Backup. It Gates Resume,
    /// The Remove Dialog Wording And OnboardingLooksComplete.
    /// </summary>
    private bool HoldsControllership => _serviceAppStatus?.Status is "Active" or "PendingInactive";

    /// <summary>
    /// Picks The Most Specific Text It Can. A Named Existing App With Its Status Comes First, Then
    /// A First Party Service Status, Then A Generic Unknown Text.
    /// </summary>
    private string ExistingControllerDescription
    {
        get
        {
            if (!string.IsNullOrEmpty(_serviceAppStatus?.ExistingControllerAppId))
            {
                return WordingFormat("ExistingControllerText", _serviceAppStatus.ExistingControllerAppId, _serviceAppStatus.ExistingControllerStatus);
            }

            if (!string.IsNullOrEmpty(_serviceAppStatus?.BackupServiceStatus))
            {
                return WordingFormat("ExistingFirstPartyControllerText", _serviceAppStatus.BackupServiceStatus);
            }

            return Wording("ExistingControllerUnknownText");
        }
    }

    private string RemoveConfirmationWord => LocalizationHelper.Localize<Settings>(this, "RemoveConfirmationWord");

    /// <summary>
    /// Trims The Input And Ignores Case, So The Word Typed With Surrounding Spaces Or Other Casing
    /// Still Confirms. A Null Input Never Matches A Non-Null Word.
    /// </summary>
    private bool IsRemoveConfirmationTyped => string.Equals(_removeConfirmationInput?.Trim(), RemoveConfirmationWord, StringComparison.OrdinalIgnoreCase);

    // Computed Locally For Display Only
    private DateTime ProjectedGracePeriodEnd => _serviceAppStatus?.GracePeriodEndDateTime ?? DateTime.UtcNow.AddDays(GracePeriodDays);

    /// <summary>
    /// Menu Defaults Supply The Organization. The Current User Must Be Known Before Rendering,
    /// Because It Decides Customer Wording And Administrator Rights.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var defaults = await Menu.Defaults.Value;
        _userId = defaults.UserId;
        _orgItemId = defaults.OrgId;
        _currentUser = await Auth.GetCurrentUser();

        if (_orgItemId.HasValue)
        {
            _redirectUri = NavigationManager.BaseUri + "api/TenantAppOAuth";
            // The OAuth Result Is Processed Before The Final LoadStatus, So The Loaded Status
            // Reflects Whatever It Changed On The Server, Even Though Some Finish Paths Already
            // Load Once Themselves.
            await ProcessOAuthCallbackIfNeeded();
            await LoadStatus();
        }
        else
        {
            // With No Organization The Page Marks Itself Loaded, So The Spinner Gives Way To The
            // Bare Heading.
            _hasLoaded = true;
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// A Session Cookie Is The Only Sign That The Browser Has Come Back From An OAuth Sign-In.
    /// Without It This Returns At Once And Initialization Carries On Normally.
    /// </summary>
    private async Task ProcessOAuthCallbackIfNeeded()
    {
        var commonJs = new CommonJS(JS);
        var sessionKey = await commonJs.GetCookie("M365BackupOAuthSession");
        if (sessionKey is null) return;

        // Deleted Before The Finish Call, So Reloading The Page Cannot Replay The Same Session
        // Key, Even If Finishing Fails.
        await commonJs.DeleteCookie("M365BackupOAuthSession");

        // Forces A Render With The Loading Flag Set, So The Spinner Shows During The Finish Call.
        // No Status Exists Yet On This First Pass.
        _isLoading = true;
        StateHasChanged();

        try
        {
            // Checked In Order: Cancel Wins Over Enrolment, And Anything Else Is A Registration.
            // The Takeover Flag Is Passed Only When Its Query Value Is 1.
            if (CancelTakeoverRequested == "1")
            {
                await FinishCancelTakeover(sessionKey);
            }
            else if (EnrolNotificationsRequested == "1")
            {
                await FinishNotificationEnrolment(sessionKey);
            }
            else
            {
                await FinishRegistration(sessionKey, TakeoverConfirmed == "1");
            }
        }
        catch (Exception ex)
        {
            // Errors Become A Toast, And Initialization Still Goes On To LoadStatus.
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    // Deliberately Broad: A Take-Over That Completed But Is Still Settling Is Not Finished,
    // And Neither Is One That Cannot Confirm What Is Now Enabled. This Only Controls Whether
    // The Onboarding Tools Are Offered
    private bool OnboardingLooksComplete => HoldsControllership
        && _progress is { Stage: "Verified", NeedsResume: false, ActivationPending: false };

    /// <summary>
    /// Sends The Session Key To The Server, Reloads Status, Then Reports One Outcome. The Checks
    /// Run In This Order: Refused, Failed, Must Rerun After The Grace Period, Fully Protecting, And
    /// Otherwise Needs Follow Up.
    /// </summary>
    private async Task FinishRegistration(string sessionKey, bool takeoverConfirmed)
    {
        _takeover = await BackupProxy.FinishM365BackupGuidedTakeover(sessionKey, _orgItemId!.Value, takeoverConfirmed);
        await LoadStatus();

        if (_takeover.WasRefused)
        {
            await JsHelper.ToastWarning(JS, _takeover.RefusalReason ?? LocalizationHelper.Localize<Settings>(this, "TakeoverRefused"));
        }
        else if (!_takeover.Succeeded)
        {
            await JsHelper.ToastError(JS, _takeover.ErrorMessage ?? LocalizationHelper.Localize<Settings>(this, "TakeoverFailed"));
        }
        else if (_takeover.MustRerunAfterGracePeriod)
        {
            await JsHelper.ToastWarning(JS, WordingFormat("TakeoverPendingActive", FormatDate(_takeover.ActivationEffectiveDateTime)));
        }
        else if (_takeover.IsFullyProtecting)
        {
            // Reports Protected Units Against Total Units, Such As Eight And Ten.
            await JsHelper.ToastSuccess(JS, LocalizationHelper.LocalizeFormat<Settings>(this, "TakeoverCompleted", _takeover.ProtectedUnits, _takeover.TotalUnits));
        }
        else
        {
            await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<Settings>(this, "TakeoverNeedsFollowUp"));
        }
    }

    /// <summary>
    /// Status Is Loaded First Because The Cancellation Call Needs The Service App Id. Without One
    /// There Is Nothing To Cancel, And Only A Warning Is Shown.
    /// </summary>
    private async Task FinishCancelTakeover(string sessionKey)
    {
        await LoadStatus();
        var serviceAppId = _serviceAppStatus?.ServiceAppId;
        if (string.IsNullOrEmpty(serviceAppId))
        {
            await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<Settings>(this, "NoPendingTakeoverToCancel"));
            return;
        }

        // The Returned Status Replaces The Loaded One Directly, And An Empty ErrorMessage Is Taken
        // As Success.
        _serviceAppStatus = await BackupProxy.FinishM365BackupServiceAppTakeoverCancellation(sessionKey, _orgItemId!.Value, serviceAppId);
        if (string.IsNullOrEmpty(_serviceAppStatus.ErrorMessage))
        {
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Settings>(this, "TakeoverCancelled"));
        }
        else
        {
            await JsHelper.ToastWarning(JS, _serviceAppStatus.ErrorMessage);
        }
    }

    /// <summary>
    /// Fetches Status, Then Progress, Then Subscriptions If None Are Cached. An Exception From
    /// These Calls Turns Into A Synthetic Error Status Instead Of Escaping. The Loaded Flag Is Set
    /// At The End In Every Case.
    /// </summary>
    private async Task LoadStatus()
    {
        if (!_orgItemId.HasValue)
        {
            _hasLoaded = true;
            return;
        }

        _isLoading = true;
        try
        {
            _serviceAppStatus = await BackupProxy.GetM365BackupServiceAppStatus(_orgItemId.Value);
            await LoadProgress();
            // Subscriptions Are Fetched Only While The Cache Is Empty, So A Failed Or Empty Fetch
            // Is Tried Again On The Next Load.
            if (_subscriptions.Length == 0)
            {
                await LoadSubscriptions();
            }
        }
        catch (Exception ex)
        {
            _serviceAppStatus = new M365BackupServiceAppStatusUi { Status = "Error", ErrorMessage = ex.Message };
        }
        finally
        {
            _isLoading = false;
            _hasLoaded = true;
        }
    }

    private Task<M365BackupServiceAppInfoUi[]> LoadServiceApps()
    {
        // A Null Status Yields An Empty Array.
        return Task.FromResult(_serviceAppStatus?.ServiceApps.ToArray() ?? []);
    }

    private Task OpenRegisterDialog()
    {
        // A Null Reference Means The Dialog Has Not Rendered Yet, So The Click Does Nothing.
        return _registerDialog?.OpenDialog() ?? Task.CompletedTask;
    }

    private Task OpenCancelTakeoverDialog()
    {
        return _cancelTakeoverDialog?.OpenDialog() ?? Task.CompletedTask;
    }

    private Task OpenRemoveDialog()
    {
        _removeConfirmationInput = null;  // Reset Each Time The Dialog Opens, So A Cancel And Reopen Starts Unconfirmed
        return _removeDialog?.OpenDialog() ?? Task.CompletedTask;
    }

    /// <summary>
    /// Stores The Text And Updates The OK Button At Once, Without Waiting For The Dialog's
    /// Parameters To Render Again.
    /// </summary>
    private void OnRemoveConfirmationInputChanged(string value)
    {
        _removeConfirmationInput = value;
        _removeDialog?.SetOkButtonDisabled(!IsRemoveConfirmationTyped);
    }

    /// <summary>
    /// Asks The Server For An OAuth Start Url, Passing Whether This Is A Takeover, Then Leaves The
    /// App With A Full Page Load. The Return Trip Lands Back On This Page, And
    /// ProcessOAuthCallbackIfNeeded Finishes It.
    /// </summary>
    private async Task RegisterServiceApp()
    {
        if (!_orgItemId.HasValue) return;

        _isRegistering = true;
        try
        {
            var startUrl = await BackupProxy.GetM365BackupOAuthStartUrl(_orgItemId.Value, IsTakeover);
            NavigationManager.NavigateTo(startUrl, forceLoad: true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
            // Only A Failure Resets The Flag And Closes The Dialog. On Success The Page Is Being
            // Left.
            _isRegistering = false;
            await (_registerDialog?.Close() ?? Task.CompletedTask);
        }
    }

    private async Task CancelTakeover()
    {
        // Needs Both An Organization And A Known Service App Id. Otherwise The Click Is Ignored.
        if (!_orgItemId.HasValue || _serviceAppStatus?.ServiceAppId is null) return;

        _isCancelling = true;
        try
        {
            var startUrl = await BackupProxy.GetM365BackupCancelTakeoverOAuthStartUrl(_orgItemId.Value);
            NavigationManager.NavigateTo(startUrl, forceLoad: true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
            _isCancelling = false;
            await (_cancelTakeoverDialog?.Close() ?? Task.CompletedTask);
        }
    }

    /// <summary>
    /// Calls The Server Directly, Without OAuth, And Needs A Known Service App And A Typed
    /// Confirmation. It Then Reloads Status So The Badge And Buttons Reflect The Removal.
    /// </summary>
    private async Task RemoveServiceApp()
    {
        if (!_orgItemId.HasValue || _serviceAppStatus?.ServiceAppId is null) return;

        if (!IsRemoveConfirmationTyped) return;   // Belt And Braces; The Dialog's OK Button Is Already Disabled

        _isRemoving = true;
        try
        {
            await BackupProxy.RemoveM365BackupServiceApp(_orgItemId.Value, _serviceAppStatus.ServiceAppId, IsRemoveConfirmationTyped);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Settings>(this, "ServiceAppRemoved"));
            await LoadStatus();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // The Flag And The Typed Text Are Reset, And The Dialog Is Closed, On Both Success And
            // Failure.
            _isRemoving = false;
            _removeConfirmationInput = null;
            await (_removeDialog?.Close() ?? Task.CompletedTask);   // Discard The Typed Confirmation; Cancelling The Dialog Must Not Leave It Armed
        }
    }

    /// <summary>
    /// Keys On LastOutcome. Verified Is Green And Failed Is Red. Refused, Any Other Value And No
    /// Progress All Fall Back To The Warning Colour.
    /// </summary>
    private string ProgressBadgeClass => _progress?.LastOutcome switch
    {
        "Verified" => "mbs-badge--success",
        "Failed" => "mbs-badge--danger",
        "Refused" => "mbs-badge--warning",
        _ => "mbs-badge--warning"
    };

    /// <summary>
    /// Each Item Keys On The Subscription Id, Or An Empty String When It Is Null, And Shows The
    /// Name Followed By The Id In Brackets.
    /// </summary>
    private DropdownItem<string>[] SubscriptionItems => _subscriptions
        .Select(s => new DropdownItem<string>(s.Id ?? string.Empty, $"{s.Name} ({s.Id})"))
        .ToArray();

    /// <summary>
    /// Failures Are Swallowed Here, And The Empty Array Hides The Dropdown.
    /// </summary>
    private async Task LoadSubscriptions()
    {
        if (!_orgItemId.HasValue) return;

        try
        {
            _subscriptions = await BackupProxy.GetM365BackupAzureSubscriptions(_orgItemId.Value);
        }
        catch
        {
            _subscriptions = [];   // A Missing Picker Degrades To Typing The Subscription Id By Hand
        }
    }

    /// <summary>
    /// Like Registration, This Leaves For An OAuth Sign-In, Carrying The Trimmed Address.
    /// FinishNotificationEnrolment Completes The Enrolment On Return.
    /// </summary>
    private async Task StartNotificationEnrolment()
    {
        if (!_orgItemId.HasValue || string.IsNullOrWhiteSpace(_notifyEmail)) return;

        _isEnrolling = true;
        try
        {
            var startUrl = await BackupProxy.GetM365BackupNotifyOAuthStartUrl(_orgItemId.Value, _notifyEmail.Trim());
            NavigationManager.NavigateTo(startUrl, forceLoad: true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
            // The Flag Is Reset Only On Failure, Because Success Navigates Away.
            _isEnrolling = false;
        }
    }

    /// <summary>
    /// Stores The Result For The Notification Panel, Shows A Toast For It, Then Reloads Status.
    /// </summary>
    private async Task FinishNotificationEnrolment(string sessionKey)
    {
        _enrolment = await BackupProxy.FinishM365BackupNotificationEnrolment(sessionKey, _orgItemId!.Value);

        if (_enrolment.Succeeded)
        {
            await JsHelper.ToastSuccess(JS, LocalizationHelper.LocalizeFormat<Settings>(this, "NotifyEnrolled", _enrolment.Email));
        }
        else
        {
            await JsHelper.ToastError(JS, _enrolment.ErrorMessage ?? LocalizationHelper.Localize<Settings>(this, "StepFailed"));
        }

        // The Status Reload Runs After The Toast, Whether Or Not The Enrolment Succeeded.
        await LoadStatus();
    }

    /// <summary>
    /// Failures Clear Progress Instead Of Showing An Error, So A Progress Outage Just Shows The No
    /// Progress Note.
    /// </summary>
    private async Task LoadProgress()
    {
        if (!_orgItemId.HasValue) return;

        try
        {
            _progress = await BackupProxy.GetM365BackupTakeoverProgress(_orgItemId.Value);
            // A Record At NotStarted With Zero Runs That Was Not Observed From The Tenant Carries
            // No Information.
            if (_progress is { Stage: "NotStarted", RunCount: 0, DerivedFromTenant: false })
            {
                _progress = null;   // Nothing To Show; Do Not Render An Empty Journey
            }

            // The Null-Coalescing Assignments Below Only Fill Empty Inputs, So Values The User
            // Typed Survive The Reload That Follows Each Step.
            if (_progress is not null)
            {
                // Prefill The Step Inputs With Whatever Is Already Known
                _stepSubscriptionId ??= _progress.SubscriptionId;
                _stepResourceGroup ??= _progress.ResourceGroup;
                _stepRegion ??= _progress.Region;
            }
        }
        catch
        {
            _progress = null;
        }
    }

    // Read Only: Lets The End User See Whether Their Grants And Licences Are In Place
    private async Task RunPreflight()
    {
        if (!_orgItemId.HasValue) return;

        _isPreflight = true;
        try
        {
            // The Result Is Kept For The Preflight Panel Until The Next Run.
            _preflight = await BackupProxy.CheckM365BackupPreflight(_orgItemId.Value);
        }
        catch (Exception ex)
        {
            // An Exception Becomes A Result That Carries Only Its Message, So The Panel Still Has
            // Something To Render.
            _preflight = new M365BackupPreflightResultUi { ErrorMessage = ex.Message };
        }
        finally
        {
            _isPreflight = false;
        }
    }

    /// <summary>
    /// Fetches Policies For The Billing Panel. Exceptions Become A Result That Carries Only The
    /// Message.
    /// </summary>
    private async Task ReadBillingPolicies()
    {
        if (!_orgItemId.HasValue) return;

        _isReadingBilling = true;
        try
        {
            _billing = await BackupProxy.GetM365BackupBillingPolicies(_orgItemId.Value);
        }
        catch (Exception ex)
        {
            _billing = new M365BackupBillingPolicyResultUi { ErrorMessage = ex.Message };
        }
        finally
        {
            _isReadingBilling = false;
        }
    }

    private Task<M365BackupBillingPolicyUi[]> LoadBillingPolicies()
    {
        // Snapshot Of The Current Policies, Or An Empty Array When Nothing Was Read.
        return Task.FromResult(_billing?.Policies.ToArray() ?? []);
    }

    /// <summary>
    /// Resumes The Takeover On The Server Without A New Sign-In, Reloads Status, And Reports The
    /// Outcome With The Same Order Of Checks As FinishRegistration. Unlike That Path, Exceptions
    /// Are Caught Here.
    /// </summary>
    private async Task ResumeOnboarding()
    {
        if (!_orgItemId.HasValue) return;

        _isResuming = true;
        try
        {
            _takeover = await BackupProxy.ResumeM365BackupTakeover(_orgItemId.Value);
            // Status Is Reloaded Before Any Toast, So The Page Already Shows The New State When
            // The Message Appears.
            await LoadStatus();

            if (_takeover.WasRefused)
            {
                await JsHelper.ToastWarning(JS, _takeover.RefusalReason ?? LocalizationHelper.Localize<Settings>(this, "TakeoverRefused"));
            }
            else if (!_takeover.Succeeded)
            {
                await JsHelper.ToastError(JS, _takeover.ErrorMessage ?? LocalizationHelper.Localize<Settings>(this, "TakeoverFailed"));
            }
            else if (_takeover.MustRerunAfterGracePeriod)
            {
                await JsHelper.ToastWarning(JS, WordingFormat("TakeoverPendingActive", FormatDate(_takeover.ActivationEffectiveDateTime)));
            }
            else if (_takeover.IsFullyProtecting)
            {
                await JsHelper.ToastSuccess(JS, LocalizationHelper.LocalizeFormat<Settings>(this, "TakeoverCompleted", _takeover.ProtectedUnits, _takeover.TotalUnits));
            }
            else
            {
                await JsHelper.ToastWarning(JS, LocalizationHelper.Localize<Settings>(this, "TakeoverNeedsFollowUp"));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isResuming = false;
        }
    }

    private async Task ProvisionBillingPolicy()
    {
        if (!_orgItemId.HasValue) return;

        await RunStep("billing", async () =>
        {
            // Null Inputs Are Sent As Empty Strings.
            var result = await BackupProxy.ProvisionM365BackupBillingPolicy(
                _orgItemId.Value, _stepSubscriptionId ?? string.Empty, _stepResourceGroup ?? string.Empty, _stepRegion ?? string.Empty);
            // The Result Also Replaces _billing, So The Billing Panel Shows What Provisioning
            // Found.
            _billing = result;

            if (!result.Succeeded)
            {
                return (false, new[] { result.ErrorMessage ?? LocalizationHelper.Localize<Settings>(this, "StepFailed") });
            }

            var policy = result.OurPolicy;
            // Success Means This Panel's Own Policy Exists And Is Usable. The First Line Says
            // Created Or Found. The Second Gives The Policy's Target, Or Says There Is No Policy.
            return (policy?.IsUsableForBackup == true, new[]
            {
                result.Created ? LocalizationHelper.Localize<Settings>(this, "StepBillingCreated") : LocalizationHelper.Localize<Settings>(this, "StepBillingFound"),
                policy is null ? LocalizationHelper.Localize<Settings>(this, "StepBillingNoPolicy") :
                LocalizationHelper.LocalizeFormat<Settings>(this, "StepBillingDetail", policy.AzureSubscriptionId, policy.ResourceGroup, policy.AzureRegion,
                    policy.IsUsableForBackup ? LocalizationHelper.Localize<Settings>(this, "BillingUsable") : LocalizationHelper.Localize<Settings>(this, "BillingNotUsable"))
            });
        });
    }

    private async Task EnableBilling()
    {
        if (!_orgItemId.HasValue) return;

        await RunStep("enable", async () =>
        {
            var result = await BackupProxy.EnableM365BackupBillingService(_orgItemId.Value);
            if (!result.Succeeded)
            {
                return (false, new[] { result.ErrorMessage ?? LocalizationHelper.Localize<Settings>(this, "StepFailed") });
            }

            // Success Needs Billing Bound To This Panel And The Service Enabled Afterwards. The
            // Detail Line Shows The Status Before And After.
            return (result.BillingBoundToUs && result.ServiceEnabled, new[]
            {
                LocalizationHelper.LocalizeFormat<Settings>(this, "StepEnableDetail", result.ServiceStatusBefore, result.DisableReasonBefore, result.ServiceStatusAfter, result.DisableReasonAfter, result.BackupServiceConsumerAfter),
                result.BillingBoundToUs ? LocalizationHelper.Localize<Settings>(this, "StepEnableBound") : LocalizationHelper.Localize<Settings>(this, "StepEnableNotBound")
            });
        });
    }

    private async Task ReactivatePolicies()
    {
        if (!_orgItemId.HasValue) return;

        await RunStep("reactivate", async () =>
        {
            var result = await BackupProxy.ReactivateM365BackupPolicies(_orgItemId.Value);
            if (!result.Succeeded)
            {
                return (false, new[] { result.ErrorMessage ?? LocalizationHelper.Localize<Settings>(this, "StepFailed") });
            }

            // Success Means No Policy Failed To Activate, Even If Some Are Still In Flight.
            var lines = new List<string>
            {
                LocalizationHelper.LocalizeFormat<Settings>(this, "StepReactivateSummary", result.ActivatedCount, result.InFlightCount, result.FailedCount)
            };
            // One Line Per Policy, Shaped As Workload 'Name': Before -> After (Outcome). A Dash
            // And The Error Are Appended Only When An Error Exists.
            lines.AddRange(result.PolicyActivations.Select(a =>
                $"{a.Workload} '{a.DisplayName}': {a.StatusBefore} -> {a.StatusAfter} ({a.Outcome}){(string.IsNullOrEmpty(a.ErrorMessage) ? string.Empty : " - " + a.ErrorMessage)}"));

            return (result.FailedCount == 0, lines.ToArray());
        });
    }

    /// <summary>
    /// Shared Wrapper For The Three Step Buttons. It Marks The Step As Running, Clears Old
    /// Messages, Runs The Action, Records Its Success Flag And Lines, Then Reloads Status. An
    /// Exception Becomes A Single Failed Message And Skips The Reload.
    /// </summary>
    private async Task RunStep(string step, Func<Task<(bool, string[])>> action)
    {
        _runningStep = step;
        _stepMessages.Clear();

        try
        {
            var (success, lines) = await action();
            _stepFailed = !success;
            _stepMessages.AddRange(lines);
            // The Reload Runs Whenever The Action Returns, Including When It Reports Failure.
            await LoadStatus();
        }
        catch (Exception ex)
        {
            _stepFailed = true;
            _stepMessages.Add(ex.Message);
        }
        finally
        {
            // Cleared In Every Case, So The Step Buttons Are Enabled Again.
            _runningStep = null;
        }
    }

    /// <summary>
    /// A Null Or Empty Stage Renders Nothing. Otherwise The Key Is Stage_ Plus The Stage, And The
    /// Raw Stage Is Also Passed To The Lookup.
    /// </summary>
    private string StageLabel(string? stage) => string.IsNullOrEmpty(stage) ? string.Empty : LocalizationHelper.Localize<Settings>(this, "Stage_" + stage, stage);

    /// <summary>
    /// Same Scheme With The Step_ Prefix, Joined With Commas.
    /// </summary>
    private string StepsLabel(IEnumerable<string> steps) => string.Join(", ", steps.Select(step => LocalizationHelper.Localize<Settings>(this, "Step_" + step, step)));

    /// <summary>
    /// Converts To Local Time And Uses The Short Date And Time Pattern Of The Current Culture. Null
    /// Shows A Dash.
    /// </summary>
    private static string FormatDate(DateTime? value) => value?.ToLocalTime().ToString("g") ?? "-";

    // Whole Days Left In The Grace Period, Rounded Up
    private static string DaysRemainingText(DateTime? effectiveDateTime)
    {
        // No Date Gives A Dash.
        if (!effectiveDateTime.HasValue) return "-";

        // For A Date Thirty Six Hours Ahead The Span Is 1.5 Days, Rounded Up To 2. A Date Already
        // Passed Gives Zero Or Less, Which Is Reported As 0.
        var days = (int)Math.Ceiling((effectiveDateTime.Value - DateTime.UtcNow).TotalDays);
        return days <= 0 ? "0" : days.ToString();
    }

    /// <summary>
    /// Writes One Element With An Optional Class And Content, Using Sequence Through Sequence + 2.
    /// The Class Slot Is Skipped When The Class Is Null, Which Blazor Allows.
    /// </summary>
    private static void AddElement(RenderTreeBuilder builder, int sequence, string elementName, string? cssClass, object? content)
    {
        builder.OpenElement(sequence, elementName);
        if (cssClass is not null)
        {
            builder.AddAttribute(sequence + 1, "class", cssClass);
        }
        builder.AddContent(sequence + 2, content);
        builder.CloseElement();
    }

    /// <summary>
    /// Uses Two Sequence Numbers.
    /// </summary>
    private static void AddNote(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenComponent<Note>(sequence);
        builder.AddComponentParameter(sequence + 1, "Text", text);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses Up To Four Sequence Numbers. The Content Fragment Is Built In Its Own Builder, So
    /// Numbers Inside It Start Over Freely.
    /// </summary>
    private static void AddAlert(RenderTreeBuilder builder, int sequence, AlertStyle style, string? cssClass, RenderFragment content)
    {
        builder.OpenComponent<Alert>(sequence);
        builder.AddComponentParameter(sequence + 1, "Style", style);
        if (cssClass is not null)
        {
            builder.AddComponentParameter(sequence + 2, "Class", cssClass);
        }
        builder.AddAttribute(sequence + 3, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// Takes Sequence Through Sequence + 7, Which Is Why Call Sites Place The Next Item At Least
    /// Eight Further On. Loading And Disabled Are Separate, So The Step Buttons Can Be Disabled
    /// Without Showing A Spinner.
    /// </summary>
    private static void AddButton(RenderTreeBuilder builder, int sequence, ButtonStyle style, AuthAccessType access, bool isLoading, bool disabled, EventCallback onClick, string caption)
    {
        builder.OpenComponent<Button>(sequence);
        builder.AddComponentParameter(sequence + 1, "Style", style);
        builder.AddComponentParameter(sequence + 2, "Access", (AuthAccessType?)access);
        builder.AddComponentParameter(sequence + 3, "IsLoading", isLoading);
        builder.AddComponentParameter(sequence + 4, "Disabled", disabled);
        builder.AddComponentParameter(sequence + 5, "OnClick", onClick);
        builder.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(content => content.AddContent(sequence + 7, caption)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Binds On Input, So The Backing Field Updates On Every Keystroke Instead Of On Change. That
    /// Lets The Enrol Button And The Remove Dialog React While The User Types.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string? value, Action<string> valueChanged, string placeholder)
    {
        builder.OpenComponent<TextInput<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Value", value);
        builder.AddComponentParameter(sequence + 2, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
        builder.AddComponentParameter(sequence + 3, "BindOnInput", true);
        builder.AddComponentParameter(sequence + 4, "Placeholder", placeholder);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lines Shown Under The Step Buttons. RunStep Clears And Refills This List, And It Is Never
    /// Replaced.
    /// </summary>
    private readonly List<string> _stepMessages = [];
    /// <summary>
    /// An Empty Array Means No Picker, And LoadStatus Fetches Again Whenever It Is Empty.
    /// </summary>
    private M365BackupAzureSubscriptionUi[] _subscriptions = [];

    [Inject] private AuthStateProvider Auth { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    /// <summary>
    /// Every Server Call On This Page Goes Through This Controller Proxy.
    /// </summary>
    [Inject] private IMicrosoft365BackupController BackupProxy { get; set; } = null!;
}
