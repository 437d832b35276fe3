/*
 * Pairs a ManageEngineValue with a CwValue for one item id, qualified by a mapping type and a
 * field type that are both nullable and may be left unset.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;

public class ManageEngineSdpConnectWiseMappingUi
{
    public int Id { get; set; }

    public int ItemId { get; set; }

    public ManageEngineSdpMappingType? MappingType { get; set; }

    public ManageEngineSdpMappingFieldType? FieldType { get; set; }

    public string ManageEngineValue { get; set; }

    public string CwValue { get; set; }
}
