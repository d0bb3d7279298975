/*
 * Marker attribute for classes and structs, not inherited by subclasses.
 */
using System;

namespace GARMENIA.CommonLibrary.WCF
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
  public class NetDataContractAttribute : Attribute
  {
  }
}
