/*
 * Adapts RunspaceExecutorBase to EoRunspaceCache for one set of credentials. Each Execute call
 * hands the script text or Command to the cache, taking the throwing path when no ResultObject is
 * given and the error-collecting path otherwise. Disposing the executor disposes those
 * credentials.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;

public class EoRunspaceExecutor : RunspaceExecutorBase, IDisposable
{
        private readonly ExchangeOnlineCredentialsCore _credentials;
        private readonly EoRunspaceCache _eoRunSpaceCache;

        public EoRunspaceExecutor(ExchangeOnlineCredentialsCore credentials, EoRunspaceCache eoRunSpaceCache)
        {
            _credentials = credentials;
            _eoRunSpaceCache = eoRunSpaceCache;
        }

        /// <summary>
        /// With result null, PowerShell errors become exceptions, with a possible Organization
        /// retry; otherwise they are added to result and the output is still returned.
        /// </summary>
        public override IEnumerable<PSObject> Execute(string command, ResultObject result = null)
        {
            return (result == null
                ? _eoRunSpaceCache.ExecuteShellCommandsWithException(_credentials, command)
                : _eoRunSpaceCache.ExecuteShellCommands(_credentials, command, result));
        }

        public override IEnumerable<PSObject> Execute(Command command, ResultObject result = null)
        {
            return (result == null
                ? _eoRunSpaceCache.ExecuteShellCommandsWithException(_credentials, command)
                : _eoRunSpaceCache.ExecuteShellCommands(_credentials, command, result));
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the credentials are disposed; the shared cache and its runspaces stay open.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            _credentials?.Dispose();
        }
}
