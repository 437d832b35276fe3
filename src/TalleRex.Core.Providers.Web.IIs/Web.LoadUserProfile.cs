/*
 * Reads and sets the loadUserProfile flag of the IIS application pool named by this process's
 * APP_POOL_ID environment variable. Each method opens its own ServerManager, only the setter
 * commits, and both throw when that pool is not found.
 */
using Microsoft.Web.Administration;
using System;

namespace TalleRex.Core.Providers.Web.IIs
{
    public partial class IIs10
    {
        public bool CheckLoadUserProfile()
        {
            using (var srvman = new Microsoft.Web.Administration.ServerManager())
            {
                var appPoolId = Environment.GetEnvironmentVariable("APP_POOL_ID", EnvironmentVariableTarget.Process);

                var appPoolProfileSettings = srvman.ApplicationPools[appPoolId];
                if (appPoolProfileSettings is null)
                    throw new Exception($"ApplicationPool pool is null{appPoolId}");
                return appPoolProfileSettings.ProcessModel.LoadUserProfile;
            }
        }

        public void EnableLoadUserProfile()
        {
            using (var srvman = new Microsoft.Web.Administration.ServerManager())
            {
                var appPoolId = Environment.GetEnvironmentVariable("APP_POOL_ID", EnvironmentVariableTarget.Process);

                var appPoolProfileSettings = srvman.ApplicationPools[appPoolId];
                if (appPoolProfileSettings is null) throw new Exception($"ApplicationPool pool is null{appPoolId}");

                // Only this flag is changed; CommitChanges writes it to the server configuration
                // before the manager is disposed.
                appPoolProfileSettings.ProcessModel.LoadUserProfile = true;

                srvman.CommitChanges();
            }
        }
    }
}
