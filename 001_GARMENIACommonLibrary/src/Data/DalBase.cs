/*
 * Abstract base for data-access classes. It keeps the IDataProvider passed to the constructor, or
 * DataProviderManager.DefaultDataProvider when the parameterless constructor is used, and loads a
 * string-to-string mapping for the concrete type on demand.
 */
using System;
using System.Collections.Generic;

namespace GARMENIA.CommonLibrary.Data
{
  [Serializable]
  public abstract class DalBase : IDalBase
  {
    #region  Fields...

    private IDictionary<string, string> m_DefaultMapping;

    #endregion  Fields...

    #region  Properties...

    public IDataProvider DataProvider { get; private set; }

    public IDictionary<string, string> DefaultMapping
    {
      get
      {
        // The mapping is loaded on first read and cached per instance; GetType() gives the runtime
        // subclass, so each derived class gets its own mappings.
        if (m_DefaultMapping == null)
        {
          m_DefaultMapping = DataProviderManager.LoadMappings(GetType());
        }

        return m_DefaultMapping;
      }
    }

    #endregion  Properties...

    #region  Constructors...

    protected DalBase() : this(DataProviderManager.DefaultDataProvider)
    {
    }

    protected DalBase(IDataProvider dataProvider)
    {
      DataProvider = dataProvider;
    }

    #endregion  Constructors...
  }
}
