/*
 * CAA property tags as int values 0 to 3, with Issue as the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public enum CaaTagType : int
{
    Issue = 0,
    Issuewild = 1,
    Iodef = 2,
    Issuemail = 3
}
