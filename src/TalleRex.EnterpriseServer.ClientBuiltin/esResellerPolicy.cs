/*
 * Exposes three reseller policy flags as awaitable calls: the constructor builds one controller
 * from the supplied policy dependency, and each method runs that controller's matching synchronous
 * getter on the thread pool through Task.Run and returns its boolean unchanged.
 */
using System.Threading.Tasks;
using System;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esResellerPolicy
    {
        /// <summary>
        /// Created once per instance in the constructor and reused by every call; being readonly,
        /// it is never replaced after construction.
        /// </summary>
        private readonly TalleRex.EnterpriseServer.Controllers.esResellerPolicyController _base;

        public esResellerPolicy(IResellerPolicyController resellerPolicyController)
        {
            _base = new TalleRex.EnterpriseServer.Controllers.esResellerPolicyController(resellerPolicyController);
        }

        public async Task<bool> GetIsAllowResellerToEditTemplatesAsync()
        {
            return await Task.Run(() =>
                {
                    return _base.GetIsAllowResellerToEditTemplates();
                });
        }
        public async Task<bool> GetIsAllowResellerToCreateCustomPlansAsync()
        {
            return await Task.Run(() =>
                {
                    return _base.GetIsAllowResellerToCreateCustomPlans();
                });
        }
        public async Task<bool> GetIsAllowCustomerCreationAsync()
        {
            return await Task.Run(() =>
                {
                    return _base.GetIsAllowCustomerCreation();
                });
        }
    }
}
