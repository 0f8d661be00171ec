/*
 * Holds one category ID and its trigger list, which every new instance fills from
 * ProfitTrigger.DefaultTriggers().
 */
using System.Collections.Generic;

namespace Interface.Models
{
    public class ProfitTriggerCategory
    {
        public ProfitTriggerCategory()
        {
            ProfitTriggerList = ProfitTrigger.DefaultTriggers();
        }      

        public int CategoryID { get; set; }

        public List<ProfitTrigger> ProfitTriggerList { get; set; }
    }
}
