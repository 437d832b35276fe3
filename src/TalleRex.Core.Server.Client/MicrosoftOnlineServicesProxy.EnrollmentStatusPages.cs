/*
 * Forwards operations on enrollment status pages, their assignments and apps to a server, each as
 * an HTTP POST to an endpoint under "MicrosoftOnlineServices/" resolved by
 * EnviromentHelper.GetUri. Each method builds a request body, either the settings object on its
 * own or an anonymous object holding all of its parameters, and hands it to the inherited
 * SendPostRequestAsync. When the response reports failure, the exception from
 * response.GetException is thrown; otherwise Data is returned, or nothing for deletes and for the
 * Microsoft 365 app update. Every operation except listing the enrollment status pages has a
 * blocking form built on AsyncHelpers.RunSync and an awaiting form, and both post the same body to
 * the same endpoint.
 */
#pragma warning disable IDE1006 // Erkennung von Namensstilverletzungen

using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Intune;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        #region IntuneEnrollmentStatusPages

        /// <summary>
        /// Only an awaiting form exists for the list. The settings object itself is the whole body
        /// rather than a property of a wrapper, so its fields sit at the top level of what the
        /// server receives.
        /// </summary>
        public async Task<IntuneEnrollmentStatusPage[]> GetEnrollmentStatusPagesAsync(
            OrganizationO365Settings settings)
        {
            // The first type argument matches the type of Data returned below, and the body is
            // passed as object.
            var response = await SendPostRequestAsync<IntuneEnrollmentStatusPage[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnrollmentStatusPages"), settings);

            // A failed response is turned into an exception, so callers get either a complete
            // result or a throw, never a partial array.
            if (!response.IsSuccess)
                throw response.GetException();

            // On success Data is returned as the server sent it; nothing here checks it for null.
            return response.Data;
        }

        /// <summary>
        /// The return type is nullable, so callers should be ready for null even when the call
        /// succeeded.
        /// </summary>
        public IntuneEnrollmentStatusPage? GetEnrollmentStatusPageById(OrganizationO365Settings settings, string profileId)
        {
            // RunSync blocks the calling thread until the POST finishes. The anonymous object's
            // property names are inferred from the variable names, so with a name-based
            // serializer, renaming settings or profileId would also rename the fields sent.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneEnrollmentStatusPage, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnrollmentStatusPageById"), new { settings, profileId }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// This uses the same endpoint and body shape as the blocking form, so the two must be
        /// changed together.
        /// </summary>
        public async Task<IntuneEnrollmentStatusPage?> GetEnrollmentStatusPageByIdAsync(
            OrganizationO365Settings settings, string profileId)
        {
            var response = await SendPostRequestAsync<IntuneEnrollmentStatusPage, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnrollmentStatusPageById"), new { settings, profileId});

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// The page returned is the one read from the response, not the profile argument, so any
        /// values the server fills in are only visible on the result.
        /// </summary>
        public IntuneEnrollmentStatusPage CreateEnrollmentStatusPage(OrganizationO365Settings settings, IntuneEnrollmentStatusPage profile)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneEnrollmentStatusPage, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateEnrollmentStatusPage"), new { settings, profile }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting counterpart of the create call, with the same body shape of settings and
        /// profile.
        /// </summary>
        public async Task<IntuneEnrollmentStatusPage> CreateEnrollmentStatusPageAsync(OrganizationO365Settings settings, IntuneEnrollmentStatusPage profile)
        {
            var response = await SendPostRequestAsync<IntuneEnrollmentStatusPage, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateEnrollmentStatusPage"), new { settings, profile });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// The whole profile is sent, not just changed fields, and the server's copy from Data is
        /// what comes back.
        /// </summary>
        public IntuneEnrollmentStatusPage UpdateEnrollmentStatusPage(OrganizationO365Settings settings, IntuneEnrollmentStatusPage profile)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneEnrollmentStatusPage, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateEnrollmentStatusPage"), new { settings, profile }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting counterpart of the update; it posts to the same endpoint with the same two body
        /// fields.
        /// </summary>
        public async Task<IntuneEnrollmentStatusPage> UpdateEnrollmentStatusPageAsync(OrganizationO365Settings settings, IntuneEnrollmentStatusPage profile)
        {
            var response = await SendPostRequestAsync<IntuneEnrollmentStatusPage, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateEnrollmentStatusPage"), new { settings, profile });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// The non-generic overload is used because no data is expected; success is the only thing
        /// checked, and a failure surfaces as the thrown exception.
        /// </summary>
        public void DeleteEnrollmentStatusPage(OrganizationO365Settings settings, string profileId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteEnrollmentStatusPage"), new { settings, profileId}));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaiting delete; the returned task faults with the exception from GetException when the
        /// server reports failure.
        /// </summary>
        public async Task DeleteEnrollmentStatusPageAsync(OrganizationO365Settings settings, string profileId)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteEnrollmentStatusPage"), new { settings, profileId});

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// The assignments returned are those of the single page named by profileId, read as an
        /// array from Data.
        /// </summary>
        public IntuneEnrollmentStatusPageAssignment[] GetEnrollmentStatusPageAssignments(OrganizationO365Settings settings, string profileId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneEnrollmentStatusPageAssignment[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnrollmentStatusPageAssignments"), new { settings, profileId}));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting form of the assignment list, posting the same settings and profileId body.
        /// </summary>
        public async Task<IntuneEnrollmentStatusPageAssignment[]> GetEnrollmentStatusPageAssignmentsAsync(OrganizationO365Settings settings, string profileId)
        {
            var response = await SendPostRequestAsync<IntuneEnrollmentStatusPageAssignment[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnrollmentStatusPageAssignments"), new { settings, profileId});

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// The owning page's profileId travels beside the assignment rather than inside it, giving
        /// the body three fields: settings, profileId and assignment.
        /// </summary>
        public IntuneEnrollmentStatusPageAssignment CreateEnrollmentStatusPageAssignment(
            OrganizationO365Settings settings, string profileId, 
            IntuneEnrollmentStatusPageAssignment assignment)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneEnrollmentStatusPageAssignment, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateEnrollmentStatusPageAssignment"), new { settings, profileId, assignment }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting form; the assignment returned is the server's version from Data, not the
        /// argument.
        /// </summary>
        public async Task<IntuneEnrollmentStatusPageAssignment> CreateEnrollmentStatusPageAssignmentAsync(
            OrganizationO365Settings settings, string profileId, 
            IntuneEnrollmentStatusPageAssignment assignment)
        {
            var response = await SendPostRequestAsync<IntuneEnrollmentStatusPageAssignment, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateEnrollmentStatusPageAssignment"), new { settings, profileId, assignment });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Both the page id and the assignment id are sent, so the server receives the pair that
        /// identifies the assignment under its page.
        /// </summary>
        public void DeleteEnrollmentStatusPageAssignment(OrganizationO365Settings settings, string profileId, string assignmentId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteEnrollmentStatusPageAssignment"), new { settings, profileId, assignmentId }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaiting counterpart of the assignment delete, with the same three-field body.
        /// </summary>
        public async Task DeleteEnrollmentStatusPageAssignmentAsync(OrganizationO365Settings settings, string profileId, string assignmentId)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteEnrollmentStatusPageAssignment"), new { settings, profileId, assignmentId });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        #endregion


        #region Intune

        /// <summary>
        /// Like the enrollment status page list, the body is the settings object alone instead of a
        /// wrapper.
        /// </summary>
        public IntuneAppInfo[] GetApps(OrganizationO365Settings settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneAppInfo[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApps"), settings));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting form of the app list, posting settings unwrapped to the same endpoint.
        /// </summary>
        public async Task<IntuneAppInfo[]> GetAppsAsync(OrganizationO365Settings settings)
        {
            var response = await SendPostRequestAsync<IntuneAppInfo[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetApps"), settings);

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// The server's reply is read as a Guid, which is returned as is; no check for an empty
        /// Guid is made here.
        /// </summary>
        public Guid CreateIntuneWinApp(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Guid, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateIntuneWinApp"), new { settings, appInfo, appConfig }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting form; it posts the same settings, appInfo and appConfig body to the same
        /// endpoint.
        /// </summary>
        public async Task<Guid> CreateIntuneWinAppAsync(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
        {
            var response = await SendPostRequestAsync<Guid, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateIntuneWinApp"), new { settings, appInfo, appConfig });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// The update's result is read as a string rather than a Guid, and that string is returned
        /// unchanged.
        /// </summary>
        public string UpdateIntuneWinApp(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateIntuneWinApp"), new { settings, appInfo, appConfig }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting form of the update; both forms must keep the string result type in step with
        /// the server's reply.
        /// </summary>
        public async Task<string> UpdateIntuneWinAppAsync(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneWinAppConfig appConfig)
        {
            var response = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateIntuneWinApp"), new { settings, appInfo, appConfig });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }
        
        /// <summary>
        /// This takes IntuneMicrosoft365AppConfig instead of IntuneWinAppConfig and posts to its
        /// own endpoint, though it keeps the same body field names.
        /// </summary>
        public Guid CreateIntuneMicrosoft365App(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<Guid, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateIntuneMicrosoft365App"), new { settings, appInfo, appConfig }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaiting form; the Guid comes from Data just as in the blocking call.
        /// </summary>
        public async Task<Guid> CreateIntuneMicrosoft365AppAsync(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
        {
            var response = await SendPostRequestAsync<Guid, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateIntuneMicrosoft365App"), new { settings, appInfo, appConfig });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Unlike the other update, this one expects no data back and uses the non-generic
        /// overload, so only success is checked.
        /// </summary>
        public void UpdateIntuneMicrosoft365App(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateIntuneMicrosoft365App"), new { settings, appInfo, appConfig }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaiting form; the task completes without a value, or faults with the exception from
        /// GetException.
        /// </summary>
        public async Task UpdateIntuneMicrosoft365AppAsync(OrganizationO365Settings settings, IntuneAppInfo appInfo, IntuneMicrosoft365AppConfig appConfig)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateIntuneMicrosoft365App"), new { settings, appInfo, appConfig });

            if (!response.IsSuccess)
                throw response.GetException();
        }
        #endregion

    }
}
#pragma warning restore IDE1006 // Erkennung von Namensstilverletzungen
