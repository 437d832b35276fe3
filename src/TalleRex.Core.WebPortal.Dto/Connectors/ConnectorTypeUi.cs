/*
 * Describes a connector type: its key, display name, an integer Capabilities value, setting and
 * credential descriptors, and the labelling of an external org id.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Core.WebPortal.Dto.Connectors;

public class ConnectorTypeUi
{
	public string ConnectorKey { get; set; } = string.Empty;

	public string DisplayName { get; set; } = string.Empty;

	public int Capabilities { get; set; }

	/// <summary>
	/// Array.Empty returns a shared zero-length array, so a new instance reports no settings or
	/// credentials instead of null.
	/// </summary>
	public ConnectorSettingDescriptorUi[] Settings { get; set; } = Array.Empty<ConnectorSettingDescriptorUi>();

	public ConnectorCredentialDescriptorUi[] Credentials { get; set; } = Array.Empty<ConnectorCredentialDescriptorUi>();

	public string ExternalOrgIdLabel { get; set; }

	public string ExternalOrgIdHelpText { get; set; }

	/// <summary>
	/// Required and Supported are set independently; no code here links the two flags.
	/// </summary>
	public bool ExternalOrgIdRequired { get; set; }

	public bool ExternalOrgIdSupported { get; set; }
}
