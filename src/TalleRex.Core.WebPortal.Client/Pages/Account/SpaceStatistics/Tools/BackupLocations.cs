using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Backup;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools;

/// <summary>
/// Where a backup is written to or a restore read from: a folder (or, in import mode, a file) of a
/// hosting space, or a folder on the server's disk. Written from the first commit's generated output
/// of BackupLocations.razor (052's <c>BackupLocations.razor.*.g.cs</c>, which can't be built: its
/// <c>#line</c> paths point to a Windows drive), its one type-inference call written as the
/// <c>TextInput</c> component call that it stands for.
/// </summary>
public class BackupLocations : ComponentBase
{
    private readonly List<DropdownItem<int>> _spaceFolders = [];
    private readonly List<BackupLocation> _excludeLocations = [];

    [Parameter]
    public bool ImportMode { get; set; }

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;

    [Inject]
    private IUsersController UsersController { get; set; } = null!;

    [Inject]
    private IPackageController PackageController { get; set; } = null!;

    [Parameter]
    public BackupLocationsEntryUi? Model { get; set; }

    [Parameter]
    public EventCallback<BackupLocationsEntryUi?> ModelChanged { get; set; }

    [Parameter]
    public string? ModeValue { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (Model is not null)
        {
            __builder.OpenComponent<EditorWithLabel>(0);
            __builder.AddComponentParameter(1, "Label", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, ImportMode ? "BackupLocation" : "CopyBackupTo", null)));
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<DropdownEnum<BackupLocation>>(3);
                __builder2.AddComponentParameter(4, "ExcludeArray", RuntimeHelpers.TypeCheck<BackupLocation[]>(_excludeLocations.ToArray()));
                __builder2.AddComponentParameter(5, "Value", RuntimeHelpers.TypeCheck<BackupLocation?>(Model.SelectedBackupLocation));
                __builder2.AddComponentParameter(6, "ValueChanged", RuntimeHelpers.TypeCheck<EventCallback<BackupLocation?>>(EventCallback.Factory.Create<BackupLocation?>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.SelectedBackupLocation = __value, Model.SelectedBackupLocation))));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            if (Model.SelectedBackupLocation == BackupLocation.HostingSpace)
            {
                __builder.OpenComponent<EditorWithLabel>(7);
                __builder.AddComponentParameter(8, "Label", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "HostingSpace", null)));
                __builder.AddAttribute(9, "ChildContent", (RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<Dropdown<int>>(10);
                    __builder2.AddComponentParameter(11, "Items", RuntimeHelpers.TypeCheck<IEnumerable<DropdownItem<int>>>(_spaceFolders));
                    __builder2.AddComponentParameter(12, "Style", RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary));
                    __builder2.AddComponentParameter(13, "IsFirstSelectedByDefault", RuntimeHelpers.TypeCheck<bool>(true));
                    __builder2.AddComponentParameter(14, "SelectedKey", RuntimeHelpers.TypeCheck<int>(Model.SelectedSpaceId));
                    __builder2.AddComponentParameter(15, "SelectedKeyChanged", RuntimeHelpers.TypeCheck<EventCallback<int>>(EventCallback.Factory.Create<int>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.SelectedSpaceId = __value, Model.SelectedSpaceId))));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
                __builder.AddMarkupContent(16, "\r\n        ");
                __builder.OpenComponent<EditorWithLabel>(17);
                __builder.AddComponentParameter(18, "Label", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, ImportMode ? "File" : "Folder", null)));
                __builder.AddAttribute(19, "ChildContent", (RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<TreeViewInput>(20);
                    __builder2.AddComponentParameter(21, "PackageId", RuntimeHelpers.TypeCheck<int>(PackageId));
                    __builder2.AddComponentParameter(22, "IncludeFiles", RuntimeHelpers.TypeCheck<bool>(ImportMode));
                    __builder2.AddComponentParameter(23, "Path", RuntimeHelpers.TypeCheck<string>(Model.SelectedSpacePath));
                    __builder2.AddComponentParameter(24, "PathChanged", RuntimeHelpers.TypeCheck<EventCallback<string>>(EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.SelectedSpacePath = __value, Model.SelectedSpacePath))));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
            if (Model.SelectedBackupLocation == BackupLocation.ServerDisk)
            {
                __builder.OpenComponent<EditorWithLabel>(25);
                __builder.AddComponentParameter(26, "Label", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "ServerFolder", null)));
                __builder.AddAttribute(27, "ChildContent", (RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<TextInput<string>>(28);
                    __builder2.AddComponentParameter(29, "Value", Model.ServerBackupPath);
                    __builder2.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.ServerBackupPath = __value, Model.ServerBackupPath)));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            }
        }
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            Model ??= new BackupLocationsEntryUi();
            Model.SelectedSpaceId = PackageId;
            await ModelChanged.InvokeAsync(Model);
            var currentUser = await UsersController.GetCurrentUserInfo();
            var requestedUser = await UsersController.GetUserInfo(UserId);
            if (requestedUser.Role == UserRoleUi.SuperAdmin && PackageId < 2)
            {
                _excludeLocations.Add(BackupLocation.HostingSpace);
                Model.SelectedBackupLocation = BackupLocation.ServerDisk;
            }
            else
            {
                Model.SelectedBackupLocation = BackupLocation.HostingSpace;
            }
            if (currentUser.Role != UserRoleUi.SuperAdmin) _excludeLocations.Add(BackupLocation.ServerDisk);
            var packages = await PackageController.GetMyPackages(UserId);
            _spaceFolders.AddRange(packages.Select(x => new DropdownItem<int>(x.PackageId, x.PackageName ?? string.Empty)));
            await base.OnInitializedAsync();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JsRuntime, exception);
        }
    }
}
