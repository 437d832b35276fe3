/*
 * Renders the General tab of the public folder editor and handles its three actions. The page
 * wraps its fields in the shared EditPublicFolder component, which receives the ids, the model and
 * OnValidSubmit. The fields and buttons are passed as child content built against the inherited
 * Model. Saving and mail-disabling both go through the inherited DoAction with localized start and
 * success messages. Mail-enabling instead navigates to a separate page that carries the folder id
 * in the query string.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.PublicFolders.Tabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/public-folder/settings")]
public class General : EditPublicFolderBase
{
    /// <summary>
    /// Created once per component instance and passed to every render of the account list, with
    /// mailboxes and distribution lists switched on as selectable account kinds.
    /// </summary>
    private readonly ExchangeAccountOptions _accountsOptions = new ExchangeAccountOptions
    {
        Mailboxes = true,
        DistributionLists = true
    };

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Runs only from OnValidSubmit, so it sends the whole Model (name, accounts and the
    /// hide-from-address-book flag) in one UpdateGeneralSettings call; the progress and success
    /// text comes from the Init.General and Success.General resource keys.
    /// </summary>
    private async Task SubmitAsync()
    {
        await DoAction(async () =>
        {
            await Controller.UpdateGeneralSettings(OrgItemId, PublicFolderId, Model);
        }, LocalizationHelper.Localize<General>(this, "Init.General"),
            LocalizationHelper.Localize<General>(this, "Success.General"));
    }

    /// <summary>
    /// Mail-enabling needs an email address, so instead of calling the controller this opens the
    /// mail-enable page, which reads the folder from the id query value and the other ids from
    /// packageId and orgItemId.
    /// </summary>
    private void MailEnable()
    {
        var queryParams = new QueryParams
        {
            { QueryParam.Id, PublicFolderId.ToString(CultureInfo.InvariantCulture) }
        };
        var url =
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_PublicFolderMailenable, packageId: PackageId, orgItemId: OrgItemId, queryParams: queryParams);

        // With forceLoad false, navigation stays inside the running client app; with replace
        // false, this page remains in the browser history.
        NavigationManager.NavigateTo(url, false, false);
    }

    /// <summary>
    /// Unlike enabling, disabling needs no further input, so it calls DisableMailPublicFolder
    /// directly through DoAction with the Init.Disable and Success.Disable messages.
    /// </summary>
    private async Task MailDisable()
    {
        await DoAction(async () => { await Controller.DisableMailPublicFolder(OrgItemId, PublicFolderId); },
            LocalizationHelper.Localize<General>(this, "Init.Disable"), LocalizationHelper.Localize<General>(this, "Success.Disable"));
    }

    /// <summary>
    /// Sequence numbers are fixed per source position so Blazor's diff can match frames between
    /// renders. The two button branches use separate ranges, so switching between them replaces the
    /// button rather than patching it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditPublicFolder<PublicFolderUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "PublicFolderId", PublicFolderId);
        builder.AddComponentParameter(5, "CurrentTab", PublicFolderTabs.General);
        builder.AddComponentParameter(6, "Model", Model);
        builder.AddComponentParameter(7, "MailEnabledVisible", MailEnabledVisible);
        builder.AddComponentParameter(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        // This child content is rebuilt on every render of the page, so it always reflects the
        // current Loading, MailEnabledVisible and Model values.
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(formBuilder =>
        {
            // While the inherited Loading flag is set, the early return skips every editor and
            // button and only the spinner is drawn.
            if (Loading)
            {
                formBuilder.OpenComponent<Spinner>(10);
                formBuilder.CloseComponent();
                return;
            }

            formBuilder.OpenComponent<EditorWithLabelFor<string>>(11);
            formBuilder.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => Model.Name));
            formBuilder.AddAttribute(13, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                editorBuilder.OpenComponent<TextInput<string>>(14);
                editorBuilder.AddComponentParameter(15, "Value", Model.Name);
                // Each ValueChanged callback writes straight into Model, and creating it with this
                // as receiver makes the page re-render after the change.
                editorBuilder.AddComponentParameter(16, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Model.Name = value));
                editorBuilder.CloseComponent();
            }));
            formBuilder.CloseComponent();

            // The toggle button appears only when MailEnabledVisible is set. Its kind follows
            // Model.MailEnabled: a primary enable button when false, a danger disable button when
            // true. Both use ButtonType.Button, so clicking them never submits the form, and both
            // show loading from the inherited Updating flag.
            if (MailEnabledVisible)
            {
                if (!Model.MailEnabled)
                {
                    formBuilder.OpenComponent<Button>(17);
                    formBuilder.AddComponentParameter(18, "Type", ButtonType.Button);
                    formBuilder.AddComponentParameter(19, "Style", ButtonStyle.Primary);
                    formBuilder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, MailEnable));
                    formBuilder.AddComponentParameter(21, "Class", "mb-4");
                    formBuilder.AddComponentParameter(22, "IconClass", "fas fa-check");
                    formBuilder.AddComponentParameter(23, "IsLoading", Updating);
                    formBuilder.AddAttribute(24, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(25, LocalizationHelper.Localize<General>(this, "Button.MailEnable"));
                    }));
                    formBuilder.CloseComponent();
                }
                else
                {
                    formBuilder.OpenComponent<Button>(26);
                    formBuilder.AddComponentParameter(27, "Type", ButtonType.Button);
                    formBuilder.AddComponentParameter(28, "Style", ButtonStyle.Danger);
                    formBuilder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, MailDisable));
                    formBuilder.AddComponentParameter(30, "Class", "mb-4");
                    formBuilder.AddComponentParameter(31, "IconClass", "fas fa-times");
                    formBuilder.AddComponentParameter(32, "IsLoading", Updating);
                    formBuilder.AddAttribute(33, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.AddContent(34, LocalizationHelper.Localize<General>(this, "Button.MailDisable"));
                    }));
                    formBuilder.CloseComponent();
                }
            }

            formBuilder.OpenComponent<EditorWithLabelFor<ExchangeAccountUi[]>>(35);
            formBuilder.AddComponentParameter(36, "For", (Expression<Func<ExchangeAccountUi[]>>)(() => Model.Accounts));
            formBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(editorBuilder =>
            {
                // The account list edits Model.Accounts through the Accounts and AccountsChanged
                // pair and is given PublicFolderPermissionVisible set to true.
                editorBuilder.OpenComponent<ExchangeAccountList>(38);
                editorBuilder.AddComponentParameter(39, "OrgItemId", OrgItemId);
                editorBuilder.AddComponentParameter(40, "Options", _accountsOptions);
                editorBuilder.AddComponentParameter(41, "PublicFolderPermissionVisible", true);
                editorBuilder.AddComponentParameter(42, "Accounts", Model.Accounts);
                editorBuilder.AddComponentParameter(43, "AccountsChanged",
                    EventCallback.Factory.Create<ExchangeAccountUi[]>(this, value => Model.Accounts = value));
                editorBuilder.CloseComponent();
            }));
            formBuilder.CloseComponent();

            // The hide-from-address-book checkbox needs both MailEnabledVisible and
            // Model.MailEnabled. When it is hidden the field keeps its loaded value, which is
            // still sent with the whole Model on save.
            if (MailEnabledVisible && Model.MailEnabled)
            {
                formBuilder.OpenComponent<CheckBoxFor<bool>>(44);
                formBuilder.AddComponentParameter(45, "For", (Expression<Func<bool>>)(() => Model.HideFromAddressBook));
                formBuilder.AddComponentParameter(46, "Value", Model.HideFromAddressBook);
                formBuilder.AddComponentParameter(47, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => Model.HideFromAddressBook = value));
                formBuilder.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
