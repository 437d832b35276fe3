/*
 * An Intune device template, adding a baseline-policy flag to the base fields.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class IntuneDeviceTemplateUi : IntuneDeviceBaseUi
{
	public bool BaselinePolicy { get; set; }
}
