/*
 * Maps Windows Autopilot profile assignments and enrollment status pages between the app's Intune
 * models and Microsoft Graph REST items, for one tenant taken from OrganizationO365Settings. Every
 * public method first checks that settings and its TenantId are present. If either is missing, the
 * method returns an empty array, null or nothing, without sending a request. Otherwise it builds a
 * new Graph REST client from the tenant ID, the class's application credentials and
 * HttpClientFactory, makes the call, and converts most results with one of the private Parse
 * methods. The two profile-level deletes remove each listed assignment before removing the profile
 * itself. Failures inside the calls are logged under the method's name and rethrown, and an
 * AggregateException is unwrapped to its first inner exception.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Log = TalleRex.Base.Log.Log;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                                   IExchangeOnlineServer, ITeamsService
    {
        #region WindowsAutopilotProfileAssignments

        /// <summary>
        /// Deletes an Autopilot profile after first deleting each of its assignments, using two
        /// separate clients that share the same tenant ID. The profile ID is not validated here and
        /// is passed as is to both clients.
        /// </summary>
        public void DeleteWindowsAutopilotProfile(OrganizationO365Settings settings, string windowsAutopilotProfileId)
        {
            // A missing settings object or TenantId makes the call a silent no-op: nothing is
            // logged and no request is sent, so the caller cannot tell this from a completed
            // delete.
            if (settings == null || !settings.TenantId.HasValue)
            {
                return;
            }

            try
            {
                // The tenant ID is formatted with the "D" format string once and reused for both
                // clients below.
                var tenantId = settings.TenantId.Value.ToString("D");

                // The assignments client and the profiles client below are separate types, each
                // built with the same tenant and credentials.
                var assignmentsClient = new GraphRestApiClientWindowsAutopilotProfileAssignments(tenantId, TalleRexTenantApplicationClientId,
                                                                                                 TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // The current assignments are read first so that each one can be removed by its
                // ID. A null response or a null Items list skips straight to the profile delete.
                var assignments = assignmentsClient.GetWindowsAutopilotProfileAssignments(windowsAutopilotProfileId);

                if (assignments?.Items != null)
                {
                    foreach (var assignment in assignments.Items)
                    {
                        // Deletions run one at a time in list order. If any of them throws, the
                        // loop stops, the profile delete below is never attempted, and the
                        // remaining assignments stay in place.
                        assignmentsClient.DeleteWindowsAutopilotProfileAssignment(windowsAutopilotProfileId, assignment.Id);
                    }
                }

                var apiClient = new GraphRestApiClientWindowsAutopilotProfiles(tenantId, TalleRexTenantApplicationClientId,
                                                                               TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // Reached only after every listed assignment delete has returned without throwing.
                apiClient.DeleteWindowsAutopilotProfile(windowsAutopilotProfileId);
            }
            catch (AggregateException ex)
            {
                // Catch order matters: AggregateException, which blocking on a Task produces, must
                // be caught before the general Exception clause so that it can be unwrapped.
                Log.WriteError(nameof(DeleteWindowsAutopilotProfile), ex);
                // Rethrows the first inner exception with its original stack trace kept, so
                // callers see the underlying error instead of the wrapper. When there is no inner
                // exception, the aggregate itself is rethrown. Any further inner exceptions reach
                // only the log.
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                // Other exceptions, including a NullReferenceException caused by null input, are
                // logged under the method name and rethrown unchanged.
                Log.WriteError(nameof(DeleteWindowsAutopilotProfile), ex);
                throw;
            }
        }

        /// <summary>
        /// Lists the assignments of one Autopilot profile as app models. It returns an empty array
        /// both when settings lack a tenant and when Graph returns no items, so an empty result
        /// does not prove that the tenant was queried.
        /// </summary>
        public IntuneWindowsAutopilotProfileAssignment[] GetWindowsAutopilotProfileAssignments(OrganizationO365Settings settings,
                                                                                               string windowsAutopilotProfileId)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return Array.Empty<IntuneWindowsAutopilotProfileAssignment>();
            }

            try
            {
                var tenantId = settings.TenantId.Value.ToString("D");
                var apiClient = new GraphRestApiClientWindowsAutopilotProfileAssignments(tenantId, TalleRexTenantApplicationClientId,
                                                                                         TalleRexTenantApplicationClientSecret, HttpClientFactory);

                var assignments = apiClient.GetWindowsAutopilotProfileAssignments(windowsAutopilotProfileId);

                // A null response, a null Items array and an empty one are all treated the same
                // way.
                if (assignments?.Items == null || assignments.Items.Length == 0)
                {
                    return Array.Empty<IntuneWindowsAutopilotProfileAssignment>();
                }

                // Each Graph item goes through ParseWindowsAutopilotProfileAssignment, so a null
                // item in Items becomes a null entry in the result rather than being dropped.
                return assignments.Items.Select(ParseWindowsAutopilotProfileAssignment).ToArray();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetWindowsAutopilotProfileAssignments), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetWindowsAutopilotProfileAssignments), ex);
                throw;
            }
        }

        /// <summary>
        /// Creates one assignment on the given Autopilot profile and returns the assignment parsed
        /// from Graph's response, so its Id comes from the response rather than from the input.
        /// Returns null without a request when the tenant is missing.
        /// </summary>
        public IntuneWindowsAutopilotProfileAssignment CreateWindowsAutopilotProfileAssignment(OrganizationO365Settings settings,
                                                                                               string                    windowsAutopilotProfileId,
                                                                                               IntuneWindowsAutopilotProfileAssignment assignment)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return null;
            }

            try
            {
                var tenantId = settings.TenantId.Value.ToString("D");
                var apiClient = new GraphRestApiClientWindowsAutopilotProfileAssignments(tenantId, TalleRexTenantApplicationClientId,
                                                                                         TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // Only the target's type and group ID are sent; any Id, Source or SourceId on the
                // input is ignored. The input assignment and its Target must be non-null.
                // Otherwise the NullReferenceException is logged by the general catch and
                // rethrown.
                var requestData = new GraphWindowsAutopilotProfileAssignmentItem
                {
                    Target = new GraphWindowsAutopilotProfileAssignmentItemTarget
                    {
                        OdataType = assignment.Target.Type,
                        GroupId   = assignment.Target.GroupId
                    }
                };

                var response = apiClient.CreateWindowsAutopilotProfileAssignment(windowsAutopilotProfileId, requestData);

                // A null response yields null from the parser, so callers must allow for a null
                // result even when the tenant is present.
                return ParseWindowsAutopilotProfileAssignment(response);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(CreateWindowsAutopilotProfileAssignment), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(CreateWindowsAutopilotProfileAssignment), ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes a single assignment by profile ID and assignment ID, leaving the profile and its
        /// other assignments untouched. Neither ID is checked before the request.
        /// </summary>
        public void DeleteWindowsAutopilotProfileAssignment(OrganizationO365Settings settings, string windowsAutopilotProfileId,
                                                            string windowsAutopilotProfileAssignmentId)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return;
            }

            try
            {
                var tenantId = settings.TenantId.Value.ToString("D");
                var apiClient = new GraphRestApiClientWindowsAutopilotProfileAssignments(tenantId, TalleRexTenantApplicationClientId,
                                                                                         TalleRexTenantApplicationClientSecret, HttpClientFactory);

                apiClient.DeleteWindowsAutopilotProfileAssignment(windowsAutopilotProfileId, windowsAutopilotProfileAssignmentId);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(DeleteWindowsAutopilotProfileAssignment), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(DeleteWindowsAutopilotProfileAssignment), ex);
                throw;
            }
        }

        /// <summary>
        /// Converts a Graph assignment item into the app model, copying Id, Source and SourceId
        /// directly and mapping the target's OData type into Type. Null input gives null. A missing
        /// Target still produces a Target object whose Type and GroupId are both null, so this
        /// method never returns a non-null assignment with a null Target.
        /// </summary>
        private IntuneWindowsAutopilotProfileAssignment ParseWindowsAutopilotProfileAssignment(GraphWindowsAutopilotProfileAssignmentItem assignment)
        {
            if (assignment == null)
            {
                return null;
            }

            return new IntuneWindowsAutopilotProfileAssignment
            {
                Id       = assignment.Id,
                Source   = assignment.Source,
                SourceId = assignment.SourceId,
                Target = new IntuneWindowsAutopilotProfileAssignmentTarget
                {
                    Type     = assignment.Target?.OdataType,
                    GroupId  = assignment.Target?.GroupId
                }
            };
        }

        #endregion

        #region EnrollmentStatusPages

        /// <summary>
        /// Returns the enrollment status pages the client lists for the tenant, each converted by
        /// ParseEnrollmentStatusPage, including its Assignments when the Graph item carries them.
        /// The true argument is passed straight to the client.
        /// </summary>
        public IntuneEnrollmentStatusPage[] GetEnrollmentStatusPages(OrganizationO365Settings settings)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                // A missing tenant and an empty result both produce an empty array, never null.
                return [];
            }

            try
            {
                // A new client is created on each call from the tenant, the application
                // credentials and HttpClientFactory; this class keeps no client between calls.
                var apiClient = new GraphRestApiClientEnrollmentStatusPages(settings.TenantId.Value.ToString("D"),
                                                                            TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                var profiles = apiClient.GetEnrollmentStatusPages(true);

                if (profiles?.Items == null || profiles.Items.Length == 0)
                {
                    return [];
                }

                return profiles.Items.Select(ParseEnrollmentStatusPage).ToArray();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetEnrollmentStatusPages), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetEnrollmentStatusPages), ex);
                throw;
            }
        }

        /// <summary>
        /// Fetches one enrollment status page by ID. Null is returned both for a missing tenant and
        /// for a null client response, and the profile ID is passed to the client unchecked.
        /// </summary>
        public IntuneEnrollmentStatusPage GetEnrollmentStatusPageById(OrganizationO365Settings settings, string profileId)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return null;
            }

            try
            {
                var apiClient = new GraphRestApiClientEnrollmentStatusPages(settings.TenantId.Value.ToString("D"),
                                                                            TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                var profile = apiClient.GetEnrollmentStatusPageById(profileId);

                if (profile == null)
                {
                    return null;
                }

                return ParseEnrollmentStatusPage(profile);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetEnrollmentStatusPageById), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetEnrollmentStatusPageById), ex);
                throw;
            }
        }

        /// <summary>
        /// Creates an enrollment status page from the app model and returns the page parsed from
        /// Graph's response, which is where any Id on the result comes from. The input's Id and
        /// Assignments are not sent, so assignments are added afterwards with
        /// CreateEnrollmentStatusPageAssignment. The profile must be non-null; otherwise the
        /// NullReferenceException is logged and rethrown.
        /// </summary>
        public IntuneEnrollmentStatusPage CreateEnrollmentStatusPage(OrganizationO365Settings settings, IntuneEnrollmentStatusPage profile)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return null;
            }

            try
            {
                var apiClient = new GraphRestApiClientEnrollmentStatusPages(settings.TenantId.Value.ToString("D"),
                                                                            TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // The OData type is fixed, so every page created here is sent as a Windows 10
                // enrollment completion page configuration. The remaining fields are copied one
                // for one, and the same list appears in UpdateEnrollmentStatusPage. A field added
                // to the model must be added to both methods and to ParseEnrollmentStatusPage.
                var requestData = new GraphEnrollmentStatusPageItem
                {
                    OdataType                               = "#microsoft.graph.windows10EnrollmentCompletionPageConfiguration",
                    DisplayName                             = profile.DisplayName,
                    Description                             = profile.Description,
                    ShowInstallationProgress                = profile.ShowInstallationProgress,
                    BlockDeviceSetupRetryByUser             = profile.BlockDeviceSetupRetryByUser,
                    AllowDeviceResetOnInstallFailure        = profile.AllowDeviceResetOnInstallFailure,
                    AllowLogCollectionOnInstallFailure      = profile.AllowLogCollectionOnInstallFailure,
                    CustomErrorMessage                      = profile.CustomErrorMessage,
                    InstallProgressTimeoutInMinutes         = profile.InstallProgressTimeoutInMinutes,
                    AllowDeviceUseOnInstallFailure          = profile.AllowDeviceUseOnInstallFailure,
                    SelectedMobileAppIds                    = profile.SelectedMobileAppIds,
                    AllowNonBlockingAppInstallation         = profile.AllowNonBlockingAppInstallation,
                    InstallQualityUpdates                   = profile.InstallQualityUpdates,
                    TrackInstallProgressForAutopilotOnly    = profile.TrackInstallProgressForAutopilotOnly,
                    DisableUserStatusTrackingAfterFirstUser = profile.DisableUserStatusTrackingAfterFirstUser
                };

                var response = apiClient.CreateEnrollmentStatusPage(requestData);

                // Nulls in the response are replaced by the parser's defaults, so the returned
                // object can differ from what was sent when Graph omits a field.
                return ParseEnrollmentStatusPage(response);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(CreateEnrollmentStatusPage), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(CreateEnrollmentStatusPage), ex);
                throw;
            }
        }

        /// <summary>
        /// Sends the page's fields to Graph under profile.Id and returns the parsed response. A
        /// null profile, a null or empty Id, or a missing tenant each return null without a
        /// request.
        /// </summary>
        public IntuneEnrollmentStatusPage UpdateEnrollmentStatusPage(OrganizationO365Settings settings, IntuneEnrollmentStatusPage profile)
        {
            if (settings == null || !settings.TenantId.HasValue || string.IsNullOrEmpty(profile?.Id))
            {
                return null;
            }

            try
            {
                var apiClient = new GraphRestApiClientEnrollmentStatusPages(settings.TenantId.Value.ToString("D"),
                                                                            TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // Built exactly as in CreateEnrollmentStatusPage, including the fixed OData type.
                // The Id travels only as the first argument of the call below, and Assignments are
                // not part of the body.
                var requestData = new GraphEnrollmentStatusPageItem
                {
                    OdataType                               = "#microsoft.graph.windows10EnrollmentCompletionPageConfiguration",
                    DisplayName                             = profile.DisplayName,
                    Description                             = profile.Description,
                    ShowInstallationProgress                = profile.ShowInstallationProgress,
                    BlockDeviceSetupRetryByUser             = profile.BlockDeviceSetupRetryByUser,
                    AllowDeviceResetOnInstallFailure        = profile.AllowDeviceResetOnInstallFailure,
                    AllowLogCollectionOnInstallFailure      = profile.AllowLogCollectionOnInstallFailure,
                    CustomErrorMessage                      = profile.CustomErrorMessage,
                    InstallProgressTimeoutInMinutes         = profile.InstallProgressTimeoutInMinutes,
                    AllowDeviceUseOnInstallFailure          = profile.AllowDeviceUseOnInstallFailure,
                    SelectedMobileAppIds                    = profile.SelectedMobileAppIds,
                    AllowNonBlockingAppInstallation         = profile.AllowNonBlockingAppInstallation,
                    InstallQualityUpdates                   = profile.InstallQualityUpdates,
                    TrackInstallProgressForAutopilotOnly    = profile.TrackInstallProgressForAutopilotOnly,
                    DisableUserStatusTrackingAfterFirstUser = profile.DisableUserStatusTrackingAfterFirstUser
                };

                var response = apiClient.UpdateEnrollmentStatusPage(profile.Id, requestData);

                return ParseEnrollmentStatusPage(response);
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(UpdateEnrollmentStatusPage), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(UpdateEnrollmentStatusPage), ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes an enrollment status page the same way DeleteWindowsAutopilotProfile handles
        /// Autopilot profiles. It lists the page's assignments through the assignments client,
        /// deletes each one by ID, then deletes the page with a second client built from the same
        /// tenant ID. A throw during any assignment delete ends the method before the page delete,
        /// leaving the page and the remaining assignments in place.
        /// </summary>
        public void DeleteEnrollmentStatusPage(OrganizationO365Settings settings, string profileId)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return;
            }

            try
            {
                var tenantId = settings.TenantId.Value.ToString("D");

                var assignmentsClient = new GraphRestApiClientEnrollmentStatusPageAssignments(tenantId, TalleRexTenantApplicationClientId,
                                                                                              TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // A null response or null Items skips straight to deleting the page.
                var assignments = assignmentsClient.GetEnrollmentStatusPageAssignments(profileId);

                if (assignments?.Items != null)
                {
                    foreach (var assignment in assignments.Items)
                    {
                        // Assignments are deleted one at a time in list order, and a failure stops
                        // the loop at that item.
                        assignmentsClient.DeleteEnrollmentStatusPageAssignment(profileId, assignment.Id);
                    }
                }

                var apiClient = new GraphRestApiClientEnrollmentStatusPages(tenantId, TalleRexTenantApplicationClientId,
                                                                            TalleRexTenantApplicationClientSecret, HttpClientFactory);

                apiClient.DeleteEnrollmentStatusPage(profileId);
            }
            catch (AggregateException ex)
            {
                // As in the other methods, the aggregate is logged whole and then its first inner
                // exception is rethrown with its stack trace kept.
                Log.WriteError(nameof(DeleteEnrollmentStatusPage), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(DeleteEnrollmentStatusPage), ex);
                throw;
            }
        }

        /// <summary>
        /// Converts a Graph page item into the app model, filling a default for each nullable
        /// setting that Graph leaves out: each of the nine flags becomes false and the install
        /// timeout becomes 60 minutes. For example, an item with InstallProgressTimeoutInMinutes
        /// and ShowInstallationProgress both null gives 60 and false, while a timeout of 30 stays
        /// 30. Strings and SelectedMobileAppIds are copied as they are, nulls included.
        /// </summary>
        private IntuneEnrollmentStatusPage ParseEnrollmentStatusPage(GraphEnrollmentStatusPageItem profile)
        {
            if (profile == null)
            {
                return null;
            }

            var intuneProfile = new IntuneEnrollmentStatusPage
            {
                Id                                      = profile.Id,
                DisplayName                             = profile.DisplayName,
                Description                             = profile.Description,
                ShowInstallationProgress                = profile.ShowInstallationProgress ?? false,
                BlockDeviceSetupRetryByUser             = profile.BlockDeviceSetupRetryByUser ?? false,
                AllowDeviceResetOnInstallFailure        = profile.AllowDeviceResetOnInstallFailure ?? false,
                AllowLogCollectionOnInstallFailure      = profile.AllowLogCollectionOnInstallFailure ?? false,
                CustomErrorMessage                      = profile.CustomErrorMessage,
                InstallProgressTimeoutInMinutes         = profile.InstallProgressTimeoutInMinutes ?? 60,
                AllowDeviceUseOnInstallFailure          = profile.AllowDeviceUseOnInstallFailure ?? false,
                SelectedMobileAppIds                    = profile.SelectedMobileAppIds,
                AllowNonBlockingAppInstallation         = profile.AllowNonBlockingAppInstallation ?? false,
                InstallQualityUpdates                   = profile.InstallQualityUpdates ?? false,
                TrackInstallProgressForAutopilotOnly    = profile.TrackInstallProgressForAutopilotOnly ?? false,
                DisableUserStatusTrackingAfterFirstUser = profile.DisableUserStatusTrackingAfterFirstUser ?? false
            };

            // Assignments stays null when the item has none, rather than becoming an empty array,
            // so callers must allow for null. Each element goes through
            // ParseEnrollmentStatusPageAssignment.
            intuneProfile.Assignments = profile.Assignments?.Select(this.ParseEnrollmentStatusPageAssignment).ToArray();

            return intuneProfile;
        }

        /// <summary>
        /// Lists the assignments of one enrollment status page. An empty array comes back for a
        /// missing tenant, a null response, null Items or an empty list alike, so the caller cannot
        /// tell these cases apart.
        /// </summary>
        public IntuneEnrollmentStatusPageAssignment[] GetEnrollmentStatusPageAssignments(OrganizationO365Settings settings, string profileId)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return Array.Empty<IntuneEnrollmentStatusPageAssignment>();
            }

            try
            {
                var apiClient = new GraphRestApiClientEnrollmentStatusPageAssignments(settings.TenantId.Value.ToString("D"),
                                                                                       TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                var assignments = apiClient.GetEnrollmentStatusPageAssignments(profileId);

                if (assignments?.Items == null || assignments.Items.Length == 0)
                {
                    return Array.Empty<IntuneEnrollmentStatusPageAssignment>();
                }

                // Each item is converted by ParseEnrollmentStatusPageAssignment, the same
                // converter that ParseEnrollmentStatusPage uses for embedded assignments.
                return assignments.Items.Select(ParseEnrollmentStatusPageAssignment).ToArray();
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(GetEnrollmentStatusPageAssignments), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetEnrollmentStatusPageAssignments), ex);
                throw;
            }
        }

        /// <summary>
        /// Creates one assignment on an enrollment status page, sending only the target's type and
        /// group ID. The caller's own assignment object is returned as it was passed, so any Id on
        /// it is whatever the caller set and is not taken from the response.
        /// GetEnrollmentStatusPageAssignments reads the assignment as the service stores it.
        /// </summary>
        public IntuneEnrollmentStatusPageAssignment CreateEnrollmentStatusPageAssignment(OrganizationO365Settings settings, string profileId,
                                                                                         IntuneEnrollmentStatusPageAssignment assignment)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return null;
            }

            try
            {
                var apiClient = new GraphRestApiClientEnrollmentStatusPageAssignments(settings.TenantId.Value.ToString("D"),
                                                                                      TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // The assignment and its Target must be non-null; otherwise the
                // NullReferenceException goes to the general catch, where it is logged and
                // rethrown.
                var requestData = new GraphEnrollmentStatusPageAssignmentItem
                {
                    Target = new GraphEnrollmentStatusPageAssignmentItemTarget
                    {
                        OdataType = assignment.Target.Type,
                        GroupId   = assignment.Target.GroupId
                    }
                };

                // Any value this call returns is not used; only a thrown exception signals failure
                // to the caller.
                apiClient.CreateEnrollmentStatusPageAssignment(profileId, requestData);

                return assignment;
            }
            catch (AggregateException ex)
            {
                Log.WriteError(nameof(CreateEnrollmentStatusPageAssignment), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(CreateEnrollmentStatusPageAssignment), ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes one assignment from an enrollment status page. Both IDs are passed to the client
        /// unchecked, and a missing tenant makes the call a silent no-op.
        /// </summary>
        public void DeleteEnrollmentStatusPageAssignment(OrganizationO365Settings settings, string profileId, string assignmentId)
        {
            if (settings == null || !settings.TenantId.HasValue)
            {
                return;
            }

            try
            {
                var apiClient = new GraphRestApiClientEnrollmentStatusPageAssignments(settings.TenantId.Value.ToString("D"),
                                                                                      TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                apiClient.DeleteEnrollmentStatusPageAssignment(profileId, assignmentId);
            }
            catch (AggregateException ex)
            {
                // Logged under this method's name via nameof, so renaming the method changes the
                // label that appears in the log.
                Log.WriteError(nameof(DeleteEnrollmentStatusPageAssignment), ex);
                ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
                throw;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(DeleteEnrollmentStatusPageAssignment), ex);
                throw;
            }
        }

        #endregion
    }
}
