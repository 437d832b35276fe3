/*
 * Loads the IP address sync policy for the current user from the policies controller, shows it as
 * an editable form and saves it back on a valid submit. OnInitializedAsync fetches Model while
 * IsLoading is set, then BuildRenderTree passes Model, IsLoading, UserId and the submit callback
 * to a generic FormBase and fills its child content with a collapsible panel of inputs. Each input
 * writes straight into Model through its change callback, so the form edits the same object that
 * HandleSubmit later sends and then replaces with the saved result. Nested conditions hide the
 * server, credential and sync fields unless EnableIpBan is on, and the expiry days field unless
 * expiration is also on.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

    /// <summary>
    /// Model, IsLoading and UserId are not declared here, so they come from ControlBase; this class
    /// only loads, saves and lays out the IpAddressesSyncPolicyUi fields.
    /// </summary>
    public class IpAddressesSyncPolicy : ControlBase<IpAddressesSyncPolicyUi>
    {
        /// <summary>
        /// Both reads and writes of the policy go through this controller, keyed by the inherited
        /// UserId.
        /// </summary>
        [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; } = default!;
        /// <summary>
        /// Localizes the load failure toast from the resources of FormBase&lt;PolicyUiBase&gt;, so
        /// that message text is shared with other policy forms rather than owned by this control.
        /// </summary>
        [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = default!;
        /// <summary>
        /// Needed only so ErrorHelper can show a toast in the browser when loading fails.
        /// </summary>
        [Inject] private IJSRuntime JS { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            // Set before the first await so that any render that happens while the fetch is
            // pending receives IsLoading as true through the FormBase parameter.
            IsLoading = true;

            try
            {
                // If this call throws, Model keeps whatever value it had before and
                // base.OnInitializedAsync below is skipped.
                Model = await PoliciesController.GetIpAddressesSyncPolicy(UserId);

                // Runs only after Model has been assigned, so the base initialization always sees
                // the loaded policy rather than an earlier value.
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // Failures are reported to the user and swallowed, so the component still renders;
                // 5000 is passed unchanged to the toast helper.
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                // Cleared on success and failure alike, so a failed load never leaves the form
                // stuck in its loading state.
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit()
        {
            // Sends the whole Model, including fields that are hidden at the moment, and replaces
            // it with the returned object. Exceptions are not caught here, so they reach whatever
            // invokes OnValidSubmit.
            Model = await PoliciesController.SaveIpAddressesSyncPolicy(UserId, Model);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integer passed to each Open and Add call is a fixed sequence number that Blazor
            // uses to match frames between renders; every number must stay unique and in the same
            // place, and new elements need new numbers.
            builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.FormBase<IpAddressesSyncPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            // Bound to HandleSubmit with this component as receiver, so FormBase triggers the save
            // only after its EditContext has validated.
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // FormBase supplies its EditContext to this fragment; the inputs below take no part in
            // creating it and use the context only through their For expressions.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    formBuilder.OpenComponent<CollapsedPanel>(6);
                    formBuilder.AddAttribute(7, "Header", (RenderFragment)(headerBuilder =>
                    {
                        // The panel header text is looked up for this component type under the key
                        // Section_Header.
                        headerBuilder.AddContent(8, LocalizationHelper.Localize<IpAddressesSyncPolicy>(this, "Section_Header", null));
                    }));
                    formBuilder.AddAttribute(9, "Body", (RenderFragment)(bodyBuilder =>
                    {
                        bodyBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(10);
                        bodyBuilder.AddComponentParameter(11, "For", (global::System.Linq.Expressions.Expression<global::System.Func<bool>>)(() => Model.EnableIpBan));
                        bodyBuilder.AddComponentParameter(12, "Class", "mb-4");
                        bodyBuilder.AddComponentParameter(13, "Checked", Model.EnableIpBan);
                        // Writes the toggled value into Model.EnableIpBan; the server and sync
                        // fields appear or disappear on the next render of this component, which
                        // re-evaluates the check below.
                        bodyBuilder.AddComponentParameter(14, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.EnableIpBan = value, Model.EnableIpBan)));
                        bodyBuilder.CloseComponent();

                        // Everything from the server address to the expiry days sits inside this
                        // branch, so turning the ban off hides those inputs while their values
                        // stay in Model and are still saved.
                        if (Model.EnableIpBan)
                        {
                            bodyBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(15);
                            bodyBuilder.AddComponentParameter(16, "For", (global::System.Linq.Expressions.Expression<global::System.Func<string>>)(() => Model.IpBanServerAddress));
                            bodyBuilder.AddComponentParameter(17, "ChildContent", (RenderFragment)(editorBuilder =>
                            {
                                editorBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(18);
                                editorBuilder.AddComponentParameter(19, "Value", Model.IpBanServerAddress);
                                editorBuilder.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.IpBanServerAddress = value, Model.IpBanServerAddress)));
                                editorBuilder.CloseComponent();
                            }));
                            bodyBuilder.CloseComponent();
                            // Whitespace markup between sibling editors, keeping the spacing that
                            // the layout expects between form groups.
                            bodyBuilder.AddMarkupContent(21, "\r\n            ");

                            bodyBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(22);
                            bodyBuilder.AddComponentParameter(23, "For", (global::System.Linq.Expressions.Expression<global::System.Func<string>>)(() => Model.IpBanUserName));
                            bodyBuilder.AddComponentParameter(24, "ChildContent", (RenderFragment)(editorBuilder =>
                            {
                                editorBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(25);
                                editorBuilder.AddComponentParameter(26, "Value", Model.IpBanUserName);
                                editorBuilder.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.IpBanUserName = value, Model.IpBanUserName)));
                                editorBuilder.CloseComponent();
                            }));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.AddMarkupContent(28, "\r\n            ");

                            // Binds the password and the UseExistingIpBanPassword flag two-way,
                            // each through its own change callback that writes back into Model.
                            bodyBuilder.OpenComponent<SecretInputFor>(29);
                            bodyBuilder.AddComponentParameter(30, "For", RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<string>>>(() => Model.IpBanPassword));
                            bodyBuilder.AddComponentParameter(31, "Value", RuntimeHelpers.TypeCheck<string>(Model.IpBanPassword));
                            bodyBuilder.AddComponentParameter(32, "ValueChanged", RuntimeHelpers.TypeCheck<EventCallback<string>>(
                                EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.IpBanPassword = value, Model.IpBanPassword))));
                            // The flag is passed and updated separately from the password value,
                            // so the two can change independently in Model.
                            bodyBuilder.AddComponentParameter(33, "UseExisting", RuntimeHelpers.TypeCheck<bool>(Model.UseExistingIpBanPassword));
                            bodyBuilder.AddComponentParameter(34, "UseExistingChanged", RuntimeHelpers.TypeCheck<EventCallback<bool>>(
                                EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.UseExistingIpBanPassword = value, Model.UseExistingIpBanPassword))));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.AddMarkupContent(35, "\r\n            ");

                            // This and the next three checkboxes follow one pattern: For names the
                            // property for labels and validation, Checked passes the current value
                            // and CheckedChanged writes the new value back into Model.
                            bodyBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(36);
                            bodyBuilder.AddComponentParameter(37, "For", (global::System.Linq.Expressions.Expression<global::System.Func<bool>>)(() => Model.SyncAllocatedIp));
                            bodyBuilder.AddComponentParameter(38, "Class", "mb-4");
                            bodyBuilder.AddComponentParameter(39, "Checked", Model.SyncAllocatedIp);
                            bodyBuilder.AddComponentParameter(40, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.SyncAllocatedIp = value, Model.SyncAllocatedIp)));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.AddMarkupContent(41, "\r\n            ");

                            bodyBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(42);
                            bodyBuilder.AddComponentParameter(43, "For", (global::System.Linq.Expressions.Expression<global::System.Func<bool>>)(() => Model.SyncUnallocatedIp));
                            bodyBuilder.AddComponentParameter(44, "Class", "mb-4");
                            bodyBuilder.AddComponentParameter(45, "Checked", Model.SyncUnallocatedIp);
                            bodyBuilder.AddComponentParameter(46, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.SyncUnallocatedIp = value, Model.SyncUnallocatedIp)));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.AddMarkupContent(47, "\r\n            ");

                            bodyBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(48);
                            bodyBuilder.AddComponentParameter(49, "For", (global::System.Linq.Expressions.Expression<global::System.Func<bool>>)(() => Model.SendNewDeviceIpAddressesToIpBanRealtime));
                            bodyBuilder.AddComponentParameter(50, "Class", "mb-4");
                            bodyBuilder.AddComponentParameter(51, "Checked", Model.SendNewDeviceIpAddressesToIpBanRealtime);
                            bodyBuilder.AddComponentParameter(52, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.SendNewDeviceIpAddressesToIpBanRealtime = value, Model.SendNewDeviceIpAddressesToIpBanRealtime)));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.AddMarkupContent(53, "\r\n            ");

                            bodyBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(54);
                            bodyBuilder.AddComponentParameter(55, "For", (global::System.Linq.Expressions.Expression<global::System.Func<bool>>)(() => Model.IpAddressExpirationEnabled));
                            bodyBuilder.AddComponentParameter(56, "Class", "mb-4");
                            bodyBuilder.AddComponentParameter(57, "Checked", Model.IpAddressExpirationEnabled);
                            bodyBuilder.AddComponentParameter(58, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.IpAddressExpirationEnabled = value, Model.IpAddressExpirationEnabled)));
                            bodyBuilder.CloseComponent();

                            // Nested inside the EnableIpBan branch, so the days field shows only
                            // when both flags are true; with EnableIpBan true and expiration
                            // false, rendering stops after the expiration checkbox.
                            if (Model.IpAddressExpirationEnabled)
                            {
                                bodyBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<int>>(59);
                                bodyBuilder.AddComponentParameter(60, "For", (global::System.Linq.Expressions.Expression<global::System.Func<int>>)(() => Model.DaysToExpire));
                                bodyBuilder.AddComponentParameter(61, "ChildContent", (RenderFragment)(editorBuilder =>
                                {
                                    // Edits DaysToExpire as an integer; the value in this control
                                    // is not range-checked, so any limits must come from the
                                    // model's validation.
                                    editorBuilder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(62);
                                    editorBuilder.AddComponentParameter(63, "Value", Model.DaysToExpire);
                                    editorBuilder.AddComponentParameter(64, "ValueChanged", EventCallback.Factory.Create<int>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.DaysToExpire = value, Model.DaysToExpire)));
                                    editorBuilder.CloseComponent();
                                }));
                                bodyBuilder.CloseComponent();
                            }
                        }
                    }));
                    formBuilder.CloseComponent();
                }));
            // Closes the FormBase component opened at the top, which wraps the whole panel and all
            // of its inputs.
            builder.CloseComponent();
        }
    }
