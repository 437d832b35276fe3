/*
 * Before first render, this component builds the list of request channels and fills in a default
 * country code on the bound user request model. It always offers Email, and adds Mobile only when
 * the system controller reports Twilio is enabled. It then requires a Model parameter and, if the
 * model's country code is empty, copies in the regional country from the system controller. Either
 * failed check throws ApiException with a localized message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared
{
    public partial class UserRequestParameters : ComponentBase
    {
        /// <summary>
        /// Because it is keyed by the enum, entries come out in enum value order whatever order
        /// they are added in.
        /// </summary>
        private SortedDictionary<UserRequestType, string> RequestTypes { get; } = new SortedDictionary<UserRequestType, string>();

        [Inject] public IJSRuntime Js { get; set; } = null!;
        [Inject] public IStringLocalizer<UserRequestType> LocRequestType { get; set; } = null!;
        [Inject] public ISystemController SystemController { get; set; } = null!;

        /// <summary>
        /// One way binding property
        /// </summary>
        [Parameter]
        public UserRequestModel Model { get; set; } = null!;

        /// <summary>
        /// Use this for one way binding properties
        /// </summary>
        [Parameter]
        public EventCallback<UserRequestModel> ModelChanged { get; set; }

        protected override async Task OnInitializedAsync()
        {
            RequestTypes[UserRequestType.Email] = LocRequestType["Email"];

            if (await SystemController.IsTwilioEnabled())
            {
                RequestTypes[UserRequestType.Mobile] = LocRequestType["Mobile"];
            }

            // This check runs after the Twilio lookup, so that remote call still happens when
            // Model is null.
            if (Model == null)
            {
                throw new ApiException(LocalizationHelper.Localize<UserRequestParameters>(this, "ModelIsNull"));
            }

            if (string.IsNullOrEmpty(Model.CountryCode))
            {
                var value = await SystemController.GetRegionalCountry();

                if (string.IsNullOrEmpty(value))
                {
                    throw new ApiException(LocalizationHelper.Localize<UserRequestParameters>(this, "CountryCodeIsNull"));
                }

                // The model is changed in place and ModelChanged is not invoked here.
                Model.CountryCode = value;
            }


            await base.OnInitializedAsync();
        }
    }
}
