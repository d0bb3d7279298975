/*
 * Serializable data contract naming one member to sort by and whether to sort it ascending or
 * descending.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using GARMENIA.CommonLibrary.WCF;

namespace GARMENIA.CommonLibrary.Data
{
  [NetDataContract]
  public class DalSortDescriptor
  {
    #region  Properties...

    [DataMember]
    public string Member { get; set; }

    [DataMember]
    public ListSortDirection SortDirection { get; set; }

    #endregion  Properties...
  }
}
