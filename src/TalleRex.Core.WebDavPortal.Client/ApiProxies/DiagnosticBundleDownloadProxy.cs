using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Devices;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Client-side proxy for diagnostic bundle download API.
/// </summary>
public class DiagnosticBundleDownloadProxy : ProxyBase<IDiagnosticBundleDownloadController>, IDiagnosticBundleDownloadController
{
	/// <summary>
	/// Initializes an instance of the <see cref="DiagnosticBundleDownloadProxy"/> class.
	/// </summary>
	public DiagnosticBundleDownloadProxy(
		IHttpClientFactory httpClientFactory,
		NavigationManager navigationManager)
		: base(httpClientFactory, navigationManager)
	{}

	/// <inheritdoc />
	public async Task<DiagnosticBundleDownloadDto> GetStatus(Guid token)
		=> await this.Post<DiagnosticBundleDownloadDto>("DiagnosticBundleDownload/GetStatus", token, default, default);

	/// <inheritdoc />
	public async Task<DiagnosticBundleDownloadDto> GetStatus(Guid token, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<DiagnosticBundleDownloadDto>("DiagnosticBundleDownload/GetStatus", token, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<DiagnosticBundleDownloadDto> Redeem(Guid token, string pincode)
		=> await this.Post<DiagnosticBundleDownloadDto>("DiagnosticBundleDownload/Redeem", new { token, pincode }, default, default);

	/// <inheritdoc />
	public async Task<DiagnosticBundleDownloadDto> Redeem(Guid token, string pincode, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<DiagnosticBundleDownloadDto>("DiagnosticBundleDownload/Redeem", new { token, pincode }, cancellationToken, timeout);
}
