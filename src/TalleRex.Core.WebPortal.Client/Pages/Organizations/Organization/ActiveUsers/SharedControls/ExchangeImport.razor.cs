/*
 * A Blazor component that renders an optional trigger (a menu item, an icon, or an outline button)
 * plus a modal dialog for choosing directory users to import into an organization item.
 * StartDialogAsync resets the dialog's state and opens it. It then loads locations and, for
 * Service imports, possibly service levels, and fetches users once to build the OU filter list.
 * The table pulls its own rows through GetUsersForImport, filtered by the selected OU. ImportUsers
 * sends the selected rows with the chosen location and service level, then closes the dialog and
 * raises OnImportFinished on success. StartDialogAsync relies on _modalDialog and
 * _usersTableSimple, which are captured only after a first render.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls
{
    /// <summary>
    /// With RenderAsMenuItem and RenderAsIcon false and RenderTrigger false, only the dialog is
    /// rendered; a parent can then open it by calling the public StartDialogAsync through a
    /// component reference.
    /// </summary>
    public class ExchangeImport : ComponentBase
    {
        /// <summary>
        /// OrgItemId and PackageId are read only by the built-in triggers through ImportAdUsers.
        /// StartDialogAsync takes its own arguments, and the table and import then use the
        /// _orgItemId copied there.
        /// </summary>
        [Parameter]
        public int OrgItemId { get; set; }
        [Parameter]
        public int PackageId { get; set; }

        [Parameter]
        public EventCallback<KeyValuePair<int, string>> OnRunImportTask { get; set; }
        /// <summary>
        /// Its ToString() name is sent with both user queries, and only the Service value can make
        /// the service-level field appear.
        /// </summary>
        [Parameter, EditorRequired]
        public DirectoryEntryForImportFilter ImportType { get; set; }
        [Parameter]
        public EventCallback<MessageEventArgs> OnImportFinished { get; set; }
        /// <summary>
        /// RenderAsMenuItem wins over RenderAsIcon, which wins over RenderTrigger; the dialog below
        /// is rendered whichever trigger, if any, is shown.
        /// </summary>
        [Parameter]
        public bool RenderAsMenuItem { get; set; }
        [Parameter]
        public bool RenderAsIcon { get; set; }
        [Parameter]
        public bool RenderTrigger { get; set; } = true;

        /// <summary>
        /// Render tree built by hand: each sequence number must stay fixed for its call site so the
        /// renderer can diff frames, so renumbering or reusing numbers across branches can break
        /// updates.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (RenderAsMenuItem)
            {
                builder.OpenElement(0, "div");
                // On a plain div the "disabled" class is styling only, so the click handler checks
                // _importButtonDisabled itself before starting the dialog.
                builder.AddAttribute(1, "class", "actions-option " + (_importButtonDisabled ? "disabled" : ""));
                builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => !_importButtonDisabled ? ImportAdUsers() : Task.CompletedTask));
                builder.AddMarkupContent(3, "<i class=\"brilalin-download-arrow\"></i> ");
                builder.AddContent(4, (string)Localize["ImportADUsers"]);
                builder.CloseElement();
            }
            else if (RenderAsIcon)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "btn-icon-only " + (_importButtonDisabled ? "disabled" : ""));
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => !_importButtonDisabled ? ImportAdUsers() : Task.CompletedTask));
                builder.AddMarkupContent(8, "<i class=\"brilalin-download-arrow\"></i>");
                builder.CloseElement();
            }
            else if (RenderTrigger)
            {
                builder.OpenComponent<Button>(9);
                builder.AddComponentParameter(10, "Style", ButtonStyle.Outline);
                builder.AddComponentParameter(11, "Disabled", _importButtonDisabled);
                builder.AddComponentParameter(12, "IconClass", "brilalin-download-arrow");
                // Here disabling is left to the Button's Disabled parameter, so the handler has no
                // own check.
                builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, ImportAdUsers));
                builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(15, (string)Localize["ImportADUsers"]);
                }));
                builder.CloseComponent();
            }

            // The dialog is rendered in every mode so its reference exists after the first render,
            // before any trigger is clicked.
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "vw-dialog vw-dialog--table-bleed exchange-import-dialog");
            builder.OpenComponent<ModalDialog>(18);
            builder.AddComponentParameter(19, "Title", (string)Localize["ImportADUsers"]);
            builder.AddComponentParameter(20, "ShowMessageBox", true);
            builder.AddComponentParameter(21, "ShowOkButton", false);
            builder.AddComponentParameter(22, "ShowCancelButton", false);
            builder.AddComponentParameter(23, "ShowCloseButton", true);
            builder.AddComponentParameter(24, "CloseOnOk", false);
            builder.AddComponentParameter(25, "Scrollable", true);
            builder.AddComponentParameter(26, "Width", "800px");
            builder.AddAttribute(27, "ChildContent", (RenderFragment)BuildDialogContent);
            // _modalDialog is null until this capture runs after the first render; calling
            // StartDialogAsync earlier would fail on OpenDialog.
            builder.AddComponentReferenceCapture(28, value => _modalDialog = (ModalDialog)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "vw-dialog-sections");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "exchange-import-fields");

            builder.OpenComponent<EditorWithLabel>(4);
            builder.AddComponentParameter(5, "Label", (string)Localize["Location"]);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<DropdownSelector<int>>(7);
                // _locations is rebuilt on each StartDialogAsync; the value chosen here is stored
                // in _selectedLocationId and sent with the import.
                field.AddComponentParameter(8, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_locations);
                field.AddComponentParameter(9, "EmptyItemsText", (string)Localize["NoItems"]);
                field.AddComponentParameter(10, "Class", "styled-as-input");
                field.AddComponentParameter(11, "SelectedValue", _selectedLocationId);
                field.AddComponentParameter(12, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value =>
                {
                    _selectedLocationId = value;
                }));
                field.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(13);
            builder.AddComponentParameter(14, "Label", (string)Localize["OUFilter"]);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<DropdownSelector<string>>(16);
                field.AddComponentParameter(17, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)_organizationUnits);
                field.AddComponentParameter(18, "SelectedValue", _selectedOu);
                // OnOrgUnitSelected stores the OU and resets the table, which makes it query again
                // through GetUsersForImport with the new filter.
                field.AddComponentParameter(19, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, OnOrgUnitSelected));
                field.AddComponentParameter(20, "Class", "styled-as-input");
                field.CloseComponent();
            }));
            builder.CloseComponent();

            // Shown only when StartDialogAsync found a service level required; when hidden,
            // _selectedServiceLevelId is still sent with the import and holds 0 or the value from
            // an earlier opening.
            if (_isServiceLevelRequired)
            {
                builder.OpenComponent<EditorWithLabel>(21);
                builder.AddComponentParameter(22, "Label", (string)Localize["ServiceLevel"]);
                builder.AddAttribute(23, "ChildContent", (RenderFragment)(field =>
                {
                    field.OpenComponent<DropdownSelector<int>>(24);
                    field.AddComponentParameter(25, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_serviceLevels);
                    field.AddComponentParameter(26, "EmptyItemsText", (string)Localize["NoItems"]);
                    field.AddComponentParameter(27, "Class", "styled-as-input");
                    field.AddComponentParameter(28, "SelectedValue", _selectedServiceLevelId);
                    field.AddComponentParameter(29, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value =>
                    {
                        _selectedServiceLevelId = value;
                    }));
                    field.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();

            builder.OpenComponent<SimpleTable<DirectoryEntryForImportUi>>(30);
            builder.AddComponentParameter(31, "ShowInPanel", false);
            builder.AddComponentParameter(32, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size10);
            builder.AddComponentParameter(33, "Selectable", true);
            builder.AddComponentParameter(34, "ShowColumnVisibility", false);
            // Data is a delegate the table calls whenever it loads, including after each Reset;
            // the closure reads _orgItemId at call time, so it follows the most recent
            // StartDialogAsync.
            builder.AddComponentParameter(35, "Data", new Func<Task<DirectoryEntryForImportUi[]>>(() => GetUsersForImport(_orgItemId)));
            builder.AddAttribute(36, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<DirectoryEntryForImportUi>>(37);
                columns.AddComponentParameter(38, "For", (Expression<Func<DirectoryEntryForImportUi, object>>)(x => x.DisplayName));
                columns.AddComponentParameter(39, "Sortable", true);
                columns.AddComponentParameter(40, "Searchable", true);
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<DirectoryEntryForImportUi>>(41);
                columns.AddComponentParameter(42, "For", (Expression<Func<DirectoryEntryForImportUi, object>>)(x => x.UserPrincipalName));
                columns.AddComponentParameter(43, "Sortable", true);
                columns.AddComponentParameter(44, "Searchable", true);
                // Cell shows the primary email only when non-empty, the UPN always, and the
                // directory path only when non-empty.
                columns.AddAttribute(45, "ChildContent", (RenderFragment<DirectoryEntryForImportUi>)(context => cell =>
                {
                    cell.OpenElement(46, "div");
                    cell.AddAttribute(47, "class", "exchange-import-entry");
                    if (!string.IsNullOrEmpty(context.PrimaryEmailAddress))
                    {
                        cell.OpenElement(48, "span");
                        cell.AddContent(49, context.PrimaryEmailAddress);
                        cell.CloseElement();
                    }
                    cell.OpenElement(50, "span");
                    cell.AddAttribute(51, "class", "exchange-import-muted");
                    cell.AddContent(52, "upn: ");
                    cell.AddContent(53, context.UserPrincipalName);
                    cell.CloseElement();
                    if (!string.IsNullOrEmpty(context.Path))
                    {
                        cell.OpenElement(54, "span");
                        cell.AddAttribute(55, "class", "exchange-import-muted");
                        cell.AddContent(56, context.Path);
                        cell.CloseElement();
                    }
                    cell.CloseElement();
                }));
                columns.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(57, value => _usersTableSimple = (SimpleTable<DirectoryEntryForImportUi>)value);
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "vw-dialog-buttons");

            builder.OpenComponent<Button>(60);
            builder.AddComponentParameter(61, "Style", ButtonStyle.Secondary);
            // Cancel is disabled while an import runs, so this button cannot close the dialog
            // mid-request.
            builder.AddComponentParameter(62, "OnClick", EventCallback.Factory.Create(this, () => _modalDialog.Close()));
            builder.AddComponentParameter(63, "Disabled", _isImporting);
            builder.AddAttribute(64, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(65, (string)Localize["Cancel"]);
            }));
            builder.CloseComponent();

            builder.OpenComponent<Button>(66);
            builder.AddComponentParameter(67, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(68, "OnClick", EventCallback.Factory.Create(this, ImportUsers));
            // IsLoading and Disabled both follow _isImporting, which keeps a second click from
            // sending the same selection again while the first request is pending.
            builder.AddComponentParameter(69, "IsLoading", _isImporting);
            builder.AddComponentParameter(70, "Disabled", _isImporting);
            builder.AddAttribute(71, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(72, (string)Localize["Import"]);
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Handler for the built-in triggers; it passes the component's parameters to the public
        /// entry point.
        /// </summary>
        private async Task ImportAdUsers()
        {
            await StartDialogAsync(OrgItemId, PackageId);
        }

        /// <summary>
        /// Order matters: the OU filter is reset before the dialog opens and the table resets, so
        /// the first table fetch uses "All"; locations and service levels are then loaded, and the
        /// OU list is filled last.
        /// </summary>
        public async Task StartDialogAsync(int orgItemId, int packageId)
        {
            _orgItemId = orgItemId;

            // Replacing the list with the single All entry drops OU options left over from a
            // previous opening.
            _selectedOu = AllOu;
            _organizationUnits = new[] { new DropdownSelectorItem<string>(AllOu, Localize["OuFilter.All"]) };

            // Opened outside the try, so a failure here reaches the caller instead of being shown
            // as a toast.
            await _modalDialog.OpenDialog();
            try
            {
                await _usersTableSimple.Reset();

                OrganizationLocationUi[] locationUis = await OrganizationSharedProxy.GetOrganizationLocationsFromDb(orgItemId);

                // A null location result is treated as empty, and a null name becomes an empty
                // label.
                _locations = (locationUis ?? Array.Empty<OrganizationLocationUi>())
                    .Select(l => new DropdownSelectorItem<int>(l.Id, l.LocationName ?? string.Empty))
                    .ToArray();

                // The first location is preselected; with no locations the id falls back to 0.
                _selectedLocationId = _locations.Length > 0 ? _locations[0].Key : 0;

                // The && short-circuits, so the controller check runs only for Service imports;
                // for any other type the flag is false.
                _isServiceLevelRequired = ImportType == DirectoryEntryForImportFilter.Service
                    && await OrganizationSharedProxy.IsServiceLevelRequired(packageId, orgItemId);

                if (_isServiceLevelRequired)
                {
                    ServiceLevelUi[] serviceLevels = await OrganizationSharedProxy.GetSupportServiceLevels();
                    _serviceLevels = serviceLevels
                        .Select(s => new DropdownSelectorItem<int>(s.LevelId, s.LevelName ?? string.Empty))
                        .ToArray();
                    _selectedServiceLevelId = _serviceLevels.Length > 0 ? _serviceLevels[0].Key : 0;
                }

                // Renders the location and service-level fields before the user list for the OU
                // filter is fetched.
                StateHasChanged();

                // This fetch is separate from the table's own Data query and is used only to
                // collect distinct OU paths, sorted with the default string comparer. A user whose
                // Path is null or has no OU parts contributes an empty entry.
                DirectoryEntryForImportUi[] usersForImport = await ImportAdUsersProxy.GetADUsersForImportOrigin(orgItemId, ImportType.ToString());
                IEnumerable<string?> orderedOu = usersForImport
                    .Select(u => GetCorrectOuPath(u.Path))
                    .Distinct()
                    .OrderBy(e => e);

                // Each path becomes an option whose key and label are the same string, appended
                // after the All entry.
                _organizationUnits = _organizationUnits
                    .Concat(orderedOu.Select(n => new DropdownSelectorItem<string>(n!, n!)))
                    .ToArray();
            }
            catch (Exception ex)
            {
                // Any loading failure is shown as a toast; the dialog stays open with whatever had
                // been loaded before the exception.
                await ErrorHelper.ToastError(Js, ex);
            }

            StateHasChanged();
        }

        /// <summary>
        /// Converts a comma-separated distinguished name into a root-first OU path. Example:
        /// "CN=Ann,OU=Sales,OU=Europe,DC=corp" splits into four parts, keeps "OU=Sales" and
        /// "OU=Europe", strips the prefix to get Sales and Europe, and reverses them to give
        /// "Europe/Sales". The "OU=" match is case-sensitive and nothing is trimmed, so a part
        /// written as " OU=x" after a comma and space is dropped. Null input gives "".
        /// </summary>
        private static string GetCorrectOuPath(string? incorrectPath)
        {
            return incorrectPath == null ? "" : string.Join("/", incorrectPath.Split(',')
               .Where(s => s.StartsWith("OU="))
               .Select(s => s["OU=".Length..])
               .Reverse()
               .ToArray());
        }

        private async Task ImportUsers()
        {
            // The selection is copied into an array before any await, so changes to the table
            // selection during the request do not alter what is sent.
            DirectoryEntryForImportUi[] selectedUsers = [.. _usersTableSimple.Selected];
            // With nothing selected it only shows a toast and returns before any flag is set.
            if (!selectedUsers.Any())
            {
                                await JsHelper.ToastError(Js, Localize["NoOneUserSelected"]);
                                return;
            }

            // Both flags are set before the first await; Blazor re-renders the handler's component
            // at that await, so the buttons show as loading and disabled during the request.
            _isImporting = true;
            _importButtonDisabled = true;

            try
            {
                MessageEventArgs result = await ImportAdUsersProxy.ImportAdUsers(_orgItemId, selectedUsers, _selectedLocationId, _selectedServiceLevelId);

                // Error and Warning results are both treated as failure: a toast is shown, the
                // dialog stays open and OnImportFinished is not raised. The return skips the
                // StateHasChanged below, but finally still clears both flags.
                if (result.Type == MessageType.Error || result.Type == MessageType.Warning)
                {
                    if (result.Exception != null)
                    {
                        await ErrorHelper.ToastError(Js, result.Exception, result.Message);
                    }
                    else
                    {
                                                await JsHelper.ToastError(Js, result.Message);
                    }

                    return;
                }

                // The dialog closes before the parent is notified, and only on a result that is
                // neither Error nor Warning.
                await _modalDialog.Close();

                if (OnImportFinished.HasDelegate)
                {
                    await OnImportFinished.InvokeAsync(result);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the import call and from the parent's OnImportFinished handler
                // both end up in this toast.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _importButtonDisabled = false;
                _isImporting = false;
            }

            StateHasChanged();
        }

        private async Task OnOrgUnitSelected(string? value)
        {
            // A null selection maps back to AllOu, so the filter is never sent as null.
            _selectedOu = value ?? AllOu;
            await _usersTableSimple.Reset();
        }

        /// <summary>
        /// Queries with the current OU, or AllOu, and the import type's name; orgItemId comes from
        /// the table's Data closure.
        /// </summary>
        private async Task<DirectoryEntryForImportUi[]> GetUsersForImport(int orgItemId)
        {
            return await ImportAdUsersProxy.GetADUsersForImport(orgItemId, _selectedOu ?? AllOu, ImportType.ToString());
        }

        [Inject]
        private IJSRuntime Js { get; set; }
        [Inject]
        private IOrganizationSharedController OrganizationSharedProxy { get; set; }
        [Inject]
        private IExchangeImportController ImportAdUsersProxy { get; set; }
        [Inject]
        private IStringLocalizer<ExchangeImport> Localize { get; set; }

        private DropdownSelectorItem<int>[] _locations = Array.Empty<DropdownSelectorItem<int>>();
        private DropdownSelectorItem<int>[] _serviceLevels = Array.Empty<DropdownSelectorItem<int>>();
        private DropdownSelectorItem<string>[] _organizationUnits = Array.Empty<DropdownSelectorItem<string>>();
        /// <summary>
        /// AllOu is both the key of the first OU option and the value sent when no specific OU is
        /// chosen.
        /// </summary>
        private string _selectedOu = AllOu;
        private const string AllOu = "All";
        private ModalDialog _modalDialog;
        private int _selectedLocationId;
        private int _selectedServiceLevelId;
        private bool _isServiceLevelRequired;
        private bool _importButtonDisabled;
        private bool _isImporting;
        private SimpleTable<DirectoryEntryForImportUi> _usersTableSimple;
        /// <summary>
        /// Copied from StartDialogAsync's argument and used by the table's data loading and by the
        /// import, in place of the OrgItemId parameter.
        /// </summary>
        private int _orgItemId;
    }
}
