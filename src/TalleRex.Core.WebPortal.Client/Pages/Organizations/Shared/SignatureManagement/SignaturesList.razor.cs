/*
 * Renders a paged, searchable table of email signatures for one organization item, built by hand
 * in BuildRenderTree instead of markup. The table asks for each page through LoadSignatures, which
 * queries the signature controller and raises LoadingCompleted after each successful load. Row
 * links are built from the route identifiers PackageId, UserId and OrgItemId. Deleting asks the
 * browser for confirmation, runs the removal through BackgroundActions and then reloads the table
 * through the captured _table reference. Choosing a default signature only hands the choice up to
 * the parent through DefaultSignatureUpdated.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public class SignaturesList : ComponentBase
{
    private IEnumerable<EmailSignatureUi> _signatures = [];
    /// <summary>
    /// Set by the reference capture at the end of BuildRenderTree once the table has rendered, and
    /// null until then, which is why DeleteSignatureAsync checks it before reloading.
    /// </summary>
    private ISimpleTable? _table;
    private EmailSignatureSettingsUi? _signatureSettings;
    
    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public EventCallback LoadingCompleted { get; set; }

    /// <summary>
    /// Target page for the edit link in the Name column; BuildEditSignaturePage adds the row's
    /// signature id to it as a query parameter.
    /// </summary>
    [Parameter]
    public Control EditControl { get; set; }

    [Parameter]
    public Control AddControl { get; set; }
	
    /// <summary>
    /// Raised with Item1 as the signature id and Item2 as the reply flag, true from the "set
    /// default reply" button and false from the "set default" button.
    /// </summary>
    [Parameter]
    public EventCallback<Tuple<int, bool>> DefaultSignatureUpdated { get; set; }

    /// <summary>
    /// Must be supplied by an ancestor component; DeleteSignatureAsync relies on it to run the
    /// removal with start and success messages.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject]
    private IOrganizationSignatureController SignatureController { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; }

    /// <summary>
    /// Called by the table for every page, sort or search change; the UI filter is turned into a
    /// DTO and sent with no account id and includeOrganization set to true.
    /// </summary>
    private async Task<SimpleTablePagedData<EmailSignatureUi>> LoadSignatures(SimpleTablePagedFilter filter)
    {
        try
        {
            var result = await SignatureController.GetSignaturesPaged(orgItemId: OrgItemId, accountId: null, includeOrganization: true, filter: filter.ToDto());

            // Fires after every successful page load, not just the first, and is skipped when the
            // request throws.
            await LoadingCompleted.InvokeAsync();

            return new SimpleTablePagedData<EmailSignatureUi>
            {
                Data = result.Data, 
                Total = result.Total
            };
        }
        catch (Exception ex)
        {
            // On failure the error is shown as a toast and an empty page is returned, so the table
            // renders no rows instead of faulting.
            await ErrorHelper.ToastError(Js, ex);
            return new SimpleTablePagedData<EmailSignatureUi>();
        }
    }

    /// <summary>
    /// The id is formatted with the invariant culture, so 42 always becomes "42" whatever the
    /// user's locale.
    /// </summary>
    private string BuildEditSignaturePage(int signatureId) => UrlInfo.BuildUrl(
        EditControl,
        userId: UserId,
        packageId: PackageId,
        orgItemId: OrgItemId,
        queryParams: new() { [QueryParam.Id] = signatureId.ToString(CultureInfo.InvariantCulture) });

    /// <summary>
    /// The add page gets only the route identifiers and no signature id.
    /// </summary>
    private string BuildAddSignaturePage() => UrlInfo.BuildUrl(
        AddControl,
        userId: UserId,
        packageId: PackageId,
        orgItemId: OrgItemId);

    /// <summary>
    /// The steps run in order: confirm, remove, then reload; cancelling the prompt returns before
    /// the controller is called.
    /// </summary>
    private async Task DeleteSignatureAsync(int signatureId, string signatureName)
    {
        // The localized template gets the signature name as its {0} argument; the same pattern is
        // used for the start and success messages below.
        if (!await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize<SignaturesList>(this, "Confirm.DeleteSignature"), signatureName)))
        {
            return;
        }

        await BackgroundActions.RunActionAsync(async () =>
        {
            await SignatureController.RemoveEmailSignatureById(signatureId: signatureId, orgItemId: OrgItemId);
        }, initMessage: string.Format(LocalizationHelper.Localize<SignaturesList>(this, "Init.DeleteSignature"), signatureName), successMessage: string.Format(LocalizationHelper.Localize<SignaturesList>(this, "Success.DeleteSignature"), signatureName));

        if (_table is not null)
        {
            // Refreshes the table through LoadSignatures so the removed row disappears; skipped if
            // the table reference has not been captured yet.
            await _table.Reload(true);
        }
    }
    
    /// <summary>
    /// Lets a parent holding a reference to this component pass settings in directly, outside the
    /// parameter mechanism.
    /// </summary>
    public void SetSettings(EmailSignatureSettingsUi signatureSettings) => _signatureSettings = signatureSettings;

    /// <summary>
    /// Changes nothing itself; the parent that handles DefaultSignatureUpdated does the actual
    /// update.
    /// </summary>
    private async Task SetDefaultSignature(bool reply, int signatureId)
    {
        await DefaultSignatureUpdated.InvokeAsync(new Tuple<int, bool>(signatureId, reply));
    }

    /// <summary>
    /// Builds the mailbox link for each account in the Accounts column from its account id, its
    /// principal name and the fixed context value "EO"; the result is typed object because it is
    /// passed straight to AddAttribute.
    /// </summary>
    private object BuildMailboxDetailsUrl(int accountId, string userPrincipalName) => UrlInfo.BuildUrl(
        Control.SpaceExchangeServer_EoMailboxEditFeatures,
        userId: UserId,
        packageId: PackageId,
        orgItemId: OrgItemId,
        queryParams: new()
        {
            [QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_AccountId] = accountId.ToString(),
            [QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_Name] = userPrincipalName,
            [QueryParam.SpaceExchangeServer_EoMailboxEditFeatures_Context] = "EO"
        });

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor's diffing can match frames between renders;
    /// they must stay constant and must not be computed or reordered when the tree is edited.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<EmailSignatureUi>>(0);
        // The table calls this delegate itself whenever it needs data, so this component never
        // loads rows directly.
        builder.AddComponentParameter(1, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<EmailSignatureUi>>>(LoadSignatures));
        // Rows are sorted by Name ascending until the user picks another sort.
        builder.AddComponentParameter(2, "DefaultOrderByAsc", (Expression<Func<EmailSignatureUi, object>>)(i => i.Name));
        builder.AddComponentParameter(3, "ShowColumnVisibility", false);
        builder.AddComponentParameter(4, "ShowInPanel", false);
        builder.AddComponentParameter(5, "ShowPager", true);
        builder.AddComponentParameter(6, "FilterValueFormat", "{0}");
        builder.AddComponentParameter(7, "ShowPageSize", true);
        // The actions bar holds a single Add button that navigates to the add page and is marked
        // with Create access.
        builder.AddAttribute(8, "ActionsBar", (RenderFragment)(actionsBuilder =>
        {
            actionsBuilder.OpenComponent<Button>(9);
            actionsBuilder.AddComponentParameter(10, "Type", ButtonType.Button);
            actionsBuilder.AddComponentParameter(11, "Style", ButtonStyle.Primary);
            actionsBuilder.AddComponentParameter(12, "NavigateUrl", BuildAddSignaturePage());
            actionsBuilder.AddComponentParameter(13, "IconClass", "fas fa-plus");
            actionsBuilder.AddComponentParameter(14, "Access", (AuthAccessType?)AuthAccessType.Create);
            actionsBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(contentBuilder =>
                contentBuilder.AddContent(16, LocalizationHelper.Localize<SignaturesList>(this, "AddButton"))));
            actionsBuilder.CloseComponent();
        }));
        builder.AddAttribute(17, "Columns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<SimpleColumn<EmailSignatureUi>>(18);
            columnsBuilder.AddComponentParameter(19, "Searchable", true);
            columnsBuilder.AddComponentParameter(20, "Sortable", true);
            columnsBuilder.AddComponentParameter(21, "Width", (int?)40);
            columnsBuilder.AddComponentParameter(22, "WidthUnit", SizeUnit.Percent);
            columnsBuilder.AddComponentParameter(23, "Property", "Name");
            // Each row's name is a link to that signature's edit page, built from the row's ID.
            columnsBuilder.AddAttribute(24, "ChildContent", (RenderFragment<EmailSignatureUi>)(context => cellBuilder =>
            {
                cellBuilder.OpenComponent<LinkButton>(25);
                cellBuilder.AddComponentParameter(26, "Url", BuildEditSignaturePage(context.ID));
                cellBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(linkBuilder => linkBuilder.AddContent(28, context.Name)));
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<EmailSignatureUi>>(30);
            columnsBuilder.AddComponentParameter(31, "Searchable", true);
            columnsBuilder.AddComponentParameter(32, "Width", (int?)15);
            columnsBuilder.AddComponentParameter(33, "WidthUnit", SizeUnit.Percent);
            columnsBuilder.AddComponentParameter(34, "Title", LocalizationHelper.Localize<SignaturesList>(this, "Column.SignatureType"));
            columnsBuilder.AddAttribute(35, "ChildContent", (RenderFragment<EmailSignatureUi>)(context => cellBuilder =>
            {
                // A signature with an AccountId is shown as Personal; one without is shown as
                // Organization.
                cellBuilder.AddContent(36, context.AccountId.HasValue
                    ? LocalizationHelper.Localize<SignatureType>(SignatureType.Personal)
                    : LocalizationHelper.Localize<SignatureType>(SignatureType.Organization));
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<EmailSignatureUi>>(38);
            columnsBuilder.AddComponentParameter(39, "Searchable", true);
            columnsBuilder.AddComponentParameter(40, "Width", (int?)30);
            columnsBuilder.AddComponentParameter(41, "WidthUnit", SizeUnit.Percent);
            columnsBuilder.AddComponentParameter(42, "Title", LocalizationHelper.Localize<SignaturesList>(this, "Column.Accounts"));
            columnsBuilder.AddAttribute(43, "ChildContent", (RenderFragment<EmailSignatureUi>)(context => cellBuilder =>
            {
                // A null or empty account list leaves the cell blank; otherwise each account is
                // rendered as a link.
                if (context.ExchangeAccounts != null && context.ExchangeAccounts.Any())
                {
                    foreach (var account in context.ExchangeAccounts)
                    {
                        // A separator goes before every account whose id differs from the first
                        // account's id, so ids 5, 7, 9 render as "a, b, c" with no comma before
                        // the first.
                        if (account.AccountId != context.ExchangeAccounts.First().AccountId)
                        {
                            cellBuilder.AddContent(44, ", ");
                        }

                        cellBuilder.OpenElement(45, "a");
                        // A null principal name becomes an empty string in the URL, while the link
                        // text stays null and renders as nothing.
                        cellBuilder.AddAttribute(46, "href", BuildMailboxDetailsUrl(account.AccountId, account.UserPrincipalName ?? string.Empty));
                        cellBuilder.AddContent(47, account.UserPrincipalName);
                        cellBuilder.CloseElement();
                    }
                }
            }));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<EmailSignatureUi>>(49);
            columnsBuilder.AddComponentParameter(50, "Width", (int?)15);
            columnsBuilder.AddComponentParameter(51, "WidthUnit", SizeUnit.Percent);
            columnsBuilder.AddComponentParameter(52, "Title", LocalizationHelper.Localize<SignaturesList>(this, "Column.Actions"));
            // Each row gets three stacked buttons, each in its own div: Delete, Set default and
            // Set default reply, the last two marked with Update access.
            columnsBuilder.AddAttribute(53, "ChildContent", (RenderFragment<EmailSignatureUi>)(context => cellBuilder =>
            {
                cellBuilder.OpenElement(54, "div");
                cellBuilder.OpenComponent<LinkButton>(55);
                cellBuilder.AddComponentParameter(56, "Class", "mr-2");
                cellBuilder.AddComponentParameter(57, "Access", (AuthAccessType?)AuthAccessType.Delete);
                // The lambda captures this row's context, so each button acts on its own
                // signature; a null name becomes an empty string for the confirmation and toast
                // messages.
                cellBuilder.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create(this, () => DeleteSignatureAsync(context.ID, context.Name ?? string.Empty)));
                cellBuilder.AddAttribute(59, "ChildContent", (RenderFragment)(linkBuilder =>
                    linkBuilder.AddContent(60, LocalizationHelper.Localize<SignaturesList>(this, "Delete"))));
                cellBuilder.CloseComponent();
                cellBuilder.CloseElement();

                cellBuilder.OpenElement(62, "div");
                cellBuilder.OpenComponent<LinkButton>(63);
                cellBuilder.AddComponentParameter(64, "Class", "mr-2");
                cellBuilder.AddComponentParameter(65, "Access", (AuthAccessType?)AuthAccessType.Update);
                // Passes reply as false, so the parent receives (ID, false) as the tuple.
                cellBuilder.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create(this, () => SetDefaultSignature(false, context.ID)));
                cellBuilder.AddAttribute(67, "ChildContent", (RenderFragment)(linkBuilder =>
                    linkBuilder.AddContent(68, LocalizationHelper.Localize<SignaturesList>(this, "Button.SetDefault"))));
                cellBuilder.CloseComponent();
                cellBuilder.CloseElement();

                cellBuilder.OpenElement(70, "div");
                cellBuilder.OpenComponent<LinkButton>(71);
                cellBuilder.AddComponentParameter(72, "Class", "mr-2");
                cellBuilder.AddComponentParameter(73, "Access", (AuthAccessType?)AuthAccessType.Update);
                // Passes reply as true, so the parent receives (ID, true) as the tuple.
                cellBuilder.AddComponentParameter(74, "OnClick", EventCallback.Factory.Create(this, () => SetDefaultSignature(true, context.ID)));
                cellBuilder.AddAttribute(75, "ChildContent", (RenderFragment)(linkBuilder =>
                    linkBuilder.AddContent(76, LocalizationHelper.Localize<SignaturesList>(this, "Button.SetDefaultReply"))));
                cellBuilder.CloseComponent();
                cellBuilder.CloseElement();
            }));
            columnsBuilder.CloseComponent();
        }));
        // Stores the rendered table instance so DeleteSignatureAsync can reload it; the capture
        // comes after all the table's parameters, as Blazor requires.
        builder.AddComponentReferenceCapture(77, value => _table = (SimpleTable<EmailSignatureUi>)value);
        builder.CloseComponent();
    }
}
