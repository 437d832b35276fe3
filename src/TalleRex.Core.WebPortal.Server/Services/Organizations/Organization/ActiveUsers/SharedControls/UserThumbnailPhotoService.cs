/*
 * Loads and stores a user's thumbnail photo as Base64 text. Three proxies are involved:
 * Organizations, MicrosoftOnline and ExchangeServer. Reading tries them in that order and stops at
 * the first photo found. A photo that came from either fallback is then written back to all three.
 * Writing always pushes the same bytes, or null, to all three.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers.SharedControls;

public class UserThumbnailPhotoService : IScopedService
{
    private readonly IProxyProvider _proxies;

    public UserThumbnailPhotoService(IProxyProvider proxies)
    {
        _proxies = proxies;
    }

    public async Task<UserThumbnailPhotoUi> GetThumbnailPhoto(int orgItemId, int accountId)
    {
        // Non-positive ids return an empty model without calling any proxy.
        if (orgItemId <= 0 || accountId <= 0)
            return new UserThumbnailPhotoUi()
            {
                AccountId = accountId,
                OrgItemId = orgItemId,
            };

        var photoUpdateRequired = false;
        var photo = await _proxies.Organizations.GetUserThumbnailPhotoAsync(orgItemId, accountId);

        if (photo == null)
        {
            // The flag is set whenever the Organizations store has no photo. Because of this, a
            // photo found by either fallback, including ExchangeServer, gets copied back to all
            // stores.
            photoUpdateRequired = true;
            photo = await _proxies.MicrosoftOnline.GetUserThumbnailPhotoAsync(orgItemId, accountId);
        }

        if (photo == null)
        {
            var graphPhotoResult = await _proxies.ExchangeServer.GetPictureAsync(orgItemId, accountId);

            photo = graphPhotoResult.Value;
        }

        var result = new UserThumbnailPhotoUi()
        {
            AccountId = accountId,
            OrgItemId = orgItemId
        };

        if (photo != null)
        {
            result.Base64Image = Convert.ToBase64String(photo, 0, photo.Length);

            // The write-backs run one after another. A failure in an earlier call stops the later
            // ones.
            if (photoUpdateRequired)
            {
                await _proxies.Organizations.SetUserThumbnailPhotoAsync(orgItemId, accountId, photo);
                await _proxies.MicrosoftOnline.UpdateUserThumbnailPhotoAsync(orgItemId, accountId, photo);
                await _proxies.ExchangeServer.SetPictureAsync(orgItemId, accountId, photo);
            }
        }
        else
        {
            result.Base64Image = null;
        }

        return result;
    }

    public async Task SetThumbnailPhoto(UserThumbnailPhotoUi photoUi)
    {
        // A null image is passed as null to all three stores rather than being skipped.
        var protoArray = photoUi.Base64Image != null ? Convert.FromBase64String(photoUi.Base64Image) : null;

        await _proxies.Organizations.SetUserThumbnailPhotoAsync(photoUi.OrgItemId, photoUi.AccountId, protoArray);
        await _proxies.MicrosoftOnline.UpdateUserThumbnailPhotoAsync(photoUi.OrgItemId, photoUi.AccountId, protoArray);
        await _proxies.ExchangeServer.SetPictureAsync(photoUi.OrgItemId, photoUi.AccountId, protoArray);
    }
}
