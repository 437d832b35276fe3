using System;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.Users
{
    public interface IResellerPolicyController
    {
        bool GetIsAllowResellerToEditTemplates();
        bool GetIsAllowResellerToCreateCustomPlans();
        bool GetIsAllowCustomerCreation();
    }
}
