/*
 * Loads a service's settings for editing and turns them into a typed model that subclasses render.
 * The outer class holds two nested types: an attribute for classes that stores an array of type
 * names, and a generic Blazor base component. On initialization the base component fetches the
 * service by the cascaded ServiceId through IServiceController, then deserializes its
 * ServiceSettings JSON into T and exposes it as Model. Any failure is shown as a toast. IsLoading
 * stays true while this runs, and subclasses set Form themselves.
 */
using TalleRex.Core.WebPortal.Components.Helpers.InputHelpers;
using TalleRex.Core.WebPortal.Dto.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Shared.Communication.Controllers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

public class BaseServiceSettingsComponent
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceSettingsComponentAttribute : Attribute
    {
        public ServiceSettingsComponentAttribute(string[] typeName)
        {
            TypeNames = typeName;
        }

        public string[] TypeNames { get; set; }
    }

    public class BaseServiceSettingsComponent<T> : ComponentBase where T : IServiceSettingsUi
    {
        [CascadingParameter] private EditContext CascadingEditContext { get; set; }
        [Parameter] public EventCallback FieldsHasChanged { get; set; }
        [CascadingParameter(Name = "ServiceId")] public string ServiceId { get; set; }

        /// <summary>
        /// Only derived components assign this, for example by capturing a reference to the
        /// EditForm they render.
        /// </summary>
        public TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm Form { get; protected set; }
        public bool IsLoading { get; private set; } = true;
        public ServiceDto Service { get; private set; }
        public T Model { get; private set; }

        [Inject] public IJSRuntime JsRuntime { get; set; }
        [Inject] public IServiceController ServiceController { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                IsLoading = true;
                await base.OnInitializedAsync();
                var serviceResponse = await ServiceController.GetByIdAsync(ServiceId);
                // A null response leaves Service null, so the check below throws and the error
                // goes to the toast.
                if (serviceResponse != null) Service = serviceResponse.Data;

                // This covers a missing service as well as a null or empty settings string, so an
                // empty string never reaches the deserializer.
                if (string.IsNullOrEmpty(Service?.ServiceSettings))
                    throw new Exception("cannot find settings");

                Model = System.Text.Json.JsonSerializer.Deserialize<T>(Service.ServiceSettings)!;
            }
            catch (Exception ex)
            {
                // Errors from the fetch, the missing-settings check and malformed JSON all end
                // here, leaving Model unset.
                await ErrorHelper.ToastError(JsRuntime, ex, null, 5000);
            }

            // Because this is outside the try, the spinner is released after both success and
            // handled failure.
            IsLoading = false;
        }
    }
}
