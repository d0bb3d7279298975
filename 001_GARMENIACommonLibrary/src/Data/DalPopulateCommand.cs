/*
 * Serializable request for loading one page of data: the page number and size, ordered sort and
 * filter lists, and a dictionary of named extra parameters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARMENIA.CommonLibrary.WCF;

namespace GARMENIA.CommonLibrary.Data
{
  [NetDataContract]
  public class DalPopulateCommand
  {
    #region  Properties...

    [DataMember]
    public int Page { get; set; }

    [DataMember]
    public int PageSize { get; set; }

    [DataMember]
    public IList<DalSortDescriptor> SortDescriptors { get; set; }

    [DataMember]
    public IList<DalFilterDescriptor> FilterDescriptors { get; set; }

    [DataMember]
    public IDictionary<string, object> Parameters { get; set; }

    #endregion  Properties...
  }
}
