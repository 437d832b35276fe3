/*
 * Carries one resource group of a hosting plan or add-on for editing: its ids, calculation and
 * enabled flags, display order and the quota values listed under it.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public class DataSetQuotaGroupUi
{
    public int GroupId { get; set; }
    public string GroupName { get; set; }
    public bool CalculateDiskSpace { get; set; }
    public bool CalculateBandwidth { get; set; }
    public bool Enabled { get; set; }
    public bool ParentEnabled { get; set; }
    /// <summary>
    /// No list is created here, so this stays null until a caller assigns one.
    /// </summary>
    public List<DataSetQuotaValueUi> Quotas { get; set; }
    public string GroupTitle { get; set; }
    public int GroupOrder { get; set; }
}
