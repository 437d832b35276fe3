/*
 * Forwards public-folder operations for an organization to a remote service, each as an HTTP POST
 * to a relative path resolved by EnviromentHelper.GetUri. Every operation comes as a blocking and
 * an awaitable pair that send the same anonymous object to the same path. The blocking form wraps
 * the asynchronous request in Helpers.AsyncHelpers.RunSync. Both forms check the response's
 * IsSuccess flag and throw the exception from GetException on failure; otherwise getters return
 * Data and setters return nothing. The proxy keeps no state between calls, so any call may come in
 * any order.
 */
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.HostedSolution;
using Helpers = TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client;

public partial class ExchangeProxy : ServiceProxy
{
    /// <summary>
    /// Blocking twin of GetPublicFolderMailFlowSettingsAsync; both post the same two values to the
    /// same path, so a change to the path or payload must be made in both.
    /// </summary>
    public ExchangePublicFolder GetPublicFolderMailFlowSettings(string organizationId, string folder)
    {
        // RunSync turns the awaitable request into a blocking call. The anonymous object takes its
        // property names from the parameter names, so renaming a parameter renames the field the
        // request carries.
        var response = Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangePublicFolder, object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFolderMailFlowSettings"),
                new { organizationId, folder }));
        // A failed response is turned into a thrown exception here, so callers never receive a
        // response object and cannot see a partly filled result.
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        // Reached only when IsSuccess is true; Data is handed back without further checks.
        return response.Data;
    }

    /// <summary>
    /// Awaitable form: the thread is released while the request runs, and failure still arrives as
    /// a thrown exception rather than a faulted flag.
    /// </summary>
    public async Task<ExchangePublicFolder> GetPublicFolderMailFlowSettingsAsync(string organizationId, string folder)
    {
        var response =
            await SendPostRequestAsync<ExchangePublicFolder, object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFolderMailFlowSettings"),
                new { organizationId, folder });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// All five values travel in one request, so accept lists, reject lists and the
    /// sender-authentication flag are sent together, not as separate updates.
    /// </summary>
    public void SetPublicFolderMailFlowSettings(string organizationId, string folder, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        // Uses the untyped SendPostRequestAsync overload, since the caller expects no data back,
        // only the success flag.
        var response = Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("Exchange/SetPublicFolderMailFlowSettings"),
                new { organizationId, folder, acceptAccounts, rejectAccounts, requireSenderAuthentication }));
        // With no return value, the absence of an exception is the only sign the settings were
        // applied.
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Same request as SetPublicFolderMailFlowSettings, awaited instead of run synchronously.
    /// </summary>
    public async Task SetPublicFolderMailFlowSettingsAsync(string organizationId, string folder, string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
    {
        var response =
            await SendPostRequestAsync(
                EnviromentHelper.GetUri("Exchange/SetPublicFolderMailFlowSettings"),
                new { organizationId, folder, acceptAccounts, rejectAccounts, requireSenderAuthentication });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Returns the address list the service reports for one folder, deserialized as an
    /// ExchangeEmailAddress array.
    /// </summary>
    public ExchangeEmailAddress[] GetPublicFolderEmailAddresses(string organizationId, string folder)
    {
        var response = Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangeEmailAddress[], object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFolderEmailAddresses"),
                new { organizationId, folder }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    public async Task<ExchangeEmailAddress[]> GetPublicFolderEmailAddressesAsync(string organizationId, string folder)
    {
        var response =
            await SendPostRequestAsync<ExchangeEmailAddress[], object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFolderEmailAddresses"),
                new { organizationId, folder });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// Sends the whole emailAddresses array in one request.
    /// </summary>
    public void SetPublicFolderEmailAddresses(string organizationId, string folder, string[] emailAddresses)
    {
        var response = Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("Exchange/SetPublicFolderEmailAddresses"),
                new { organizationId, folder, emailAddresses }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    public async Task SetPublicFolderEmailAddressesAsync(string organizationId, string folder, string[] emailAddresses)
    {
        var response =
            await SendPostRequestAsync(
                EnviromentHelper.GetUri("Exchange/SetPublicFolderEmailAddresses"),
                new { organizationId, folder, emailAddresses });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Sends a single address in its own request, separate from SetPublicFolderEmailAddresses,
    /// which takes the whole array.
    /// </summary>
    public void SetPublicFolderPrimaryEmailAddress(string organizationId, string folder, string emailAddress)
    {
        var response = Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync(
                EnviromentHelper.GetUri("Exchange/SetPublicFolderPrimaryEmailAddress"),
                new { organizationId, folder, emailAddress }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    public async Task SetPublicFolderPrimaryEmailAddressAsync(string organizationId, string folder, string emailAddress)
    {
        var response =
            await SendPostRequestAsync(
                EnviromentHelper.GetUri("Exchange/SetPublicFolderPrimaryEmailAddress"),
                new { organizationId, folder, emailAddress });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
    }

    /// <summary>
    /// Sends every folder name in one request, so statistics for several folders cost a single
    /// round trip rather than one per folder.
    /// </summary>
    public ExchangeItemStatistics[] GetPublicFoldersStatistics(string organizationId, string[] folders)
    {
        var response = Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<ExchangeItemStatistics[], object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFoldersStatistics"),
                new { organizationId, folders }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    public async Task<ExchangeItemStatistics[]> GetPublicFoldersStatisticsAsync(string organizationId, string[] folders)
    {
        var response =
            await SendPostRequestAsync<ExchangeItemStatistics[], object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFoldersStatistics"),
                new { organizationId, folders });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// Only the parent name is sent; the request asks the service to walk beneath it, and the
    /// folder names come back as one string array.
    /// </summary>
    public string[] GetPublicFoldersRecursive(string organizationId, string parent)
    {
        var response = Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string[], object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFoldersRecursive"),
                new { organizationId, parent }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    public async Task<string[]> GetPublicFoldersRecursiveAsync(string organizationId, string parent)
    {
        var response =
            await SendPostRequestAsync<string[], object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFoldersRecursive"),
                new { organizationId, parent });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// The size comes back as a long, deserialized straight from the response's Data.
    /// </summary>
    public long GetPublicFolderSize(string organizationId, string folder)
    {
        var response = Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<long, object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFolderSize"),
                new { organizationId, folder }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    public async Task<long> GetPublicFolderSizeAsync(string organizationId, string folder)
    {
        var response =
            await SendPostRequestAsync<long, object>(
                EnviromentHelper.GetUri("Exchange/GetPublicFolderSize"),
                new { organizationId, folder });
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// Posts four organization values in one request and returns the string the service sends back
    /// as Data.
    /// </summary>
    public string CreateOrganizationRootPublicFolder(string organizationId, string organizationDistinguishedName, string securityGroup, string organizationDomain)
    {
        var response = Helpers.AsyncHelpers.RunSync(() =>
            SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("Exchange/CreateOrganizationRootPublicFolder"),
                new { organizationId, organizationDistinguishedName, securityGroup, organizationDomain }));
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }

    /// <summary>
    /// Parameters are laid out one per line here, but the payload holds the same four fields as the
    /// blocking form.
    /// </summary>
    public async Task<string> CreateOrganizationRootPublicFolderAsync(
        string organizationId,
        string organizationDistinguishedName,
        string securityGroup,
        string organizationDomain)
    {
        var response =
            await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("Exchange/CreateOrganizationRootPublicFolder"),
                new
                    {organizationId, organizationDistinguishedName, securityGroup, organizationDomain});
        // As in every method above, failure surfaces only as the exception built by GetException.
        if (!response.IsSuccess)
        {
            throw response.GetException();
        }
        return response.Data;
    }
}
