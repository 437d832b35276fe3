using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Client-side proxy for the Wopi controller: asks for the Office Online frame of a document.
/// </summary>
public class WopiProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
	: ProxyBase<IWopiController>(httpClientFactory, navigationManager), IWopiController
{
	/// <summary>
	/// The path is posted as the bare body, as the action binds a single string.
	/// </summary>
	public async Task<WopiDocumentDto> ViewFile(string filePath)
	=> await this.Post<WopiDocumentDto>("Wopi/ViewFile", filePath);

	public async Task<WopiDocumentDto> ViewFile(string filePath, CancellationToken? cancellationToken, TimeSpan? timeout)
	=> await this.Post<WopiDocumentDto>("Wopi/ViewFile", filePath, cancellationToken, timeout);

	public async Task<WopiDocumentDto> EditFile(string filePath)
	=> await this.Post<WopiDocumentDto>("Wopi/EditFile", filePath);

	public async Task<WopiDocumentDto> EditFile(string filePath, CancellationToken? cancellationToken, TimeSpan? timeout)
	=> await this.Post<WopiDocumentDto>("Wopi/EditFile", filePath, cancellationToken, timeout);
}
