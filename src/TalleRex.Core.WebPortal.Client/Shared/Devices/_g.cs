#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Shared.Devices
{
    #line default
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal.Controllers.Settings;
#nullable restore
#line 1 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using System.Net.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 2 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using System.Net.Http.Json;

#line default
#line hidden
#nullable disable
#nullable restore
#line 3 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Forms;

#line default
#line hidden
#nullable disable
#nullable restore
#line 4 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Routing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 5 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Web;

#line default
#line hidden
#nullable disable
#nullable restore
#line 6 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Web.Virtualization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 7 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.JSInterop;

#line default
#line hidden
#nullable disable
#nullable restore
#line 8 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using System.Net.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line 9 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 10 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using Microsoft.AspNetCore.Components.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 11 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client.Authentication;

#line default
#line hidden
#nullable disable
#nullable restore
#line 12 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client;

#line default
#line hidden
#nullable disable
#nullable restore
#line 13 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client.Shared;

#line default
#line hidden
#nullable disable
#nullable restore
#line 14 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client.Routing;

#line default
#line hidden
#nullable disable
#nullable restore
#line 15 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Shared;

#line default
#line hidden
#nullable disable
#nullable restore
#line 16 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Shared.Helpers;

#line default
#line hidden
#nullable disable
#nullable restore
#line 17 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components;

#line default
#line hidden
#nullable disable
#nullable restore
#line 18 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client.Localization;

#line default
#line hidden
#nullable disable
#nullable restore
#line 19 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;

#line default
#line hidden
#nullable disable
#nullable restore
#line 20 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour;

#line default
#line hidden
#nullable disable
#nullable restore
#line 21 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Controllers.Settings.Applications;

#line default
#line hidden
#nullable disable
#nullable restore
#line 22 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls;

#line default
#line hidden
#nullable disable
#nullable restore
#line 23 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Text;

#line default
#line hidden
#nullable disable
#nullable restore
#line 24 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Text.Base;

#line default
#line hidden
#nullable disable
#nullable restore
#line 25 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Selectors;

#line default
#line hidden
#nullable disable
#nullable restore
#line 26 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Selectors.Base;

#line default
#line hidden
#nullable disable
#nullable restore
#line 27 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Selectors.New;

#line default
#line hidden
#nullable disable
#nullable restore
#line 28 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Numbers;

#line default
#line hidden
#nullable disable
#nullable restore
#line 29 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Numbers.Base;

#line default
#line hidden
#nullable disable
#nullable restore
#line 30 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Checkboxes;

#line default
#line hidden
#nullable disable
#nullable restore
#line 31 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Checkboxes.Base;

#line default
#line hidden
#nullable disable
#nullable restore
#line 32 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.DateTimes;

#line default
#line hidden
#nullable disable
#nullable restore
#line 33 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.DateTimes.Base;

#line default
#line hidden
#nullable disable
#nullable restore
#line 34 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Times;

#line default
#line hidden
#nullable disable
#nullable restore
#line 35 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Times.Base;

#line default
#line hidden
#nullable disable
#nullable restore
#line 36 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Selectors.Enums;

#line default
#line hidden
#nullable disable
#nullable restore
#line 37 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Dto;

#line default
#line hidden
#nullable disable
#nullable restore
#line 38 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Shared.Consts;

#line default
#line hidden
#nullable disable
#nullable restore
#line 39 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client.Helpers;

#line default
#line hidden
#nullable disable
#nullable restore
#line 40 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Shared.Extensions;

#line default
#line hidden
#nullable disable
#nullable restore
#line 41 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Shared.Url;

#line default
#line hidden
#nullable disable
#nullable restore
#line 42 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Shared.Types;

#line default
#line hidden
#nullable disable
#nullable restore
#line 43 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Images;

#line default
#line hidden
#nullable disable
#nullable restore
#line 44 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Images.Base;

#line default
#line hidden
#nullable disable
#nullable restore
#line 45 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Files;

#line default
#line hidden
#nullable disable
#nullable restore
#line 46 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Files.Base;

#line default
#line hidden
#nullable disable
#nullable restore
#line 47 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Buttons;

#line default
#line hidden
#nullable disable
#nullable restore
#line 48 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client.Components.Buttons;

#line default
#line hidden
#nullable disable
#nullable restore
#line 49 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.Services;

#line default
#line hidden
#nullable disable
#nullable restore
#line 50 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client.Services;

#line default
#line hidden
#nullable disable
#nullable restore
#line 51 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.Item;

#line default
#line hidden
#nullable disable
#nullable restore
#line 52 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.NopApi;

#line default
#line hidden
#nullable disable
#nullable restore
#line 53 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.Tasks;

#line default
#line hidden
#nullable disable
#nullable restore
#line 54 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Shared.Consts.Cultures;

#line default
#line hidden
#nullable disable
#nullable restore
#line 55 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Controllers.Settings.Exchange;

#line default
#line hidden
#nullable disable
#nullable restore
#line 56 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Client.Shared.Notifications;

#line default
#line hidden
#nullable disable
#nullable restore
#line 57 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour;

#line default
#line hidden
#nullable disable
#nullable restore
#line 58 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Selectors.AntDesign;

#line default
#line hidden
#nullable disable
#nullable restore
#line 59 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.Modals;

#line default
#line hidden
#nullable disable
#nullable restore
#line 60 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using System.ComponentModel.DataAnnotations;

#line default
#line hidden
#nullable disable
#nullable restore
#line 61 "D:\TFS_Date_24\Source\CourseProject\TalleRex.Core.WebPortal.Client\_Imports.razor"
using TalleRex.Core.WebPortal.Components.FormControls.FormFlexFour.FormFields.Panels;

#line default
#line hidden
#nullable disable
#nullable restore
#line 62 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
using TalleRex.Core.WebPortal.Client.Helpers;

#line default
#line hidden
#nullable disable
#nullable restore
#line 63 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
using TalleRex.Core.WebPortal.Shared.Consts;

#line default
#line hidden
#nullable disable
#nullable restore
#line 64 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
using TalleRex.Core.WebPortal.Shared.Helpers;

#line default
#line hidden
#nullable disable
    public class IntuneAppDeviceSettings : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
#nullable restore
#line 45 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
if (_isLoading)
{

#line default
#line hidden
#nullable disable
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(0);
            __builder.CloseComponent();
#nullable restore
#line 47 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
}
else
{

#line default
#line hidden
#nullable disable
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(1);
            __builder.AddAttribute(2, "Model", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(Model));
            __builder.AddAttribute(3, "OnValidSubmit", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Forms.EditContext>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, 
#nullable restore
#line 49 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                         HandleSubmit

#line default
#line hidden
#nullable disable
            )));
            __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(5);
                __builder2.AddAttribute(6, "ThinLayout", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 52 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                            false

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(7, "BodyClass", "panel-body-content");
                __builder2.AddAttribute(8, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
#nullable restore
#line 54 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
__builder3.AddContent(9, LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "DeviceSettings"));

#line default
#line hidden
#nullable disable
                }
                ));
                __builder2.AddAttribute(10, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Devices.IntuneAppDeviceSettingsList>(11);
                    __builder3.AddAttribute(12, "OrgItemId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(
#nullable restore
#line 56 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                                  OrgItemId

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(13, "PackageId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.Int32>>(
#nullable restore
#line 57 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                                    PackageId

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(14, "IntuneAppId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(
#nullable restore
#line 58 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                                   IntuneAppId

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(15, "AssignedSettingIds", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<System.Int32>>(
#nullable restore
#line 59 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                                           Model

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(16, "AssignedSettingIdsChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Collections.Generic.List<System.Int32>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, 
#nullable restore
#line 60 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                                                                 __value => Model = __value

#line default
#line hidden
#nullable disable
                    , Model)));
                    __builder3.AddComponentReferenceCapture(17, (__value) => {
#nullable restore
#line 61 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                 _list = (IntuneAppDeviceSettingsList)__value;

#line default
#line hidden
#nullable disable
                    }
                    );
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(18, "\r\n\r\n        ");
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel>(19);
                __builder2.AddAttribute(20, "ShowSaveButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 65 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                 true

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(21, "ShowSaveAndExitButton", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 66 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                          true

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(22, "IsSaveAndExitLoading", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 67 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                               _isUpdating && _buttonsPanel.IsSaveAndExitSubmit

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddAttribute(23, "IsSaveLoading", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(
#nullable restore
#line 68 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                    _isUpdating && !_buttonsPanel.IsSaveAndExitSubmit

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentReferenceCapture(24, (__value) => {
#nullable restore
#line 69 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
                                            _buttonsPanel = (TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel)__value;

#line default
#line hidden
#nullable disable
                }
                );
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
#nullable restore
#line 71 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
}

#line default
#line hidden
#nullable disable
        }
        #pragma warning restore 1998
#nullable restore
#line 73 "E:\build\buildAgent\work\4522ca80a49781bc\CourseProject\TalleRex.Core.WebPortal.Client\Shared\Devices\IntuneAppDeviceSettings.razor"
       
    private bool _isLoading = true;

    private bool _isUpdating;

    private TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel _buttonsPanel;

    private IntuneAppDeviceSettingsList _list;

    private List<int> Model { get; set; } = new();

    [Inject]
    private IApplicationsController ApplicationsController { get; set; }

    [Inject]
    private CommonJS CommonJs { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter]
    public int? OrgItemId { get; set; }

    [Parameter]
    public int? PackageId { get; set; }

    [Parameter]
    public int IntuneAppId { get; set; }

    [Parameter]
    [EditorRequired]
    public Control ParentControl { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await LoadData();

        _isLoading = false;

        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        try
        {
            Model = await ApplicationsController.GetDeviceSettingIdsByIntuneAppId(OrgItemId, IntuneAppId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(CommonJs, e, LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "Error.LoadDeviceSettings"));
        }
    }

    private async Task HandleSubmit()
    {
        _isUpdating = true;

        try
        {
            await BackgroundActions.RunActionAsync(async () => await ApplicationsController.SaveIntuneAppDeviceSettings(OrgItemId, IntuneAppId, Model), LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "Init.UpdateDeviceSettings"), LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "Success.UpdateDeviceSettings"));

            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(ParentControl, orgItemId: OrgItemId));
            }
            else
            {
                await LoadData();

                if (_list is not null)
                {
                    await _list.ReloadStatuses();
                }
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(CommonJs, e, LocalizationHelper.Localize<IntuneAppDeviceSettings>(this, "Error.UpdateDeviceSettings"));
        }
        finally
        {
            _isUpdating = false;
        }
    }

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
