/*
 * Talks to a PBX server's proxyapi.php HTTP endpoint to list, read, create, update and delete
 * tenants, to list, rename and delete extensions, to list DIDs and their routing destinations, to
 * edit DID comments, and to set per-tenant Teams credential settings. Each call builds a query URL
 * from the ServerUrl and ApiKey provider settings, sends it through one static HttpClient and
 * blocks until the result arrives. JSON replies go through CheckError and are then unwrapped from
 * an optional data property. Rows are read either from an array or from an object keyed by id.
 * GetExtensions adds a second, parallel pass that fetches single extensions whose list row lacks
 * caller-id or auth columns, and merges the results into the objects it already built.
 */
using TalleRex.Base.Log;
using TalleRex.Providers.Base.PBX;
using TalleRex.Providers.Base.Common;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.PBX.Renvedor
{
	public class RenvedorPbxProvider : HostingServiceProviderBase, IRenvedorPbxServer
	{
		/// <summary>
		/// Upper bound on how many per-extension get requests the GetExtensions second pass runs at
		/// once.
		/// </summary>
		private const int Tier2Parallelism = 8;
		/// <summary>
		/// When more than this many extensions need a second-pass lookup, GetExtensions skips that
		/// pass entirely instead of doing only the first 50. Exactly 50 still runs.
		/// </summary>
		private const int Tier2LookupCap = 50;

		// Single static HttpClient with a 30s timeout shared by every call.
		private static readonly HttpClient _http = new HttpClient { Timeout = System.TimeSpan.FromSeconds(30) };

		/// <summary>
		/// Read from ProviderSettings on every access. BuildUrl trims trailing slashes, so a value
		/// ending in '/' gives the same URL as one without it.
		/// </summary>
		protected string ServerUrl
		{
			get { return this.ProviderSettings["ServerUrl"]; }
		}

		protected string ApiKey
		{
			get { return this.ProviderSettings["ApiKey"]; }
		}

		/// <summary>
		/// Instance overload for calls against the configured server. TestConnection uses the
		/// static overload because it is given its own URL and key.
		/// </summary>
		private string BuildUrl(string reqType, string extraParams = "")
		{
			return BuildUrl(this.ServerUrl, this.ApiKey, reqType, extraParams);
		}

		private static string BuildUrl(string serverUrl, string apiKey, string reqType, string extraParams = "")
		{
			string baseUrl = serverUrl.TrimEnd('/');
			// Only the key is escaped here. reqType and extraParams are inserted as given, so
			// extraParams must start with '&' and its values must be escaped by the caller, as
			// each call site does for the tenant code. Example: ("MANAGEDB",
			// "&object=TENANT&action=list") gives
			// .../proxyapi.php?key=K&reqtype=MANAGEDB&object=TENANT&action=list.
			return $"{baseUrl}/proxyapi.php?key={System.Uri.EscapeDataString(apiKey)}&reqtype={reqType}{extraParams}";
		}

		/// <summary>
		/// Throws InvalidOperationException for a bare JSON false, or for an object whose error
		/// property is a non-zero number or numeric string. Arrays, true, and objects without error
		/// pass. Example: {"error":"3"} throws with code 3, while {"error":0} and {"error":"none"}
		/// both pass because the code stays 0.
		/// </summary>
		private static void CheckError(JsonElement root, string raw)
		{
			if (root.ValueKind == JsonValueKind.False)
				throw new System.InvalidOperationException("Renvedor API returned false: " + raw);

			if (root.ValueKind != JsonValueKind.Object)
				return;

			int errorCode = 0;
			if (root.TryGetProperty("error", out var el))
			{
				if (el.ValueKind == JsonValueKind.Number)
					errorCode = el.GetInt32();
				else if (int.TryParse(el.GetString(), out int parsed))
					errorCode = parsed;
			}
			if (errorCode != 0)
				throw new System.InvalidOperationException($"Renvedor API returned error {errorCode}: {raw}");
		}

		/// <summary>
		/// Returns fallback when the property is missing or holds a string that does not parse.
		/// Numeric strings are accepted, e.g. "pk_start":"100" gives 100. The default of -1 is what
		/// ParseTenantFull gets for absent limit columns, while id fields pass 0.
		/// </summary>
		private static int GetInt(JsonElement elem, string prop, int fallback = -1)
		{
			if (!elem.TryGetProperty(prop, out var val))
				return fallback;
			if (val.ValueKind == JsonValueKind.Number)
				return val.GetInt32();
			return int.TryParse(val.GetString(), out int parsed) ? parsed : fallback;
		}

		/// <summary>
		/// A missing property or a JSON null yields the empty string, so callers test results with
		/// IsNullOrEmpty rather than for null.
		/// </summary>
		private static string GetStr(JsonElement elem, string prop)
		{
			if (!elem.TryGetProperty(prop, out var val))
				return string.Empty;
			return val.GetString() ?? string.Empty;
		}

		/// <summary>
		/// Maps the columns present in list rows. Missing ids and extension bounds become 0.
		/// te_disabled counts as disabled only when it equals "on" in any case, which is the value
		/// UpdateTenant writes back.
		/// </summary>
		private static RenvedorTenantInfo ParseTenantBasic(JsonElement e)
		{
			return new RenvedorTenantInfo
			{
				RenvedorObjectId = GetInt(e, "te_id", 0),
				TenantCode = GetStr(e, "te_code"),
				TenantName = GetStr(e, "te_name"),
				ExtensionStart = GetInt(e, "pk_start", 0),
				ExtensionEnd = GetInt(e, "pk_end", 0),
				IsDisabled = string.Equals(GetStr(e, "te_disabled"), "on", System.StringComparison.OrdinalIgnoreCase)
			};
		}

		private static RenvedorExtensionInfo ParseExtension(JsonElement e)
		{
			// Teams-auth signals accepted: ce_auth_type=MSTEAMS, or any
			// non-empty ce_custom_param1 (or one of its aliases). Either one
			// is enough.
			string authType = FirstNonEmpty(e, "ce_auth_type", "auth_type", "ex_auth_type");
			// The first non-empty alias wins. Its value becomes TeamsUserAzureObjectId and also
			// decides the Teams flag below.
			string customParam1 = FirstNonEmpty(e, "ce_custom_param1", "oauth_clientid", "ex_oauth_clientid", "oauth_client_id", "ex_oauth_client_id", "teams_extension_id", "ex_teams_extension_id");
			// Example: ce_auth_type "SIP" together with oauth_clientid "x" still gives IsTeamsAuth
			// true. An empty auth type with none of the aliases gives false.
			bool isTeams = string.Equals(authType, "MSTEAMS", System.StringComparison.OrdinalIgnoreCase) || !string.IsNullOrEmpty(customParam1);

			return new RenvedorExtensionInfo
			{
				RenvedorExtensionId = GetInt(e, "ex_id", 0),
				ExtensionNumber = GetStr(e, "ex_number"),
				ExtensionName = GetStr(e, "ex_name"),
				IsTeamsAuth = isTeams,
				TeamsUserAzureObjectId = customParam1,
				// The outbound number prefers the dial option, then the
				// extension's caller-id number and the outbound columns.
				// The external caller id is the extension's ex_cidnum; the
				// authentication caller id comes from the auth columns.
				OutboundNumber = FirstNonEmpty(e, "ce_dialoption", "ex_cidnum", "ex_outboundnum", "ex_outbound_num", "ex_overridecidnum"),
				ExternalCallerId = FirstNonEmpty(e, "ex_cidnum"),
				AuthenticationCallerId = FirstNonEmpty(e, "ce_auth_parameter", "auth_callerid", "ce_authclid", "ex_authclid", "ce_authcid"),
			};
		}

		/// <summary>
		/// Candidates are checked in the order given, so earlier names take precedence. With no
		/// match, the result is the empty string.
		/// </summary>
		private static string FirstNonEmpty(JsonElement e, params string[] candidates)
		{
			foreach (var name in candidates)
			{
				var v = GetStr(e, name);
				if (!string.IsNullOrEmpty(v))
					return v;
			}
			return string.Empty;
		}

		/// <summary>
		/// Decides whether a list-row item needs the per-extension get call
		/// to recover complete cid/dial info. Only CUSTOM and Teams-auth
		/// extensions are considered.
		/// </summary>
		private static bool NeedsTier2Lookup(JsonElement item, RenvedorExtensionInfo ext)
		{
			// Extensions that are neither CUSTOM tech nor Teams-auth are never enriched, whatever
			// columns they lack.
			bool isCustom = string.Equals(GetStr(item, "ex_tech"), "CUSTOM", System.StringComparison.OrdinalIgnoreCase);
			if (!isCustom && !ext.IsTeamsAuth) return false;
			// A row without ce_auth_type at all needs the Tier-2 lookup.
			JsonElement _;
			if (!item.TryGetProperty("ce_auth_type", out _)) return true;
			// Even when ce_auth_type is present, the cid/dial columns may still
			// be empty.
			if (string.IsNullOrEmpty(ext.OutboundNumber)) return true;
			if (string.IsNullOrEmpty(ext.AuthenticationCallerId)) return true;
			if (string.IsNullOrEmpty(ext.ExternalCallerId)) return true;
			// Only a row that carries ce_auth_type and has all three derived values filled skips
			// the get call.
			return false;
		}

		/// <summary>
		/// Number is a plain concatenation of country, area and number with no separator. For
		/// example, "1", "555" and "1234567" give "15551234567". A missing part adds nothing.
		/// </summary>
		private static RenvedorDidInfo ParseDid(JsonElement e)
		{
			string country = GetStr(e, "di_country");
			string area = GetStr(e, "di_area");
			string number = GetStr(e, "di_number");
			string composite = (country ?? string.Empty) + (area ?? string.Empty) + (number ?? string.Empty);
			return new RenvedorDidInfo
			{
				DidId = GetInt(e, "di_id", 0),
				Number = composite,
				Comment = GetStr(e, "di_comment")
			};
		}

		/// <summary>
		/// Adds the limit, alert, note and expiry columns of a single-tenant get to the basic
		/// fields. A missing limit column becomes -1 through GetInt's default, and UpdateTenant
		/// later sends these values back as text.
		/// </summary>
		private static RenvedorTenantInfo ParseTenantFull(JsonElement e)
		{
			var t = ParseTenantBasic(e);
			t.MaxExtensions = GetInt(e, "te_maxextensions");
			t.MaxChannels = GetInt(e, "te_maxchannels");
			t.MaxInboundChannels = GetInt(e, "te_maxinboundchannels");
			t.MaxOutboundChannels = GetInt(e, "te_maxoutboundchannels");
			t.MaxAnyChannels = GetInt(e, "te_maxanychannels");
			t.MaxVirtualExtensions = GetInt(e, "te_maxvirtualextensions");
			t.MaxExternalAgents = GetInt(e, "te_maxexternalagents");
			t.MaxFaxChannels = GetInt(e, "te_maxfaxchannels");
			t.MaxIvrs = GetInt(e, "te_maxivrs");
			t.MaxHunts = GetInt(e, "te_maxhunts");
			t.MaxConferences = GetInt(e, "te_maxconferences");
			t.MaxQueues = GetInt(e, "te_maxqueues");
			t.MaxDisas = GetInt(e, "te_maxdisas");
			t.MaxVoicemails = GetInt(e, "te_maxvoicemails");
			t.MaxCampaigns = GetInt(e, "te_maxcampaigns");
			t.MaxDids = GetInt(e, "te_maxdids");
			t.MaxMediaFiles = GetInt(e, "te_maxmediafiles");
			t.MaxConditions = GetInt(e, "te_maxconditions");
			t.MaxPagings = GetInt(e, "te_maxpagings");
			t.MaxFlows = GetInt(e, "te_maxflows");
			t.MaxCustoms = GetInt(e, "te_maxcustoms");
			t.MaxFeatures = GetInt(e, "te_maxfeatures");
			t.MaxShortNumbers = GetInt(e, "te_maxshortnumbers");
			t.MaxCallerIdBlacklist = GetInt(e, "te_maxcalleridblacklist");
			t.MaxAgiScripts = GetInt(e, "te_maxagiscripts");
			t.MaxConduits = GetInt(e, "te_maxconduits");
			t.MaxPhonebooks = GetInt(e, "te_maxphonebooks");
			t.MaxProvisioning = GetInt(e, "te_maxprovisioning");
			t.AlertEmail = GetStr(e, "te_alertemail");
			t.Note = GetStr(e, "te_note");
			t.ExpirationDate = GetStr(e, "te_expirationdate");
			return t;
		}

		/// <summary>
		/// Build a url-encoded form body with a single "jsondata" field whose
		/// value is the JSON-serialized field dictionary.
		/// </summary>
		private static FormUrlEncodedContent BuildJsonData(Dictionary<string, string> fields)
		{
			string json = JsonSerializer.Serialize(fields);
			var form = new Dictionary<string, string> { ["jsondata"] = json };
			// The form encoder escapes the JSON text, so field values need no escaping of their
			// own. A null dictionary value serializes as JSON null.
			return new FormUrlEncodedContent(form);
		}

		/// <summary>
		/// Reports installed unconditionally; no settings or connectivity are checked.
		/// </summary>
		public override bool IsInstalled()
		{
			return true;
		}

		/// <summary>
		/// Sends a COUNTCALLS request with the given URL and key and returns the HTTP success
		/// status. The body is not read. Blank inputs give false, and so does any exception,
		/// including a timeout; the exception is logged.
		/// </summary>
		public bool TestConnection(string serverUrl, string apiKey)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(serverUrl) || string.IsNullOrWhiteSpace(apiKey))
					return false;

				string url = BuildUrl(serverUrl, apiKey, "COUNTCALLS", "");
				var response = _http.GetAsync(url).GetAwaiter().GetResult();
				return response.IsSuccessStatusCode;
			}
			catch (System.Exception ex)
			{
				Log.WriteError(ex);
				return false;
			}
		}

		public List<RenvedorTenantInfo> GetTenants()
		{
			string url = this.BuildUrl("MANAGEDB", "&object=TENANT&action=list&format=json");
			// GetStringAsync throws on a non-success status, so HTTP errors reach the caller
			// instead of being logged here.
			string raw = _http.GetStringAsync(url).GetAwaiter().GetResult();
			var result = new List<RenvedorTenantInfo>();

			using (var doc = JsonDocument.Parse(raw))
			{
				// Errors are checked on the outer document, before any data wrapper is unwrapped.
				CheckError(doc.RootElement, raw);
				JsonElement root = doc.RootElement;

				// The payload may be wrapped in .data
				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("data", out var data))
					root = data;

				// Rows may come as an array or as an object keyed by any key. Non-object values in
				// the keyed form are skipped. No id filter is applied, so an entry without te_id
				// appears with RenvedorObjectId 0.
				if (root.ValueKind == JsonValueKind.Array)
				{
					foreach (var e in root.EnumerateArray())
						result.Add(ParseTenantBasic(e));
				}
				else if (root.ValueKind == JsonValueKind.Object)
				{
					// Keyed shape: map of { key: { ...tenant } }
					foreach (var prop in root.EnumerateObject())
					{
						if (prop.Value.ValueKind == JsonValueKind.Object)
							result.Add(ParseTenantBasic(prop.Value));
					}
				}
			}

			Log.WriteInfo("RenvedorPbxProvider.GetTenants: parsed {0} tenants", result.Count.ToString());
			return result;
		}

		public RenvedorTenantInfo GetTenant(int renvedorObjectId)
		{
			string url = this.BuildUrl("MANAGEDB", $"&object=TENANT&action=get&objectid={renvedorObjectId}&format=json");
			string raw = _http.GetStringAsync(url).GetAwaiter().GetResult();

			using (var doc = JsonDocument.Parse(raw))
			{
				CheckError(doc.RootElement, raw);
				JsonElement root = doc.RootElement;

				if (root.TryGetProperty("data", out var data) && data.ValueKind == JsonValueKind.Object)
					root = data;

				// A payload counts as a tenant only if it is an object with te_id. Anything else,
				// such as an empty array, falls through to the exception below.
				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("te_id", out _))
					return ParseTenantFull(root);
			}

			throw new System.InvalidOperationException($"Renvedor API did not return tenant data for objectid={renvedorObjectId}");
		}

		/// <summary>
		/// Posts code, name and extension range as jsondata and returns the new tenant id, which
		/// must parse to a positive integer. Three ways of reading the reply are tried in turn
		/// before it throws.
		/// </summary>
		public int CreateTenant(string code, string name, int extensionStart, int extensionEnd)
		{
			string url = this.BuildUrl("MANAGEDB", "&object=TENANT&action=add&format=json");
			var form = BuildJsonData(new Dictionary<string, string>
			{
				["te_code"] = code,
				["te_name"] = name,
				["pk_start"] = extensionStart.ToString(),
				["pk_end"] = extensionEnd.ToString()
			});
			var response = _http.PostAsync(url, form).GetAwaiter().GetResult();
			string raw = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

			// Renvedor returns either `false` bare on failure, or an object
			// {"newid": N} on success. The JSON shape is tolerant of
			// quoting so we accept "newid": 12 and "newid": "12".
			try
			{
				using (var doc = JsonDocument.Parse(raw))
				{
					// A CheckError exception is not a JsonException, so an error object or a bare
					// JSON false propagates straight out and never reaches the fallbacks below.
					CheckError(doc.RootElement, raw);
					var root = doc.RootElement;
					if (root.TryGetProperty("newid", out var nid))
					{
						// A numeric id is turned into text so that both forms go through the same
						// TryParse. A newid of 0 or below falls through to the fallbacks.
						string asStr = nid.ValueKind == JsonValueKind.Number ? nid.GetInt32().ToString() : (nid.GetString() ?? string.Empty);
						if (int.TryParse(asStr, out int parsed) && parsed > 0)
							return parsed;
					}
				}
			}
			catch (JsonException)
			{
				// Body is not valid JSON. Fall through to the regex hunt
				// below before declaring failure.
			}

			// Reached when the body is not JSON or is JSON without a usable newid. For example,
			// "False" in capitals is not valid JSON, fails to parse, and is rejected here.
			if (raw.TrimStart().StartsWith("False", System.StringComparison.OrdinalIgnoreCase))
				throw new System.InvalidOperationException("Renvedor API rejected the tenant creation (code='" + code + "'). Response: " + raw);

			// Last-resort regex hunt for a "newid = N" or "newid: N" pair
			// anywhere in the body.
			var match = Regex.Match(raw, @"newid\s*[=:]\s*(\d+)", RegexOptions.IgnoreCase);
			// Example: a body such as "Created, newid = 17" yields 17.
			if (match.Success && int.TryParse(match.Groups[1].Value, out int parsedId) && parsedId > 0)
				return parsedId;

			throw new System.InvalidOperationException("Renvedor API did not return a valid newid after tenant creation: " + raw);
		}

		/// <summary>
		/// Sends name, upper extension bound, disabled flag, every limit and the text fields;
		/// te_code and pk_start are not sent. Limits are written as held, so a -1 from a missing
		/// column goes out as "-1", and an enabled tenant sends te_disabled as empty.
		/// </summary>
		public void UpdateTenant(int renvedorObjectId, RenvedorTenantInfo tenant)
		{
			// No format=json is requested here. The catch below accepts a reply that is not JSON.
			string url = this.BuildUrl("MANAGEDB", $"&object=TENANT&action=update&objectid={renvedorObjectId}");
			var form = BuildJsonData(new Dictionary<string, string>
			{
				["te_name"] = tenant.TenantName,
				["pk_end"] = tenant.ExtensionEnd.ToString(),
				["te_disabled"] = tenant.IsDisabled ? "on" : string.Empty,
				["te_maxextensions"] = tenant.MaxExtensions.ToString(),
				["te_maxchannels"] = tenant.MaxChannels.ToString(),
				["te_maxinboundchannels"] = tenant.MaxInboundChannels.ToString(),
				["te_maxoutboundchannels"] = tenant.MaxOutboundChannels.ToString(),
				["te_maxanychannels"] = tenant.MaxAnyChannels.ToString(),
				["te_maxvirtualextensions"] = tenant.MaxVirtualExtensions.ToString(),
				["te_maxexternalagents"] = tenant.MaxExternalAgents.ToString(),
				["te_maxfaxchannels"] = tenant.MaxFaxChannels.ToString(),
				["te_maxivrs"] = tenant.MaxIvrs.ToString(),
				["te_maxhunts"] = tenant.MaxHunts.ToString(),
				["te_maxconferences"] = tenant.MaxConferences.ToString(),
				["te_maxqueues"] = tenant.MaxQueues.ToString(),
				["te_maxdisas"] = tenant.MaxDisas.ToString(),
				["te_maxvoicemails"] = tenant.MaxVoicemails.ToString(),
				["te_maxcampaigns"] = tenant.MaxCampaigns.ToString(),
				["te_maxdids"] = tenant.MaxDids.ToString(),
				["te_maxmediafiles"] = tenant.MaxMediaFiles.ToString(),
				["te_maxconditions"] = tenant.MaxConditions.ToString(),
				["te_maxpagings"] = tenant.MaxPagings.ToString(),
				["te_maxflows"] = tenant.MaxFlows.ToString(),
				["te_maxcustoms"] = tenant.MaxCustoms.ToString(),
				["te_maxfeatures"] = tenant.MaxFeatures.ToString(),
				["te_maxshortnumbers"] = tenant.MaxShortNumbers.ToString(),
				["te_maxcalleridblacklist"] = tenant.MaxCallerIdBlacklist.ToString(),
				["te_maxagiscripts"] = tenant.MaxAgiScripts.ToString(),
				["te_maxconduits"] = tenant.MaxConduits.ToString(),
				["te_maxphonebooks"] = tenant.MaxPhonebooks.ToString(),
				["te_maxprovisioning"] = tenant.MaxProvisioning.ToString(),
				["te_alertemail"] = tenant.AlertEmail,
				["te_note"] = tenant.Note,
				["te_expirationdate"] = tenant.ExpirationDate
			});

			// Unlike the GET-based calls, the HTTP status is not checked here; only the body
			// decides success.
			var response = _http.PostAsync(url, form).GetAwaiter().GetResult();
			string raw = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

			// A JSON body goes through CheckError. A non-JSON body is accepted unless it reads
			// false after trimming. An empty body fails to parse and is therefore accepted too.
			try
			{
				using (var doc = JsonDocument.Parse(raw))
					CheckError(doc.RootElement, raw);
			}
			catch (JsonException)
			{
				// A non-JSON body only counts as failure when it is "false"
				if (raw.Trim().Equals("false", System.StringComparison.OrdinalIgnoreCase))
					throw new System.InvalidOperationException($"Renvedor API returned false for update objectid={renvedorObjectId}");
			}
		}

		/// <summary>
		/// Deletes with a GET request. An empty or whitespace reply counts as success, and so does
		/// any non-JSON reply other than false.
		/// </summary>
		public void DeleteTenant(int renvedorObjectId)
		{
			string url = this.BuildUrl("MANAGEDB", $"&object=TENANT&action=delete&objectid={renvedorObjectId}");
			string raw = _http.GetStringAsync(url).GetAwaiter().GetResult();
			if (string.IsNullOrWhiteSpace(raw))
				return;
			try
			{
				using (var doc = JsonDocument.Parse(raw))
					CheckError(doc.RootElement, raw);
			}
			catch (JsonException)
			{
				// Lowercase false parses as JSON and is rejected by CheckError above. This branch
				// catches spellings such as "False" or "FALSE", which are not valid JSON.
				if (raw.Trim().Equals("false", System.StringComparison.OrdinalIgnoreCase))
					throw new System.InvalidOperationException($"Renvedor API returned false for delete objectid={renvedorObjectId}");
			}
		}

		public List<RenvedorExtensionInfo> GetExtensions(string tenantCode)
		{
			var result = new List<RenvedorExtensionInfo>();
			// A blank tenant code returns an empty list without sending any request.
			if (string.IsNullOrWhiteSpace(tenantCode))
				return result;

			// Tier 1: list endpoint — fast, but may leave cid/dial info
			// empty for CUSTOM and Teams-auth extensions.
			string url = this.BuildUrl("MANAGEDB",
				"&object=extension&action=list&tenant=" + System.Uri.EscapeDataString(tenantCode) +
				"&format=json");
			string raw = _http.GetStringAsync(url).GetAwaiter().GetResult();

			var idsNeedingTier2 = new List<int>();
			using (var doc = JsonDocument.Parse(raw))
			{
				CheckError(doc.RootElement, raw);
				JsonElement root = doc.RootElement;

				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("data", out var data))
					root = data;

				// Iterate and decide per row whether to issue a Tier-2 get.
				if (root.ValueKind == JsonValueKind.Array)
				{
					foreach (var item in root.EnumerateArray())
					{
						var ext = ParseExtension(item);
						// Rows without a positive ex_id are dropped before enrichment, so every id
						// sent to the second pass is positive.
						if (ext.RenvedorExtensionId <= 0) continue;
						result.Add(ext);
						// The decision takes the raw row as well as the parsed result, because
						// NeedsTier2Lookup checks whether ce_auth_type is present at all.
						if (NeedsTier2Lookup(item, ext)) idsNeedingTier2.Add(ext.RenvedorExtensionId);
					}
				}
				else if (root.ValueKind == JsonValueKind.Object)
				{
					foreach (var prop in root.EnumerateObject())
					{
						if (prop.Value.ValueKind != JsonValueKind.Object) continue;
						var ext = ParseExtension(prop.Value);
						if (ext.RenvedorExtensionId <= 0) continue;
						result.Add(ext);
						if (NeedsTier2Lookup(prop.Value, ext)) idsNeedingTier2.Add(ext.RenvedorExtensionId);
					}
				}
			}

			// Tier 2 uses action=get&objectid={id} to fetch the full
			// per-extension payload with all the cid/dial/auth columns.
			// It is capped per sync; over the cap we log and return the
			// list-only data.
			if (idsNeedingTier2.Count > Tier2LookupCap)
			{
				// Example: 51 candidates skip all get calls and the list data is returned as
				// parsed, while 50 candidates run every lookup.
				Log.WriteWarning("RenvedorPbxProvider.GetExtensions: tenant={0} skipping Tier-2 enrichment for {1} extensions (cap {2}); returning list-only data.",
					tenantCode, idsNeedingTier2.Count.ToString(), Tier2LookupCap.ToString());
			}
			else if (idsNeedingTier2.Count > 0)
			{
				// Maps ids to the objects already in result, so enrichment edits those objects in
				// place and the list needs no rebuild. The dictionary is only read inside the
				// parallel loop.
				var byId = new Dictionary<int, RenvedorExtensionInfo>();
				foreach (var e in result) byId[e.RenvedorExtensionId] = e;
				var po = new ParallelOptions { MaxDegreeOfParallelism = Tier2Parallelism };
				// Blocks the calling thread until every lookup finishes. Each task writes only to
				// the object for its own id.
				Parallel.ForEachAsync(idsNeedingTier2, po, async (id, ct) =>
				{
					try
					{
						string getUrl = this.BuildUrl("MANAGEDB",
							$"&object=extension&action=get&objectid={id}&tenant={System.Uri.EscapeDataString(tenantCode)}&format=json");
						// Each request honours the loop's cancellation token, and the client's
						// 30-second timeout still applies per request.
						string r = await _http.GetStringAsync(getUrl, ct).ConfigureAwait(false);
						using (var detailDoc = JsonDocument.Parse(r))
						{
							CheckError(detailDoc.RootElement, r);
							JsonElement dr = detailDoc.RootElement;
							if (dr.TryGetProperty("data", out var ddr) && ddr.ValueKind == JsonValueKind.Object) dr = ddr;
							// A detail reply that is not an object, or whose id is missing from
							// byId, is ignored.
							if (dr.ValueKind == JsonValueKind.Object && byId.TryGetValue(id, out var existing))
							{
								var enriched = ParseExtension(dr);
								// The merge only fills in data. IsTeamsAuth can turn on but never
								// off, and a string replaces the list value only when the detail
								// value is non-empty, so a sparser get reply never erases list
								// data.
								if (enriched.IsTeamsAuth) existing.IsTeamsAuth = true;
								if (!string.IsNullOrEmpty(enriched.TeamsUserAzureObjectId))
									existing.TeamsUserAzureObjectId = enriched.TeamsUserAzureObjectId;
								if (!string.IsNullOrEmpty(enriched.OutboundNumber))
									existing.OutboundNumber = enriched.OutboundNumber;
								if (!string.IsNullOrEmpty(enriched.AuthenticationCallerId))
									existing.AuthenticationCallerId = enriched.AuthenticationCallerId;
								if (!string.IsNullOrEmpty(enriched.ExternalCallerId))
									existing.ExternalCallerId = enriched.ExternalCallerId;
							}
						}
					}
					catch (System.Exception innerEx)
					{
						// A failed lookup is logged and leaves that extension with its list data.
						// It neither stops the other lookups nor fails the method.
						Log.WriteError(innerEx);
					}
				}).GetAwaiter().GetResult();
			}

			Log.WriteInfo("RenvedorPbxProvider.GetExtensions: tenant={0} parsed {1} extensions", tenantCode, result.Count.ToString());
			return result;
		}

		/// <summary>
		/// Set the two Renvedor tenant settings that power Teams CallControl auth.
		/// Uses the proxyapi.php reqtype=SETTING endpoint with action=SET.
		/// An empty client id effectively clears that setting.
		/// </summary>
		public void PushTeamsCredentials(string tenantCode, string clientId, string clientSecret)
		{
			if (string.IsNullOrWhiteSpace(tenantCode)) return;
			// A null client id is sent as an empty value. A null or empty secret sends no secret
			// request at all, unlike ClearTeamsCredentials.
			SetTenantSetting(tenantCode, "TEAMSAPPLICATIONID", clientId ?? string.Empty);
			// Only set the secret if we have a non-empty value.
			if (!string.IsNullOrEmpty(clientSecret))
				SetTenantSetting(tenantCode, "TEAMSAPPLICATIONSECRET", clientSecret);
		}

		/// <summary>
		/// Sends both settings as empty values, id first. If the id request throws, the secret
		/// request is never made.
		/// </summary>
		public void ClearTeamsCredentials(string tenantCode)
		{
			if (string.IsNullOrWhiteSpace(tenantCode)) return;
			SetTenantSetting(tenantCode, "TEAMSAPPLICATIONID", string.Empty);
			SetTenantSetting(tenantCode, "TEAMSAPPLICATIONSECRET", string.Empty);
		}

		/// <summary>
		/// Update a Renvedor extension's display name via
		/// object=extension&amp;action=update (objectid + tenant query,
		/// same shape as every other extension op).
		/// `ex_name` is the only field this changes.
		/// </summary>
		public void UpdateExtensionName(string tenantCode, int renvedorExtensionId, string newName)
		{
			// Unlike the list methods, which return empty on bad input, this throws for a blank
			// tenant, a non-positive id or a null name. An empty name is allowed and sent.
			if (string.IsNullOrWhiteSpace(tenantCode)) throw new System.ArgumentException("tenantCode is required.", nameof(tenantCode));
			if (renvedorExtensionId <= 0) throw new System.ArgumentOutOfRangeException(nameof(renvedorExtensionId));
			if (newName == null) throw new System.ArgumentNullException(nameof(newName));

			string url = this.BuildUrl("MANAGEDB",
				$"&object=extension&action=update&objectid={renvedorExtensionId}&tenant={System.Uri.EscapeDataString(tenantCode)}");
			var form = BuildJsonData(new Dictionary<string, string>
			{
				["ex_name"] = newName,
			});

			var response = _http.PostAsync(url, form).GetAwaiter().GetResult();
			string raw = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

			// Reply handling matches DeleteTenant: an empty body, or any non-JSON body other than
			// false, counts as success.
			if (string.IsNullOrWhiteSpace(raw))
				return;
			try
			{
				using (var doc = JsonDocument.Parse(raw))
					CheckError(doc.RootElement, raw);
			}
			catch (JsonException)
			{
				if (raw.Trim().Equals("false", System.StringComparison.OrdinalIgnoreCase))
					throw new System.InvalidOperationException($"Renvedor API returned false for extension name update objectid={renvedorExtensionId}");
			}
		}

		/// <summary>
		/// List DIDs attached to a single Renvedor tenant via
		/// MANAGEDB&amp;object=DID&amp;action=list&amp;tenant=CODE.
		/// Both the row-wise and the keyed response layouts are handled.
		/// </summary>
		public List<RenvedorDidInfo> GetDids(string tenantCode)
		{
			var result = new List<RenvedorDidInfo>();
			if (string.IsNullOrWhiteSpace(tenantCode))
				return result;

			string url = this.BuildUrl("MANAGEDB",
				"&object=DID&action=list&tenant=" + System.Uri.EscapeDataString(tenantCode) +
				"&format=json");
			string raw = _http.GetStringAsync(url).GetAwaiter().GetResult();

			using (var doc = JsonDocument.Parse(raw))
			{
				CheckError(doc.RootElement, raw);
				JsonElement root = doc.RootElement;

				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("data", out var data))
					root = data;

				if (root.ValueKind == JsonValueKind.Array)
				{
					foreach (var e in root.EnumerateArray())
					{
						var d = ParseDid(e);
						// DIDs without a positive di_id are dropped, in both layouts.
						if (d.DidId > 0) result.Add(d);
					}
				}
				else if (root.ValueKind == JsonValueKind.Object)
				{
					foreach (var prop in root.EnumerateObject())
					{
						if (prop.Value.ValueKind != JsonValueKind.Object) continue;
						var d = ParseDid(prop.Value);
						if (d.DidId > 0) result.Add(d);
					}
				}
			}

			Log.WriteInfo("RenvedorPbxProvider.GetDids: tenant={0} parsed {1} DIDs", tenantCode, result.Count.ToString());
			return result;
		}

		/// <summary>
		/// Returns every routing destination configured FOR this DID by
		/// querying Renvedor's DESTINATION endpoint with typesrc=DID. Each
		/// DID can have multiple destinations.
		///
		/// Uses object=DESTINATION&amp;action=LIST&amp;typesrc=DID&amp;typeidsrc=X.
		/// If Renvedor has no destination for this DID, returns an empty list
		/// rather than throwing — DIDs with no routing are a valid state.
		/// </summary>
		public List<RenvedorDidDestination> GetDidDestinations(string tenantCode, int didId)
		{
			var result = new List<RenvedorDidDestination>();
			if (string.IsNullOrWhiteSpace(tenantCode) || didId <= 0)
				return result;

			string url = this.BuildUrl("MANAGEDB",
				$"&object=DESTINATION&action=LIST&typesrc=DID&typeidsrc={didId}" +
				$"&tenant={System.Uri.EscapeDataString(tenantCode)}&format=json");
			string raw = _http.GetStringAsync(url).GetAwaiter().GetResult();

			// Local helper that appends to result, shared by the array and keyed branches below.
			void TryAdd(JsonElement el)
			{
				// The destination shape varies — some records carry
				// type_dst/type_id_dst, others de_type/de_typeid. Try both.
				string type = FirstNonEmpty(el, "type_dst", "de_type", "type");
				// Example: a record with no type_id_dst and de_typeid "7" gets TargetId 7. If all
				// three are absent or not positive, TargetId stays 0 and the record is still
				// added, because only an empty type skips it.
				int id = GetInt(el, "type_id_dst", 0);
				if (id <= 0) id = GetInt(el, "de_typeid", 0);
				if (id <= 0) id = GetInt(el, "typeid", 0);
				if (string.IsNullOrEmpty(type)) return;
				result.Add(new RenvedorDidDestination { Type = type, TargetId = id });
			}

			using (var doc = JsonDocument.Parse(raw))
			{
				CheckError(doc.RootElement, raw);
				JsonElement root = doc.RootElement;
				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("data", out var data))
					root = data;

				if (root.ValueKind == JsonValueKind.Array)
				{
					foreach (var e in root.EnumerateArray())
					{
						// Non-object array entries are skipped before TryAdd reads their
						// properties.
						if (e.ValueKind != JsonValueKind.Object) continue;
						TryAdd(e);
					}
				}
				else if (root.ValueKind == JsonValueKind.Object)
				{
					foreach (var prop in root.EnumerateObject())
					{
						if (prop.Value.ValueKind != JsonValueKind.Object) continue;
						TryAdd(prop.Value);
					}
				}
			}

			// An empty list means the reply held no entry with a non-empty type.
			return result;
		}

		/// <summary>
		/// Update a DID's comment (di_comment) via object=did&amp;action=update.
		/// </summary>
		public void UpdateDidComment(string tenantCode, int didId, string newComment)
		{
			if (string.IsNullOrWhiteSpace(tenantCode)) throw new System.ArgumentException("tenantCode is required.", nameof(tenantCode));
			// A null comment throws, but an empty one is sent as an empty di_comment.
			if (didId <= 0) throw new System.ArgumentOutOfRangeException(nameof(didId));
			if (newComment == null) throw new System.ArgumentNullException(nameof(newComment));

			string url = this.BuildUrl("MANAGEDB",
				$"&object=did&action=update&objectid={didId}&tenant={System.Uri.EscapeDataString(tenantCode)}");
			var form = BuildJsonData(new Dictionary<string, string>
			{
				["di_comment"] = newComment,
			});

			var response = _http.PostAsync(url, form).GetAwaiter().GetResult();
			string raw = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
			// Empty replies and non-JSON replies other than false count as success, as in the
			// other update calls.
			if (string.IsNullOrWhiteSpace(raw)) return;
			try
			{
				using (var doc = JsonDocument.Parse(raw))
					CheckError(doc.RootElement, raw);
			}
			catch (JsonException)
			{
				if (raw.Trim().Equals("false", System.StringComparison.OrdinalIgnoreCase))
					throw new System.InvalidOperationException($"Renvedor API returned false for DID comment update objectid={didId}");
			}
		}

		/// <summary>
		/// Delete a Renvedor extension directly via object=extension&amp;action=delete.
		/// </summary>
		public void DeleteExtension(string tenantCode, int renvedorExtensionId)
		{
			if (string.IsNullOrWhiteSpace(tenantCode)) throw new System.ArgumentException("tenantCode is required.", nameof(tenantCode));
			if (renvedorExtensionId <= 0) throw new System.ArgumentOutOfRangeException(nameof(renvedorExtensionId));

			string url = this.BuildUrl("MANAGEDB",
				$"&object=extension&action=delete&objectid={renvedorExtensionId}&tenant={System.Uri.EscapeDataString(tenantCode)}");
			// Deletes with a GET request. GetStringAsync throws on a non-success status before the
			// body is checked.
			string raw = _http.GetStringAsync(url).GetAwaiter().GetResult();
			if (string.IsNullOrWhiteSpace(raw))
				return;
			try
			{
				using (var doc = JsonDocument.Parse(raw))
					CheckError(doc.RootElement, raw);
			}
			catch (JsonException)
			{
				if (raw.Trim().Equals("false", System.StringComparison.OrdinalIgnoreCase))
					throw new System.InvalidOperationException($"Renvedor API returned false for extension delete objectid={renvedorExtensionId}");
			}
		}

		/// <summary>
		/// Builds the URL directly rather than through BuildUrl. It places tenant before reqtype
		/// and escapes code and value as well as the key.
		/// </summary>
		private void SetTenantSetting(string tenantCode, string code, string value)
		{
			// The SETTING endpoint is scoped per tenant; the request goes
			// through the shared static client like every other call.
			string url = $"{this.ServerUrl.TrimEnd('/')}/proxyapi.php" +
				$"?key={System.Uri.EscapeDataString(this.ApiKey)}&tenant={System.Uri.EscapeDataString(tenantCode)}&reqtype=SETTING&action=SET" +
				$"&code={System.Uri.EscapeDataString(code)}&value={System.Uri.EscapeDataString(value ?? string.Empty)}";

			string raw = _http.GetStringAsync(url).GetAwaiter().GetResult();
			// An empty or whitespace reply counts as success.
			if (string.IsNullOrWhiteSpace(raw)) return;
			// Failure is signalled with the literal string "false"; any other
			// body is treated as success.
			if (raw.Trim().Equals("false", System.StringComparison.OrdinalIgnoreCase))
				throw new System.InvalidOperationException("Renvedor API returned false for SETTING SET tenant=" + tenantCode + " code=" + code);
		}
	}
}
