/*
 * Blazor page tab that shows the servers assigned to an RDS collection, lets the user add or
 * remove them in a local working list, and saves that list back through the collection controller
 * when the surrounding edit form submits. On initialization it reads the user's access rights,
 * builds the form model, and loads the servers, and the render tree stays in spinner mode until
 * that finishes. The table reads the working list through a delegate, so every change to the list
 * is followed by a table reload. Per-row restart and shutdown actions call the RDS controller
 * directly and then reload the list from the server.
 */
#nullable disable
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs
{
    /// <summary>
    /// Вкладка редактирования серверов коллекции
    /// </summary>
    [Authorize]
    [Route("/organizations/organization/rds/collections/edit/servers")]
    [Layout(typeof(Client.Shared.MainLayout))]
    public class ServersTab : ComponentBase
    {
        #region Unser controls

        /// <summary>
        /// References captured during rendering; they stay null until the first render after
        /// loading, and the methods that use them check for null first.
        /// </summary>
        private SimpleTable<RdsServerUi> _table;
        private AddServersModalDialog _addServerModal;
        private ServerInfoModalDialog _serverInfoModal;

        #endregion


        #region Injected fields

        [Inject] protected IRdsCollectionController CollectionController { get; set; }
        [Inject] protected IRdsController RdsController { get; set; }
        [Inject]
        protected IJSRuntime JS { get; set; }

        [Inject]
        protected AuthStateProvider AuthStateProvider { get; set; }

        [Inject]
        private IconsService I { get; set; }
        #endregion

        #region Parameters

        /// <summary>Идентификатор OrgItemId полученный из Query параметров</summary>
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>Идентификатор PackageId полученный из Query параметров</summary>
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>Идентификатор коллекции полученный из Query параметров</summary>
        [Parameter, SupplyParameterFromQuery(Name = "collectionId")]
        public int CollectionId { get; set; }

        /// <summary>Идентификатор Account(SA) полученный из Query параметров</summary>
        [Parameter, SupplyParameterFromQuery(Name = "accountId")]
        public int AccountId { get; set; }

        #endregion




        #region Private fields

        /// <summary>Флаг занятости показать, что данные еще не загружены</summary>
        private bool _isLoading = true;
        /// <summary>
        /// Working copy of the collection's servers; additions and removals change only this list
        /// until DoSubmit sends it to the controller.
        /// </summary>
        private List<RdsServerUi> _collectionServers = new();
        private RdsCollectionEditAccess _access = RdsCollectionEditAccess.None;
        /// <summary>
        /// Azure service id taken from the first loaded server and passed to the add dialog; null
        /// when the collection has no servers.
        /// </summary>
        private int? _azureServiceId;

        /// <summary>
        /// Form model handed to the Edit component; its CollectionServers is filled from the
        /// working list only at submit time.
        /// </summary>
        private EditCollectionServersUi Model { get; set; } = new();

        #endregion


        #region Override methods

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // The flag drives BuildContent and BuildRenderTree: while true, only the spinner is
            // rendered and the modal dialogs are left out.
            _isLoading = true;
            // Edit rights come from the current user once, at initialization, and later decide
            // whether power buttons appear in each row.
            _access = RdsCollectionEditAccess.FromUser(await AuthStateProvider.GetCurrentUser());

            // создаем модель для формы
            Model = new EditCollectionServersUi { OrgItemId = OrgItemId, 
                CollectionId = CollectionId};

            // загружаем данные
            await LoadData();

            // The table and modals are not in the render tree yet, so the RefreshTable call inside
            // LoadData found no table and did nothing; the next render creates them with the
            // loaded list.
            _isLoading = false;

            await base.OnInitializedAsync();
        }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The Edit wrapper gets the query identifiers, marks the Servers tab as active, shows
            // its save button, and calls DoSubmit on a valid submit, with the table rendered as
            // its child content.
            builder.OpenComponent<Edit<EditCollectionServersUi>>(0);
            builder.AddComponentParameter(1, "AccountId", AccountId);
            builder.AddComponentParameter(2, "CollectionId", CollectionId);
            builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(4, "PackageId", PackageId);
            builder.AddComponentParameter(5, "ActiveTab", EditTab.Servers);
            builder.AddComponentParameter(6, "ShowSaveButton", true);
            builder.AddComponentParameter(7, "Model", Model);
            builder.AddComponentParameter(8, "OnValidSubmit",
                EventCallback.Factory.Create<EditContext>(this, DoSubmit));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildContent);
            builder.CloseComponent();

            // The modal dialogs are created only after loading, so the add dialog receives the
            // Azure service id already resolved from the loaded servers.
            if (!_isLoading)
            {
                builder.OpenComponent<AddServersModalDialog>(10);
                builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
                builder.AddComponentParameter(12, "OnAddServers",
                    EventCallback.Factory.Create<IEnumerable<RdsServerUi>>(this, AddFreeServers));
                builder.AddComponentParameter(13, "AzureServiceId", _azureServiceId);
                // The reference capture fills _addServerModal, which OpenAddServerModal needs
                // before it can open the dialog.
                builder.AddComponentReferenceCapture(14,
                    value => _addServerModal = (AddServersModalDialog)value);
                builder.CloseComponent();

                builder.OpenComponent<ServerInfoModalDialog>(15);
                builder.AddComponentReferenceCapture(16,
                    value => _serverInfoModal = (ServerInfoModalDialog)value);
                builder.CloseComponent();
            }
        }

        #endregion


        #region Layout

        /// <summary>Содержимое формы: таблица серверов коллекции и кнопки управления</summary>
        private void BuildContent(RenderTreeBuilder builder)
        {
            // While loading, only a labelled spinner is shown and the method returns before any
            // table or button markup is built.
            if (_isLoading)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "rst-spinner");
                builder.OpenComponent<Spinner>(2);
                builder.AddComponentParameter(3, "DisplayLabel", true);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "rds-servers-tab");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "rst-table-section");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "rst-table-header");

            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "rst-table-title");
            // Each RenderFragment has its own sequence numbering, which is why the button child
            // content lambdas restart at 0.
            builder.AddContent(12, this.Localize("Label_AssignedServers"));
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "rst-header-actions");

            builder.OpenComponent<Button>(15);
            builder.AddComponentParameter(16, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(17, "Class", "rst-action-btn");
            builder.AddComponentParameter(18, "IconClass", I.Class(IconUi.AddFill));
            builder.AddComponentParameter(19, "OnClick",
                EventCallback.Factory.Create(this, OpenAddServerModal));
            builder.AddComponentParameter(20, "ChildContent",
                (RenderFragment)(b => b.AddContent(0, this.Localize("Button_Add"))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(21);
            builder.AddComponentParameter(22, "Style", ButtonStyle.Light);
            builder.AddComponentParameter(23, "Class", "rst-action-btn rst-delete-btn");
            builder.AddComponentParameter(24, "IconClass", I.Class(IconUi.DeleteFill));
            // The Delete button is disabled while no rows are selected or the table reference is
            // not yet captured; OnSelectedChanged re-renders the component, so this value follows
            // the selection.
            builder.AddComponentParameter(25, "Disabled", (_table?.Selected.Count ?? 0) == 0);
            builder.AddComponentParameter(26, "OnClick",
                EventCallback.Factory.Create(this, ConfirmRemoveSelectedServersFromCollection));
            builder.AddComponentParameter(27, "ChildContent",
                (RenderFragment)(b => b.AddContent(0, this.Localize("Button_Delete"))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(28);
            builder.AddComponentParameter(29, "Style", ButtonStyle.Light);
            builder.AddComponentParameter(30, "Class", "rst-action-btn");
            builder.AddComponentParameter(31, "IconClass", I.Class(IconUi.RefreshLine));
            builder.AddComponentParameter(32, "OnClick",
                EventCallback.Factory.Create(this, RefreshServers));
            builder.AddComponentParameter(33, "ChildContent",
                (RenderFragment)(b => b.AddContent(0, this.Localize("Button_Refresh"))));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "rst-table-wrapper");

            builder.OpenComponent<SimpleTable<RdsServerUi>>(36);
            builder.AddComponentParameter(37, "ShowInPanel", false);
            // The delegate returns a fresh array copy of the working list each time it runs, so
            // the table shows current contents only after a reload such as RefreshTable.
            builder.AddComponentParameter(38, "Data",
                (Func<Task<RdsServerUi[]>>)(() => Task.FromResult(_collectionServers.ToArray())));
            // Rows start sorted by FQDN ascending, the same field the first column shows.
            builder.AddComponentParameter(39, "DefaultOrderByAsc",
                (Expression<Func<RdsServerUi, object>>)(x => x.FqdName));
            builder.AddComponentParameter(40, "Selectable", true);
            // The selection callback only calls StateHasChanged so the Delete button's Disabled
            // state is evaluated again.
            builder.AddComponentParameter(41, "OnSelectedChanged",
                EventCallback.Factory.Create<RdsServerUi[]>(this, _ => StateHasChanged()));
            builder.AddComponentParameter(42, "Columns", (RenderFragment)BuildColumns);
            builder.AddComponentReferenceCapture(43,
                value => _table = (SimpleTable<RdsServerUi>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>Колонки таблицы серверов</summary>
        private void BuildColumns(RenderTreeBuilder builder)
        {
            // The server column can be sorted and searched; the status column below can only be
            // sorted and renders its own cell content.
            builder.OpenComponent<SimpleColumn<RdsServerUi>>(0);
            builder.AddComponentParameter(1, "Field",
                (Expression<Func<RdsServerUi, object>>)(x => x.FqdName));
            builder.AddComponentParameter(2, "Title", this.Localize("Label_Server"));
            builder.AddComponentParameter(3, "Sortable", true);
            builder.AddComponentParameter(4, "Searchable", true);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<RdsServerUi>>(5);
            builder.AddComponentParameter(6, "Field",
                (Expression<Func<RdsServerUi, object>>)(x => x.Status));
            builder.AddComponentParameter(7, "Title", this.Localize("Label_Status"));
            builder.AddComponentParameter(8, "Sortable", true);
            builder.AddComponentParameter(9, "ChildContent",
                (RenderFragment<RdsServerUi>)(context => b => BuildStatusCell(b, context)));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<RdsServerUi>>(10);
            // The actions column has no Field, so it shows a custom centered title and cell
            // buttons instead of a bound value.
            builder.AddComponentParameter(11, "Align", (ColumnAlign?)ColumnAlign.Center);
            builder.AddComponentParameter(12, "TitleContent",
                (RenderFragment<ISimpleColumn>)(context => b =>
                {
                    b.OpenElement(0, "span");
                    b.AddAttribute(1, "class", "rst-actions-title");
                    b.AddContent(2, this.Localize("Column_Actions"));
                    b.CloseElement();
                }));
            builder.AddComponentParameter(13, "ChildContent",
                (RenderFragment<RdsServerUi>)(item => b => BuildActionsCell(b, item)));
            builder.CloseComponent();
        }

        /// <summary>Ячейка статуса сервера</summary>
        private void BuildStatusCell(RenderTreeBuilder builder, RdsServerUi server)
        {
            // When the server reports a failure kind, the status label is wrapped in a tooltip
            // that carries the failure text.
            var failureText = StatusFailureText(server);
            if (failureText != null)
            {
                builder.OpenComponent<Tooltip>(0);
                builder.AddComponentParameter(1, "Title", failureText);
                builder.AddComponentParameter(2, "ChildContent",
                    (RenderFragment)(b => BuildStatusLabel(b, server)));
                builder.CloseComponent();
                return;
            }

            // Without a failure, a blank or null status renders an empty cell rather than an empty
            // label.
            if (!string.IsNullOrWhiteSpace(server.Status))
                BuildStatusLabel(builder, server);
        }

        private void BuildStatusLabel(RenderTreeBuilder builder, RdsServerUi server)
        {
            builder.OpenElement(0, "span");
            // The CSS modifier follows IsOnline, so any status not starting with "Online" is
            // styled as danger.
            builder.AddAttribute(1, "class", "rst-status " + StatusClass(server));
            builder.AddContent(2, server.Status);
            builder.CloseElement();
        }

        /// <summary>Ячейка действий над сервером</summary>
        private void BuildActionsCell(RenderTreeBuilder builder, RdsServerUi server)
        {
            // Rows whose status is not online get an empty actions cell, so neither info nor power
            // buttons are offered for them.
            if (!IsOnline(server))
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "rst-icon-group");

            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "rst-icon-slot");
            builder.OpenComponent<IconButton>(4);
            builder.AddComponentParameter(5, "Icon", (IconUi?)IconUi.InformationFill);
            builder.AddComponentParameter(6, "Class", "rst-row-info");
            builder.AddComponentParameter(7, "OnClick",
                EventCallback.Factory.Create(this, () => OpenServerInfoModal(server)));
            builder.AddComponentParameter(8, "Title", this.Localize("Label_ViewInfo"));
            builder.CloseComponent();
            builder.CloseElement();

            // Restart and shutdown buttons appear only when the user's access allows managing
            // server power; the info button is shown to every user for online servers.
            if (_access.CanManageServerPower)
            {
                builder.OpenElement(9, "span");
                builder.AddAttribute(10, "class", "rst-icon-slot");
                builder.OpenComponent<IconButton>(11);
                builder.AddComponentParameter(12, "Icon", (IconUi?)IconUi.ShareBoxFill);
                builder.AddComponentParameter(13, "Class", "rst-row-restart");
                builder.AddComponentParameter(14, "OnClick",
                    EventCallback.Factory.Create(this, () => ConfirmRestartServer(server)));
                builder.AddComponentParameter(15, "Title", this.Localize("Label_Restart"));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(16, "span");
                builder.AddAttribute(17, "class", "rst-icon-slot");
                builder.OpenComponent<IconButton>(18);
                builder.AddComponentParameter(19, "Icon", (IconUi?)IconUi.ShutDownFill);
                builder.AddComponentParameter(20, "Class", "rst-row-shutdown");
                builder.AddComponentParameter(21, "OnClick",
                    EventCallback.Factory.Create(this, () => ConfirmShutdownServer(server)));
                builder.AddComponentParameter(22, "Title", this.Localize("Label_ShutDown"));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        #endregion


        #region Private methods

        /// <summary>Загружает необходимые для отображения данные</summary>
        private async Task LoadData()
        {
            // сохраняем серверы в список
            var servers = await CollectionController.GetRdsCollectionServers(CollectionId);
            // The controller result replaces the working list, so any unsaved local additions or
            // removals are dropped each time this runs.
            _collectionServers = servers.ToList();
            // For an empty list FirstOrDefault yields null, which leaves the Azure service id
            // null.
            _azureServiceId = _collectionServers?.FirstOrDefault()?.AzureServiceId;
            await RefreshTable();
        }

        /// <summary>Сохраняем серверы из списка серверов коллекции</summary>
        private async Task DoSubmit()
        {
            try
            {
                // An empty list is never sent; the user gets a warning toast and the save is
                // aborted by the exception.
                if (!_collectionServers.Any())
                {
                    await JS.ToastWarning(
                        this.Localize("Message_SaveCollectionServersNotAllowed"),
                        this.Localize("Message_OperationNotAllowed"));
                    // This exception reaches the NotSupportedException handler, which rethrows it
                    // without the error toast, so the user sees only the warning.
                    throw new NotSupportedException();
                }

                // The spinner stays visible until the end of the try block and is disposed on
                // success or failure because of await using.
                await using var spinner = await JS.ShowSpinner();
                
                // The working list, including local additions and removals, becomes the model
                // payload only here, just before the update call.
                Model.CollectionServers = _collectionServers;
                await CollectionController.UpdateRdsCollectionServers(Model);
                await JS.ToastSuccess(
                    this.Localize("Message_SaveCollectionServersSuccess"));
                // Reloading after a successful save replaces the working list with the server's
                // view of the collection.
                await LoadData();
                await RefreshTable();
            }
            catch (NotSupportedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                await JS.ToastError(ex, this.Localize("Message_SaveCollectionServersFailed"));
                // After the error toast the exception is rethrown, so the save failure propagates
                // to whatever invoked the submit callback.
                throw;
            }
        }

        private async Task OpenAddServerModal()
        {
            // Before the first render after loading, the reference is null and the click does
            // nothing.
            if (_addServerModal != null)
            {
                await using var spinner = await JS.ShowSpinner();
                // The dialog receives the current working list; the servers it chooses come back
                // through OnAddServers into AddFreeServers.
                await _addServerModal.OpenDialog(_collectionServers);
            }
        }

        private async Task OpenServerInfoModal(RdsServerUi server)
        {
            if (_serverInfoModal != null)
            {
                await _serverInfoModal.OpenDialog(server);
            }
        }

        /// <summary>
        /// Refresh reloads from the server, which discards unsaved edits to the working list, and
        /// then reloads the table a second time after LoadData's own reload.
        /// </summary>
        private async Task RefreshServers()
        {
            await using var spinner = await JS.ShowSpinner();
            await LoadData();
            await RefreshTable();
        }

        private async Task AddFreeServers(IEnumerable<RdsServerUi> serversToAdd)
        {
            // Chosen servers are appended to the working list as given, with no duplicate check
            // here; they are saved only on submit.
            _collectionServers.AddRange(serversToAdd);
            await RefreshTable();
        }

        private async Task ConfirmRemoveSelectedServersFromCollection()
        {
            if (await JS.Confirm(
                    this.Localize("Message_ConfirmRemoveSelectedServersFromCollection"),
                    I.Class(IconUi.DeleteFill)))
            {
                // Selected rows are removed from the working list only; the removal reaches the
                // server on the next submit.
                foreach (var server in _table.Selected)
                    _collectionServers.Remove(server);
                await RefreshTable();
            }
        }

        private async Task ConfirmRestartServer(RdsServerUi server)
        {
            // Declining the confirmation returns without any call; confirming triggers an
            // immediate restart that does not wait for the form to be saved.
            if (await JS.Confirm(
                    this.Localize("Message_ConfirmRestartServer"),
                    I.Class(IconUi.ShareBoxFill)))
            {
                try
                {
                    await using var spinner = await JS.ShowSpinner();
                    // The restart call uses the organization item id together with the server's
                    // FQDN, server id and Azure service id from the row.
                    await RdsController.RestartRdsServer(OrgItemId, server.FqdName, server.ServerId, server.AzureServiceId);
                    await JS.ToastSuccess(
                        this.Localize("Message_RestartServersSuccess"));
                    // After a successful restart the list is reloaded so statuses update, which
                    // also drops unsaved local edits.
                    await LoadData();
                    await RefreshTable();
                }
                catch (Exception ex)
                {
                    await JS.ToastError(ex, this.Localize("Message_RestartServersFailed"));
                }
            }
        }

        private async Task ConfirmShutdownServer(RdsServerUi server)
        {
            // Shutdown follows the same flow as restart: confirm, call the controller immediately,
            // toast the result, then reload the list from the server.
            if (await JS.Confirm(
                    this.Localize("Message_ConfirmShutdownServer"),
                    I.Class(IconUi.ShutDownFill)))
            {
                try
                {
                    await using var spinner = await JS.ShowSpinner();
                    await RdsController.ShutdownRdsServer(OrgItemId,
                        server.FqdName, server.ServerId, server.AzureServiceId);
                    await JS.ToastSuccess(
                        this.Localize("Message_ShutdownServersSuccess"));
                    await LoadData();
                    await RefreshTable();
                }
                catch (Exception ex)
                {
                    await JS.ToastError(ex, this.Localize("Message_ShutdownServersFailed"));
                }
            }
        }

        private async Task RefreshTable()
        {
            // The table may not exist yet during initialization or while loading, so the reload is
            // skipped when the reference is null.
            if (_table != null)
                await _table.Reload(true);
        }

        /// <summary>
        /// The match is a case-insensitive prefix check: "Online" and "online - draining" count as
        /// online, while "Offline", blank and null do not.
        /// </summary>
        private bool IsOnline(RdsServerUi server) =>
            !string.IsNullOrWhiteSpace(server.Status)
            && server.Status.StartsWith("Online", StringComparison.InvariantCultureIgnoreCase);

        private string StatusClass(RdsServerUi server) =>
            IsOnline(server)
                ? "rst-status--success"
                : "rst-status--danger";

        /// <summary>
        /// Returns null when no failure kind is set; otherwise the localized kind and the reason,
        /// for example "&lt;kind text&gt;: timeout", and a null reason leaves nothing after the
        /// colon.
        /// </summary>
        private static string StatusFailureText(RdsServerUi server) =>
            server.StatusFailureKind is { } kind
                ? $"{kind.Localize()}: {server.StatusFailureReason}"
                : null;

        #endregion
    }
}
