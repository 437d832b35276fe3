/*
 * Serves billing documents and file uploads for signed-in users by forwarding each request to the
 * ecommerce proxy. The four PDF actions fetch document bytes from the proxy and pass them through
 * GetPdfResult, which wraps them as a 200 response with a PDF content type. UploadFile
 * base64-encodes each posted file and returns the ids the proxy assigns.
 */
using TalleRex.Core.WebPortal.Server.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.Core.WebPortal.Server.Services;
using System.Net;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;

namespace TalleRex.Core.WebPortal.Server.Controllers.Ecommerce
{
	/// <summary>
	/// Authorize covers every action here, and each "~/" route is absolute, so no controller-level
	/// prefix applies.
	/// </summary>
	[Authorize]
	public class EcommerceApiController : ControllerBaseExt
	{
		public EcommerceApiController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
		{
		}

		[HttpGet("~/api/AccountStatementPdf")]
		public async Task<IActionResult> GetAccountStatementPdf(int userId, int subscriptionId)
		{
			byte[] fileBytes = await Proxies.Ecommerce.GetAccountStatementPdfAsync(userId, subscriptionId);
			return GetPdfResult(fileBytes);
		}

		[HttpGet("~/api/InvoicePdf")]
		public async Task<IActionResult> GetInvoicePdf(int invoiceId, int userId)
		{
			byte[] fileBytes = await Proxies.Ecommerce.GetInvoicePdfAsync(invoiceId, userId);
			return GetPdfResult(fileBytes);
		}

		[HttpGet("~/api/ConnectWiseInvoicePdf")]
		public async Task<IActionResult> GetConnectWiseInvoicePdf(int invoiceId)
		{
			// The proxy takes this id as text, so the int is passed through ToString.
			var fileBytes = await Proxies.Ecommerce.GetConnectWiseInvoicePdfAsync(invoiceId.ToString());
			return GetPdfResult(fileBytes);
		}

		[HttpGet("~/api/PaymentReceiptPdf")]
		public async Task<IActionResult> GetPaymentReceiptPdf(int transactionId, int userId)
		{
			byte[] fileBytes = await Proxies.Ecommerce.GetPaymentReceiptPdfAsync(transactionId, userId);
			return GetPdfResult(fileBytes);
		}

		[HttpPost("~/api/Ecommerce/UploadFile")]
		public async Task<int[]> UploadFile()
		{
			List<int> fileIds = new List<int>();

			// One proxy call per file, in Request.Form.Files order, so ids line up with the files;
			// a form with no files yields an empty array.
			foreach (var file in Request.Form.Files)
			{
				string contentString;

				using (var ms = new MemoryStream())
				{
					await file.CopyToAsync(ms);
					// Each file is read fully into memory before encoding, and base64 grows it by
					// about a third, for example 3 bytes become 4 characters.
					contentString = Convert.ToBase64String(ms.ToArray());
				}

				fileIds.Add(await Proxies.Ecommerce.AddFileAsync(new BrilalinFileInfo() { Name = file.FileName, Base64 = contentString }));
			}

			return fileIds.ToArray();
		}

		private static IActionResult GetPdfResult(byte[] content)
		{
			// The status is always 200; only the body and its content type change with the
			// document.
			var result = new HttpResponseMessage(HttpStatusCode.OK);
			result.Content = new ByteArrayContent(content);
			result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");

			return new HttpResponseMessageResult(result);
		}
	}
}
