using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GARMENIA.CommonLibrary.Data
{
  public static class DataProviderManager
  {
    /// <summary>
    /// DalBase's parameterless constructor copies whatever this holds at that moment, null
    /// included.
    /// </summary>
    public static IDataProvider DefaultDataProvider { get; set; }

    // Maps each public property of the type to a column of the same name.
    public static IDictionary<string, string> LoadMappings(Type type)
    {
      // Identity mapping, name to name (e.g. Name -> Name); inherited public properties are
      // included, static and non-public ones are not.
      return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).ToDictionary(p => p.Name, p => p.Name);
    }
  }
}
