/*
 * Exposes authorized POST endpoints to add, update, delete, fetch and list support service levels
 * through the Organizations proxy. Each action converts between the UI model and the proxy type
 * with mapper extension methods. Add and delete turn a failing proxy result into an API exception,
 * while update, fetch and list pass the proxy result on without such a check.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    /// <summary>
    /// Routes follow controller and action names, for example
    /// api/Organizations/Organization/ServiceLevels/GetServiceLevels.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class ServiceLevelsController : ControllerBaseExt, IServiceLevelsController
    {
        public ServiceLevelsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {

        }

        [HttpPost]
        public async Task<int> AddServiceLevel(ServiceLevelUi serviceLevel)
        {
            // The proxy returns a single int that is either the new level's id or an error code.
            var result = await Proxies.Organizations.AddSupportServiceLevelAsync(serviceLevel.ToServiceLevel());
            // ApiExceptionHelper decides whether the int is an error. An error is thrown as an
            // exception, so a caller only ever receives a successful id.
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }

            return result;
        }

        [HttpPost]
        public async Task UpdateServiceLevel(ServiceLevelUi serviceLevel)
        {
            await Proxies.Organizations.UpdateSupportServiceLevelAsync(serviceLevel.ToServiceLevel());
        }

        [HttpPost]
        public async Task DeleteServiceLevel(int serviceLevelId)
        {
            // Delete returns a result object instead of a code, so success is read from IsSuccess.
            var result = await Proxies.Organizations.DeleteSupportServiceLevelAsync(serviceLevelId);
            if (!result.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task<ServiceLevelUi> GetServiceLevel(int serviceLevelId)
        {
            var result = await Proxies.Organizations.GetSupportServiceLevelAsync(serviceLevelId);
            return result.ToServiceLevelUi();
        }

        [HttpPost]
        public async Task<ServiceLevelUi[]> GetServiceLevels()
        {
            var result = await Proxies.Organizations.GetSupportServiceLevelsAsync();
            // Converts each proxy item with WebMapper.ToServiceLevelUi through a ToArray overload
            // that takes the converter.
            return result.ToArray(WebMapper.ToServiceLevelUi);
        }
    }
}
