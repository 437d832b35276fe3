#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    #line hidden
    using System;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using TalleRex.Core.WebPortal.Client;
    using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
    using TalleRex.Core.WebPortal.Client.Services;
    using TalleRex.Core.WebPortal.Components;
    using TalleRex.Core.WebPortal.Components.FormControls;
    using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
    using TalleRex.Core.WebPortal.Components.FormGroups;
    using TalleRex.Core.WebPortal.Components.Tabs;
    using TalleRex.Core.WebPortal.Client.Shared;
    using TalleRex.Core.WebPortal.Client.Shared.Account;
    using TalleRex.Core.WebPortal.Controllers;
    using TalleRex.Core.WebPortal.Dto;
    using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
    using TalleRex.Core.WebPortal.Shared;
    using TalleRex.Core.WebPortal.Shared.Helpers;
    using TalleRex.Core.WebPortal.Shared.Services;
    #line default
    #line hidden
    #nullable restore
    public class MaxPasswordAge : ScheduleTaskBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
            __builder.AddComponentParameter(1, "Label", (string)(
#nullable restore
#line (10,18)-(10,97) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "EmailAddressesToNotify")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(3);
                __builder2.AddAttribute(4, "Value", _emailAddressesToNotify);
                __builder2.AddAttribute(5, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _emailAddressesToNotify = __value, _emailAddressesToNotify)));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(6, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(7);
            __builder.AddComponentParameter(8, "Label", (string)(
#nullable restore
#line (13,18)-(13,91) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "Minimumlength")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(10);
                __builder2.AddAttribute(11, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(12);
                    __builder3.AddAttribute(13, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(14, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 16 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(15, "SelectedValue", _minimumLengthIsMore);
                    __builder3.AddAttribute(16, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _minimumLengthIsMore = __value, _minimumLengthIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(17, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(18);
                    __builder3.AddAttribute(19, "Value", _minimumLength);
                    __builder3.AddAttribute(20, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _minimumLength = __value, _minimumLength)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(21, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(22);
            __builder.AddComponentParameter(23, "Label", (string)(
#nullable restore
#line (19,18)-(19,91) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "MaximumLength")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(24, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(25);
                __builder2.AddAttribute(26, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(27);
                    __builder3.AddAttribute(28, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(29, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 21 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(30, "SelectedValue", _maximumLengthIsMore);
                    __builder3.AddAttribute(31, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _maximumLengthIsMore = __value, _maximumLengthIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(32, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(33);
                    __builder3.AddAttribute(34, "Value", _maximumLength);
                    __builder3.AddAttribute(35, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _maximumLength = __value, _maximumLength)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(36, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(37);
            __builder.AddComponentParameter(38, "Label", (string)(
#nullable restore
#line (25,18)-(25,97) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "EnforcePasswordHistory")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(39, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(40);
                __builder2.AddAttribute(41, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(42);
                    __builder3.AddAttribute(43, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(44, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 27 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(45, "SelectedValue", _enforcePasswordHistoryIsMore);
                    __builder3.AddAttribute(46, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _enforcePasswordHistoryIsMore = __value, _enforcePasswordHistoryIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(47, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(48);
                    __builder3.AddAttribute(49, "Value", _enforcePasswordHistory);
                    __builder3.AddAttribute(50, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _enforcePasswordHistory = __value, _enforcePasswordHistory)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(51, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(52);
            __builder.AddComponentParameter(53, "Label", (string)(
#nullable restore
#line (31,18)-(31,90) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "NotificationDays")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(54, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(55);
                __builder2.AddAttribute(56, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(57);
                    __builder3.AddAttribute(58, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(59, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 33 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(60, "SelectedValue", _notificationDaysIsMore);
                    __builder3.AddAttribute(61, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notificationDaysIsMore = __value, _notificationDaysIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(62, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(63);
                    __builder3.AddAttribute(64, "Value", _notificationDays);
                    __builder3.AddAttribute(65, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _notificationDays = __value, _notificationDays)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(66, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(67);
            __builder.AddComponentParameter(68, "Label", (string)(
#nullable restore
#line (37,18)-(37,92) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "MaxPasswordAge")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(69, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(70);
                __builder2.AddAttribute(71, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(72);
                    __builder3.AddAttribute(73, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(74, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 39 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(75, "SelectedValue", _maxPasswordAgeIsMore);
                    __builder3.AddAttribute(76, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _maxPasswordAgeIsMore = __value, _maxPasswordAgeIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(77, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(78);
                    __builder3.AddAttribute(79, "Value", _maxPasswordAge);
                    __builder3.AddAttribute(80, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _maxPasswordAge = __value, _maxPasswordAge)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(81, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(82);
            __builder.AddComponentParameter(83, "Label", (string)(
#nullable restore
#line (43,18)-(43,92) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "MinPasswordAge")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(84, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(85);
                __builder2.AddAttribute(86, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(87);
                    __builder3.AddAttribute(88, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(89, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 45 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(90, "SelectedValue", _minPasswordAgeIsMore);
                    __builder3.AddAttribute(91, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _minPasswordAgeIsMore = __value, _minPasswordAgeIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(92, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(93);
                    __builder3.AddAttribute(94, "Value", _minPasswordAge);
                    __builder3.AddAttribute(95, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _minPasswordAge = __value, _minPasswordAge)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(96, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(97);
            __builder.AddAttribute(98, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(99);
                __builder2.AddComponentParameter(100, "Label", (string)(
#nullable restore
#line (50,24)-(50,108) 6 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "SendPasswordChangeNotification")

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(101, "Checked", (bool)(
#nullable restore
#line (50,130)-(50,163) 6 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
_sendPasswordChangeNotification

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(102, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _sendPasswordChangeNotification = __value, _sendPasswordChangeNotification))));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(103, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(104);
            __builder.AddAttribute(105, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(106);
                __builder2.AddComponentParameter(107, "Label", (string)(
#nullable restore
#line (53,24)-(53,100) 6 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "EnableLockoutSettings")

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(108, "Checked", (bool)(
#nullable restore
#line (53,122)-(53,149) 6 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
_enableLockoutSettings

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(109, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _enableLockoutSettings = __value, _enableLockoutSettings))));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(110, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(111);
            __builder.AddComponentParameter(112, "Label", (string)(
#nullable restore
#line (56,18)-(56,94) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "AccountLockoutDuration")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(113, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(114);
                __builder2.AddAttribute(115, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(116);
                    __builder3.AddAttribute(117, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(118, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 58 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(119, "SelectedValue", _accountLockoutDurationIsMore);
                    __builder3.AddAttribute(120, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _accountLockoutDurationIsMore = __value, _accountLockoutDurationIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(121, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(122);
                    __builder3.AddAttribute(123, "Value", _accountLockoutDuration);
                    __builder3.AddAttribute(124, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _accountLockoutDuration = __value, _accountLockoutDuration)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(125, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(126);
            __builder.AddComponentParameter(127, "Label", (string)(
#nullable restore
#line (62,18)-(62,95) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "AccountLockoutThreshold")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(128, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(129);
                __builder2.AddAttribute(130, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(131);
                    __builder3.AddAttribute(132, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(133, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 64 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(134, "SelectedValue", _accountLockoutThresholdIsMore);
                    __builder3.AddAttribute(135, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _accountLockoutThresholdIsMore = __value, _accountLockoutThresholdIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(136, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(137);
                    __builder3.AddAttribute(138, "Value", _accountLockoutThreshold);
                    __builder3.AddAttribute(139, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _accountLockoutThreshold = __value, _accountLockoutThreshold)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(140, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(141);
            __builder.AddComponentParameter(142, "Label", (string)(
#nullable restore
#line (68,18)-(68,104) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "ResetAccountLockoutCounterAfter")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(143, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(144);
                __builder2.AddAttribute(145, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(146);
                    __builder3.AddAttribute(147, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(148, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 70 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(149, "SelectedValue", _resetAccountLockoutCounterAfterIsMore);
                    __builder3.AddAttribute(150, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _resetAccountLockoutCounterAfterIsMore = __value, _resetAccountLockoutCounterAfterIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(151, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(152);
                    __builder3.AddAttribute(153, "Value", _resetAccountLockoutCounterAfter);
                    __builder3.AddAttribute(154, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _resetAccountLockoutCounterAfter = __value, _resetAccountLockoutCounterAfter)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(155, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.FormGroup>(156);
            __builder.AddAttribute(157, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CheckBox>(158);
                __builder2.AddComponentParameter(159, "Label", (string)(
#nullable restore
#line (74,24)-(74,104) 6 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "EnablePasswordComplexity")

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(160, "Checked", (bool)(
#nullable restore
#line (74,126)-(74,155) 6 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
_enablePasswordComplexity

#line default
#line hidden
#nullable disable
                ));
                __builder2.AddComponentParameter(161, "CheckedChanged", (Microsoft.AspNetCore.Components.EventCallback<System.Boolean>)(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _enablePasswordComplexity = __value, _enablePasswordComplexity))));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(162, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(163);
            __builder.AddComponentParameter(164, "Label", (string)(
#nullable restore
#line (77,18)-(77,94) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "UppercaseLetters")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(165, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(166);
                __builder2.AddAttribute(167, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(168);
                    __builder3.AddAttribute(169, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(170, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 79 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(171, "SelectedValue", _uppercaseLettersIsMore);
                    __builder3.AddAttribute(172, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _uppercaseLettersIsMore = __value, _uppercaseLettersIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(173, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(174);
                    __builder3.AddAttribute(175, "Value", _uppercaseLetters);
                    __builder3.AddAttribute(176, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _uppercaseLetters = __value, _uppercaseLetters)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(177, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(178);
            __builder.AddComponentParameter(179, "Label", (string)(
#nullable restore
#line (83,18)-(83,86) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "Numbers")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(180, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(181);
                __builder2.AddAttribute(182, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(183);
                    __builder3.AddAttribute(184, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(185, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 85 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(186, "SelectedValue", _numbersIsMore);
                    __builder3.AddAttribute(187, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _numbersIsMore = __value, _numbersIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(188, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(189);
                    __builder3.AddAttribute(190, "Value", _numbers);
                    __builder3.AddAttribute(191, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _numbers = __value, _numbers)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(192, "\r\n\r\n");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(193);
            __builder.AddComponentParameter(194, "Label", (string)(
#nullable restore
#line (89,18)-(89,101) 8 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MaxPasswordAge>(this, "NonAlphanumericSymbols")

#line default
#line hidden
#nullable disable
            ));
            __builder.AddAttribute(195, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TrailingContentWrapper>(196);
                __builder2.AddAttribute(197, "Body", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>>(198);
                    __builder3.AddAttribute(199, "Class", "input-group-prepend styled-as-input");
                    __builder3.AddAttribute(200, "Items", TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<string>(
#nullable restore
#line 91 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
                          GetComparisonSigns()

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(201, "SelectedValue", _nonAlphanumericSymbolsIsMore);
                    __builder3.AddAttribute(202, "SelectedValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _nonAlphanumericSymbolsIsMore = __value, _nonAlphanumericSymbolsIsMore)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(203, "TrailingContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(204);
                    __builder3.AddAttribute(205, "Value", _nonAlphanumericSymbols);
                    __builder3.AddAttribute(206, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _nonAlphanumericSymbols = __value, _nonAlphanumericSymbols)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
#nullable restore
#line 99 "D:\VSCode\TalleRexAutotasks\TalleRex.Core.WebPortal\Client\Pages\Account\ScheduledTasks\AddEdit\ScheduleTasks\MaxPasswordAge.razor"
       
    private const string EmailAddressesToNotify = "EMAIL_ADDRESSES_TO_NOTIFY";
    
    private const string MinimumLengthIsMore = "MINIMUM_LENGTH_IS_MORE";
    private const string MinimumLength = "MINIMUM_LENGTH";
    private const string MaximumLengthIsMore = "MAXIMUM_LENGTH_IS_MORE";
    private const string MaximumLength = "MAXIMUM_LENGTH";
    private const string EnforcePasswordHistoryIsMore = "ENFORCE_PASSWORD_HISTORY_IS_MORE";
    private const string EnforcePasswordHistory = "ENFORCE_PASSWORD_HISTORY";
    private const string NotificationDaysIsMore = "NOTIFICATION_DAYS_IS_MORE";
    private const string NotificationDays = "NOTIFICATION_DAYS";
    private const string MaxPasswordAgeIsMore = "MAX_PASSWORD_AGE_IS_MORE";
    private const string MaximumPasswordAge = "MAX_PASSWORD_AGE";
    private const string MinPasswordAgeIsMore = "MIN_PASSWORD_AGE_IS_MORE";
    private const string MinPasswordAge = "MIN_PASSWORD_AGE";
    
    private const string SendPasswordChangeNotification = "SEND_PASSWORD_CHANGE_NOTIFICATION";
    
    private const string EnableLockoutSettings = "ENABLE_LOCKOUT_SETTINGS";
    private const string AccountLockoutDurationIsMore = "ACCOUNT_LOCKOUT_DURATION_IS_MORE";
    private const string AccountLockoutDuration = "ACCOUNT_LOCKOUT_DURATION";
    private const string AccountLockoutThresholdIsMore = "ACCOUNT_LOCKOUT_THRESHOLD_IS_MORE";
    private const string AccountLockoutThreshold = "ACCOUNT_LOCKOUT_THRESHOLD";
    private const string ResetAccountLockoutCounterAfterIsMore = "RESET_ACCOUNT_LOCKOUT_COUNTER_AFTER_IS_MORE";
    private const string ResetAccountLockoutCounterAfter = "RESET_ACCOUNT_LOCKOUT_COUNTER_AFTER";
    
    private const string EnablePasswordComplexity = "ENABLE_PASSWORD_COMPLEXITY";
    private const string UppercaseLettersIsMore = "UPPERCASE_LETTERS_IS_MORE";
    private const string UppercaseLetters = "UPPERCASE_LETTERS";
    private const string NumbersIsMore = "NUMBERS_IS_MORE";
    private const string Numbers = "NUMBERS";
    private const string NonAlphanumericSymbolsIsMore = "NON_ALPHANUMERIC_SYMBOLS_IS_MORE";
    private const string NonAlphanumericSymbols = "NON_ALPHANUMERIC_SYMBOLS";
    
    private string _emailAddressesToNotify;

    private string _minimumLengthIsMore;
    private int _minimumLength;
    private string _maximumLengthIsMore;
    private int _maximumLength;
    private string _enforcePasswordHistoryIsMore;
    private int _enforcePasswordHistory;
    private string _notificationDaysIsMore;
    private int _notificationDays;
    private string _maxPasswordAgeIsMore;
    private int _maxPasswordAge;
    private string _minPasswordAgeIsMore;
    private int _minPasswordAge;
    
    private bool _sendPasswordChangeNotification;
    
    private bool _enableLockoutSettings;
    private string _accountLockoutDurationIsMore;
    private int _accountLockoutDuration;
    private string _accountLockoutThresholdIsMore;
    private int _accountLockoutThreshold;
    private string _resetAccountLockoutCounterAfterIsMore;
    private int _resetAccountLockoutCounterAfter;
    
    private bool _enablePasswordComplexity;
    private string _uppercaseLettersIsMore;
    private int _uppercaseLetters;
    private string _numbersIsMore;
    private int _numbers;
    private string _nonAlphanumericSymbolsIsMore;
    private int _nonAlphanumericSymbols;

    public override string TaskId { get; } = "SCHEDULE_TASK_MAX_PASSWORD_AGE_REPORT";
    
    protected override void OnInitialized()
    {
        SetDefaultComparisonSign();
        
        base.OnInitialized();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _emailAddressesToNotify = SetStringParameter(EmailAddressesToNotify);

        _minimumLengthIsMore = SetStringParameter(MinimumLengthIsMore);
        _minimumLength = SetIntegerParameter(MinimumLength);
        _maximumLengthIsMore = SetStringParameter(MaximumLengthIsMore);
        _maximumLength = SetIntegerParameter(MaximumLength);
        _enforcePasswordHistoryIsMore = SetStringParameter(EnforcePasswordHistoryIsMore);
        _enforcePasswordHistory = SetIntegerParameter(EnforcePasswordHistory);
        _notificationDaysIsMore = SetStringParameter(NotificationDaysIsMore);
        _notificationDays = SetIntegerParameter(NotificationDays);
        _maxPasswordAgeIsMore = SetStringParameter(MaxPasswordAgeIsMore);
        _maxPasswordAge = SetIntegerParameter(MaximumPasswordAge);
        _minPasswordAgeIsMore = SetStringParameter(MinPasswordAgeIsMore);
        _minPasswordAge = SetIntegerParameter(MinPasswordAge);
        
        _sendPasswordChangeNotification = SetBooleanParameter(SendPasswordChangeNotification);
        
        _enableLockoutSettings = SetBooleanParameter(EnableLockoutSettings);
        _accountLockoutDurationIsMore = SetStringParameter(AccountLockoutDurationIsMore);
        _accountLockoutDuration = SetIntegerParameter(AccountLockoutDuration);
        _accountLockoutThresholdIsMore = SetStringParameter(AccountLockoutThresholdIsMore);
        _accountLockoutThreshold = SetIntegerParameter(AccountLockoutThreshold);
        _resetAccountLockoutCounterAfterIsMore = SetStringParameter(ResetAccountLockoutCounterAfterIsMore);
        _resetAccountLockoutCounterAfter = SetIntegerParameter(ResetAccountLockoutCounterAfter);
        
        _enablePasswordComplexity = SetBooleanParameter(EnablePasswordComplexity);
        _uppercaseLettersIsMore = SetStringParameter(UppercaseLettersIsMore);
        _uppercaseLetters = SetIntegerParameter(UppercaseLetters);
        _numbersIsMore = SetStringParameter(NumbersIsMore);
        _numbers = SetIntegerParameter(Numbers);
        _nonAlphanumericSymbolsIsMore = SetStringParameter(NonAlphanumericSymbolsIsMore);
        _nonAlphanumericSymbols = SetIntegerParameter(NonAlphanumericSymbols);
        
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailAddressesToNotifyParameter = GetParameter(_emailAddressesToNotify, EmailAddressesToNotify);

        var minimumLengthIsMoreParameter = GetParameter(_minimumLengthIsMore, MinimumLengthIsMore);
        var minimumLengthParameter = GetParameter(_minimumLength, MinimumLength);
        var maximumLengthIsMoreParameter = GetParameter(_maximumLengthIsMore, MaximumLengthIsMore);
        var maximumLengthParameter = GetParameter(_maximumLength, MaximumLength);
        var enforcePasswordHistoryIsMoreParameter = GetParameter(_enforcePasswordHistoryIsMore, EnforcePasswordHistoryIsMore);
        var enforcePasswordHistoryParameter = GetParameter(_enforcePasswordHistory, EnforcePasswordHistory);
        var notificationDaysIsMoreParameter = GetParameter(_notificationDaysIsMore, NotificationDaysIsMore);
        var notificationDaysParameter = GetParameter(_notificationDays, NotificationDays);
        var maxPasswordAgeIsMoreParameter = GetParameter(_maxPasswordAgeIsMore, MaxPasswordAgeIsMore);
        var maxPasswordAgeParameter = GetParameter(_maxPasswordAge, MaximumPasswordAge);
        var minPasswordAgeIsMoreParameter = GetParameter(_minPasswordAgeIsMore, MinPasswordAgeIsMore);
        var minPasswordAgeParameter = GetParameter(_minPasswordAge, MinPasswordAge);
        
        var sendPasswordChangeNotificationParameter = GetParameter(_sendPasswordChangeNotification, SendPasswordChangeNotification);
        
        var enableLockoutSettingsParameter = GetParameter(_enableLockoutSettings, EnableLockoutSettings);
        var accountLockoutDurationIsMoreParameter = GetParameter(_accountLockoutDurationIsMore, AccountLockoutDurationIsMore);
        var accountLockoutDurationParameter = GetParameter(_accountLockoutDuration, AccountLockoutDuration);
        var accountLockoutThresholdIsMoreParameter = GetParameter(_accountLockoutThresholdIsMore, AccountLockoutThresholdIsMore);
        var accountLockoutThresholdParameter = GetParameter(_accountLockoutThreshold, AccountLockoutThreshold);
        var resetAccountLockoutCounterIsMoreParameterAs = GetParameter(_resetAccountLockoutCounterAfterIsMore, ResetAccountLockoutCounterAfterIsMore);
        var resetAccountLockoutCounterAfterParameter = GetParameter(_resetAccountLockoutCounterAfter, ResetAccountLockoutCounterAfter);
        
        var enablePasswordComplexityParameter = GetParameter(_enablePasswordComplexity, EnablePasswordComplexity);
        var uppercaseLettersIsMoreParameter = GetParameter(_uppercaseLettersIsMore, UppercaseLettersIsMore);
        var uppercaseLettersParameter = GetParameter(_uppercaseLetters, UppercaseLetters);
        var numbersIsMoreParameter = GetParameter(_numbersIsMore, NumbersIsMore);
        var numbersParameter = GetParameter(_numbers, Numbers);
        var nonAlphanumericSymbolsIsMoreParameter = GetParameter(_nonAlphanumericSymbolsIsMore, NonAlphanumericSymbolsIsMore);
        var nonAlphanumericSymbolsParameter = GetParameter(_nonAlphanumericSymbols, NonAlphanumericSymbols);
        
        return new[]
        {
            emailAddressesToNotifyParameter,
            minimumLengthIsMoreParameter,
            minimumLengthParameter,
            maximumLengthIsMoreParameter,
            maximumLengthParameter,
            enforcePasswordHistoryIsMoreParameter,
            enforcePasswordHistoryParameter,
            notificationDaysIsMoreParameter,
            notificationDaysParameter,
            maxPasswordAgeIsMoreParameter,
            maxPasswordAgeParameter,
            minPasswordAgeIsMoreParameter,
            minPasswordAgeParameter,
            sendPasswordChangeNotificationParameter,
            enableLockoutSettingsParameter,
            accountLockoutDurationIsMoreParameter,
            accountLockoutDurationParameter,
            accountLockoutThresholdIsMoreParameter,
            accountLockoutThresholdParameter,
            resetAccountLockoutCounterIsMoreParameterAs,
            resetAccountLockoutCounterAfterParameter,
            enablePasswordComplexityParameter,
            uppercaseLettersIsMoreParameter,
            uppercaseLettersParameter,
            numbersIsMoreParameter,
            numbersParameter,
            nonAlphanumericSymbolsIsMoreParameter,
            nonAlphanumericSymbolsParameter
        };
    }

    private DropdownItem<string>[] GetComparisonSigns() => new[]
    {
        new DropdownItem<string>("<", "<"),
        new DropdownItem<string>(">", ">")
    };

    private void SetDefaultComparisonSign() => 
        _minimumLengthIsMore = _maximumLengthIsMore = _enforcePasswordHistoryIsMore = _notificationDaysIsMore = 
            _maxPasswordAgeIsMore = _minPasswordAgeIsMore = _accountLockoutDurationIsMore = _accountLockoutThresholdIsMore = 
            _resetAccountLockoutCounterAfterIsMore = _uppercaseLettersIsMore = _numbersIsMore = _nonAlphanumericSymbolsIsMore = "<";

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
