#pragma warning disable 1591
namespace TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using Microsoft.Extensions.Localization;
    using TalleRex.Core.WebPortal.Client;
    using TalleRex.Core.WebPortal.Components;
    using TalleRex.Core.WebPortal.Shared.Consts;
    using TalleRex.Core.WebPortal.Shared.Helpers;
    using TalleRex.Core.WebPortal.Components.Steps;
    using TalleRex.Core.WebPortal.Client.Services;

    [global::Microsoft.AspNetCore.Components.RouteAttribute("/first-setup")]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(TalleRex.Core.WebPortal.Client.Shared.EmptyLayout))]
    public class Index : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        private bool _isLoading = false;

        [Inject]
        NavigationManager Nav { get; set; }
        [Inject]
        AuthStateProvider AuthStateProvider { get; set; }
        [Inject]
        Controllers.IFirstSetupController FirstSetupController { get; set; }

        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;
            var currentUser = await AuthStateProvider.GetCurrentUser();
            var isFirstInstall = await FirstSetupController.IsFirstInstallCheck();
            var isAuthenticated = currentUser is { IsAuthenticated: true };

            if (!isFirstInstall || (isAuthenticated && currentUser.UserId != 1)) {
                Nav.NavigateTo(global::TalleRex.Core.WebPortal.Shared.Url.UrlInfo.BuildUrl(Control.Home_Index));
            }

            _isLoading = false;
            await base.OnInitializedAsync();
        }

        private string _selectedStepId = "LoginStep";

        private async Task<bool> OnStepChange()
        {
            if (_selectedStepId == "FinishStep")
            {
                Nav.NavigateTo(global::TalleRex.Core.WebPortal.Shared.Url.UrlInfo.BuildUrl(Control.Home_Index));
                return false;
            }
            else
            {
                return await Task.FromResult(true);
            }
        }

        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "page-wrapper");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "page-inner");
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "page-content-wrapper bg-transparent m-0");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "height-10 w-100 shadow-lg px-4 bg-brand-gradient");
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "d-flex align-items-center container p-0");
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "page-logo width-mobile-auto m-0 align-items-center justify-content-center p-0 bg-transparent bg-img-none shadow-0 height-9");
            __builder.AddAttribute(12, "style", "position: relative");
            __builder.OpenElement(13, "a");
            __builder.AddAttribute(14, "href", "javascript:void(0)");
            __builder.AddAttribute(15, "class", "page-logo-link press-scale-down d-flex align-items-center");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Logo>(16);
            __builder.AddComponentParameter(17, "style", "width: auto");
            __builder.AddComponentParameter(18, "aria-roledescription", "logo");
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(19, "\r\n            ");
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "class", "flex-1");
            if (!_isLoading)
            {
                __builder.OpenElement(22, "div");
                __builder.AddAttribute(23, "class", "container py-4 my-lg-5 px-4 px-sm-0");
                __builder.OpenElement(24, "h3");
                __builder.AddContent(25, LocalizationHelper.Localize<Index>(this, "Title", null));
                __builder.CloseElement();
                __builder.AddMarkupContent(26, "\r\n\r\n                        ");
                __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateSteps_0<string>(__builder, 27, 28, StepsRenderMode.Roundly, 29, true, 30, LocalizationHelper.Localize<Index>(this, "FinishStepName", null), 31, _selectedStepId, 32, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _selectedStepId = __value, _selectedStepId)), 33, new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStep_1<string>(__builder2, 34, 35, "LoginStep", 36, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.AddContent(37, LocalizationHelper.Localize<Index>(this, "LoginStepName", null));
                    }));
                    __builder2.AddMarkupContent(38, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStep_2<string>(__builder2, 39, 40, "ProxyStep", 41, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.AddContent(42, LocalizationHelper.Localize<Index>(this, "ProxyStepName", null));
                    }));
                    __builder2.AddMarkupContent(43, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStep_3<string>(__builder2, 44, 45, "LicensingStep", 46, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.AddContent(47, LocalizationHelper.Localize<Index>(this, "LicensingStepName", null));
                    }));
                    __builder2.AddMarkupContent(48, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStep_4<string>(__builder2, 49, 50, "EnableEncryptionStep", 51, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.AddContent(52, LocalizationHelper.Localize<Index>(this, "EncryptionStepName", null));
                    }));
                    __builder2.AddMarkupContent(53, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStep_5<string>(__builder2, 54, 55, "AccountDetailsStep", 56, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.AddContent(57, LocalizationHelper.Localize<Index>(this, "AccountDetailsStepName", null));
                    }));
                    __builder2.AddMarkupContent(58, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStep_6<string>(__builder2, 59, 60, "UpdateStep", 61, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.AddContent(62, LocalizationHelper.Localize<Index>(this, "UpdateStepName", null));
                    }));
                    __builder2.AddMarkupContent(63, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStep_7<string>(__builder2, 64, 65, "FinishStep", 66, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.AddContent(67, LocalizationHelper.Localize<Index>(this, "FinishStepName", null));
                    }));
                }
                ), 68, new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStepPanel_8<string>(__builder2, 69, 70, "LoginStep", 71, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.OpenComponent<LoginStep>(72);
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.AddMarkupContent(73, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStepPanel_9<string>(__builder2, 74, 75, "ProxyStep", 76, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.OpenComponent<ProxyStep>(77);
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.AddMarkupContent(78, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStepPanel_10<string>(__builder2, 79, 80, "LicensingStep", 81, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.OpenComponent<LicensingStep>(82);
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.AddMarkupContent(83, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStepPanel_11<string>(__builder2, 84, 85, "EnableEncryptionStep", 86, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.OpenComponent<EnableEncryptionStep>(87);
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.AddMarkupContent(88, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStepPanel_12<string>(__builder2, 89, 90, "AccountDetailsStep", 91, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.OpenComponent<AccountDetailsStep>(92);
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.AddMarkupContent(93, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStepPanel_13<string>(__builder2, 94, 95, "UpdateStep", 96, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.OpenComponent<UpdateStep>(97);
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.AddMarkupContent(98, "\r\n                                ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index.TypeInference.CreateStepPanel_14<string>(__builder2, 99, 100, "FinishStep", 101, OnStepChange, 102, new Microsoft.AspNetCore.Components.RenderFragment((__builder3) => {
                        __builder3.OpenComponent<FinishStep>(103);
                        __builder3.CloseComponent();
                    }
                    ));
                }
                ));
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }
}
#pragma warning restore 1591
