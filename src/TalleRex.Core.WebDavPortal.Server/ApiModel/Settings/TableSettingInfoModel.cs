/*
 * Describes one named setting with a boolean value and a separate enabled flag.
 */
namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Settings;

public class TableSettingInfoModel
{
    public string Name { get; set; }
    public bool Value { get; set; }
    public bool Enabled { get; set; }
}
