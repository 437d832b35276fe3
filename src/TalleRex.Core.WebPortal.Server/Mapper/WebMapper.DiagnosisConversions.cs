/*
 * Converts sequences of server-side diagnosis, two-factor, Veeam O365 session and DNS objects into
 * lists of the matching UI types for the web portal. Each helper takes an IEnumerable, runs one
 * element converter (MapEnum for the two-factor provider values, a To...Ui method for the rest)
 * over it with Select, and collects the results with ToList. A null source gives an empty list
 * rather than null, so callers can treat the result as a list without checking it. The helpers
 * keep no state and can be called in any order.
 */
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;
using TalleRex.Providers.Base.DNS;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Each element goes through MapEnum with TwoFactorProviderUi as the target type. An empty
        /// or null input gives an empty list.
        /// </summary>
        static List<TwoFactorProviderUi> AsAutoMapper571(IEnumerable<TwoFactorProvider> source)
        {
            // ToList runs the Select at once, so the converter is called for every element during
            // this call, not later when the list is read. The new list is separate from the
            // source, so adding or removing items in the source afterwards does not change it.
            if (source is not null) return source.Select(x => MapEnum<TwoFactorProviderUi>(x)).ToList();
            return new List<TwoFactorProviderUi>();
        }
        /// <summary>
        /// The output keeps source order and length, so three causes in give three DiagnosisCauseUi
        /// out, in the same order.
        /// </summary>
        static List<DiagnosisCauseUi> AsAutoMapper572(IEnumerable<DiagnosisCause> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisCauseUi(x)).ToList();
            return new List<DiagnosisCauseUi>();
        }
        /// <summary>
        /// Has the same body as AsAutoMapper572, so both return equal-length lists for the same
        /// input.
        /// </summary>
        static List<DiagnosisCauseUi> AsAutoMapper573(IEnumerable<DiagnosisCause> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisCauseUi(x)).ToList();
            return new List<DiagnosisCauseUi>();
        }
        /// <summary>
        /// Elements are handed to ToDiagnosisEvidenceUi unchanged. A null element inside a non-null
        /// source is not filtered out here.
        /// </summary>
        static List<DiagnosisEvidenceUi> AsAutoMapper574(IEnumerable<DiagnosisEvidence> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisEvidenceUi(x)).ToList();
            return new List<DiagnosisEvidenceUi>();
        }
        static List<DiagnosisEvidenceUi> AsAutoMapper575(IEnumerable<DiagnosisEvidence> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisEvidenceUi(x)).ToList();
            return new List<DiagnosisEvidenceUi>();
        }
        /// <summary>
        /// A null source and an empty source both come back as an empty list of fleet matches.
        /// </summary>
        static List<DiagnosisFleetMatchUi> AsAutoMapper576(IEnumerable<DiagnosisFleetMatch> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisFleetMatchUi(x)).ToList();
            return new List<DiagnosisFleetMatchUi>();
        }
        static List<DiagnosisFleetMatchUi> AsAutoMapper577(IEnumerable<DiagnosisFleetMatch> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisFleetMatchUi(x)).ToList();
            return new List<DiagnosisFleetMatchUi>();
        }
        /// <summary>
        /// Every housekeeping item produces exactly one output entry, because Select maps one to
        /// one and nothing is skipped.
        /// </summary>
        static List<DiagnosisHousekeepingItemUi> AsAutoMapper578(IEnumerable<DiagnosisHousekeepingItem> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisHousekeepingItemUi(x)).ToList();
            return new List<DiagnosisHousekeepingItemUi>();
        }
        static List<DiagnosisHousekeepingItemUi> AsAutoMapper579(IEnumerable<DiagnosisHousekeepingItem> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisHousekeepingItemUi(x)).ToList();
            return new List<DiagnosisHousekeepingItemUi>();
        }
        /// <summary>
        /// Prior cause statuses are converted in source order by ToDiagnosisPriorCauseStatusUi.
        /// </summary>
        static List<DiagnosisPriorCauseStatusUi> AsAutoMapper580(IEnumerable<DiagnosisPriorCauseStatus> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisPriorCauseStatusUi(x)).ToList();
            return new List<DiagnosisPriorCauseStatusUi>();
        }
        static List<DiagnosisPriorCauseStatusUi> AsAutoMapper581(IEnumerable<DiagnosisPriorCauseStatus> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisPriorCauseStatusUi(x)).ToList();
            return new List<DiagnosisPriorCauseStatusUi>();
        }
        /// <summary>
        /// The source type is DiagnosisTimelineItemInfo, but the result type is
        /// DiagnosisTimelineItemUi.
        /// </summary>
        static List<DiagnosisTimelineItemUi> AsAutoMapper582(IEnumerable<DiagnosisTimelineItemInfo> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisTimelineItemUi(x)).ToList();
            return new List<DiagnosisTimelineItemUi>();
        }
        static List<DiagnosisTimelineItemUi> AsAutoMapper583(IEnumerable<DiagnosisTimelineItemInfo> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosisTimelineItemUi(x)).ToList();
            return new List<DiagnosisTimelineItemUi>();
        }
        /// <summary>
        /// Fleet devices for a diagnostic signature are converted one by one with
        /// ToDiagnosticSignatureFleetDeviceUi.
        /// </summary>
        static List<DiagnosticSignatureFleetDeviceUi> AsAutoMapper584(IEnumerable<DiagnosticSignatureFleetDevice> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosticSignatureFleetDeviceUi(x)).ToList();
            return new List<DiagnosticSignatureFleetDeviceUi>();
        }
        static List<DiagnosticSignatureFleetDeviceUi> AsAutoMapper585(IEnumerable<DiagnosticSignatureFleetDevice> source)
        {
            if (source is not null) return source.Select(x => ToDiagnosticSignatureFleetDeviceUi(x)).ToList();
            return new List<DiagnosticSignatureFleetDeviceUi>();
        }
        /// <summary>
        /// Veeam O365 job session logs map to VeeamO365JobSessionLogUi, keeping their count and
        /// order.
        /// </summary>
        static List<VeeamO365JobSessionLogUi> AsAutoMapper586(IEnumerable<VeeamO365JobSessionLog> source)
        {
            if (source is not null) return source.Select(x => ToVeeamO365JobSessionLogUi(x)).ToList();
            return new List<VeeamO365JobSessionLogUi>();
        }
        static List<VeeamO365JobSessionLogUi> AsAutoMapper587(IEnumerable<VeeamO365JobSessionLog> source)
        {
            if (source is not null) return source.Select(x => ToVeeamO365JobSessionLogUi(x)).ToList();
            return new List<VeeamO365JobSessionLogUi>();
        }
        /// <summary>
        /// Session objects for a Veeam O365 job are converted through
        /// ToVeeamO365JobSessionObjectUi.
        /// </summary>
        static List<VeeamO365JobSessionObjectUi> AsAutoMapper588(IEnumerable<VeeamO365JobSessionObject> source)
        {
            if (source is not null) return source.Select(x => ToVeeamO365JobSessionObjectUi(x)).ToList();
            return new List<VeeamO365JobSessionObjectUi>();
        }
        static List<VeeamO365JobSessionObjectUi> AsAutoMapper589(IEnumerable<VeeamO365JobSessionObject> source)
        {
            if (source is not null) return source.Select(x => ToVeeamO365JobSessionObjectUi(x)).ToList();
            return new List<VeeamO365JobSessionObjectUi>();
        }
        /// <summary>
        /// DNS records come from the DNS provider types and map to DnsRecordUi. A null record set
        /// gives an empty list.
        /// </summary>
        static List<DnsRecordUi> AsAutoMapper590(IEnumerable<DnsRecord> source)
        {
            if (source is not null) return source.Select(x => ToDnsRecordUi(x)).ToList();
            return new List<DnsRecordUi>();
        }
        /// <summary>
        /// Has the same body as AsAutoMapper590, so passing null to either one gives a new empty
        /// list.
        /// </summary>
        static List<DnsRecordUi> AsAutoMapper591(IEnumerable<DnsRecord> source)
        {
            if (source is not null) return source.Select(x => ToDnsRecordUi(x)).ToList();
            return new List<DnsRecordUi>();
        }
    }
}
