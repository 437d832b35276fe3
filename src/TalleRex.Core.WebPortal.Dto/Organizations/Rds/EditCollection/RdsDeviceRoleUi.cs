/*
 * Flag set of RDS device roles with one bit, Computer (1), and None as 0.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;

[Flags]
public enum RdsDeviceRoleUi
{
    None = 0,
    Computer = 1 << 0
}
