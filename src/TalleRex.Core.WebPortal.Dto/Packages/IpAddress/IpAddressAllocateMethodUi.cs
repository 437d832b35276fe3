/*
 * IP allocation method: Random (0) or from a List (1).
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Packages.IpAddress;
public enum IpAddressAllocateMethodUi
{
    Random = 0,
    List
}
