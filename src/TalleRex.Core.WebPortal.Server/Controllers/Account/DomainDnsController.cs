/*
 * Exposes DNS management for an account's domains as POST endpoints that forward to remote service
 * proxies and translate between provider entities and UI DTOs. Read paths build DTOs in three
 * ways: zone records are parsed column by column from a DataSet, single records go through
 * MapDnsRecordFromEntity, and SOA timing text goes through TryParseSeconds. Write paths convert
 * the DTOs back, sending null optional numbers as 0, and turn error result codes from the proxies
 * into API exceptions through ApiExceptionHelper. DNS record types cross between the DTO enum and
 * the provider enum by numeric cast in most actions, so both enums must number their members
 * identically. The controller keeps no state beyond what its base class supplies.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.DNS;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using DnsRecordType = TalleRex.Core.WebPortal.Dto.Domain.DnsRecordType;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{
	[Route("api/Account/[controller]/[action]")]
	[ApiController]
	public class DomainDnsController
		: ControllerBaseExt, IDomainDnsController
	{
		#region Constructors

		/// <summary>
		/// Both dependencies go straight to the base class, which exposes them to the actions as
		/// Proxies and AuthorizedUser.
		/// </summary>
		public DomainDnsController(
			IProxyProvider proxies,
			AuthorizedUserProvider authorizedUser)
			: base(proxies, authorizedUser)
		{
		}

		#endregion

		#region DNS

		/// <summary>
		/// Returns the zone's records as read from the raw DataSet the server proxy returns; an
		/// unrecognised type string in any row throws and fails the whole request.
		/// </summary>
		[HttpPost]
		public async Task<DnsRecordUi[]> GetDnsZoneRecords(int domainId)
		{
			var dataSet = await Proxies.Servers.GetRawDnsZoneRecordsAsync(domainId);
			var records = MapDnsRecordsFromDataSet(dataSet);
			return records;
		}

		/// <summary>
		/// Maps each exported record field by field; HostName becomes RecordName, and the record
		/// type is converted with MapEnum rather than a numeric cast.
		/// </summary>
		[HttpPost]
		public async Task<ExportDnsRecordUi[]> ExportDnsZoneRecords(int domainId)
		{
			var result = await Proxies.Servers.ExportDnsZoneRecordAsync(domainId);
			return result.Select(x => new ExportDnsRecordUi
			{
				ZoneName = x.ZoneName,
				RecordName = x.HostName,
				RecordData = x.RecordData,
				RecordType = x.RecordType.MapEnum<TalleRex.Core.WebPortal.Dto.Domain.DnsRecordType>(),
				Timestamp = x.Timestamp,
				TimeToLive = x.TimeToLive,
			}).ToArray();
		}

		/// <summary>
		/// Hands the uploaded zone file bytes to the server proxy for parsing and maps each parsed
		/// record, tagging it with the given domainId.
		/// </summary>
		[HttpPost]
		public async Task<List<DnsRecordUi>> ImportDnsZoneRecords(byte[] fileData, int domainId)
		{
			var proxyResult = await Proxies.Servers.GetDnsRecordsFromFileAsync(fileData);
			return proxyResult.Select(x => MapDnsRecordFromEntity(x, domainId)).ToList();
		}

		[HttpPost]
		public async Task<DnsImportAvailabilityUi> GetDnsImportAvailability(int packageId)
		{
			var currentUser = await AuthorizedUser.GetUser();
			var customCredentialsQuota = await Proxies.Packages.GetPackageQuotaAsync(packageId, "DNS.CustomCredentials");
			// A missing quota (null) counts as not using custom credentials, so a package without
			// the "DNS.CustomCredentials" quota does not grant that right.
			var usesCustomCredentials = customCredentialsQuota != null && customCredentialsQuota.QuotaAllocatedValue != 0;
			// Administrators can always import; other users only when the package has the quota
			// and it is non-zero. Example: a non-administrator whose QuotaAllocatedValue is -1
			// gets CanImport true, while one whose value is 0, or who has no quota, gets false.
			var canImport = currentUser.Role == UserRole.Administrator || usesCustomCredentials;
			return new DnsImportAvailabilityUi
			{
				CanImport = canImport,
				UsesCustomCredentials = usesCustomCredentials,
			};
		}

		[HttpPost]
		public async Task<DnsRecordUi[]> GetO365DomainDnsRecords(int itemId, int domainId)
		{
			var proxyResult = await Proxies.MicrosoftOnline.GetO365DomainDnsRecordsAsync(itemId, domainId);
			// A null proxy result yields an empty array, so callers never receive null.
			if (proxyResult == null)
				return [];

			var dnsRecords = proxyResult.Select(entity => MapDnsRecordFromEntity(entity, domainId)).ToArray();
			return dnsRecords;
		}

		/// <summary>
		/// Looks the record up on the domain's DNS server first and, only when that returns null,
		/// falls back to the Office 365 lookup, which takes no domainId.
		/// </summary>
		[HttpPost]
		public async Task<DnsRecordUi> GetNetDnsRecord(int domainId, string recordName, DnsRecordType recordType)
		{
			// The cast keeps the numeric value, so the DTO and provider DnsRecordType enums must
			// assign the same numbers to the same types.
			var recordTypeNative = (TalleRex.Providers.Base.DNS.DnsRecordType)recordType;
			var dnsRecord = await Proxies.Servers.GetDomainDnsRecordAsync(domainId, recordName, recordTypeNative);
			if (dnsRecord == null)
				dnsRecord = await Proxies.MicrosoftOnline.GetOffice365DomainDnsRecordAsync(recordName, recordTypeNative);

			// The result is null when neither source has the record.
			var dnsRecordUi = dnsRecord == null ? null : MapDnsRecordFromEntity(dnsRecord, domainId);
			return dnsRecordUi;
		}

		[HttpPost]
		public async Task<DnsSoaRecordUi?> GetDnsSoaRecord(int domainId)
		{
			var soaRecordEntity = await Proxies.Servers.GetDnsSOARecordAsync(domainId);
			if (soaRecordEntity == null)
				return null;
			var soaRecord = new DnsSoaRecordUi
			{
				PrimaryNsServer = soaRecordEntity.PrimaryNsServer,
				PrimaryPerson = soaRecordEntity.PrimaryPerson,
			};
			// The serial is stored as text; an unparseable serial, and any timing field that
			// TryParseSeconds rejects, is left unassigned rather than failing the call.
			if (ulong.TryParse(soaRecordEntity.SerialNumber, out var serialNumber))
				soaRecord.SerialNumber = serialNumber;

			if (TryParseSeconds(soaRecordEntity.ExpireLimit, out var expireLimit))
				soaRecord.ExpireLimit = expireLimit;

			if (TryParseSeconds(soaRecordEntity.MinimumTimeToLive, out var minimumTimeToLive))
				soaRecord.MinimumTimeToLive = minimumTimeToLive;

			if (TryParseSeconds(soaRecordEntity.RefreshInterval, out var refreshInterval))
				soaRecord.RefreshInterval = refreshInterval;

			if (TryParseSeconds(soaRecordEntity.SoaTimeToLive, out var timeToLive))
				soaRecord.TimeToLive = timeToLive;

			if (TryParseSeconds(soaRecordEntity.RetryInterval, out var retryInterval))
				soaRecord.RetryInterval = retryInterval;

			return soaRecord;
		}

		/// <summary>
		/// Accepts either a whole number of seconds or invariant-culture TimeSpan text, the form
		/// ToEntity writes. Example: "3600" parses directly to 3600; "1.01:00:00" fails the integer
		/// parse, becomes a 25-hour TimeSpan and gives 90000. "00:00:00" and "-5" (minus five days)
		/// parse as TimeSpans but are not positive, so they return false.
		/// </summary>
		private static bool TryParseSeconds(string value, out ulong seconds)
		{
			// The out value must be set on every path, so every failure reports 0.
			seconds = 0;
			if (string.IsNullOrWhiteSpace(value))
				return false;

			// Plain seconds value.
			if (ulong.TryParse(value, System.Globalization.NumberStyles.Integer,
				System.Globalization.CultureInfo.InvariantCulture, out seconds))
				return true;

			// TimeSpan text such as "12:00:00" or "1.12:00:00"; zero and negative values are rejected.
			if (System.TimeSpan.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, out var timeSpan) &&
				timeSpan > System.TimeSpan.Zero)
			{
				// The cast drops fractional seconds, so "00:00:01.9" yields 1.
				seconds = (ulong)timeSpan.TotalSeconds;
				return true;
			}

			return false;
		}

		[HttpPost]
		public Task<int> GetTopLevelDomainsQuotaId()
		{
			// The quota id is looked up by its fixed name on each call.
			return Proxies.DomainRegistrar.GetQuotaIdByNameAsync("DomainRegistrar.TopLevelDomains");
		}

		[HttpPost]
		public Task SetLocalDns(int cynedexDomainId, bool isLocal, bool copyNsRecords)
		{
			return Proxies.DomainRegistrar.SetLocalDnsAsync(cynedexDomainId, isLocal, copyNsRecords);
		}

		[HttpPost]
		public async Task EnableDomainDns(int domainId)
		{
			// Only codes that IsError treats as errors throw; any other code is discarded.
			var errorCode = await Proxies.Servers.EnableDomainDnsAsync(domainId);
			if (ApiExceptionHelper.IsError(errorCode))
				throw ApiExceptionHelper.CreateApiException(errorCode);
		}

		[HttpPost]
		public async Task DisableDomainDns(int domainId)
		{
			// Both calls run before either result is checked, so the alias deletion is still
			// requested when disabling fails; when both fail, only the disable error is thrown.
			var disableResult = await Proxies.Servers.DisableDomainDnsAsync(domainId);
			var deleteAliasResult = await Proxies.Servers.DeleteDomainInstantAliasAsync(domainId);
			if (ApiExceptionHelper.IsError(disableResult))
				throw ApiExceptionHelper.CreateApiException(disableResult);
			if (ApiExceptionHelper.IsError(deleteAliasResult))
				throw ApiExceptionHelper.CreateApiException(deleteAliasResult);
		}

		[HttpPost]
		public async Task SuspendDomainDns(int domainId)
		{
			var errorCode = await Proxies.Servers.SuspendDomainDnsAsync(domainId);
			if (ApiExceptionHelper.IsError(errorCode))
				throw ApiExceptionHelper.CreateApiException(errorCode);
		}

		[HttpPost]
		public async Task ActivateDomainDns(int domainId)
		{
			// Activation is carried out by the proxy's resume call, the counterpart of the suspend
			// call used by SuspendDomainDns.
			var errorCode = await Proxies.Servers.ResumeDomainDnsAsync(domainId);
			if (ApiExceptionHelper.IsError(errorCode))
				throw ApiExceptionHelper.CreateApiException(errorCode);
		}

		[HttpPost]
		public async Task<DnsZoneStateUi> GetDomainDnsState(int domainId)
		{
			var proxyResult = await Proxies.Servers.GetDomainDnsStateAsync(domainId);
			// A direct numeric cast, unlike GetDomainDnsStates, which converts with MapEnum.
			return (DnsZoneStateUi)proxyResult;
		}

		[HttpPost]
		public async Task<DomainDnsStateUi[]> GetDomainDnsStates(int packageId, int[] domainIds)
		{
			// Each key/value pair of the proxy result becomes one entry pairing the domain id with
			// its mapped state.
			var proxyResult = await Proxies.Servers.GetDomainDnsStatesAsync(packageId, domainIds);
			return proxyResult.Select(x => new DomainDnsStateUi
			{
				DomainId = x.Key,
				State = x.Value.MapEnum<DnsZoneStateUi>(),
			}).ToArray();
		}

		[HttpPost]
		public async Task<CloudflareZoneStatusUi> GetCloudflareZoneStatus(int domainId)
		{
			try
			{
				var info = await Proxies.Servers.GetCloudflareZoneInfoAsync(domainId);
				if (info == null)
				{
					// A null info is reported as a zone not hosted on Cloudflare.
					return new CloudflareZoneStatusUi { IsCloudflare = false };
				}

				// Null name servers become an empty array, so the UI always gets a list.
				return new CloudflareZoneStatusUi
				{
					IsCloudflare = info.IsCloudflare,
					IsAccessible = info.IsAccessible,
					Status = info.Status,
					NameServers = info.NameServers ?? [],
				};
			}
			catch
			{
				// Any exception from the lookup is swallowed and reported as an inaccessible
				// Cloudflare zone with status "error", so the caller gets a normal response
				// instead of a failed request.
				return new CloudflareZoneStatusUi { IsCloudflare = true, IsAccessible = false, Status = "error" };
			}
		}

		[HttpPost]
		public async Task RepairDnsZone(int packageId, string zoneName, bool ignoreGlobalDNSRecords)
		{
			// Any value the repair call yields is not examined; only an exception from it fails
			// the request.
			await Proxies.Servers.RepairDnsZoneAsync(packageId, zoneName, ignoreGlobalDNSRecords);
		}

		[HttpPost]
		public async Task AddDnsZoneRecord(int domainId, DnsRecordUi newDnsRecord)
		{
			// Missing optional numbers are sent as 0, the same value that MapDnsRecordFromEntity
			// turns back into a null TimeToLive.
			var recordType = (TalleRex.Providers.Base.DNS.DnsRecordType)newDnsRecord.RecordType;
			var result = await Proxies.Servers.AddDnsZoneRecordAsync(
				domainId,
				newDnsRecord.RecordName,
				recordType,
				newDnsRecord.RecordData,
				newDnsRecord.TimeToLive ?? 0,
				newDnsRecord.MxPriority ?? 0,
				newDnsRecord.SrvPriority ?? 0,
				newDnsRecord.SrvWeight ?? 0,
				newDnsRecord.SrvPort ?? 0,
				newDnsRecord.CaaFlags ?? 0,
				newDnsRecord.CaaTag,
				newDnsRecord.RecordText);
			// The two extra codes are passed to CreateApiException along with the result.
			if (ApiExceptionHelper.IsError(result))
				throw ApiExceptionHelper.CreateApiException(result,
					new[] { -514, -515 });
		}

		[HttpPost]
		public async Task AddMultipleDnsZoneRecords(int domainId, System.Collections.Generic.List<DnsRecordUi> dnsRecords, bool overrideDuplicates)
		{
			// Each DTO is converted by WebMapper.ToDnsRecord, and overrideDuplicates is passed
			// unchanged to the server proxy.
			var entityDnsRecords = dnsRecords.ToList(WebMapper.ToDnsRecord).ToArray();
			var result = await Proxies.Servers.AddMultipleDnsZoneRecordsAsync(domainId, entityDnsRecords, overrideDuplicates);
			if (ApiExceptionHelper.IsError(result))
				throw ApiExceptionHelper.CreateApiException(result);
		}

		[HttpPost]
		public async Task UpdateDnsZoneRecord(int domainId, string originalRecordName, string originalRecordData, DnsRecordUi dnsRecord)
		{
			var recordType = (TalleRex.Providers.Base.DNS.DnsRecordType)dnsRecord.RecordType;
			// originalRecordName and originalRecordData identify the record to replace, while
			// every other argument carries its new values.
			var result = await Proxies.Servers.UpdateDnsZoneRecordAsync(
				domainId,
				originalRecordName,
				originalRecordData,
				dnsRecord.RecordName,
				recordType,
				dnsRecord.RecordData,
				dnsRecord.TimeToLive ?? 0,
				dnsRecord.MxPriority ?? 0,
				dnsRecord.SrvPriority ?? 0,
				dnsRecord.SrvWeight ?? 0,
				dnsRecord.SrvPort ?? 0,
				dnsRecord.CaaFlags ?? 0,
				dnsRecord.CaaTag,
				dnsRecord.RecordText);
			if (ApiExceptionHelper.IsError(result))
				throw ApiExceptionHelper.CreateApiException(result);
		}

		[HttpPost]
		public async Task DeleteDnsZoneRecord(int domainId, string recordName, DnsRecordType recordType, string recordData)
		{
			var recordTypeNative = (TalleRex.Providers.Base.DNS.DnsRecordType)recordType;
			// The record to delete is identified by its name, type and data together.
			var result = await Proxies.Servers.DeleteDnsZoneRecordAsync(
				domainId,
				recordName,
				recordTypeNative,
				recordData);
			if (ApiExceptionHelper.IsError(result))
				throw ApiExceptionHelper.CreateApiException(result);
		}

		[HttpPost]
		public async Task DeleteDnsZoneRecords(int domainId, List<DnsRecordUi> dnsRecords)
		{
			// Uses the same WebMapper.ToDnsRecord conversion as AddMultipleDnsZoneRecords.
			DnsRecord[] entityDnsRecords = dnsRecords.ToList(WebMapper.ToDnsRecord).ToArray();
			int result = await Proxies.Servers.DeleteDnsZoneRecordsAsync(domainId, entityDnsRecords);
			if (ApiExceptionHelper.IsError(result))
				throw ApiExceptionHelper.CreateApiException(result);
		}

		[HttpPost]
		public async Task DeleteAllDomainDnsZoneRecords(int domainId)
		{
			var result = await Proxies.Servers.DeleteAllDomainDnsZoneRecordsAsync(domainId);
			if (ApiExceptionHelper.IsError(result))
				throw ApiExceptionHelper.CreateApiException(result);
		}

		[HttpPost]
		public async Task SetDnsSoaRecord(int domainId, DnsSoaRecordUi soaRecord)
		{
			// The SOA timings are sent as TimeSpan strings built by ToEntity.
			var soaRecordEntity = ToEntity(soaRecord);
			var result = await Proxies.Servers.SetDnsSOARecordAsync(domainId, soaRecordEntity);
			if (ApiExceptionHelper.IsError(result))
				throw ApiExceptionHelper.CreateApiException(result);
		}

		private static DnsSOARecord ToEntity(DnsSoaRecordUi soaRecord)
		{
			// TimeSpan.ToString uses the constant format, so 3600 becomes "01:00:00" and 90000
			// becomes "1.01:00:00", which TryParseSeconds reads back; a 0 becomes "00:00:00",
			// which TryParseSeconds rejects when reading. Values beyond TimeSpan's range make
			// FromSeconds throw.
			var entToStr = new Func<ulong, string>(secTotalValue => System.TimeSpan.FromSeconds(secTotalValue).ToString());
			return new DnsSOARecord
			{
				PrimaryNsServer = soaRecord.PrimaryNsServer,
				PrimaryPerson = soaRecord.PrimaryPerson,
				SerialNumber = soaRecord.SerialNumber.ToString(),
				ExpireLimit = entToStr(soaRecord.ExpireLimit),
				MinimumTimeToLive = entToStr(soaRecord.MinimumTimeToLive),
				RefreshInterval = entToStr(soaRecord.RefreshInterval),
				SoaTimeToLive = entToStr(soaRecord.TimeToLive),
				RetryInterval = entToStr(soaRecord.RetryInterval),
			};
		}

		private static DnsRecordUi MapDnsRecordFromEntity(DnsRecord entity, int domainId)
		{
			// A TimeToLive of 0 becomes null so the UI shows it as unset. CaaValue is copied here
			// but not in MapDnsRecordsFromDataSet.
			var dnsRecordUi = new DnsRecordUi
			{
				DomainId = domainId,
				RecordName = entity.RecordName,
				RecordType = (DnsRecordType)entity.RecordType,
				RecordData = entity.RecordData,
				RecordText = entity.RecordText,
				TimeToLive = entity.TimeToLive == 0 ? null : entity.TimeToLive,
				MxPriority = entity.MxPriority,
				SrvPriority = entity.SrvPriority,
				SrvWeight = entity.SrvWeight,
				SrvPort = entity.SrvPort,
				CaaFlags = entity.CaaFlags,
				CaaValue = entity.CaaValue,
				CaaTag = entity.CaaTag
			};
			return dnsRecordUi;
		}

		private static DnsRecordUi[] MapDnsRecordsFromDataSet(DataSet dataSet)
		{
			// Only the first table is read, so the DataSet must contain at least one.
			var table = dataSet.Tables[0];
			var result = new DnsRecordUi[table.Rows.Count];

			// Columns are looked up once, before the loop. TimeToLive and RecordText are optional
			// and leave their fields null when absent; all other columns are required.
			var columnId = table.Columns["RecordId"];
			var columnType = table.Columns["RecordType"];
			var columnName = table.Columns["RecordName"];
			var columnData = table.Columns["RecordData"];
			var columnTtl = table.Columns.Contains("TimeToLive") ? table.Columns["TimeToLive"] : null;
			var columnMxP = table.Columns["MxPriority"];
			var columnSrvP = table.Columns["SrvPriority"];
			var columnSrvW = table.Columns["SrvWeight"];
			var columnSrvPr = table.Columns["SrvPort"];
			var columnCaaF = table.Columns["CaaFlags"];
			var columnCaaT = table.Columns["CaaTag"];
			var columnText = table.Columns.Contains("RecordText") ? table.Columns["RecordText"] : null;

			// Field<int> throws on DBNull, so every integer column must hold a value in every row,
			// while Field<string> returns null for DBNull.
			for (int i = 0; i < table.Rows.Count; i++)
			{
				var row = table.Rows[i];
				result[i] = new DnsRecordUi
				{
					Id = System.Data.DataRowExtensions.Field<int>(row, columnId),
					RecordType = ParseDnsRecordType(System.Data.DataRowExtensions.Field<string>(row, columnType)),
					RecordName = System.Data.DataRowExtensions.Field<string>(row, columnName),
					RecordData = System.Data.DataRowExtensions.Field<string>(row, columnData),
					RecordText = columnText == null ? null : System.Data.DataRowExtensions.Field<string>(row, columnText),
					TimeToLive = columnTtl == null ? null : (uint)System.Data.DataRowExtensions.Field<int>(row, columnTtl),
					MxPriority = System.Data.DataRowExtensions.Field<int>(row, columnMxP),
					SrvPriority = System.Data.DataRowExtensions.Field<int>(row, columnSrvP),
					SrvWeight = System.Data.DataRowExtensions.Field<int>(row, columnSrvW),
					SrvPort = System.Data.DataRowExtensions.Field<int>(row, columnSrvPr),
					CaaFlags = System.Data.DataRowExtensions.Field<int>(row, columnCaaF),
					CaaTag = System.Data.DataRowExtensions.Field<string>(row, columnCaaT),
				};
			}
			return result;
		}

		private static DnsRecordType ParseDnsRecordType(string recordTypeStr)
		{
			// Matching is exact and case-sensitive, so "a" or "mx" throws InvalidDataException
			// just as any unknown type does.
			return recordTypeStr switch
			{
				"A" => DnsRecordType.A,
				"AAAA" => DnsRecordType.AAAA,
				"NS" => DnsRecordType.NS,
				"MX" => DnsRecordType.MX,
				"CNAME" => DnsRecordType.CNAME,
				"SOA" => DnsRecordType.SOA,
				"TXT" => DnsRecordType.TXT,
				"SRV" => DnsRecordType.SRV,
				"CAA" => DnsRecordType.CAA,
				"Other" => DnsRecordType.Other,
				"PTR" => DnsRecordType.PTR,
				"CERT" => DnsRecordType.CERT,
				"DNSKEY" => DnsRecordType.DNSKEY,
				"DS" => DnsRecordType.DS,
				"HTTP" => DnsRecordType.HTTP,
				"LOC" => DnsRecordType.LOC,
				"NAPTR" => DnsRecordType.NAPTR,
				"OPENPGPKEY" => DnsRecordType.OPENPGPKEY,
				"SMIMEA" => DnsRecordType.SMIMEA,
				"SSHFP" => DnsRecordType.SSHFP,
				"SVCB" => DnsRecordType.SVCB,
				"HTTPS" => DnsRecordType.HTTPS,
				"TLSA" => DnsRecordType.TLSA,
				"URI" => DnsRecordType.URI,
				_ => throw new System.IO.InvalidDataException($"Could not convert the '{recordTypeStr}' to the DnsRecordType")
			};
		}
		#endregion
	}
}
