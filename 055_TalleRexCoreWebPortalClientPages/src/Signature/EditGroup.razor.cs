using TalleRex.Core.WebPortal.Client.Components.Tabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.HelpersUI;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Components.Base;
using TalleRex.Core.WebPortal.Client.Components.Objects;
using TalleRex.Core.WebPortal.Client.Components.Objects.Loading;
using TalleRex.Core.WebPortal.Client.Models;
using TalleRex.Core.WebPortal.Client.Models.Organizations;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;
using TalleRex.Core.WebPortal.Client.Services.Notifications;
using TalleRex.Core.WebPortal.Client.Services.Organizations;
using TalleRex.Core.WebPortal.Client.Services.Users;
using TalleRex.Core.WebPortal.Components.FormControls.Editor;
using TalleRex.Core.WebPortal.Components.FormControls.RadioButton;
using TalleRex.Core.WebPortal.Components.FormControls.Select;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Modals.AddUserToUse;
using TalleRex.Core.WebPortal.Components.Modals.SelectUsers;
using TalleRex.Core.WebPortal.Services.Utils;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Components.Base;
using TalleRex.Core.WebPortal.Dto.SpaceServicesDto.ExchangeDto;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Signature
{
    /// <summary>
    /// Page for editing a signature group. It does not pass a UserId or any control values.
    /// EditSignatureGroup gets only the package, organization and group ids.
    /// </summary>
    [Authorize]
    [Route("/organizations/exchange-online/signature-management/group/edit")]

    [Layout(typeof(Client.Shared.MainLayout))]
    public class EditGroup : ComponentBase
    {
        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }
        /// <summary>
        /// This is nullable, unlike the ids on the other pages, so an absent "id" reaches
        /// EditSignatureGroup as null instead of 0. That lets the component tell a missing group id
        /// apart from a real one.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public int? GroupId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditSignatureGroup>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "OrgItemId", OrgItemId);
            // GroupId is passed as int?, matching the property type, so a null value is kept.
            builder.AddComponentParameter(3, "GroupId", GroupId);
            builder.CloseComponent();
        }
    }
}
