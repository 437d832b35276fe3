/*
 * Fixes explicit request kind values 1, 2, 4, 5, 7 and 100; the numbers between them have no name.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

public enum AccessRequestTypeUi
{
	Note = 1,
	Password = 2,
	GalleryAlbum = 4,
	Certificate = 5,
	Asset = 7,
	PrivilegedAccess = 100
}
