using System.Threading.Tasks;
using System;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esResellerPolicyController
    {
        private readonly IResellerPolicyController _resellerPolicyController;

        public esResellerPolicyController(IResellerPolicyController resellerPolicyController)
        {
            _resellerPolicyController = resellerPolicyController;
        }

        public bool GetIsAllowResellerToEditTemplates()
        {
            return _resellerPolicyController.GetIsAllowResellerToEditTemplates();
        }

        public bool GetIsAllowResellerToCreateCustomPlans()
        {
            return _resellerPolicyController.GetIsAllowResellerToCreateCustomPlans();
        }

        public bool GetIsAllowCustomerCreation()
        {
            return _resellerPolicyController.GetIsAllowCustomerCreation();
        }
    }
}
