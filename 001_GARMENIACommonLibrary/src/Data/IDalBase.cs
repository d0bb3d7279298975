/*
 * Contract for data-access classes: their provider and property-to-column mapping.
 */
using System.Collections.Generic;

namespace GARMENIA.CommonLibrary.Data
{
  public interface IDalBase
  {
    IDataProvider DataProvider { get; }

    IDictionary<string, string> DefaultMapping { get; }
  }
}
