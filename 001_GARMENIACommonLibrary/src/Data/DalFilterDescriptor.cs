/*
 * Serializable data contract for one filter condition: the member to test, the value to compare it
 * with, and the DalFilterOperator to apply.
 */
using System.Runtime.Serialization;
using GARMENIA.CommonLibrary.WCF;

namespace GARMENIA.CommonLibrary.Data
{
  [NetDataContract]
  public class DalFilterDescriptor
  {
    #region  Properties...

    [DataMember]
    public string Member { get; set; }

    [DataMember]
    public object Value { get; set; }

    [DataMember]
    public DalFilterOperator Operator { get; set; }

    #endregion  Properties...
  }
}
