/*
 * Which web password is meant; WebPublishing is zero, the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Web;

public enum WebPasswordTypesUi
{
    WebPublishing = 0,
    RemoteManagement = 1
}
