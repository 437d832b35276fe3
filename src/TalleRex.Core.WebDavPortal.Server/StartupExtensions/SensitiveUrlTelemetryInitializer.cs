using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using TalleRex.EnterpriseServer.Base.Common;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions;

// Masks sensitive values in request URLs and in dependency data and targets
// before the item is sent to Application Insights.
public class SensitiveUrlTelemetryInitializer : ITelemetryInitializer
{
    public void Initialize(ITelemetry telemetry)
    {
        switch (telemetry)
        {
            // Request URLs are masked only when present; a null Url is left alone.
            case RequestTelemetry { Url: not null } request:
                request.Url = AiSecretNames.MaskUri(request.Url);
                break;
            case DependencyTelemetry dependency:
                dependency.Data = AiSecretNames.MaskUrls(dependency.Data);
                // Data is masked unconditionally, Target only when non-null.
                if (dependency.Target is not null)
                    dependency.Target = AiSecretNames.MaskUrls(dependency.Target);
                break;
        }
    }
}
