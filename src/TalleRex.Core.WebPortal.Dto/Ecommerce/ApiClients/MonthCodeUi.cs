/*
 * Months are numbered 1 to 12 like DateTime.Month, so (MonthCodeUi)3 is March; 0 has no name.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

public enum MonthCodeUi
{
    January = 1,
    February = 2,
    March = 3,
    April = 4,
    May = 5,
    June = 6,
    July = 7,
    August = 8,
    September = 9,
    October = 10,
    November = 11,
    December = 12
}
