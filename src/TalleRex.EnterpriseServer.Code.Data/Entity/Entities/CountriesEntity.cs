/*
 * Maps a country row with its name, code, whether a state and a postal code are required, and a
 * postal code pattern, plus the collection of its states.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("Countries")]
    public class CountriesEntity
    {
        public CountriesEntity()
        {
            // Starting with an empty list lets code add states to a new country without a null
            // check.
            States = new List<StatesEntity>();
        }

        [Key]
        public int ID { get; set; }
        [StringLength(255)]
        public string Name { get; set; }
        [StringLength(255)]
        public string Code { get; set; }
        public bool IsStateRequired { get; set; }
        public bool IsPostalCodeRequired { get; set; }
        [StringLength(255)]
        public string PostalCodePattern { get; set; }

        /// <summary>
        /// Pairs with the Country navigation on StatesEntity.
        /// </summary>
        [InverseProperty("Country")]
        public virtual ICollection<StatesEntity> States { get; set; }
    }
}
