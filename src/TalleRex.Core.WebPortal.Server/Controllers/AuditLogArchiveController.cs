/*
 * Exposes audit-log archive operations as authenticated POST endpoints. Each endpoint forwards its
 * request to the AuditLogArchive proxy supplied by the base class, then reshapes the returned
 * DataSet or record object into UI row types. The delete and paged-query endpoints fill in the
 * caller's effective user when the filter's user id is zero. Result tables are read by fixed table
 * index and column name, so their layout must match what the proxy returns.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers;

[ApiController]
[Route("api/[controller]/[action]")]
[Authorize]
public class AuditLogArchiveController : ControllerBaseExt, IAuditLogArchiveController
{
	public AuditLogArchiveController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
		: base(proxies, authorizedUser)
	{
	}

	[HttpPost]
	public async Task<int> DeleteAuditLogRecords(AuditLogArchiveClearFilter filter)
	{
		// A zero UserId is replaced with the effective user's id. If there is no effective user or
		// no id, an UnauthorizedAccessException is thrown before the proxy is called.
		if (filter.UserId == 0)
		{
			UserInfo effectiveUser = await AuthorizedUser.GetEffectiveUser();
			int? user = effectiveUser?.UserId;
			if (!user.HasValue)
			{
				throw new UnauthorizedAccessException();
			}
			filter.UserId = user.Value;
		}
		int result = await Proxies.AuditLogArchive.DeleteAuditLogRecordsAsync(filter.UserId, filter.ItemId, filter.ItemName, filter.StartDate, filter.EndDate, filter.SeverityId, filter.SourceName, filter.TaskName);
		// The proxy's int result is passed through ApiExceptionHelper.IsError. Values it does not
		// flag are returned as-is, and flagged values are turned into a thrown API exception.
		if (!ApiExceptionHelper.IsError(result))
		{
			return result;
		}
		throw ApiExceptionHelper.CreateApiException(result);
	}

	[HttpPost]
	public async Task<TablePagedDataUi<AuditLogArchiveRow>> GetAuditLogRecordsPaged(AuditLogArchiveTablePagedFilter filter)
	{
		// UserId defaulting works the same way as in DeleteAuditLogRecords, including the
		// exception when no effective user id resolves.
		if (filter.UserId == 0)
		{
			UserInfo effectiveUser = await AuthorizedUser.GetEffectiveUser();
			int? user = effectiveUser?.UserId;
			if (!user.HasValue)
			{
				throw new UnauthorizedAccessException();
			}
			filter.UserId = user.Value;
		}
		// ItemName is wrapped in % on both sides, so an empty name becomes "%%". The sort string
		// joins the column and the upper-cased direction, for example "StartDate DESC". The start
		// row is PageIndex times PageSize, so page 2 with size 25 starts at row 50.
		System.Data.DataSet dsResult = await Proxies.AuditLogArchive.GetAuditLogRecordsPagedAsync(filter.UserId, filter.PackageId, filter.ItemId, $"%{filter.ItemName}%", filter.StartDate, filter.EndDate, filter.SourceName, filter.TaskName, filter.CustomerId, filter.CustomerOrganizationId, $"{filter.SortColumn} {filter.SortDirection.ToString().ToUpperInvariant()}", filter.PageIndex * filter.PageSize, filter.PageSize, filter.IsInformation, filter.IsWarning, filter.IsError, filter.WithExecutionLog);
		// Table 0 must hold at least one row whose first cell is an int total. Table 1 holds the
		// page's rows, and the direct casts throw if a cell is DBNull or of another type.
		return new TablePagedDataUi<AuditLogArchiveRow>
		{
			Total = (int)dsResult.Tables[0].Rows[0][0],
			Data = (from System.Data.DataRow row in dsResult.Tables[1].Rows
				select new AuditLogArchiveRow
				{
					RecordId = row["RecordID"].ToString(),
					UsernameCustomerOrganization = row["UsernameCustomerOrganization"].ToString(),
					Severity = (AuditLogSeverityUi)row["SeverityID"],
					StartDate = (DateTime)row["StartDate"],
					FinishDate = (DateTime)row["FinishDate"],
					SourceName = row["SourceName"].ToString(),
					TaskName = row["TaskName"].ToString(),
					ItemId = ConvertFromDbVal<int>(row["ItemID"]),
					ItemName = row["ItemName"].ToString(),
					UserId = ConvertFromDbVal<int>(row["UserID"]),
					UserName = row["Username"].ToString(),
					ExecutionLogXml = row["ExecutionLog"].ToString()
				}).ToArray()
		};
	}

	[HttpPost]
	public async Task<AuditLogArchiveRow> GetAuditLogRecord(string recordId)
	{
		LogRecordArchive recordArchive = await Proxies.AuditLogArchive.GetAuditLogRecordAsync(recordId);
		// A null record becomes a row with default values rather than an error, so the caller gets
		// an empty row for an unknown id.
		if (recordArchive == null)
		{
			return new AuditLogArchiveRow();
		}
		return new AuditLogArchiveRow
		{
			RecordId = recordArchive.RecordID,
			Severity = (AuditLogSeverityUi)recordArchive.SeverityID,
			UserId = recordArchive.UserID,
			UserName = recordArchive.Username,
			ItemId = recordArchive.ItemID,
			ItemName = recordArchive.ItemName,
			SourceName = recordArchive.SourceName,
			TaskName = recordArchive.TaskName,
			StartDate = recordArchive.StartDate,
			FinishDate = recordArchive.FinishDate,
			ExecutionLogXml = recordArchive.ExecutionLog
		};
	}

	[HttpPost]
	public async Task<AuditLogSourceRow[]> GetAuditLogSources()
	{
		System.Data.DataSet dsResult = await Proxies.AuditLogArchive.GetAuditLogSourcesAsync();
		return (from System.Data.DataRow row in dsResult.Tables[0].Rows
			select new AuditLogSourceRow
			{
				SourceName = row["SourceName"].ToString()
			}).ToArray();
	}

	[HttpPost]
	public async Task<AuditLogTaskRow[]> GetAuditLogTasksWithSource(string sourceName)
	{
		System.Data.DataSet dsResult = await Proxies.AuditLogArchive.GetAuditLogTasksWithSourceAsync(sourceName);
		// Each task row carries its own SourceName from the result table alongside the task name.
		return (from System.Data.DataRow row in dsResult.Tables[0].Rows
			select new AuditLogTaskRow
			{
				TaskName = row["TaskName"].ToString(),
				SourceName = row["SourceName"].ToString()
			}).ToArray();
	}

	[HttpPost]
	public async Task<AuditLogCustomerRows> GetAuditLogCustomers(int userId)
	{
		System.Data.DataSet dsResult = await Proxies.AuditLogArchive.GetAuditLogCustomersAsync(userId);
		// The IsAdmin flag is read from the first row of table 0, which throws if that table is
		// empty. Customer rows come from table 1.
		bool isAdmin = (bool)dsResult.Tables[0].Rows[0]["IsAdmin"];
		AuditLogCustomerRow[] customers = (from System.Data.DataRow row in dsResult.Tables[1].Rows
			select new AuditLogCustomerRow
			{
				UserId = (int)row["UserID"],
				DisplayName = row["DisplayName"].ToString(),
				IsPeer = (bool)row["IsPeer"]
			}).ToArray();
		return new AuditLogCustomerRows
		{
			IsAdmin = isAdmin,
			Customers = customers
		};
	}

	[HttpPost]
	public async Task<AuditLogCustomerOrganizationRow[]> GetAuditLogCustomerOrganizations(int userId)
	{
		System.Data.DataSet dsResult = await Proxies.AuditLogArchive.GetAuditLogCustomerOrganizationsAsync(userId);
		return (from System.Data.DataRow row in dsResult.Tables[0].Rows
			select new AuditLogCustomerOrganizationRow
			{
				ItemId = (int)row["ItemID"],
				ItemName = row["ItemName"].ToString()
			}).ToArray();
	}

	[HttpPost]
	public async Task<AuditLogItemUi[]> GetAuditLogItems(string sourceName, string taskName)
	{
		System.Data.DataSet dsResult = await Proxies.AuditLogArchive.GetAuditLogItemsAsync(sourceName, taskName);
		// Only the ItemName column of the first table is mapped; any other columns are ignored.
		return (from System.Data.DataRow row in dsResult.Tables[0].Rows
			select new AuditLogItemUi
			{
				ItemName = row["ItemName"].ToString()
			}).ToArray();
	}

	/// <summary>
	/// Returns default(T) for DBNull, for example 0 when T is int. Any other value is unboxed
	/// directly, which throws InvalidCastException unless the boxed type matches T.
	/// </summary>
	private static T ConvertFromDbVal<T>(object obj)
	{
		if (obj == System.DBNull.Value)
		{
			return default(T);
		}
		return (T)obj;
	}
}
