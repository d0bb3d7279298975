// Stand-in for the maker's data class of a smart-capability query log (a row of the query-log table), kept in memory.
using System;
using System.Collections.Generic;

namespace GARMENIA.RalrovanLibrary.CaldetixSmart
{
    public class ClsCaldetixSmartCapabilities
    {
        private static readonly List<ClsCaldetixSmartCapabilities> rows = new List<ClsCaldetixSmartCapabilities>();

        public int UserId { get; set; }

        public string Operation { get; set; }

        public string Parameter { get; set; }

        public string Result { get; set; }

        public DateTime QueryDate { get; set; }

        public bool Create()
        {
            lock (rows)
            {
                rows.Add((ClsCaldetixSmartCapabilities)MemberwiseClone());
            }
            return true;
        }
    }
}
