/*
 * RDS user role flags, in which All (3) combines Users (1) and Administrators (2).
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;

[Flags]
public enum RdsUserRoleUi
{
    None  = 0,
    Users = 1 << 0,
    Administrators = 1 << 1,
    All = Users | Administrators
}
