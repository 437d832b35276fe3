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
using TypeInference = __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.IpAddressesSyncPolicy.TypeInference;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex;

    /// <summary>
    /// Settings form for the policy that syncs device IP addresses to an IP ban server. It loads
    /// the policy for UserId when it initialises and saves it on submit.
    /// </summary>
    public class IpAddressesSyncPolicy : ControlBase<IpAddressesSyncPolicyUi>
    {
        [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; } = default!;
        [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = default!;
        [Inject] private IJSRuntime JS { get; set; } = default!;

        /// <summary>
        /// Loads the current policy for UserId, and shows a localized error instead of throwing if
        /// the load fails.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            try
            {
                // The policy is fetched per user; if this throws, Model keeps whatever it held
                // before and only a toast is shown.
                Model = await PoliciesController.GetIpAddressesSyncPolicy(UserId);

                // The base initialisation runs only after Model is set, and it is skipped entirely
                // if loading fails.
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // The error toast stays up for 5000 ms, which is five seconds.
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                // Cleared in finally so the form stops showing its loading state even when loading
                // fails.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Exceptions are not caught here, so any save failure surfaces to the form base.
        /// </summary>
        protected override async Task HandleSubmit()
        {
            // The saved model replaces the local one, so any values the server changes or fills in
            // on save show up on the next render.
            Model = await PoliciesController.SaveIpAddressesSyncPolicy(UserId, Model);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The numeric arguments are render tree sequence numbers. Each must stay fixed for its
            // call site so the renderer can match elements between renders, so do not renumber
            // them when inserting controls.
            TypeInference.CreateFormBase_0(builder, 0, 1, Model, 2, IsLoading, 3, UserId,
                4, EventCallback.Factory.Create<EditContext>(this, HandleSubmit),
                5, context => formBuilder =>
                {
                    // All the settings sit in one collapsible panel, with a localized header.
                    formBuilder.OpenComponent<CollapsedPanel>(6);
                    formBuilder.AddAttribute(7, "Header", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.AddContent(8, LocalizationHelper.Localize<IpAddressesSyncPolicy>(this, "Section_Header", null));
                    }));
                    formBuilder.AddAttribute(9, "Body", (RenderFragment)(bodyBuilder =>
                    {
                        TypeInference.CreateCheckBoxFor_1(bodyBuilder, 10, 11, () => Model.EnableIpBan, 12, "mb-4",
                            13, Model.EnableIpBan,
                            14, EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.EnableIpBan = value, Model.EnableIpBan)));

                        // Every ban server field is rendered only while the ban option is on, so
                        // turning it off hides them but leaves their values in the model, and they
                        // are still sent on save.
                        if (Model.EnableIpBan)
                        {
                            TypeInference.CreateEditorWithLabelFor_2(bodyBuilder, 15, 16, () => Model.IpBanServerAddress, 17, (RenderFragment)(editorBuilder =>
                            {
                                TypeInference.CreateTextInput_3(editorBuilder, 18, 19, Model.IpBanServerAddress,
                                    20, EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.IpBanServerAddress = value, Model.IpBanServerAddress)));
                            }));
                            // Whitespace markup between the editors keeps the spacing that the
                            // markup layout would produce.
                            bodyBuilder.AddMarkupContent(21, "\r\n            ");

                            TypeInference.CreateEditorWithLabelFor_4(bodyBuilder, 22, 23, () => Model.IpBanUserName, 24, (RenderFragment)(editorBuilder =>
                            {
                                TypeInference.CreateTextInput_5(editorBuilder, 25, 26, Model.IpBanUserName,
                                    27, EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.IpBanUserName = value, Model.IpBanUserName)));
                            }));
                            bodyBuilder.AddMarkupContent(28, "\r\n            ");

                            // The password uses SecretInputFor instead of a plain text input, so
                            // the stored value and the keep-existing choice are bound as one
                            // control.
                            bodyBuilder.OpenComponent<SecretInputFor>(29);
                            bodyBuilder.AddComponentParameter(30, "For", RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<string>>>(() => Model.IpBanPassword));
                            bodyBuilder.AddComponentParameter(31, "Value", RuntimeHelpers.TypeCheck<string>(Model.IpBanPassword));
                            bodyBuilder.AddComponentParameter(32, "ValueChanged", RuntimeHelpers.TypeCheck<EventCallback<string>>(
                                EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.IpBanPassword = value, Model.IpBanPassword))));
                            // When true, the secret input keeps the stored password instead of the
                            // one typed here; the two values travel together in the model, so the
                            // server can tell an unchanged password from a new one.
                            bodyBuilder.AddComponentParameter(33, "UseExisting", RuntimeHelpers.TypeCheck<bool>(Model.UseExistingIpBanPassword));
                            bodyBuilder.AddComponentParameter(34, "UseExistingChanged", RuntimeHelpers.TypeCheck<EventCallback<bool>>(
                                EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.UseExistingIpBanPassword = value, Model.UseExistingIpBanPassword))));
                            bodyBuilder.CloseComponent();
                            bodyBuilder.AddMarkupContent(35, "\r\n            ");

                            TypeInference.CreateCheckBoxFor_6(bodyBuilder, 36, 37, () => Model.SyncAllocatedIp, 38, "mb-4",
                                39, Model.SyncAllocatedIp,
                                40, EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.SyncAllocatedIp = value, Model.SyncAllocatedIp)));
                            bodyBuilder.AddMarkupContent(41, "\r\n            ");

                            TypeInference.CreateCheckBoxFor_7(bodyBuilder, 42, 43, () => Model.SyncUnallocatedIp, 44, "mb-4",
                                45, Model.SyncUnallocatedIp,
                                46, EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.SyncUnallocatedIp = value, Model.SyncUnallocatedIp)));
                            bodyBuilder.AddMarkupContent(47, "\r\n            ");

                            TypeInference.CreateCheckBoxFor_8(bodyBuilder, 48, 49, () => Model.SendNewDeviceIpAddressesToIpBanRealtime, 50, "mb-4",
                                51, Model.SendNewDeviceIpAddressesToIpBanRealtime,
                                52, EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.SendNewDeviceIpAddressesToIpBanRealtime = value, Model.SendNewDeviceIpAddressesToIpBanRealtime)));
                            bodyBuilder.AddMarkupContent(53, "\r\n            ");

                            TypeInference.CreateCheckBoxFor_9(bodyBuilder, 54, 55, () => Model.IpAddressExpirationEnabled, 56, "mb-4",
                                57, Model.IpAddressExpirationEnabled,
                                58, EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.IpAddressExpirationEnabled = value, Model.IpAddressExpirationEnabled)));

                            // The expiry days input appears only when expiry is enabled;
                            // DaysToExpire keeps its last value while hidden.
                            if (Model.IpAddressExpirationEnabled)
                            {
                                TypeInference.CreateEditorWithLabelFor_10(bodyBuilder, 59, 60, () => Model.DaysToExpire, 61, (RenderFragment)(editorBuilder =>
                                {
                                    TypeInference.CreateNumberInput_11(editorBuilder, 62, 63, Model.DaysToExpire,
                                        64, EventCallback.Factory.Create<int>(this, RuntimeHelpers.CreateInferredEventCallback(this, value => Model.DaysToExpire = value, Model.DaysToExpire)));
                                }));
                            }
                        }
                    }));
                    formBuilder.CloseComponent();
                });
        }
    }
