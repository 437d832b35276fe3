/*
 * Exposes Microsoft 365 group management for an organization item as authorized POST actions, each
 * forwarding to the MicrosoftOnline proxy and mapping results through WebMapper. Reading one group
 * takes two proxy calls: first the group itself, then its members, whose user principal names fill
 * the UI model. Create and update first write the group's own properties and owners. They then
 * send membership as a separate SetGroupMembersAsync call, turning each member string into an
 * ExchangeAccount that carries only its user principal name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Microsoft365/[controller]/[action]")]
    public class Microsoft365GroupsController : ControllerBaseExt, IMicrosoft365GroupsController
    {
        public Microsoft365GroupsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<Microsoft365GroupUi[]> GetMicrosoft365Groups(int orgItemId)
        {
            var groups = await Proxies.MicrosoftOnline.GetAllMicrosoft365GroupsFromAzureAsync(orgItemId);
            return groups.ToArray(WebMapper.ToMicrosoft365GroupUi);
        }

        [HttpPost]
        public async Task<Microsoft365GroupUi> GetMicrosoft365Group(int orgItemId, string groupId)
        {
            var group = await Proxies.MicrosoftOnline.GetMicrosoft365GroupAndRefreshAccountAsync(orgItemId, groupId);
            var model = group.ToMicrosoft365GroupUi();
            // Members are not part of the mapped group, so they are fetched with a second call and
            // reduced to user principal names; the model must already exist before this
            // assignment.
            var members = await Proxies.MicrosoftOnline.GetGroupMembersAsync(orgItemId, groupId);
            model.Members = members.Select(u => u.UserPrincipalName).ToArray();
            return model;
        }

        [HttpPost]
        public async Task<O365ResourceGroupUi[]> GetO365OfferResourceGroups(string offerId)
        {
            var offerResourceGroups = await Proxies.MicrosoftOnline.GetO365OfferResourceGroupsAsync(offerId);
            // A null proxy result becomes an empty array, so callers never receive null from this
            // action.
            return offerResourceGroups == null
                ? Array.Empty<O365ResourceGroupUi>()
                : offerResourceGroups.ToArray(WebMapper.ToO365ResourceGroupUi);
        }

        [HttpPost]
        public async Task DeleteMicrosoft365Group(int orgItemId, string groupId)
        {
            await Proxies.MicrosoftOnline.DeleteMicrosoft365GroupAsync(orgItemId, groupId);
        }

        [HttpPost]
        public async Task UpdateMicrosoft365Group(int orgItemId, Microsoft365GroupUi model)
        {
            // A null model is ignored without any error, unlike create, which throws.
            if (model is null) return;
            await Proxies.MicrosoftOnline.UpdateMicrosoft365GroupAsync(orgItemId, model.ObjectId, model.DisplayName, model.MailNickname, model.Description, model.Owners);
            // Runs only after the property update and always sends the member list, even when it
            // is empty.
            await Proxies.MicrosoftOnline.SetGroupMembersAsync(orgItemId, model.ObjectId, model.Members.Select(m => new ExchangeAccount { UserPrincipalName = m }).ToArray());
        }

        [HttpPost]
        public async Task CreateMicrosoft365Group(int orgItemId, Microsoft365GroupUi model)
        {
            if (model is null) throw new ArgumentNullException(nameof(model));
            // The membership step targets the id returned here, so members can only be set once
            // the group exists.
            var groupId = await Proxies.MicrosoftOnline.CreateMicrosoft365GroupAsync(orgItemId, model.DisplayName, model.MailNickname, model.Description, model.Owners);
            // Membership is sent only when at least one member is given.
            if (model.Members.Any())
            {
                await Proxies.MicrosoftOnline.SetGroupMembersAsync(orgItemId, groupId, model.Members.Select(m => new ExchangeAccount { UserPrincipalName = m }).ToArray());
            }
        }
    }
}
