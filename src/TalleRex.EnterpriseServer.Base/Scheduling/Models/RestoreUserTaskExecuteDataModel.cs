namespace TalleRex.EnterpriseServer.Base.Scheduling.Models;

/// <summary>
/// A request to restore a deleted user, with the license offers to give back.
/// </summary>
public class RestoreUserTaskExecuteDataModel
{
    public int ItemId { get; set; }
    public int AccountId { get; set; }
    public string[] SelectedLicenseOfferIds { get; set; }
    /// <summary>
    /// Set when the caller accepts that restoring the licenses takes billable seats.
    /// </summary>
    public bool ConfirmBillableSeats { get; set; }
    public string RestoredAccountLink { get; set; }
}
