/*
 * One entry of MessageEventArgs.BulkResults, holding an account id, a user name and a status code
 * kept as a string.
 */
namespace TalleRex.Core.WebPortal.Dto.Shared;
public class BulkResult
{
    public int AccountId { get; set; }
    public string UserName { get; set; }
    public string StatusCode { get; set; }
}
