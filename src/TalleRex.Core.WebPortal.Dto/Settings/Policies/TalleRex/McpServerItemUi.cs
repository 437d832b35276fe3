/*
 * Describes one configured server entry: name, transport, endpoint, switches, an optional service
 * key, and lists of agents and tool names. The lists are the stored form, and JSON-ignored
 * wrappers expose the agent list as an array and each tool list as comma-separated text,
 * converting on every get and set. The transport is stored as text, with a typed view parsed from
 * it case-insensitively.
 */
using System.Text.Json.Serialization;

using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class McpServerItemUi
{
	/// <summary>
	/// Not applied by this class; IndicatorOnlyActions starts empty.
	/// </summary>
	public static readonly string[] DefaultIndicatorOnlyActions = ["check_ip_reputation"];

	/// <summary>
	/// Gets a fresh Guid per instance and is left out of JSON, so it changes after every
	/// deserialization.
	/// </summary>
	[JsonIgnore]
	public Guid RowId { get; set; } = Guid.NewGuid();

	public int Id { get; set; }

	[LocRequired]
	public string Name { get; set; } = string.Empty;

	/// <summary>
	/// Stored as text and starts as the name of McpTransport.Http.
	/// </summary>
	public string Transport { get; set; } = nameof(McpTransport.Http);

	[JsonIgnore]
	public McpTransport? TransportKind
	{
		get
		{
			// Parsing ignores case, so "http" and "HTTP" give the same value.
			if (Enum.TryParse<McpTransport>(Transport, true, out var transport))
			{
				return transport;
			}

			// Unknown or null text gives the enum's default value rather than null, so this getter
			// never returns null.
			return default(McpTransport);
		}
		set
		{
			// Assigning null stores the name of the enum's default value.
			Transport = value.GetValueOrDefault().ToString();
		}
	}

	[LocRequired]
	public string Endpoint { get; set; } = string.Empty;

	public bool Enabled { get; set; } = true;

	public bool PerUserIdentity { get; set; } = false;

	public bool UseExistingServiceApiKey { get; set; } = true;

	[WriteOnlySecret]
	public string? ServiceApiKey { get; set; }

	[JsonIgnore]
	public string[] AgentsArray
	{
		// Returns a new array on each read, so changing the array leaves Agents untouched.
		get => (Agents ?? new List<string>()).ToArray();
		set
		{
			// Assigning null clears the list instead of storing null.
			Agents = value?.ToList() ?? new List<string>();
		}
	}

	public List<string> Agents { get; set; } = new List<string>();

	public bool AllReadOnly { get; set; }

	public List<string> AllowedTools { get; set; } = new List<string>();

	public List<string> ReadOnlyTools { get; set; } = new List<string>();

	public List<string> IndicatorOnlyActions { get; set; } = new List<string>();

	[JsonIgnore]
	public string IndicatorOnlyActionsCsv
	{
		// Joins with commas and no spaces; a null list reads as empty text.
		get => string.Join(",", IndicatorOnlyActions ?? new List<string>());
		set
		{
			// Replaces the whole list with the parsed entries rather than merging them.
			IndicatorOnlyActions = ParseCsv(value);
		}
	}

	/// <summary>
	/// Same round trip as IndicatorOnlyActionsCsv, applied to AllowedTools.
	/// </summary>
	[JsonIgnore]
	public string AllowedToolsCsv
	{
		get => string.Join(",", AllowedTools ?? new List<string>());
		set
		{
			AllowedTools = ParseCsv(value);
		}
	}

	/// <summary>
	/// Same round trip as IndicatorOnlyActionsCsv, applied to ReadOnlyTools.
	/// </summary>
	[JsonIgnore]
	public string ReadOnlyToolsCsv
	{
		get => string.Join(",", ReadOnlyTools ?? new List<string>());
		set
		{
			ReadOnlyTools = ParseCsv(value);
		}
	}

	/// <summary>
	/// Splits on commas, trims each part and drops the empty ones: " a, ,b " becomes [a, b], and
	/// null or blank text becomes an empty list.
	/// </summary>
	private static List<string> ParseCsv(string? value) => (value == null || string.IsNullOrWhiteSpace(value)) ? new() : [.. value.Split(',').Select(a => a.Trim()).Where(a => a.Length > 0)];
}
