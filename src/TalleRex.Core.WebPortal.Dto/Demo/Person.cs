/*
 * Provides demo people data and the request shapes for a paged, searchable, sortable table. Person
 * can be written out as one comma-separated line and cloned with a numeric offset, PeopleData
 * wraps an array of people, and PersonResult is a person without start date or extension.
 * RequestData, with Search, Column and Order, holds a draw counter, a start and length for the
 * page, a global search, per-column settings and the sort orders.
 */
namespace TalleRex.Core.WebPortal.Dto.Demo
{
    public class Person
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Position { get; set; }
        public string Salary { get; set; }
        public string Start_date { get; set; }
        public string Office { get; set; }
        public string Extn { get; set; }

        public override string ToString()
        {
            // Joins Id, Name, Position, Salary and Office with commas; Start_date and Extn are
            // left out.
            return $"{Id},{Name},{Position},{Salary},{Office}";
        }

        /// <summary>
        /// Builds a copy whose Id is the parsed Id plus index and whose Name has index appended,
        /// e.g. Id "4" and Name "X" with index 3 give Id "7" and Name "X3"; int.Parse throws when
        /// Id is not an integer string.
        /// </summary>
        public Person Clone(int index)
        {
            return new Person
            {
                Id = $"{int.Parse(Id) + index}",
                Name = $"{Name}{index}",
                Position = Position,
                Salary = Salary,
                Start_date = Start_date,
                Office = Office,
                Extn = Extn
            };
        }
    }
    public class PeopleData
    {
        public Person[] Data { get; set; }
    }

    public class PersonResult
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Position { get; set; }
        public string Salary { get; set; }
        public string Office { get; set; }
    }

    public class RequestData
    {
        public int Draw { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }
        public Search Search { get; set; }
        public Column[] Columns { get; set; }
        public Order[] Order { get; set; }
    }

    public class Search
    {
        public string Value { get; set; }
        public bool Regex { get; set; }
    }

    public class Column
    {
        public string Data { get; set; }
        public string Name { get; set; }
        public bool Searchable { get; set; }
        public bool Orderable { get; set; }
        public Search Search { get; set; }
    }

    public class Order
    {
        public int Column { get; set; }
        public string Dir { get; set; }
    }
}
