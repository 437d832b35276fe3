namespace TalleRex.EnterpriseServer.Base.Documentation.Certificates;

/// <summary>
/// One entry of a certificate's log.
/// </summary>
public class CertificatesLog
{
    public long Id { get; set; }
    public DateTime? CreatedDate { get; set; }
    public string Comment { get; set; }
    public string UserName { get; set; }
    public int UserId { get; set; }
    public int Height { get; set; }
    public int Width { get; set; }
    public int LogEntityType { get; set; }
    public int Action { get; set; }
}
