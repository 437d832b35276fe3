/*
 * Runs Teams commands and scripts on the runspace cached under the tenant's key, asking the cache
 * to create and connect one on first use. Each call locks the cached entry so only one pipeline
 * runs on that shared runspace at a time. Failures are collected into a caller-supplied list as
 * strings instead of being thrown: an exception thrown by Invoke is recorded first, followed by
 * each error record. The WithException variants turn the first collected message into a
 * BasePanelException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.Exceptions;
using System.Net.Http;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using CommandRunspace = System.Management.Automation.PowerShell;

namespace TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers
{
    public class TeamsRunspaceHelper : IDisposable
    {
        private readonly TeamsRunspaceCache _teamsRunspaceCache;
        private readonly IHttpClientFactory _httpClientFactory;

        /// <summary>
        /// Built once in the constructor; its Key selects the cache entry, so helpers made with the
        /// same tenant id ask for the same entry.
        /// </summary>
        protected TeamsCredentials TeamsCredentials;

        public TeamsRunspaceHelper(string tenantId, string tenantApplicationId, string tenantApplicationCertificate, TeamsRunspaceCache teamsRunspaceCache, IHttpClientFactory httpClientFactory)
        {
            _teamsRunspaceCache = teamsRunspaceCache;
            _httpClientFactory = httpClientFactory;
            TeamsCredentials = new TeamsCredentials { TenantApplicationId = tenantApplicationId, TenantCertificateBase64 = tenantApplicationCertificate, TenantId = tenantId };
        }

        /// <summary>
        /// Nothing to release here, because runspaces stay with the cache rather than this helper.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Runs the command and discards any collected errors.
        /// </summary>
        public Collection<PSObject> ExecuteShellCommand(Command cmd)
        {
            List<object> errorsList = new List<object>();
            return ExecuteShellCommand(cmd, errorsList);
        }

        public Collection<PSObject> ExecuteShellCommand(Command cmd, IList<object> errorsList)
        {
            if (errorsList == null)
            {
                throw new ArgumentNullException("errorsList");
            }

            // Stays empty when Invoke throws, so callers get an empty collection plus an error
            // message.
            Collection<PSObject> resultObjects = new Collection<PSObject>();

            using (var powerShell = CommandRunspace.Create())
            {
                // The factory lambda runs only when the cache needs a new runspace for this key,
                // connecting it with this helper's credentials.
                var crs = _teamsRunspaceCache.GetCachedRunspace(TeamsCredentials.Key, false, crs => _teamsRunspaceCache.CreateRunSpace(TeamsCredentials, _httpClientFactory, crs));
                
                powerShell.Runspace = crs.Runspace;

                // A runspace accepts one running pipeline at a time, so callers sharing this entry
                // are serialised on its lock.
                lock (crs.LockObject)
                {
                    powerShell.Commands.AddCommand(cmd);

                    try
                    {
                        resultObjects = powerShell.Invoke();
                    }
                    catch (Exception e)
                    {
                        // Only the message text is kept, so the list holds strings rather than
                        // exceptions.
                        errorsList.Add(e.Message);
                    }

                    foreach (var error in powerShell.Streams.Error.ReadAll())
                    {
                        errorsList.Add(GetErrorMessage(error));
                    }
                }
            }

            return resultObjects;
        }

        /// <summary>
        /// Throws with the first collected message, which is the exception text if Invoke threw,
        /// otherwise the first error record.
        /// </summary>
        public Collection<PSObject> ExecuteShellCommandWithException(Command cmd)
        {
            List<object> errorsList = new List<object>();
            var result = ExecuteShellCommand(cmd, errorsList);
            if (errorsList.Any())
            {
                throw new BasePanelException(errorsList[0].ToString());
            }

            return result;
        }

        /// <summary>
        /// Same flow as ExecuteShellCommand but for script text; the script is logged when error
        /// records appear, though not when only Invoke threw.
        /// </summary>
        public Collection<PSObject> ExecuteScript(string script, IList<object> errorsList)
        {
            if (errorsList == null)
            {
                throw new ArgumentNullException("errorsList");
            }

            Collection<PSObject> resultObjects = new Collection<PSObject>();

            using (var powerShell = CommandRunspace.Create())
            {
                var crs = _teamsRunspaceCache.GetCachedRunspace(TeamsCredentials.Key, false, crs => _teamsRunspaceCache.CreateRunSpace(TeamsCredentials, _httpClientFactory, crs));
                powerShell.Runspace = crs.Runspace;

                lock (crs.LockObject)
                {
                    powerShell.AddScript(script);

                    try
                    {
                        resultObjects = powerShell.Invoke();
                    }
                    catch (Exception e)
                    {
                        errorsList.Add(e.Message);
                    }

                    var errors = powerShell.Streams.Error.ReadAll();
                    foreach (var error in errors)
                    {
                        errorsList.Add(GetErrorMessage(error));
                    }

                    if (errors.Any())
                    {
                        Log.WriteInfo(script);
                    }
                }

                return resultObjects;
            }
        }

        /// <summary>
        /// Joins three optional parts with ". "; missing parts leave empty segments, e.g. only an
        /// exception message "Denied" gives ". Denied. ".
        /// </summary>
        private static string GetErrorMessage(ErrorRecord error)
        {
            return $"{error.ErrorDetails?.Message}. {error.Exception?.Message}. {error.ErrorDetails?.RecommendedAction}";
        }

        /// <summary>
        /// Throws BasePanelException with the first collected message if the script produced any
        /// error.
        /// </summary>
        public Collection<PSObject> ExecuteScriptWithException(string script)
        {
            List<object> errorsList = new List<object>();
            var result = ExecuteScript(script, errorsList);

            if (errorsList.Any())
            {
                throw new BasePanelException(errorsList[0].ToString());
            }

            return result;
        }
    }
}
