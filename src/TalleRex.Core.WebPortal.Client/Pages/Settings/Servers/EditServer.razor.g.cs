#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TwoColumnWrapper;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers
{
    #line 1 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
    [global::Microsoft.AspNetCore.Authorization.AuthorizeAttribute]

#line default
#line hidden
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(global::TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/settings/servers/edit-server")]
    public partial class EditServer : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(0);
            __builder.AddComponentParameter(1, "Control", 
#nullable restore
#line 5 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                         Control.Servers_EditServer

#line default
#line hidden
#nullable disable
            );
            __builder.AddComponentParameter(2, "ShowSpinner", 
#nullable restore
#line 5 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                 _isLoading

#line default
#line hidden
#nullable disable
            );
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
#nullable restore
#line 7 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
     if(_model is not null)
    {

#line default
#line hidden
#nullable disable
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                __builder2.AddComponentParameter(5, "Model", 
#nullable restore
#line 9 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                              _model

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TwoColumnWrapper.TwoColumnWrapper>(7);
                    __builder3.AddComponentParameter(8, "LeftColumnWidth", 
#nullable restore
#line 10 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                    TwoColumnWrapperColumnWidth.TC70

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddAttribute(9, "LeftColumnContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(10);
                        __builder4.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateEditorWithLabelFor_0(__builder5, 12, 13, 
#nullable restore
#line 12 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                           () => _model.ServerName

#line default
#line hidden
#nullable disable
                            , 14, (__builder6) => {
                                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateTextInput_1(__builder6, 15, 16, 
#nullable restore
#line 14 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                             _model.ServerName

#line default
#line hidden
#nullable disable
                                , 17, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.ServerName = __value, _model.ServerName)));
                            }
                            );
                            __builder5.AddMarkupContent(18, "\r\n                        ");
                            __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateEditorWithLabelFor_2(__builder5, 19, 20, 
#nullable restore
#line 16 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                           () => _model.Comments

#line default
#line hidden
#nullable disable
                            , 21, (__builder6) => {
                                __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextAreaInput>(22);
                                __builder6.AddComponentParameter(23, "Value", 
#nullable restore
#line 18 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                    _model.Comments

#line default
#line hidden
#nullable disable
                                );
                                __builder6.AddComponentParameter(24, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.Comments = __value, _model.Comments))));
                                __builder6.CloseComponent();
                            }
                            );
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(25, "\r\n                    ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(26);
                        __builder4.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(28);
                            __builder5.AddAttribute(29, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(30, 
#nullable restore
#line 24 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                LocalizationHelper.Localize(this, "ConnectionSettings")

#line default
#line hidden
#nullable disable
                                );
                            }
                            ));
                            __builder5.AddAttribute(31, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateEditorWithLabelFor_3(__builder6, 32, 33, 
#nullable restore
#line 26 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                           () => _model.ServerUrl

#line default
#line hidden
#nullable disable
                                , 34, (__builder7) => {
                                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateTextInput_4(__builder7, 35, 36, 
#nullable restore
#line 28 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                             _model.ServerUrl

#line default
#line hidden
#nullable disable
                                    , 37, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.ServerUrl = __value, _model.ServerUrl)));
                                }
                                );
                                __builder6.AddMarkupContent(38, "\r\n                            ");
                                __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(39);
                                __builder6.AddAttribute(40, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.PasswordComponentFor>(41);
                                    __builder7.AddComponentParameter(42, "PasswordPolicyType", 
#nullable restore
#line 30 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                               PasswordPolicyType.Basic

#line default
#line hidden
#nullable disable
                                    );
                                    __builder7.AddComponentParameter(43, "Password", 
#nullable restore
#line 30 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                      _serverPassword

#line default
#line hidden
#nullable disable
                                    );
                                    __builder7.AddComponentParameter(44, "PasswordChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _serverPassword = __value, _serverPassword))));
                                    __builder7.AddComponentParameter(45, "PasswordExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => _serverPassword));
                                    __builder7.AddComponentParameter(46, "ConfirmPassword", 
#nullable restore
#line 33 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                              _serverConfirmPassword

#line default
#line hidden
#nullable disable
                                    );
                                    __builder7.AddComponentParameter(47, "ConfirmPasswordChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _serverConfirmPassword = __value, _serverConfirmPassword))));
                                    __builder7.AddComponentParameter(48, "ConfirmPasswordExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => _serverConfirmPassword));
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.CloseComponent();
                                __builder6.AddMarkupContent(49, "\r\n                            ");
                                __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(50);
                                __builder6.AddComponentParameter(51, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ChangeServerPasswordButtonHandler)));
                                __builder6.AddComponentParameter(52, "Disabled", 
#nullable restore
#line 35 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                        !string.Equals(_serverPassword, _serverConfirmPassword, StringComparison.InvariantCulture)

#line default
#line hidden
#nullable disable
                                );
                                __builder6.AddAttribute(53, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.AddContent(54, 
#nullable restore
#line 37 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                    LocalizationHelper.Localize(this, "ChangePassword")

#line default
#line hidden
#nullable disable
                                    );
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(55, "\r\n                    ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(56);
                        __builder4.AddAttribute(57, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(58);
                            __builder5.AddAttribute(59, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(60, 
#nullable restore
#line 42 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                LocalizationHelper.Localize(this, "ActiveDirectorySettings")

#line default
#line hidden
#nullable disable
                                );
                            }
                            ));
                            __builder5.AddAttribute(61, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(62);
                                __builder6.AddComponentParameter(63, "Label", 
#nullable restore
#line 44 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                        LocalizationHelper.Localize(this, "Mode")

#line default
#line hidden
#nullable disable
                                );
                                __builder6.AddAttribute(64, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.RadioEnum<TalleRex.Core.WebPortal.Dto.Settings.Servers.ActiveDirectoryAccountMode>>(65);
                                    __builder7.AddComponentParameter(66, "ItemClass", "my-1");
                                    __builder7.AddComponentParameter(67, "Inline", 
#nullable restore
#line 46 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                   false

#line default
#line hidden
#nullable disable
                                    );
                                    __builder7.AddComponentParameter(68, "SelectedItem", 
#nullable restore
#line 46 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                               _activeDirectoryAccountMode

#line default
#line hidden
#nullable disable
                                    );
                                    __builder7.AddComponentParameter(69, "SelectedItemChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<TalleRex.Core.WebPortal.Dto.Settings.Servers.ActiveDirectoryAccountMode>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<TalleRex.Core.WebPortal.Dto.Settings.Servers.ActiveDirectoryAccountMode>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _activeDirectoryAccountMode = __value, _activeDirectoryAccountMode))));
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.CloseComponent();
                                if(_activeDirectoryAccountMode == ActiveDirectoryAccountMode.On)
                                {
                                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateEditorWithLabelFor_5(__builder6, 70, 71, 
#nullable restore
#line 48 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                   () => _model.AdRootDomain

#line default
#line hidden
#nullable disable
                                    , 72, (__builder7) => {
                                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateTextInput_6(__builder7, 73, 74, 
#nullable restore
#line 50 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                     _model.AdRootDomain

#line default
#line hidden
#nullable disable
                                        , 75, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.AdRootDomain = __value, _model.AdRootDomain)));
                                    }
                                    );
                                    __builder6.AddMarkupContent(76, "\r\n                                ");
                                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateEditorWithLabelFor_7(__builder6, 77, 78, 
#nullable restore
#line 52 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                   () => _model.AdPrimaryDomainController

#line default
#line hidden
#nullable disable
                                    , 79, (__builder7) => {
                                        __builder7.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.Dropdown<System.String>>(80);
                                        __builder7.AddComponentParameter(81, "Items", 
#nullable restore
#line 54 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                   _domainControllers

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(82, "Style", 
#nullable restore
#line 54 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                    ButtonStyle.B

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(83, "IsFirstSelectedByDefault", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                                        __builder7.AddComponentParameter(84, "SelectedKey", 
#nullable restore
#line 54 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                                                         _model.AdPrimaryDomainController

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(85, "SelectedKeyChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.AdPrimaryDomainController = __value, _model.AdPrimaryDomainController))));
                                        __builder7.CloseComponent();
                                    }
                                    );
                                    __builder6.AddMarkupContent(86, "\r\n                                ");
                                    __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(87);
                                    __builder6.AddAttribute(88, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
#nullable restore
#line 57 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                         foreach(DropdownItem<string> domainController in _domainControllers)
                                        {

#line default
#line hidden
#nullable disable
                                            __builder7.OpenElement(89, "div");
                                            __builder7.AddAttribute(90, "class", "row ml-3");
                                            __builder7.OpenElement(91, "span");
                                            __builder7.AddAttribute(92, "class", "mr-2");
                                            __builder7.AddContent(93, 
#nullable restore
#line 59 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                            domainController.Label

#line default
#line hidden
#nullable disable
                                            );
                                            __builder7.CloseElement();
                                            __builder7.AddMarkupContent(94, "\r\n                                            ");
                                            __builder7.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(95);
                                            __builder7.AddComponentParameter(96, "IconClass", 
#nullable restore
#line 61 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                     IconsHelper.Class(IconUi.Cross)

#line default
#line hidden
#nullable disable
                                            );
                                            __builder7.AddComponentParameter(97, "Title", 
#nullable restore
#line 62 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                LocalizationHelper.Localize(this, "Delete")

#line default
#line hidden
#nullable disable
                                            );
                                            __builder7.AddComponentParameter(98, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, 
#nullable restore
#line 63 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                      () =>  {DeleteDomainControllerButtonHandler(domainController);}

#line default
#line hidden
#nullable disable
                                            )));
                                            __builder7.CloseComponent();
                                            __builder7.CloseElement();
#nullable restore
#line 65 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                        }

#line default
#line hidden
#nullable disable
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(99, "\r\n                                ");
                                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateEditorWithLabelFor_8(__builder6, 100, 101, 
#nullable restore
#line 67 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                   () => _model.AdDomainControllers

#line default
#line hidden
#nullable disable
                                    , 102, (__builder7) => {
                                        __builder7.OpenElement(103, "div");
                                        __builder7.AddAttribute(104, "class", "row");
                                        __builder7.OpenElement(105, "div");
                                        __builder7.AddAttribute(106, "class", "col-10");
                                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateTextInput_9(__builder7, 107, 108, 
#nullable restore
#line 70 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                     _newDomainController

#line default
#line hidden
#nullable disable
                                        , 109, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _newDomainController = __value, _newDomainController)));
                                        __builder7.CloseElement();
                                        __builder7.AddMarkupContent(110, "\r\n                                        ");
                                        __builder7.OpenElement(111, "div");
                                        __builder7.AddAttribute(112, "class", "col-2");
                                        __builder7.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(113);
                                        __builder7.AddComponentParameter(114, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, AddDomainControllerButtonHandler)));
                                        __builder7.AddAttribute(115, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.AddContent(116, 
#nullable restore
#line 73 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                            LocalizationHelper.Localize(this, "Add")

#line default
#line hidden
#nullable disable
                                            );
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                        __builder7.CloseElement();
                                        __builder7.CloseElement();
                                    }
                                    );
                                    __builder6.AddMarkupContent(117, "\r\n                                ");
                                    __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(118);
                                    __builder6.AddAttribute(119, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateCheckBoxFor_10(__builder7, 120, 121, "form-label", 122, 
#nullable restore
#line 77 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                          () => _model.AdSslEnabled

#line default
#line hidden
#nullable disable
                                        , 123, 
#nullable restore
#line 78 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                         _model.AdSslEnabled

#line default
#line hidden
#nullable disable
                                        , 124, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.AdSslEnabled = __value, _model.AdSslEnabled)));
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(125, "\r\n                                ");
                                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateEditorWithLabelFor_11(__builder6, 126, 127, 
#nullable restore
#line 81 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                   () => _model.AdAuthenticationType

#line default
#line hidden
#nullable disable
                                    , 128, (__builder7) => {
                                        __builder7.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownEnum<TalleRex.Core.WebPortal.Dto.Settings.Servers.ActiveDirectoryAuthType>>(129);
                                        __builder7.AddComponentParameter(130, "Style", 
#nullable restore
#line 83 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                    ButtonStyle.B

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(131, "Value", 
#nullable restore
#line 84 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                       _activeDirectoryAuthType

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(132, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<TalleRex.Core.WebPortal.Dto.Settings.Servers.ActiveDirectoryAuthType>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<TalleRex.Core.WebPortal.Dto.Settings.Servers.ActiveDirectoryAuthType>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _activeDirectoryAuthType = __value, _activeDirectoryAuthType))));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(133, "\r\n                                    ");
                                        __builder7.OpenComponent<global::TalleRex.Core.WebPortal.Components.Popover.Popover>(134);
                                        __builder7.AddComponentParameter(135, "RenderInComponent", 
#nullable restore
#line 86 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                    true

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(136, "IsHtml", 
#nullable restore
#line 86 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                           true

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(137, "Placement", 
#nullable restore
#line 86 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                                        PopoverPlacement.RightTop

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(138, "Trigger", "hover focus");
                                        __builder7.AddAttribute(139, "PopoverContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenElement(140, "span");
                                            __builder8.OpenElement(141, "strong");
                                            __builder8.AddContent(142, 
#nullable restore
#line 88 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                  LocalizationHelper.Localize(this, "None")

#line default
#line hidden
#nullable disable
                                            );
                                            __builder8.CloseElement();
                                            __builder8.AddContent(143, 
#nullable restore
#line 88 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                               LocalizationHelper.Localize(this, "NonePopoverContent")

#line default
#line hidden
#nullable disable
                                            );
                                            __builder8.CloseElement();
                                            __builder8.AddMarkupContent(144, "\r\n                                            ");
                                            __builder8.OpenElement(145, "span");
                                            __builder8.OpenElement(146, "strong");
                                            __builder8.AddContent(147, 
#nullable restore
#line 89 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                  LocalizationHelper.Localize(this, "Secure")

#line default
#line hidden
#nullable disable
                                            );
                                            __builder8.CloseElement();
                                            __builder8.AddContent(148, 
#nullable restore
#line 89 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                LocalizationHelper.Localize(this, "SecurePopoverContent")

#line default
#line hidden
#nullable disable
                                            );
                                            __builder8.CloseElement();
                                        }
                                        ));
                                        __builder7.AddAttribute(149, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                            __builder8.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(150);
                                            __builder8.AddComponentParameter(151, "IconClass", 
#nullable restore
#line 90 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                     IconsHelper.Class(IconUi.Info)

#line default
#line hidden
#nullable disable
                                            );
                                            __builder8.AddComponentParameter(152, "Title", 
#nullable restore
#line 90 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                             LocalizationHelper.Localize(this, "Info")

#line default
#line hidden
#nullable disable
                                            );
                                            __builder8.CloseComponent();
                                        }
                                        ));
                                        __builder7.CloseComponent();
                                    }
                                    );
                                    __builder6.AddMarkupContent(153, "\r\n                                ");
                                    __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(154);
                                    __builder6.AddAttribute(155, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(156);
                                        __builder7.AddComponentParameter(157, "Label", 
#nullable restore
#line 93 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                     LocalizationHelper.Localize(this, "AppPoolUserCredentials")

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(158, "LabelClass", "form-label");
                                        __builder7.AddComponentParameter(159, "Checked", 
#nullable restore
#line 94 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                 _appPoolUserCredentials

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(160, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Boolean>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _appPoolUserCredentials = __value, _appPoolUserCredentials))));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
#nullable restore
#line 96 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                 if(!_appPoolUserCredentials)
                                {

#line default
#line hidden
#nullable disable
                                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateEditorWithLabelFor_12(__builder6, 161, 162, 
#nullable restore
#line 98 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                               () => _model.AdRootDomain

#line default
#line hidden
#nullable disable
                                    , 163, (__builder7) => {
                                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateTextInput_13(__builder7, 164, 165, 
#nullable restore
#line 100 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                 _model.AdRootDomain

#line default
#line hidden
#nullable disable
                                        , 166, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.AdRootDomain = __value, _model.AdRootDomain)));
                                    }
                                    );
                                    __builder6.AddMarkupContent(167, "\r\n                                    ");
                                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateEditorWithLabelFor_14(__builder6, 168, 169, 
#nullable restore
#line 102 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                               () => _model.AdUsername

#line default
#line hidden
#nullable disable
                                    , 170, (__builder7) => {
                                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer.TypeInference.CreateTextInput_15(__builder7, 171, 172, 
#nullable restore
#line 104 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                 _model.AdUsername

#line default
#line hidden
#nullable disable
                                        , 173, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _model.AdUsername = __value, _model.AdUsername)));
                                    }
                                    );
                                    __builder6.AddMarkupContent(174, "\r\n                                    ");
                                    __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(175);
                                    __builder6.AddAttribute(176, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.PasswordComponentFor>(177);
                                        __builder7.AddComponentParameter(178, "PasswordPolicyType", 
#nullable restore
#line 106 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                   PasswordPolicyType.Basic

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(179, "Password", 
#nullable restore
#line 106 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                          _activeDirectoryPassword

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(180, "PasswordChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _activeDirectoryPassword = __value, _activeDirectoryPassword))));
                                        __builder7.AddComponentParameter(181, "PasswordExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => _activeDirectoryPassword));
                                        __builder7.AddComponentParameter(182, "ConfirmPassword", 
#nullable restore
#line 109 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                              _activeDirectoryConfirmPassword

#line default
#line hidden
#nullable disable
                                        );
                                        __builder7.AddComponentParameter(183, "ConfirmPasswordChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _activeDirectoryConfirmPassword = __value, _activeDirectoryConfirmPassword))));
                                        __builder7.AddComponentParameter(184, "ConfirmPasswordExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<System.String>>>(() => _activeDirectoryConfirmPassword));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                    __builder6.AddMarkupContent(185, "\r\n                                    ");
                                    __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(186);
                                    __builder6.AddComponentParameter(187, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ChangeAdPasswordButtonHandler)));
                                    __builder6.AddComponentParameter(188, "Disabled", 
#nullable restore
#line 111 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                        !string.Equals(_activeDirectoryPassword, _activeDirectoryConfirmPassword, StringComparison.InvariantCulture)

#line default
#line hidden
#nullable disable
                                    );
                                    __builder6.AddAttribute(189, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.AddContent(190, 
#nullable restore
#line 113 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                        LocalizationHelper.Localize(this, "ChangePassword")

#line default
#line hidden
#nullable disable
                                        );
                                    }
                                    ));
                                    __builder6.CloseComponent();
#nullable restore
#line 115 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                }

#line default
#line hidden
#nullable disable
                                }
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(191, "\r\n                    ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(192);
                        __builder4.AddAttribute(193, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServerComponents.ServerIpAddresses>(194);
                            __builder5.AddComponentParameter(195, "ServerId", 
#nullable restore
#line 119 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                         ServerId

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(196, "\r\n\r\n                    ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(197);
                        __builder4.AddAttribute(198, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServerComponents.ServerServices>(199);
                            __builder5.AddComponentParameter(200, "ServerId", 
#nullable restore
#line 123 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                         ServerId

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(201, "\r\n\r\n                    ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(202);
                        __builder4.AddAttribute(203, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CollapsedPanel>(204);
                            __builder5.AddAttribute(205, "Header", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(206, 
#nullable restore
#line 127 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                LocalizationHelper.Localize(this, "DNS")

#line default
#line hidden
#nullable disable
                                );
                            }
                            ));
                            __builder5.AddAttribute(207, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Server.GlobalDNSRecords>(208);
                                __builder6.AddComponentParameter(209, "ServerId", 
#nullable restore
#line 129 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                               ServerId

#line default
#line hidden
#nullable disable
                                );
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.AddAttribute(210, "RightColumnContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(211);
                        __builder4.AddAttribute(212, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServerComponents.ServerTools>(213);
                            __builder5.AddComponentParameter(214, "ServerId", 
#nullable restore
#line 136 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                         ServerId

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(215, "\r\n\r\n                    ");
                        __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(216);
                        __builder4.AddAttribute(217, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServerComponents.ServerInfo>(218);
                            __builder5.AddComponentParameter(219, "ServerId", 
#nullable restore
#line 140 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                         ServerId

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(220, "\r\n            ");
                    __builder3.OpenElement(221, "div");
                    __builder3.AddAttribute(222, "class", "d-flex");
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel>(223);
                    __builder3.AddComponentParameter(224, "ShowSaveButton", 
#nullable restore
#line 145 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                           true

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(225, "ShowSaveAndExitButton", 
#nullable restore
#line 145 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                         true

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(226, "ShowCancelAndExitButton", 
#nullable restore
#line 145 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                            true

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(227, "ShowDeleteButton", 
#nullable restore
#line 145 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
                                                                                                          true

#line default
#line hidden
#nullable disable
                    );
                    __builder3.AddComponentParameter(228, "OnSaveClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, UpdateServer)));
                    __builder3.AddComponentParameter(229, "OnSaveAndExitClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, UpdateServerAndExit)));
                    __builder3.AddComponentParameter(230, "OnDeleteClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, DeleteServer)));
                    __builder3.AddComponentParameter(231, "OnCancelAndExitClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, NavigateToServerIndex)));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                }
                ));
                __builder2.CloseComponent();
#nullable restore
#line 147 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
    }

#line default
#line hidden
#nullable disable
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 149 "E:\TalleRex\BR\src\TalleRex.Core.WebPortal.Client\Pages\Settings\Servers\EditServer.razor"
       
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int ServerId { get; set; }

    // Services
    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    [Inject]
    private IServerController ServerController { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    private ActiveDirectoryAccountMode _activeDirectoryAccountMode;
    private List<DropdownItem<string>> _domainControllers;
    private ActiveDirectoryAuthType? _activeDirectoryAuthType;
    private bool _appPoolUserCredentials;
    private ServerInfoEntryUi _model;
    private bool _isLoading;

    private string _serverPassword;
    private string _serverConfirmPassword;
    private string _activeDirectoryPassword;
    private string _activeDirectoryConfirmPassword;
    private string _newDomainController;

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;

        try
        {
            _model                    = await ServerController.GetServerById(ServerId);
            _activeDirectoryAccountMode = _model.AdEnabled ? ActiveDirectoryAccountMode.On : ActiveDirectoryAccountMode.Off;
            _domainControllers          = GetDomainControllers(_model.AdDomainControllers);
            _activeDirectoryAuthType    = Enum.TryParse<ActiveDirectoryAuthType>(_model.AdAuthenticationType, out var authType) ? authType : ActiveDirectoryAuthType.None;
            _appPoolUserCredentials     = string.IsNullOrEmpty(_model.AdUsername);

            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private static List<DropdownItem<string>> GetDomainControllers(string domainControllers)
    {
        var dropdownItems = new List<DropdownItem<string>>();
        if(string.IsNullOrEmpty(domainControllers)) { return dropdownItems; }
        var dcs = domainControllers.Split(",");
        if(!dcs.Any()) { return dropdownItems; };

        return dcs.Select(x => new DropdownItem<string>(x, x)).ToList();
    }

    private async Task ChangeServerPasswordButtonHandler()
    {
        if(string.IsNullOrEmpty(_serverPassword)) { return; }

        try
        {
            _isLoading = true;
             await ServerController.UpdateServerConnectionPassword(ServerId, _serverPassword);
             await JsHelper.ToastSuccess(JsRuntime, LocalizationHelper.Localize(this, "ServerPasswordUpdated"));
             await CheckServerHealth();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
        finally
        {
            _isLoading = false;
        }
    }
    private async Task CheckServerHealth()
    {
        try
        {
            await ServerController.CheckHealth(ServerId);
        }
        catch (Exception)
        {
            await JsHelper.ToastError(JsRuntime, LocalizationHelper.Localize(this, "ServerAuthFailed"));
        }
    }

    private void AddDomainControllerButtonHandler()
    {
        if(string.IsNullOrEmpty(_newDomainController)) { return; }

        _domainControllers.Add(new DropdownItem<string>(_newDomainController, _newDomainController));
        _newDomainController = string.Empty;
    }

    private void DeleteDomainControllerButtonHandler(DropdownItem<string> domainController)
    {
        _domainControllers.Remove(domainController);
    }

    private async Task ChangeAdPasswordButtonHandler()
    {
        if (string.IsNullOrEmpty(_activeDirectoryPassword)) { return; }

        try
        {
            await ServerController.UpdateServerAdPassword(ServerId, _activeDirectoryPassword);
            await JsHelper.ToastSuccess(JsRuntime, LocalizationHelper.Localize(this, "AdPasswordUpdated"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
    }

    private async Task UpdateServerAndExit()
    {
        if(await UpdateServer()) { NavigateToServerIndex(); }
    }

    private async Task<bool> UpdateServer()
    {
        _model.AdEnabled = _activeDirectoryAccountMode == ActiveDirectoryAccountMode.On;
        _model.AdDomainControllers = string.Join(',', _domainControllers.Select(x => x.Label));
        _model.AdAuthenticationType = _activeDirectoryAuthType.ToString();

        // Clear user credentials if ApppPool creds are used
        if(_appPoolUserCredentials)
        {
            _model.AdUsername = string.Empty;
        }

        _model.Password = !string.IsNullOrEmpty(_serverPassword) && string.Equals(_serverPassword, _serverConfirmPassword, StringComparison.InvariantCulture) ? _serverPassword : null;
        _model.AdPassword = !_appPoolUserCredentials && !string.IsNullOrEmpty(_activeDirectoryPassword) ? _activeDirectoryPassword : null;

        try
        {
            await ServerController.UpdateServer(_model);

            // Clear stored password if ApppPool creds are used
            if(_appPoolUserCredentials)
            { await ServerController.UpdateServerAdPassword(ServerId, string.Empty); }

            await JsHelper.ToastSuccess(JsRuntime, LocalizationHelper.Localize(this, "UpdateSuccess"));
            return true;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e, LocalizationHelper.Localize(this, "UpdateError"));
            return false;
        }
    }

    private async Task DeleteServer()
    {
        try
        {
            if(!await JsHelper.Confirm(JsRuntime, LocalizationHelper.Localize(this, "ConfirmDelete"))) { return; }
            await ServerController.DeleteServer(ServerId);
            await JsHelper.ToastSuccess(JsRuntime);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e, LocalizationHelper.Localize(this, "DeleteError"));
        }
        NavigateToServerIndex();
    }

    private void NavigateToServerIndex() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Servers_Index), false);

#line default
#line hidden
#nullable disable
    }
}
namespace __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.EditServer
{
    #line hidden
    internal static class TypeInference
    {
        public static void CreateEditorWithLabelFor_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInputFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Text", __arg0);
        __builder.AddComponentParameter(__seq1, "TextChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_2<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_3<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_4<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInputFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Text", __arg0);
        __builder.AddComponentParameter(__seq1, "TextChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_5<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_6<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInputFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Text", __arg0);
        __builder.AddComponentParameter(__seq1, "TextChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_7<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_8<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_9<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInputFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Text", __arg0);
        __builder.AddComponentParameter(__seq1, "TextChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateCheckBoxFor_10<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg1, int __seq2, TValue __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg3)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.CheckBoxFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "LabelClass", __arg0);
        __builder.AddComponentParameter(__seq1, "For", __arg1);
        __builder.AddComponentParameter(__seq2, "Checked", __arg2);
        __builder.AddComponentParameter(__seq3, "CheckedChanged", __arg3);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_11<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_12<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_13<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInputFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Text", __arg0);
        __builder.AddComponentParameter(__seq1, "TextChanged", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateEditorWithLabelFor_14<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "For", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        public static void CreateTextInput_15<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg1)
        {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInputFor<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Text", __arg0);
        __builder.AddComponentParameter(__seq1, "TextChanged", __arg1);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
