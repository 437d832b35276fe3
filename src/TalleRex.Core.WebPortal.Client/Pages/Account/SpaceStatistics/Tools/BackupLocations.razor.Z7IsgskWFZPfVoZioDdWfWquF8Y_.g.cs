#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools
{
    #line default
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Linq;
    using Microsoft.AspNetCore.Components;
    using Microsoft.JSInterop;
    #line 1 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Authorization;

#nullable enable

#line default
#line hidden
#line 2 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Authorization;

#nullable enable

#line default
#line hidden
#line 3 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Forms;

#nullable enable

#line default
#line hidden
#line 4 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Routing;

#nullable enable

#line default
#line hidden
#line 5 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Web;

#nullable enable

#line default
#line hidden
#line 6 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.WebAssembly.Http;

#nullable enable

#line default
#line hidden
#line 1 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client;

#nullable enable

#line default
#line hidden
#line 2 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components;

#nullable enable

#line default
#line hidden
#line 3 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Shared;

#nullable enable

#line default
#line hidden
#line 4 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.Extensions.Localization;

#nullable enable

#line default
#line hidden
#line 5 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Base.Access;

#nullable enable

#line default
#line hidden
#line 1 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Shared;

#line default
#line hidden
#line 2 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

#line default
#line hidden
#line 3 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

#line default
#line hidden
#line 4 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Components.FormGroups;

#line default
#line hidden
#line 5 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Controllers.Account;

#line default
#line hidden
#line 6 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Controllers.Packages;

#line default
#line hidden
#line 7 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Dto.Backup;

#line default
#line hidden
#line 8 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Dto.Packages;

#line default
#line hidden
#line 9 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Dto.Users;

#line default
#line hidden
#line 10 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Client.Helpers;

#line default
#line hidden
#line 11 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
using TalleRex.Core.WebPortal.Shared.Helpers;

#line default
#line hidden
    public partial class BackupLocations : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (Model is not null)
            {
                __builder.OpenComponent<EditorWithLabel>(0);
                __builder.AddComponentParameter(1, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, ImportMode ? "BackupLocation" : "CopyBackupTo", null)));
                __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenComponent<DropdownEnum<BackupLocation>>(3);
                    __builder2.AddComponentParameter(4, "ExcludeArray", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BackupLocation[]>(_excludeLocations.ToArray()));
                    __builder2.AddComponentParameter(5, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BackupLocation?>(Model.SelectedBackupLocation));
                    __builder2.AddComponentParameter(6, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<BackupLocation?>>(EventCallback.Factory.Create<BackupLocation?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.SelectedBackupLocation = __value, Model.SelectedBackupLocation))));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();

                if (Model.SelectedBackupLocation == BackupLocation.HostingSpace)
                {
                    __builder.OpenComponent<EditorWithLabel>(7);
                    __builder.AddComponentParameter(8, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "HostingSpace", null)));
                    __builder.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        __builder2.OpenComponent<Dropdown<int>>(10);
                        __builder2.AddComponentParameter(11, "Items", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<IEnumerable<DropdownItem<int>>>(_spaceFolders));
                        __builder2.AddComponentParameter(12, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary));
                        __builder2.AddComponentParameter(13, "IsFirstSelectedByDefault", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder2.AddComponentParameter(14, "SelectedKey", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(Model.SelectedSpaceId));
                        __builder2.AddComponentParameter(15, "SelectedKeyChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<int>>(EventCallback.Factory.Create<int>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.SelectedSpaceId = __value, Model.SelectedSpaceId))));
                        __builder2.CloseComponent();
                    }));
                    __builder.CloseComponent();
                    __builder.AddMarkupContent(16, "\r\n        ");
                    __builder.OpenComponent<EditorWithLabel>(17);
                    __builder.AddComponentParameter(18, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, ImportMode ? "File" : "Folder", null)));
                    __builder.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        __builder2.OpenComponent<TreeViewInput>(20);
                        __builder2.AddComponentParameter(21, "PackageId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                        __builder2.AddComponentParameter(22, "IncludeFiles", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ImportMode));
                        __builder2.AddComponentParameter(23, "Path", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Model.SelectedSpacePath));
                        __builder2.AddComponentParameter(24, "PathChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.SelectedSpacePath = __value, Model.SelectedSpacePath))));
                        __builder2.CloseComponent();
                    }));
                    __builder.CloseComponent();
                }

                if (Model.SelectedBackupLocation == BackupLocation.ServerDisk)
                {
                    __builder.OpenComponent<EditorWithLabel>(25);
                    __builder.AddComponentParameter(26, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "ServerFolder", null)));
                    __builder.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                        global::__Blazor.TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools.BackupLocations.TypeInference.CreateTextInput_0<string>(__builder2, 28, 29, Model.ServerBackupPath, 30, EventCallback.Factory.Create<string>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Model.ServerBackupPath = __value, Model.ServerBackupPath)));
                    }));
                    __builder.CloseComponent();
                }
            }
        }
        #pragma warning restore 1998
#nullable restore
#line 163 "C:\Code\TalleRex\Web\TalleRex.Core.WebPortal.Client\Pages\Account\SpaceStatistics\Tools\BackupLocations.razor"
       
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

#line default
#line hidden
#nullable enable
    }
}
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools.BackupLocations
{
    #line hidden
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.AspNetCore.Components.Razor.Extensions", "10.0.3.0")]
    file static class TypeInference
    {
        public static void CreateTextInput_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<global::System.String> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ValueChanged", __arg1);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
