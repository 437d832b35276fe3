/*
 * Holds a user's optional hire and birth dates.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

public class OrgUserDates
{
    public DateTime? HireDate { get; set; }

    public DateTime? BirthDate { get; set; }
}
