/*
 * Renders and saves the feature settings of a single Exchange Online mailbox as a routed Blazor
 * page. PrepareData fetches the features model, takes a snapshot of the archive flags as loaded,
 * fetches the account to get its mailbox type, and builds the dropdown item arrays from the
 * model's lists. BuildRenderTree nests the layout, the page container, BuildPageContent and
 * BuildFormContent. Every control reads a property of _model and writes it back through its
 * ValueChanged callback. HandleSubmit sends the whole edited _model to SaveMailboxFeatures. A
 * ConvertMailboxAction child, whose reference is captured during rendering, opens the type-change
 * dialog and reports back through GetAccount or HiddenFromAddressLists.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.TableActions;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.Signature;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.Extensions.Localization;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

[Authorize]
[Route("/organizations/exchange-online/mailboxes/features")]
[Layout(typeof(MainLayout))]
public partial class Settings : EditBase
{
    /// <summary>
    /// Looks up report frequency labels by enum member name; PrepareLists reads it, so it must be
    /// injected before the first load.
    /// </summary>
    [Inject]
    public IStringLocalizer<EmailSecurityRecipientProtectionReportFrequencyEnumUi> ReportFrequencyLocalizer { get; set; }
    /// <summary>
    /// Set by PrepareData and replaced on every reload, which drops unsaved edits. Controls write
    /// straight into it, and the same instance is what gets submitted. BuildPageContent renders no
    /// form while it is null.
    /// </summary>
    private ExchangeOnlineMailBoxFeaturesUi _model;
    /// <summary>
    /// Filled by the reference capture in BuildPageContent, so it stays unset until that component
    /// has rendered once; the Change link tolerates that with a null-conditional call.
    /// </summary>
    private ConvertMailboxAction? _convertMailboxAction;
    /// <summary>
    /// Mailbox type shown on the form and passed to ConvertMailboxAction. It can differ from
    /// _account.AccountType when GetAccount is given an explicit type.
    /// </summary>
    private ExchangeAccountType _mailboxType;
    /// <summary>
    /// Role assignment items have no empty entry, unlike the retention, address book and UM lists
    /// below.
    /// </summary>
    private DropdownSelectorItem<string>[] _roleAssignmentPolicies;
    private DropdownSelectorItem<string>[] _retentionPolicies;
    private DropdownSelectorItem<string>[] _addressBookPolices;
    private DropdownSelectorItem<string>[] _umMailboxPolicies;
    /// <summary>
    /// One item per enum member; the nullable item type matches the nullable
    /// EmailProtectionReportFrequency it is bound to.
    /// </summary>
    private DropdownSelectorItem<EmailSecurityRecipientProtectionReportFrequencyEnumUi?>[] _reportFrequencies;
    /// <summary>
    /// Set only in UmMailboxPolicyChanged, never by PrepareData. After a load it stays null, and
    /// the phone and SIP fields stay hidden until the user picks a policy in the dropdown.
    /// </summary>
    private ExchangeOnlineUmMailboxPolicyUi? _selectedPolicy;
    private ExchangeAccountUi? _account;
    /// <summary>
    /// Snapshot taken at load. Once auto-expanding archive was on at load, its switch is disabled
    /// and a hint says it cannot be turned off.
    /// </summary>
    private bool _autoExpandingArchiveEnabled;
    /// <summary>
    /// Snapshot taken at load. It lets an unlicensed mailbox whose archive was already on still
    /// switch the archive off, while an unlicensed mailbox with the archive off cannot turn it on.
    /// </summary>
    private bool _archiveEnabledOnLoad;
    /// <summary>
    /// True only while StartArchiving runs; it disables the Start Archiving button and shows it as
    /// loading.
    /// </summary>
    private bool _startArchivingWorking;

    protected override Tabs? Tab { get; } = Tabs.Settings;

    /// <summary>
    /// Order matters: the snapshots and lists come from the freshly fetched model, and GetAccount
    /// runs before PrepareLists, so the account type is known before the lists are built. A null
    /// Name is sent as an empty string.
    /// </summary>
    protected override async Task PrepareData()
    {
        _model = await ExchangeOnlineMailboxController.GetMailboxFeatures(OrgItemId, PackageId, AccountId, Name ?? string.Empty);
        // Writes the server-supplied timing log to the browser console.
        Console.WriteLine(_model.StopwatchLog);
        _autoExpandingArchiveEnabled = _model.AutoExpandingArchiveEnabled;
        _archiveEnabledOnLoad = _model.ArchiveEnabled;
        // Called with no type, so _mailboxType is taken from the fetched account.
        await GetAccount();
        PrepareLists(_model);
    }

    /// <summary>
    /// Rebuilds every dropdown array from the given model. A null source list becomes an empty list
    /// rather than failing.
    /// </summary>
    private void PrepareLists(ExchangeOnlineMailBoxFeaturesUi model)
    {
        // Shared empty-value entry. It is the first item in both the retention and the address
        // book lists, so picking it stores an empty string in the matching Current property.
        var noPolicyItem = new DropdownSelectorItem<string>(
            string.Empty,
            LocalizationHelper.Localize(this, "NoPolicy"));

        // With no policies from the server this is an empty array, and the role assignment
        // dropdown then offers nothing to pick.
        _roleAssignmentPolicies = model
            .RoleAssignmentPolicies?
            .Select(x => new DropdownSelectorItem<string>(x, x))
            .ToArray() ?? [];

        // Union keeps the first sequence's order and drops later items the default comparer treats
        // as equal. For example, RetentionPolicies ["A", "B"] gives [NoPolicy "", A, B], and null
        // gives just [NoPolicy].
        _retentionPolicies = new[] { noPolicyItem }
            .Union((model.RetentionPolicies ?? Array.Empty<string>())
                .Select(x => new DropdownSelectorItem<string>(x, x)))
            .ToArray();

        _addressBookPolices = new[] { noPolicyItem }
            .Union((model.AddressBookPolices ?? Array.Empty<string>())
                .Select(x => new DropdownSelectorItem<string>(x, x)))
            .ToArray();

        // The leading empty-value item is labelled Disabled. Each policy uses its Id as both value
        // and label, and a null Id is labelled with an empty string.
        _umMailboxPolicies = new[] {
                new DropdownSelectorItem<string>(
                    string.Empty,
                    LocalizationHelper.Localize(this, "Disabled"))
            }
            .Union((model.UmMailboxPolicies ?? Array.Empty<ExchangeOnlineUmMailboxPolicyUi>())
                .Select(x => new DropdownSelectorItem<string>(x.Id, x.Id ?? string.Empty)))
            .ToArray();

        // Enum.GetValues returns the members sorted by underlying value, which sets the dropdown
        // order.
        _reportFrequencies = Enum
            .GetValues<EmailSecurityRecipientProtectionReportFrequencyEnumUi>()
            .Select(x =>
                new DropdownSelectorItem<EmailSecurityRecipientProtectionReportFrequencyEnumUi?>(x, ReportFrequencyLocalizer[x.ToString()]))
            .ToArray();
    }

    /// <summary>
    /// Serves two callers: PrepareData calls it with no type, and ConvertMailboxAction calls it
    /// through AccountTypeChanged with the new type. The enum's default value counts as not given,
    /// so in that case the fetched account's type wins. It always refetches the account.
    /// </summary>
    private async Task GetAccount(ExchangeAccountType type = default)
    {
        _account = await ExchangeOnlineMailboxController.GetAccountByIdWithOnlineTypes(OrgItemId, AccountId);
        _mailboxType = type == default
            ? _account.AccountType
            : type;
        // Re-renders so the mailbox type label and the shared-mailbox-only switches reflect the
        // refetched account.
        StateHasChanged();
    }

    /// <summary>
    /// Callback from ConvertMailboxAction. It reloads everything, which replaces _model, retakes
    /// the archive snapshots and rebuilds the lists.
    /// </summary>
    private async Task HiddenFromAddressLists()
    {
        await PrepareData();
    }

    /// <summary>
    /// The selected policy drives whether the phone and SIP fields render. An unknown id, including
    /// the empty "Disabled" item, clears _selectedPolicy, which hides those fields; the chosen id
    /// is stored in CurrentUmMailboxPolicy either way.
    /// </summary>
    private void UmMailboxPolicyChanged(string policyId)
    {
        _selectedPolicy = _model?.UmMailboxPolicies?.FirstOrDefault(x => x.Id == policyId);
        if (_model != null)
        {
            _model.CurrentUmMailboxPolicy = policyId;
        }
    }

    /// <summary>
    /// Reads the current LitigationHold value, so turning hold on in the form disables the archive
    /// switch immediately. For example, with hold off, archive on at load and ArchiveLicensed
    /// false, the switch stays enabled so the archive can be turned off. A null ArchiveLicensed
    /// counts as licensed.
    /// </summary>
    private bool ArchiveSwitchDisabled => _model.LitigationHold || (!(_archiveEnabledOnLoad) && _model.ArchiveLicensed == false);
    /// <summary>
    /// The auto-expanding switch is disabled when the archive is currently off, or was already on
    /// at load, or AutoExpandingArchiveLicensed is exactly false. It depends on the current
    /// ArchiveEnabled, so it re-enables once the archive switch is turned on.
    /// </summary>
    private bool AutoExpandingSwitchDisabled => !(_model.ArchiveEnabled) || (_autoExpandingArchiveEnabled) || _model.AutoExpandingArchiveLicensed == false;
    /// <summary>
    /// No hint unless ArchiveLicensed is exactly false. In that case the message key depends on
    /// whether the archive was on at load, and the license names text is the format argument.
    /// </summary>
    private string? ArchiveHint => _model.ArchiveLicensed != false
        ? null
        : LocalizationHelper.LocalizeFormat(this, _archiveEnabledOnLoad ? "ArchiveNotLicensedCanTurnOff" : "ArchiveNotLicensed", LicenseNamesText);
    /// <summary>
    /// The "cannot be turned off" message takes priority over the license message when both would
    /// apply.
    /// </summary>
    private string? AutoExpandingHint => _autoExpandingArchiveEnabled
        ? LocalizationHelper.Localize(this, "AutoExpandingCannotBeTurnedOff")
        : _model.AutoExpandingArchiveLicensed != false
            ? null
            : LocalizationHelper.LocalizeFormat(this, "AutoExpandingNotLicensed", LicenseNamesText);
    /// <summary>
    /// For example, ExchangeLicenseNames "Plan 2" gives " (Plan 2)" with a leading space; a null or
    /// empty value gives an empty string.
    /// </summary>
    private string LicenseNamesText => string.IsNullOrEmpty(_model?.ExchangeLicenseNames)
        ? string.Empty
        : $" ({_model.ExchangeLicenseNames})";

    /// <summary>
    /// Copies _model into a local so the save lambda keeps the instance that was current at submit
    /// time, even if a reload replaces _model meanwhile. With no model, nothing is sent.
    /// </summary>
    private Task HandleSubmit()
    {
        var model = _model;
        if (model == null)
        {
            return Task.CompletedTask;
        }

        return SubmitAsync(
            () => ExchangeOnlineMailboxController.SaveMailboxFeatures(OrgItemId, PackageId, AccountId, Name, model),
            HandleSaveError);
    }

    /// <summary>
    /// Returns true only when the error message contains the Microsoft 365 Backup protection text,
    /// in any case, after showing its own warning toast. Every other error returns false for
    /// SubmitAsync to handle.
    /// </summary>
    private async Task<bool> HandleSaveError(Exception e)
    {
        if (!M365BackupProtectedRegex().IsMatch(e.Message))
            return false;

        await JsHelper.ToastWarning(Js, LocalizationHelper.Localize(this, "ArchiveProtectedByM365Backup"), null, 5000);
        return true;
    }

    /// <summary>
    /// Keyed by Name rather than AccountId. The finally block clears the busy flag on both success
    /// and failure.
    /// </summary>
    private async Task StartArchiving()
    {
        _startArchivingWorking = true;
        try
        {
            // The spinner is disposed when the try block exits, so it is already gone when a catch
            // branch shows its toast.
            await using var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize(this, "Start Managed Assistant..."));
            await ExchangeOnlineMailboxController.StartManagedAssistant(OrgItemId, Name);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Successfully Started Managed Assistant"), null, 5000);
        }
        catch (Exception exception)
        {
            // The service failure pattern is tested before the ElcHighPriorityAssistant pattern;
            // any other message falls through to the generic error toast.
            if (MailboxAssistantServiceFailedRegex().IsMatch(exception.Message))
            {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize(this, "Mailbox Assistants Service is not running"), null, 5000);
            }
            else if (ManagedFolderAssistantFailedRegex().IsMatch(exception.Message))
            {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize(this, "ManagedFolderAssistantFailed"), null, 5000);
            }
            else
            {
                await ErrorHelper.ToastError(Js, exception);
            }
        }
        finally
        {
            _startArchivingWorking = false;
        }
    }

    /// <summary>
    /// These two patterns are case-sensitive. Without RegexOptions.Singleline, ".*" does not cross
    /// line breaks, so both phrases must appear on the same line of the message.
    /// </summary>
    [GeneratedRegex("call to Mailbox Assistants Service on server:.*failed")]
    private static partial Regex MailboxAssistantServiceFailedRegex();

    [GeneratedRegex("assistant 'ElcHighPriorityAssistant'.*failed")]
    private static partial Regex ManagedFolderAssistantFailedRegex();

    /// <summary>
    /// Only this pattern ignores case.
    /// </summary>
    [GeneratedRegex("protected by a Microsoft 365 Backup", RegexOptions.IgnoreCase)]
    private static partial Regex M365BackupProtectedRegex();

    /// <summary>
    /// Sequence numbers are hard-coded and unique across all three render methods. They must stay
    /// constant for each source position so the diff can match frames, and new frames need numbers
    /// not used elsewhere.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "mailbox-edit");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<PageContainerExt>(3);
            layoutBuilder.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EoMailboxEditFeatures);
            layoutBuilder.AddComponentParameter(5, "AccessControl", Control.SpaceExchangeServer_EoMailboxes);
            // The page container gets View access, plus the edit-features and mailboxes controls.
            layoutBuilder.AddComponentParameter(6, "Access", (AuthAccessType?)AuthAccessType.View);
            // The title function ignores its argument and always returns the mailbox edit
            // control's title.
            layoutBuilder.AddComponentParameter(7, "GetTitle", (Func<string, string>)(_ => Control.SpaceExchangeServer_EoMailboxesEdit.Title));
            layoutBuilder.AddComponentParameter(8, "ContainerClass", "");
            layoutBuilder.AddAttribute(9, "ChildContent", (RenderFragment)BuildPageContent);
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The tabs always render. While loading, only a spinner follows. With no model, nothing
    /// follows. Otherwise the form and the ConvertMailboxAction component render after the tabs.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MailboxTabs>(10);
        builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(12, "PackageId", PackageId);
        builder.AddComponentParameter(13, "AccountId", AccountId);
        builder.AddComponentParameter(14, "UserId", UserId);
        builder.AddComponentParameter(15, "Name", Name);
        builder.AddComponentParameter(16, "SelectedTab", Tabs.Settings);
        builder.CloseComponent();

        if (IsLoading)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "mailbox-settings-content");
            builder.OpenComponent<Spinner>(20);
            builder.AddComponentParameter(21, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_model == null)
        {
            return;
        }

        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(22);
        builder.AddComponentParameter(23, "Model", _model);
        builder.AddComponentParameter(24, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The lambda ignores the EditContext and returns BuildFormContent as the fragment, so the
        // form content reads _model directly.
        builder.AddAttribute(25, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();

        // Rendered outside the EditForm, after it; its sequence numbers continue past those used
        // in the form content.
        builder.OpenComponent<ConvertMailboxAction>(284);
        builder.AddComponentParameter(285, "PackageId", PackageId);
        builder.AddComponentParameter(286, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(287, "SelectedAccountType", _mailboxType);
        // GetAccount receives the account type chosen in the conversion dialog.
        builder.AddComponentParameter(288, "AccountTypeChanged", EventCallback.Factory.Create<ExchangeAccountType>(this, GetAccount));
        builder.AddComponentParameter(289, "HiddenFromAddressLists", EventCallback.Factory.Create(this, HiddenFromAddressLists));
        // Passes this single mailbox's name as the only selected item.
        builder.AddComponentParameter(290, "SelectedItems", (IEnumerable<string>)new[] { Name });
        builder.AddComponentReferenceCapture(291, value => _convertMailboxAction = (ConvertMailboxAction)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds four sections in order: checks, fields, toggles and advanced, followed by the submit
    /// panel. Each control is bound through For, Value and a ValueChanged lambda that assigns into
    /// _model, so every change triggers a re-render that re-evaluates the visibility and disabled
    /// rules below.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "mailbox-settings-content");

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "mailbox-settings-checks");

        builder.OpenComponent<CheckBoxFor<bool>>(32);
        builder.AddComponentParameter(33, "For", (Expression<Func<bool>>)(() => _model.HideFromAddressBook));
        builder.AddComponentParameter(34, "Value", _model.HideFromAddressBook);
        builder.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.HideFromAddressBook = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(37);
        builder.AddComponentParameter(38, "For", (Expression<Func<bool>>)(() => _model.EmailSecurity));
        // Email security can only be toggled when the organization's email security group exists.
        builder.AddComponentParameter(39, "Disabled", !_model.IsEmailSecurityGroupExist);
        builder.AddComponentParameter(40, "Value", _model.EmailSecurity);
        builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.EmailSecurity = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(43);
        builder.AddComponentParameter(44, "For", (Expression<Func<bool>>)(() => _model.DailyJournalEmail));
        // Enabled only when the group exists and daily journal email is available; either missing
        // disables the checkbox.
        builder.AddComponentParameter(45, "Disabled", !(_model.IsEmailSecurityGroupExist && _model.IsDailyJournalEmailEnabled));
        builder.AddComponentParameter(46, "Value", _model.DailyJournalEmail);
        builder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.DailyJournalEmail = value));
        builder.CloseComponent();

        // Shown only while DailyJournalEmail is checked. Unchecking it hides the dropdown but
        // leaves the chosen frequency in _model, and that value is still submitted.
        if (_model.DailyJournalEmail)
        {
            builder.OpenComponent<EditorWithLabelFor<EmailSecurityRecipientProtectionReportFrequencyEnumUi?>>(48);
            builder.AddComponentParameter(49, "For", (Expression<Func<EmailSecurityRecipientProtectionReportFrequencyEnumUi?>>)(() => _model.EmailProtectionReportFrequency));
            builder.AddComponentParameter(50, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                editorBuilder.OpenComponent<DropdownSelector<EmailSecurityRecipientProtectionReportFrequencyEnumUi?>>(51);
                editorBuilder.AddComponentParameter(52, "Items", _reportFrequencies);
                editorBuilder.AddComponentParameter(53, "Class", "styled-as-input");
                editorBuilder.AddComponentParameter(54, "HideCheckmarks", true);
                editorBuilder.AddComponentParameter(55, "SelectedValue", _model.EmailProtectionReportFrequency);
                editorBuilder.AddComponentParameter(56, "SelectedValueChanged", EventCallback.Factory.Create<EmailSecurityRecipientProtectionReportFrequencyEnumUi?>(this, value => _model.EmailProtectionReportFrequency = value));
                editorBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();

        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "mailbox-settings-fields");

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "mailbox-type-field");
        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "mailbox-type-info");
        builder.OpenElement(67, "span");
        builder.AddAttribute(68, "class", "mailbox-type-label");
        builder.AddContent(70, LocalizationHelper.Localize(this, "MailboxType"));
        builder.CloseElement();
        builder.OpenElement(72, "span");
        builder.AddAttribute(73, "class", "mailbox-type-value");
        // Uses _mailboxType, so a type passed back by the conversion dialog shows here.
        builder.AddContent(75, LocalizationHelper.Localize(_mailboxType));
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenComponent<LinkButton>(77);
        builder.AddComponentParameter(78, "Class", "mailbox-type-change");
        // Opens the conversion dialog through the captured reference. Before the reference exists,
        // the click completes without doing anything.
        builder.AddComponentParameter(79, "OnClick", EventCallback.Factory.Create(this, () => _convertMailboxAction?.OpenConvertMailboxDialog() ?? Task.CompletedTask));
        builder.AddAttribute(80, "ChildContent", (RenderFragment)(linkBuilder =>
        {
            linkBuilder.AddContent(81, LocalizationHelper.Localize(this, "Change"));
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<EditorWithLabelFor<string>>(83);
        builder.AddComponentParameter(84, "For", (Expression<Func<string>>)(() => _model.CurrentRoleAssignmentPolicy));
        builder.AddComponentParameter(85, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenComponent<DropdownSelector<string>>(86);
            editorBuilder.AddComponentParameter(87, "Items", _roleAssignmentPolicies);
            editorBuilder.AddComponentParameter(88, "Class", "styled-as-input");
            editorBuilder.AddComponentParameter(89, "HideCheckmarks", true);
            editorBuilder.AddComponentParameter(90, "ShowSearch", true);
            editorBuilder.AddComponentParameter(91, "SelectedValue", _model.CurrentRoleAssignmentPolicy);
            editorBuilder.AddComponentParameter(92, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _model.CurrentRoleAssignmentPolicy = value));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(94);
        builder.AddComponentParameter(95, "For", (Expression<Func<string>>)(() => _model.CurrentRetentionPolicy));
        builder.AddComponentParameter(96, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenComponent<DropdownSelector<string>>(97);
            editorBuilder.AddComponentParameter(98, "Items", _retentionPolicies);
            editorBuilder.AddComponentParameter(99, "Class", "styled-as-input");
            editorBuilder.AddComponentParameter(100, "HideCheckmarks", true);
            editorBuilder.AddComponentParameter(101, "ShowSearch", true);
            editorBuilder.AddComponentParameter(102, "SelectedValue", _model.CurrentRetentionPolicy);
            editorBuilder.AddComponentParameter(103, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _model.CurrentRetentionPolicy = value));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // ButtonType.Button stops this click from submitting the form; it calls StartArchiving
        // only.
        builder.OpenComponent<Button>(105);
        builder.AddComponentParameter(106, "Type", ButtonType.Button);
        builder.AddComponentParameter(107, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(108, "Class", "mb-3");
        builder.AddComponentParameter(109, "Disabled", _startArchivingWorking);
        builder.AddComponentParameter(110, "IsLoading", _startArchivingWorking);
        builder.AddComponentParameter(111, "OnClick", EventCallback.Factory.Create(this, StartArchiving));
        // Depends on the current ArchiveEnabled, so the button appears as soon as the archive
        // switch is turned on, before saving, unless ArchiveLicensed is exactly false.
        builder.AddComponentParameter(112, "Visible", _model.ArchiveEnabled && _model.ArchiveLicensed != false);
        builder.AddAttribute(113, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.AddContent(114, LocalizationHelper.Localize(this, "StartArchiving"));
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(116);
        builder.AddComponentParameter(117, "For", (Expression<Func<string>>)(() => _model.CurrentAddressBookPolicy));
        builder.AddComponentParameter(118, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenComponent<DropdownSelector<string>>(119);
            editorBuilder.AddComponentParameter(120, "Items", _addressBookPolices);
            editorBuilder.AddComponentParameter(121, "Class", "styled-as-input");
            editorBuilder.AddComponentParameter(122, "HideCheckmarks", true);
            editorBuilder.AddComponentParameter(123, "ShowSearch", true);
            editorBuilder.AddComponentParameter(124, "SelectedValue", _model.CurrentAddressBookPolicy);
            editorBuilder.AddComponentParameter(125, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _model.CurrentAddressBookPolicy = value));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The disclaimer id is nullable, so the selector can leave the value empty.
        builder.OpenComponent<EditorWithLabelFor<int?>>(127);
        builder.AddComponentParameter(128, "For", (Expression<Func<int?>>)(() => _model.DisclaimerId));
        builder.AddComponentParameter(129, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenComponent<DisclaimerSelector>(130);
            editorBuilder.AddComponentParameter(131, "OrgItemId", OrgItemId);
            editorBuilder.AddComponentParameter(132, "SelectedValue", _model.DisclaimerId);
            editorBuilder.AddComponentParameter(133, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, value => _model.DisclaimerId = value));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The signature selector allows an organization default option and is given this account's
        // id.
        builder.OpenComponent<EditorWithLabelFor<int?>>(135);
        builder.AddComponentParameter(136, "For", (Expression<Func<int?>>)(() => _model.EmailSignatureId));
        builder.AddComponentParameter(137, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenComponent<SignatureSelectorWithPreview>(138);
            editorBuilder.AddComponentParameter(139, "OrgItemId", OrgItemId);
            editorBuilder.AddComponentParameter(140, "AccountId", (int?)AccountId);
            editorBuilder.AddComponentParameter(141, "AddUseOrgDefault", true);
            editorBuilder.AddComponentParameter(142, "SignatureId", _model.EmailSignatureId);
            editorBuilder.AddComponentParameter(143, "SignatureIdChanged", EventCallback.Factory.Create<int?>(this, value => _model.EmailSignatureId = value));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int?>>(145);
        builder.AddComponentParameter(146, "For", (Expression<Func<int?>>)(() => _model.EmailReplySignatureId));
        builder.AddComponentParameter(147, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenComponent<SignatureSelectorWithPreview>(148);
            editorBuilder.AddComponentParameter(149, "OrgItemId", OrgItemId);
            editorBuilder.AddComponentParameter(150, "AccountId", (int?)AccountId);
            editorBuilder.AddComponentParameter(151, "AddUseOrgDefault", true);
            // UseOrgDefaultForReply is the only parameter that differs from the signature selector
            // above.
            editorBuilder.AddComponentParameter(152, "UseOrgDefaultForReply", true);
            editorBuilder.AddComponentParameter(153, "SignatureId", _model.EmailReplySignatureId);
            editorBuilder.AddComponentParameter(154, "SignatureIdChanged", EventCallback.Factory.Create<int?>(this, value => _model.EmailReplySignatureId = value));
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Routed through UmMailboxPolicyChanged instead of a plain assignment so _selectedPolicy
        // is updated as well, which drives the fields below.
        builder.OpenComponent<EditorWithLabelFor<string>>(156);
        builder.AddComponentParameter(157, "For", (Expression<Func<string>>)(() => _model.CurrentUmMailboxPolicy));
        builder.AddComponentParameter(158, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenComponent<DropdownSelector<string>>(159);
            editorBuilder.AddComponentParameter(160, "SelectedValue", _model.CurrentUmMailboxPolicy);
            editorBuilder.AddComponentParameter(161, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, UmMailboxPolicyChanged));
            editorBuilder.AddComponentParameter(162, "Items", _umMailboxPolicies);
            editorBuilder.AddComponentParameter(163, "Class", "styled-as-input");
            editorBuilder.AddComponentParameter(164, "HideCheckmarks", true);
            editorBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // The phone number field appears only once a known UM policy is selected.
        if (_selectedPolicy != null)
        {
            builder.OpenComponent<EditorWithLabelFor<string>>(165);
            builder.AddComponentParameter(166, "For", (Expression<Func<string>>)(() => _model.PhoneNumber));
            builder.AddComponentParameter(167, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                editorBuilder.OpenComponent<TextInput<string>>(168);
                editorBuilder.AddComponentParameter(169, "Value", _model.PhoneNumber);
                editorBuilder.AddComponentParameter(170, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.PhoneNumber = value));
                editorBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // The SIP field also requires the selected policy's dial plan URI type to be E164 or
            // SipName. A null dial plan or URI type hides it.
            if (_selectedPolicy?.UmDialPlan?.UriType is ExchangeOnlineUmDialPlanUriTypesUi.E164 or ExchangeOnlineUmDialPlanUriTypesUi.SipName)
            {
                builder.OpenComponent<EditorWithLabelFor<string>>(171);
                builder.AddComponentParameter(172, "For", (Expression<Func<string>>)(() => _model.SipResourceIdentifier));
                builder.AddComponentParameter(173, "ChildContent", (RenderFragment)(editorBuilder =>
                {
                    editorBuilder.OpenComponent<TextInput<string>>(174);
                    editorBuilder.AddComponentParameter(175, "Value", _model.SipResourceIdentifier);
                    editorBuilder.AddComponentParameter(176, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.SipResourceIdentifier = value));
                    editorBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        builder.CloseElement();

        builder.OpenElement(178, "div");
        builder.AddAttribute(179, "class", "mailbox-settings-toggles");

        builder.OpenComponent<CheckBoxFor<bool>>(181);
        builder.AddComponentParameter(182, "For", (Expression<Func<bool>>)(() => _model.BlockLocalSignatures));
        builder.AddComponentParameter(183, "LabelClass", "form-label");
        builder.AddComponentParameter(184, "IsSwitch", true);
        builder.AddComponentParameter(185, "Value", _model.BlockLocalSignatures);
        builder.AddComponentParameter(186, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.BlockLocalSignatures = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(188);
        builder.AddComponentParameter(189, "For", (Expression<Func<bool>>)(() => _model.OwaEnabled));
        builder.AddComponentParameter(190, "LabelClass", "form-label");
        builder.AddComponentParameter(191, "IsSwitch", true);
        builder.AddComponentParameter(192, "Value", _model.OwaEnabled);
        builder.AddComponentParameter(193, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.OwaEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(195);
        builder.AddComponentParameter(196, "For", (Expression<Func<bool>>)(() => _model.ImapEnabled));
        builder.AddComponentParameter(197, "LabelClass", "form-label");
        builder.AddComponentParameter(198, "IsSwitch", true);
        builder.AddComponentParameter(199, "Value", _model.ImapEnabled);
        builder.AddComponentParameter(200, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.ImapEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(202);
        builder.AddComponentParameter(203, "For", (Expression<Func<bool>>)(() => _model.PopEnabled));
        builder.AddComponentParameter(204, "LabelClass", "form-label");
        builder.AddComponentParameter(205, "IsSwitch", true);
        builder.AddComponentParameter(206, "Value", _model.PopEnabled);
        builder.AddComponentParameter(207, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.PopEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(209);
        builder.AddComponentParameter(210, "For", (Expression<Func<bool>>)(() => _model.MapiEnabled));
        builder.AddComponentParameter(211, "LabelClass", "form-label");
        builder.AddComponentParameter(212, "IsSwitch", true);
        builder.AddComponentParameter(213, "Value", _model.MapiEnabled);
        builder.AddComponentParameter(214, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.MapiEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(216);
        builder.AddComponentParameter(217, "For", (Expression<Func<bool>>)(() => _model.LitigationHold));
        // Disabled when litigation hold is not available. Turning it on also disables the archive
        // switch through ArchiveSwitchDisabled.
        builder.AddComponentParameter(218, "Disabled", !_model.LitigationHoldAvailable);
        builder.AddComponentParameter(219, "LabelClass", "form-label");
        builder.AddComponentParameter(220, "IsSwitch", true);
        builder.AddComponentParameter(221, "Value", _model.LitigationHold);
        builder.AddComponentParameter(222, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.LitigationHold = value));
        builder.CloseComponent();

        // Checks the fetched account's type, not _mailboxType, so a type passed back from the
        // conversion dialog does not change these two switches until a refetch shows it.
        if (_account?.AccountType == ExchangeAccountType.SharedMailbox)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(223);
            builder.AddComponentParameter(224, "For", (Expression<Func<bool>>)(() => _model.MessageCopyForSentAsEnabled));
            builder.AddComponentParameter(225, "LabelClass", "form-label");
            builder.AddComponentParameter(226, "IsSwitch", true);
            builder.AddComponentParameter(227, "Value", _model.MessageCopyForSentAsEnabled);
            builder.AddComponentParameter(228, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.MessageCopyForSentAsEnabled = value));
            builder.CloseComponent();

            builder.OpenComponent<CheckBoxFor<bool>>(230);
            builder.AddComponentParameter(231, "For", (Expression<Func<bool>>)(() => _model.MessageCopyForSendOnBehalfEnabled));
            builder.AddComponentParameter(232, "LabelClass", "form-label");
            builder.AddComponentParameter(233, "IsSwitch", true);
            builder.AddComponentParameter(234, "Value", _model.MessageCopyForSendOnBehalfEnabled);
            builder.AddComponentParameter(235, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.MessageCopyForSendOnBehalfEnabled = value));
            builder.CloseComponent();
        }

        builder.OpenComponent<CheckBoxFor<bool>>(236);
        builder.AddComponentParameter(237, "For", (Expression<Func<bool>>)(() => _model.ArchiveEnabled));
        // ArchiveSwitchDisabled and ArchiveHint combine the current license state, litigation hold
        // and the state at load.
        builder.AddComponentParameter(238, "Disabled", ArchiveSwitchDisabled);
        builder.AddComponentParameter(239, "Hint", ArchiveHint);
        builder.AddComponentParameter(240, "LabelClass", "form-label");
        builder.AddComponentParameter(241, "IsSwitch", true);
        builder.AddComponentParameter(242, "Value", _model.ArchiveEnabled);
        builder.AddComponentParameter(243, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.ArchiveEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(245);
        builder.AddComponentParameter(246, "For", (Expression<Func<bool>>)(() => _model.AutoExpandingArchiveEnabled));
        // AutoExpandingSwitchDisabled and AutoExpandingHint combine the current archive state, the
        // snapshot at load and the license state.
        builder.AddComponentParameter(247, "Disabled", AutoExpandingSwitchDisabled);
        builder.AddComponentParameter(248, "Hint", AutoExpandingHint);
        builder.AddComponentParameter(249, "LabelClass", "form-label");
        builder.AddComponentParameter(250, "IsSwitch", true);
        builder.AddComponentParameter(251, "Value", _model.AutoExpandingArchiveEnabled);
        builder.AddComponentParameter(252, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.AutoExpandingArchiveEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(254);
        builder.AddComponentParameter(255, "For", (Expression<Func<bool>>)(() => _model.ActiveSyncEnabled));
        builder.AddComponentParameter(256, "LabelClass", "form-label");
        builder.AddComponentParameter(257, "IsSwitch", true);
        builder.AddComponentParameter(258, "Value", _model.ActiveSyncEnabled);
        builder.AddComponentParameter(259, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.ActiveSyncEnabled = value));
        builder.CloseComponent();

        builder.OpenComponent<CheckBoxFor<bool>>(261);
        builder.AddComponentParameter(262, "For", (Expression<Func<bool>>)(() => _model.OWAforDevicesEnabled));
        builder.AddComponentParameter(263, "LabelClass", "form-label");
        builder.AddComponentParameter(264, "IsSwitch", true);
        builder.AddComponentParameter(265, "Value", _model.OWAforDevicesEnabled);
        builder.AddComponentParameter(266, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _model.OWAforDevicesEnabled = value));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(268, "div");
        builder.AddAttribute(269, "class", "mailbox-settings-advanced");
        builder.OpenComponent<EditorWithLabelFor<string>>(271);
        builder.AddComponentParameter(272, "For", (Expression<Func<string>>)(() => _model.ExchangeGuid));
        builder.AddComponentParameter(273, "ChildContent", (RenderFragment)(editorBuilder =>
        {
            editorBuilder.OpenElement(274, "span");
            // Read-only display; a dash stands in for an empty or null GUID.
            editorBuilder.AddContent(276, !string.IsNullOrEmpty(_model.ExchangeGuid) ? _model.ExchangeGuid : "—");
            editorBuilder.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenComponent<SubmitButtonsPanel>(278);
        builder.AddComponentParameter(279, "ShowSaveButton", true);
        builder.AddComponentParameter(280, "ShowSaveAndExitButton", true);
        // Because && short-circuits, ButtonsPanel is read only while IsUpdating is true. Its flag
        // decides which of the two buttons shows as loading.
        builder.AddComponentParameter(281, "IsSaveAndExitLoading", IsUpdating && ButtonsPanel.IsSaveAndExitSubmit);
        builder.AddComponentParameter(282, "IsSaveLoading", IsUpdating && !ButtonsPanel.IsSaveAndExitSubmit);
        // Stores the panel reference so the loading flags above can read which button started the
        // submit.
        builder.AddComponentReferenceCapture(283, value => ButtonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();
    }
}
