/*
 * Shows an Exchange Online mailbox's email signatures in a paged table and switches to an editor
 * form for adding or changing one. PrepareData fetches the mailbox's default and default-reply
 * signature IDs before the base class prepares its data. The table then pulls each page through
 * LoadSignatures. Delete, save and set-default actions run through the cascaded BackgroundActions
 * and then reload the table through its captured reference. Rendering picks one of three states: a
 * spinner while IsLoading is true, the editor while _editorShown is true, or the list.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/mailboxes/signatures")]
public class Signatures : EditBase
{
    /// <summary>
    /// Added as a bare, valueless attribute on each styled element this page renders.
    /// </summary>
    private const string CssScope = "b-9rsw0oqcdf";

    /// <summary>
    /// Chooses between the editor and the list in BuildPageContent, and decides whether
    /// CancelClicked closes the editor or leaves the page.
    /// </summary>
    private bool _editorShown = false;
    /// <summary>
    /// Holds the current default and default-reply signature IDs; it stays null until
    /// SetSignatureSettings first completes, and the checkbox columns read it on every render.
    /// </summary>
    private EmailSignatureSettingsUi? _signatureSettings;
    /// <summary>
    /// Set by the reference capture in BuildSignatureList, so it stays null until the list has
    /// rendered once; every action checks it before calling Reload.
    /// </summary>
    private SimpleTable<EmailSignatureUi>? _table = null;
    /// <summary>
    /// Model shared by the EditForm and SignatureContent; ShowEditor replaces it each time the
    /// editor opens.
    /// </summary>
    private EmailSignatureUi? _selectedSignature;
    /// <summary>
    /// Captured in BuildEditor; SubmitSignatureAsync validates through it and does nothing while it
    /// is null.
    /// </summary>
    private EditForm? _editForm;
    /// <summary>
    /// True only while a save is in flight; it is passed to the panel as IsSaveLoading.
    /// </summary>
    private bool _isUpdating;

    /// <summary>
    /// Supplied by an ancestor component; each action is given a start message and a success
    /// message to show while it runs.
    /// </summary>
    [CascadingParameter] private BackgroundActions BackgroundActions { get; set; }
    [Inject] public IOrganizationSignatureController SignatureController { get; set; }

    protected override Tabs? Tab => Tabs.SignatureManagement;

    /// <summary>
    /// Settings are loaded first so the default flags are ready before the base preparation
    /// finishes.
    /// </summary>
    protected override async Task PrepareData()
    {
        await SetSignatureSettings();
        await base.PrepareData();
    }

    private async Task SetSignatureSettings()
    {
        var data = await SignatureController.GetExchangeAccountEmailSignatureSettings(AccountId, OrgItemId);

        _signatureSettings = data;
        // The null-forgiving operator assumes the controller returned settings. A missing default
        // or reply ID is stored as 0.
        _signatureSettings!.SignatureId ??= 0;
        _signatureSettings.ReplySignatureId ??= 0;
    }

    /// <summary>
    /// Called by the table with its current paging, sorting and search filter, which is converted
    /// to a DTO for the controller. Any failure, including the cast below, is shown as an error
    /// toast, and the method then returns a newly constructed page object so the table still gets a
    /// result.
    /// </summary>
    private async Task<SimpleTablePagedData<EmailSignatureUi>> LoadSignatures(SimpleTablePagedFilter filter)
    {
        try
        {
            var data = await SignatureController.GetSignaturesPaged(OrgItemId, AccountId, true, filter.ToDto());
            return new SimpleTablePagedData<EmailSignatureUi>
            {
                Data = ((TablePagedDataUi<EmailSignatureUi>)data).Data,
                Total = data.Total
            };
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
        return new SimpleTablePagedData<EmailSignatureUi>();
    }

    /// <summary>
    /// Returns false until settings are loaded; for example, with SignatureId 7 only the row whose
    /// ID is 7 shows a checked box.
    /// </summary>
    private bool IsDefaultSignature(int signatureId) => _signatureSettings is not null && signatureId == _signatureSettings.SignatureId;

    private bool IsDefaultReplySignature(int signatureId) => _signatureSettings is not null && signatureId == _signatureSettings.ReplySignatureId;

    /// <summary>
    /// A null argument means "add". The new model carries this mailbox's AccountId and OrgItemId,
    /// so BuildEditor shows the Save button for it. An existing signature with no AccountId opens
    /// without Save.
    /// </summary>
    private void ShowEditor(EmailSignatureUi? signature)
    {
        _selectedSignature = signature ?? new()
        {
            AccountId = AccountId,
            OrgItemID = OrgItemId
        };
        _editorShown = true;
    }

    private async Task DeleteSignatureAsync(int signatureId, string signatureName)
    {
        // The localized message is a format string whose first placeholder receives the signature
        // name; if the user declines, nothing is removed or reloaded.
        var confirm = await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize(this, "Confirm.DeleteSignature"), signatureName));
        if (!confirm) return;

        await BackgroundActions.RunActionAsync(
            async () => await SignatureController.RemoveEmailSignatureById(signatureId, OrgItemId),
            string.Format(LocalizationHelper.Localize(this, "Init.DeleteSignature"), signatureName),
            string.Format(LocalizationHelper.Localize(this, "Success.DeleteSignature"), signatureName)
        );

        // Reloads only after RunActionAsync returns, so the list reflects the removal.
        if (_table != null) await _table.Reload();
    }

    /// <summary>
    /// Cancel first closes an open editor without saving; only a cancel from the list view leaves
    /// the page.
    /// </summary>
    private void CancelClicked()
    {
        if (_editorShown)
        {
            _editorShown = false;
            return;
        }
        RedirectBack();
    }

    private void RedirectBack()
    {
        // Returns to the mailboxes list for the same package and organization item.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoMailboxes, null, PackageId, OrgItemId));
    }

    /// <summary>
    /// Every save, new or existing, goes through AddEmailSignature with the current model. If
    /// validation fails, or the form reference has not been captured yet, nothing happens.
    /// </summary>
    private async Task SubmitSignatureAsync()
    {
        if (_editForm is null || !await _editForm.Validate()) return;

        try
        {
            _isUpdating = true;
            await BackgroundActions.RunActionAsync(
                async () => await SignatureController.AddEmailSignature(_selectedSignature!),
                LocalizationHelper.Localize(this, "Init.AddSignature"),
                LocalizationHelper.Localize(this, "Success.AddSignature")
            );

            // Reached only when the action did not throw; after an exception the editor stays open
            // with the user's input.
            _editorShown = false;
            if (_table != null) await _table.Reload();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
        finally
        {
            // Runs on success and on failure, so the Save button never stays in its loading state.
            _isUpdating = false;
        }
    }

    /// <summary>
    /// The reply flag picks the controller call: true sets the default reply signature, false sets
    /// the default new-message signature.
    /// </summary>
    private async Task SetDefaultSignature(int signatureId, bool reply)
    {
        try
        {
            await BackgroundActions.RunActionAsync(
                async () =>
                {
                    if (reply) await SignatureController.SetDefaultReplySignature(OrgItemId, signatureId, AccountId);
                    else await SignatureController.SetDefaultSignature(OrgItemId, signatureId, AccountId);
                },
                LocalizationHelper.Localize(this, "Init.SetDefaultSignature"),
                LocalizationHelper.Localize(this, "Success.SetDefaultSignature")
            );

            // Settings are fetched again before the reload so the checkbox columns render the new
            // default IDs.
            await SetSignatureSettings();
            _editorShown = false;
            if (_table != null) await _table.Reload();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
    }

    /// <summary>
    /// Nests the page in ActiveUserLayout and then PageContainerExt; the container checks View
    /// access against the mailboxes control, while the page's own control is the signatures one.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<PageContainerExt>(2);
            layoutBuilder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_EoMailboxSignatures);
            layoutBuilder.AddComponentParameter(4, "AccessControl", Control.SpaceExchangeServer_EoMailboxes);
            layoutBuilder.AddComponentParameter(5, "Access", AuthAccessType.View);
            // The title ignores the string passed in and always uses the mailbox-edit control's
            // title.
            layoutBuilder.AddComponentParameter(6, "GetTitle", new Func<string, string>(_ => Control.SpaceExchangeServer_EoMailboxesEdit.Title));
            layoutBuilder.AddComponentParameter(7, "ContainerClass", "");
            layoutBuilder.AddAttribute(8, "ChildContent", new RenderFragment(BuildPageContent));
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The mailbox tabs render in every state with this tab selected; below them, exactly one of
    /// spinner, editor or list is built, in that order of priority.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MailboxTabs>(9);
        builder.AddComponentParameter(10, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(11, "PackageId", PackageId);
        builder.AddComponentParameter(12, "AccountId", AccountId);
        builder.AddComponentParameter(13, "UserId", UserId);
        builder.AddComponentParameter(14, "Name", Name);
        builder.AddComponentParameter(15, "SelectedTab", Tabs.SignatureManagement);
        builder.CloseComponent();

        if (IsLoading)
        {
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "mailbox-settings-content");
            builder.AddAttribute(18, CssScope);
            builder.OpenComponent<Spinner>(19);
            builder.AddComponentParameter(20, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_editorShown)
        {
            BuildEditor(builder);
            return;
        }

        BuildSignatureList(builder);
    }

    private void BuildEditor(RenderTreeBuilder builder)
    {
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "mailbox-settings-content");
        builder.AddAttribute(23, CssScope);
        builder.OpenComponent<EditForm>(24);
        builder.AddComponentParameter(25, "Model", _selectedSignature);
        // The form content ignores the EditContext and binds SignatureContent directly to the same
        // model.
        builder.AddAttribute(26, "ChildContent", new RenderFragment<EditContext>(_ => formBuilder =>
        {
            formBuilder.OpenComponent<SignatureContent>(27);
            formBuilder.AddComponentParameter(28, "Model", _selectedSignature);
            formBuilder.AddComponentParameter(29, "PackageId", PackageId);
            formBuilder.AddComponentParameter(30, "OrgItemId", OrgItemId);
            formBuilder.CloseComponent();
        }));
        // Keeps the form instance so SubmitSignatureAsync can call Validate outside the form's own
        // submit.
        builder.AddComponentReferenceCapture(31, value => _editForm = (EditForm)value);
        builder.CloseComponent();
        builder.CloseElement();
        // Whitespace markup between elements, as written in markup; it has no effect on behaviour.
        builder.AddMarkupContent(32, "\r\n    ");

        builder.OpenComponent<SubmitButtonsPanel>(33);
        // A model without an AccountId gets no Save button, so only signatures tied to an account
        // can be saved here.
        builder.AddComponentParameter(34, "ShowSaveButton", _selectedSignature!.AccountId.HasValue);
        builder.AddComponentParameter(35, "OnSaveClick", EventCallback.Factory.Create(this, SubmitSignatureAsync));
        builder.AddComponentParameter(36, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(37, "OnCancelAndExitClick", EventCallback.Factory.Create(this, CancelClicked));
        // Save requires Add access even when an existing signature is edited.
        builder.AddComponentParameter(38, "SaveAccess", AuthAccessType.Add);
        builder.AddComponentParameter(39, "IsSaveLoading", _isUpdating);
        builder.CloseComponent();
    }

    private void BuildSignatureList(RenderTreeBuilder builder)
    {
        // The table's default sort is ascending by Name.
        Expression<Func<EmailSignatureUi, object>> orderBy = i => i.Name;

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "sig-list");
        builder.AddAttribute(42, CssScope);

        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "sig-list-actions");
        builder.AddAttribute(45, CssScope);
        builder.OpenComponent<Button>(46);
        builder.AddComponentParameter(47, "Type", ButtonType.Button);
        builder.AddComponentParameter(48, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(49, "OnClick", EventCallback.Factory.Create(this, () => ShowEditor(null)));
        builder.AddComponentParameter(50, "IconClass", IconsService.Class(IconUi.Plus, IconSize.Small));
        builder.AddComponentParameter(51, "Access", AuthAccessType.Add);
        builder.AddAttribute(52, "ChildContent", new RenderFragment(buttonBuilder =>
            buttonBuilder.AddContent(53, LocalizationHelper.Localize(this, "AddButton"))));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(54, "\r\n        ");

        builder.OpenComponent<SimpleTable<EmailSignatureUi>>(55);
        // The table calls LoadSignatures whenever it needs a page, for example on first render,
        // paging, sorting or Reload.
        builder.AddComponentParameter(56, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<EmailSignatureUi>>>(LoadSignatures));
        builder.AddComponentParameter(57, "FilterValueFormat", "{0}");
        builder.AddComponentParameter(58, "DefaultOrderByAsc", orderBy);
        builder.AddComponentParameter(59, "ShowColumnVisibility", false);
        builder.AddComponentParameter(60, "ShowInPanel", false);
        builder.AddComponentParameter(61, "ShowPager", true);
        builder.AddComponentParameter(62, "ShowPageSize", true);
        builder.AddAttribute(63, "Columns", new RenderFragment(BuildColumns));
        // Sequence numbers only need to be fixed per call site; 127 continues after the column
        // numbers used in BuildColumns.
        builder.AddComponentReferenceCapture(127, value => _table = (SimpleTable<EmailSignatureUi>)value);
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Builds five columns: name link, type, default flag, default-reply flag, and actions.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<EmailSignatureUi>>(64);
        builder.AddComponentParameter(65, "Width", 25);
        builder.AddComponentParameter(66, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(67, "Sortable", true);
        builder.AddComponentParameter(68, "Searchable", true);
        // The name column is the only sortable and searchable one, keyed by the Name property.
        builder.AddComponentParameter(69, "Property", "Name");
        builder.AddAttribute(70, "ChildContent", new RenderFragment<EmailSignatureUi>(signature => cellBuilder =>
        {
            cellBuilder.OpenComponent<LinkButton>(71);
            // Each row's link opens the editor on that row's own signature object.
            cellBuilder.AddComponentParameter(72, "OnClick", EventCallback.Factory.Create(this, () => ShowEditor(signature)));
            cellBuilder.AddAttribute(73, "ChildContent", new RenderFragment(linkBuilder => linkBuilder.AddContent(74, signature.Name)));
            cellBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(75, "\r\n                ");

        builder.OpenComponent<SimpleColumn<EmailSignatureUi>>(76);
        builder.AddComponentParameter(77, "Width", 20);
        builder.AddComponentParameter(78, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(79, "Title", LocalizationHelper.Localize(this, "Column.SignatureType"));
        // Any AccountId value, even 0, is labelled Personal; a null AccountId is labelled
        // Organization.
        builder.AddAttribute(80, "ChildContent", new RenderFragment<EmailSignatureUi>(signature => cellBuilder =>
            cellBuilder.AddContent(81, signature.AccountId.HasValue
                ? LocalizationHelper.Localize(SignatureType.Personal)
                : LocalizationHelper.Localize(SignatureType.Organization))));
        builder.CloseComponent();
        builder.AddMarkupContent(82, "\r\n                ");

        builder.OpenComponent<SimpleColumn<EmailSignatureUi>>(83);
        builder.AddComponentParameter(84, "Width", 15);
        builder.AddComponentParameter(85, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(86, "Class", "text-center");
        builder.AddComponentParameter(87, "Title", LocalizationHelper.Localize(this, "Column.IsDefault"));
        builder.AddAttribute(88, "ChildContent", new RenderFragment<EmailSignatureUi>(signature => cellBuilder =>
        {
            // The checkboxes are display-only; defaults change only through the action links.
            cellBuilder.OpenComponent<CheckBox>(89);
            cellBuilder.AddComponentParameter(90, "Disabled", true);
            cellBuilder.AddComponentParameter(91, "Checked", IsDefaultSignature(signature.ID));
            cellBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(92, "\r\n                ");

        builder.OpenComponent<SimpleColumn<EmailSignatureUi>>(93);
        builder.AddComponentParameter(94, "Width", 15);
        builder.AddComponentParameter(95, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(96, "Class", "text-center");
        builder.AddComponentParameter(97, "Title", LocalizationHelper.Localize(this, "Column.IsDefaultReply"));
        builder.AddAttribute(98, "ChildContent", new RenderFragment<EmailSignatureUi>(signature => cellBuilder =>
        {
            cellBuilder.OpenComponent<CheckBox>(99);
            cellBuilder.AddComponentParameter(100, "Disabled", true);
            cellBuilder.AddComponentParameter(101, "Checked", IsDefaultReplySignature(signature.ID));
            cellBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(102, "\r\n                ");

        builder.OpenComponent<SimpleColumn<EmailSignatureUi>>(103);
        builder.AddComponentParameter(104, "Width", 25);
        builder.AddComponentParameter(105, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(106, "Title", LocalizationHelper.Localize(this, "Column.Actions"));
        builder.AddAttribute(107, "ChildContent", new RenderFragment<EmailSignatureUi>(signature => cellBuilder =>
        {
            cellBuilder.OpenElement(108, "div");
            cellBuilder.AddAttribute(109, "class", "sig-actions");
            cellBuilder.AddAttribute(110, CssScope);

            // A null AccountId fails the lifted comparison, so organization signatures get no
            // Delete link. An AccountId of 0 shows Personal in the type column but also gets no
            // Delete link.
            if (signature.AccountId > 0)
            {
                cellBuilder.OpenComponent<LinkButton>(111);
                cellBuilder.AddComponentParameter(112, "Access", AuthAccessType.Delete);
                // A null name becomes an empty string in the confirmation and progress messages.
                cellBuilder.AddComponentParameter(113, "OnClick", EventCallback.Factory.Create(this, () => DeleteSignatureAsync(signature.ID, signature.Name ?? string.Empty)));
                cellBuilder.AddAttribute(114, "ChildContent", new RenderFragment(linkBuilder =>
                    linkBuilder.AddContent(115, LocalizationHelper.Localize(this, "Delete"))));
                cellBuilder.CloseComponent();
            }

            cellBuilder.OpenComponent<LinkButton>(116);
            cellBuilder.AddComponentParameter(117, "Access", AuthAccessType.Edit);
            // Offered on every row, including organization signatures, and guarded by Edit access.
            cellBuilder.AddComponentParameter(118, "OnClick", EventCallback.Factory.Create(this, () => SetDefaultSignature(signature.ID, false)));
            cellBuilder.AddAttribute(119, "ChildContent", new RenderFragment(linkBuilder =>
                linkBuilder.AddContent(120, LocalizationHelper.Localize(this, "Button.SetDefault"))));
            cellBuilder.CloseComponent();
            cellBuilder.AddMarkupContent(121, "\r\n                        ");

            cellBuilder.OpenComponent<LinkButton>(122);
            cellBuilder.AddComponentParameter(123, "Access", AuthAccessType.Edit);
            // Same as the link above but with the reply flag set, so it changes only the default
            // reply signature.
            cellBuilder.AddComponentParameter(124, "OnClick", EventCallback.Factory.Create(this, () => SetDefaultSignature(signature.ID, true)));
            cellBuilder.AddAttribute(125, "ChildContent", new RenderFragment(linkBuilder =>
                linkBuilder.AddContent(126, LocalizationHelper.Localize(this, "Button.SetDefaultReply"))));
            cellBuilder.CloseComponent();

            cellBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }
}
