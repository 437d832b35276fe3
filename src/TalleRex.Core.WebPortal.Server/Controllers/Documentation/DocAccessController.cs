/*
 * Serves the POST endpoints of the documentation access-request flow: listing confirmation
 * methods, sending a confirmation message, filing a request, loading a pending request and
 * approving or rejecting it, and checking access. Each action hands its work to the Users or
 * AccessItems proxy and converts the web-side DocItemType to LinkedItemType through WebMapper. The
 * calls are meant to run in order: a client fetches the confirm types, asks for a confirmation to
 * get a request id, and submits that id with the received code to RequestAccess. An approver then
 * loads the model and confirms. Integer results from the proxies become API exceptions through
 * ApiExceptionHelper.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Utilities;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation;

[Authorize]
[ApiController]
[Route("api/Documentation/[controller]/[action]")]
public class DocAccessController : ControllerBaseExt, IDocAccessController
{
  /// <summary>
  /// Used only in ConfirmAccessRequest, to check that the caller may approve before the decision is
  /// sent.
  /// </summary>
  private readonly DocService _docService;

  public DocAccessController(
    IProxyProvider proxies,
    AuthorizedUserProvider authorizedUser,
    DocService docService)
      : base(proxies, authorizedUser)
  {
    _docService = docService;
  }

    [HttpPost]
    public async Task<DocAccessRequestConfirmType[]> GetDocAccessRequestConfirmTypes()
    {
      var types = await Proxies.Users.GetTwoFactorProvidersAsync();
      // Each two-factor provider maps to one confirm type, and any provider not listed throws. One
      // unknown provider therefore fails the whole call instead of being dropped from the array.
      return types.Select(p => p switch
      {
        TwoFactorProvider.Email => DocAccessRequestConfirmType.Email,
        TwoFactorProvider.Authenticator => DocAccessRequestConfirmType.AuthenticatorOtp,
        TwoFactorProvider.SMS => DocAccessRequestConfirmType.Sms,
        _ => throw new ArgumentOutOfRangeException(nameof(TwoFactorProvider))
      }).ToArray();
    }

    [HttpPost]
    public async Task<Guid> SendRequestItemAccessCreationConfirm(DocAccessRequestConfirmType type)
    {
      // The id is created here and returned to the client, which passes it back to RequestAccess
      // as the confirmation token that pairs with the code sent in the message.
      var requestId = SecurityUtils.CreateSecureGuid();
      // For a type other than Email or Sms, such as AuthenticatorOtp, neither send runs and res
      // stays 0 when it reaches the error check.
      var res = 0;

      if (type == DocAccessRequestConfirmType.Email)
      {
        res = await Proxies.AccessItems.SendRequestItemAccessCreationConfirmEmailAsync(requestId);
      }
      if (type == DocAccessRequestConfirmType.Sms)
      {
        res = await Proxies.AccessItems.SendRequestItemAccessCreationConfirmSmsAsync(requestId);
      }

      // One check covers both send paths, and the request id is returned only when no error is
      // reported.
      if (ApiExceptionHelper.IsError(res))
      {
        throw ApiExceptionHelper.CreateApiException(res);
      }

      return requestId;
    }

    [HttpPost]
    public async Task RequestAccess(int userId, Guid requestId, string code, DocItemType type, int id, string reasonForAccess)
    {
        // A request must carry the id from SendRequestItemAccessCreationConfirm, so the empty Guid
        // is rejected before any proxy call.
        if (requestId == Guid.Empty)
        {
            throw new ArgumentNullException(nameof(requestId));
        }

        var user = await AuthorizedUser.GetUser();

        var portalAddress = await PortalAddress.PublicBaseUrlAsync(Request);
        // Builds the confirmation page link. It carries the item id, the linked type as its
        // integer value, the current user as requester and the chosen user. The link is later
        // joined to the public base URL as ConfirmPageUrl.
        var currentUrl = UrlInfo.BuildUrl(
          Control.DocumentationConfirmation_ConfirmRequest,
          null,
          null,
          null,
          new QueryParams
          {
              { QueryParam.DocumentationConfirmation_AccessItemId, $"{id}" },
              { QueryParam.DocumentationConfirmation_LinkedItemType, $"{(int)Mapper.WebMapper.MapEnum<LinkedItemType>(type)}" },
              { QueryParam.DocumentationConfirmation_RequestAccessUserId, $"{user.UserId}" },
              { QueryParam.DocumentationConfirmation_SelectedUserId, $"{userId}" }
          });

        // The request is stored as Pending with the current UTC time. The code and requestId go
        // along as the confirmation pincode and token, together with the client IP.
        var res = await Proxies.AccessItems.RequestAccessAsync(
            new DocRequestAccessForItemData
            {
                ConfirmationRequestPincode = code,
                ConfirmationRequestToken = requestId,
                UserIPAddress = HttpRequestHelper.GetClientIP(Request),
                ItemId = id,
                LinkedItemType = WebMapper.MapEnum<LinkedItemType>(type),
                RequestAccessUserId = user.UserId,
                SelectedUserId = userId,
                AccessStatus = AccessStatus.Pending,
                UpdatedDate = DateTime.UtcNow,
                ConfirmPageUrl = StringHelper.CombineUrl(
                  portalAddress, currentUrl),
                Comment = reasonForAccess
            });

        if (ApiExceptionHelper.IsError(res))
        {
            throw ApiExceptionHelper.CreateApiException(res);
        }
    }

    [HttpPost]
    public async Task<DocConfirmModel> GetConfirmAccessModel(DocItemType type, int id, int userId, int requestUserId)
    {
      var model = await Proxies.AccessItems.GetInfoForConfirmationAsync(id, requestUserId, WebMapper.MapEnum<LinkedItemType>(type));
      return WebMapper.ToDocConfirmModel(model);
    }

    [HttpPost]
    public async Task ConfirmAccessRequest(DocItemType type, int id, int userId, int requestUserId, string comment, DocAccessPeriod period, bool approved)
    {
      // This check runs first, so no link is built and no decision is sent until it returns.
      await _docService.AllowApproveRequestAccess(userId, type, id, requestUserId);

      // Chooses the item's view page and its query key. For example, Note with id 7 gives
      // DocumentationNotes_View with DocumentationNotes_LinkedItemId=7, while Asset uses the plain
      // Id key. Any other type throws.
      var exCode = type switch
      {
            DocItemType.Password => (
                Control: Control.DocumentationPasswords_View,
                QueryId: QueryParam.DocumentationPasswords_LinkedItemId
                ),
        DocItemType.Certificate => (
                 Control: Control.DocumentationCertificates_View,
                QueryId: QueryParam.DocumentationCertificates_LinkedItemId                
               ),
            DocItemType.Note=> (
                 Control: Control.DocumentationNotes_View,
                QueryId: QueryParam.DocumentationNotes_LinkedItemId
               ),
            DocItemType.Gallery => (
                 Control: Control.DocumentationPhotoGallery_Index,
                QueryId: QueryParam.DocumentationPhotoGallery_LinkedItemId
               ),
            DocItemType.Asset => (
                 Control: Control.DocumentationAssetManager_AssetEditGeneral,
                QueryId: QueryParam.Id
               ),
            _ => throw new IndexOutOfRangeException("DocType")
          };

      var portalAddress = await PortalAddress.PublicBaseUrlAsync(Request);

      // Unlike the request link, this link passes userId as a route value next to the item id
      // query.
      var currentUrl = UrlInfo.BuildUrl(
        exCode.Control,
        userId,
        null,
        null,
        new QueryParams
        {
            { exCode.QueryId, $"{id}" }
        });

      // The approved flag chooses Approve or Reject, and the two time arguments both take the
      // current UTC time. The period is converted to hours through DocumetationHelper.Hours.
      await Proxies.AccessItems.ConfirmRequestAsync(
        id,
        requestUserId,
        approved ? ConfirmAccessRequestItem.Approve : ConfirmAccessRequestItem.Reject,
        WebMapper.MapEnum<LinkedItemType>(type),
        comment,
        StringHelper.CombineUrl(
          portalAddress, currentUrl),
          DateTime.UtcNow,
          DateTime.UtcNow,
          DocumetationHelper.Hours(period),
          true); 

    }

    [HttpPost]
    public async Task<bool> HasDocumentationAccess(DocItemType type, int id)
    {
      // Only the mapped item type and id are sent, and the proxy's answer is returned unchanged.
      return await Proxies.AccessItems.HasDocumentationAccessAsync(WebMapper.MapEnum<LinkedItemType>(type), id);
    }

}
