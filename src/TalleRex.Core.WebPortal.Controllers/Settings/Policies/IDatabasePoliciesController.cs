namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Database;

    /// <summary>
    /// Actions of the WebPortal server's DatabasePoliciesController, called by the client through its proxy.
    /// </summary>
    public interface IDatabasePoliciesController
    {
        Task<DatabasePolicyUi> GetMsSqlPolicySettings(int userId);

        Task<DatabasePolicyUi> SaveMsSqlPolicySettings(int userId, DatabasePolicyUi policyModel);

        Task<DatabasePolicyUi> GetMySqlPolicySettings(int userId);

        Task<DatabasePolicyUi> SaveMySqlPolicySettings(int userId, DatabasePolicyUi policyModel);
    }
}
