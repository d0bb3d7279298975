/*
 * Declares two string-to-string dictionaries that data contract serialization writes as
 * collections of "item" entries with "key" and "value" children: one for account details and one
 * for server details.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenneNia.API
{
    #region AccountInfo
    [Serializable]
    [CollectionDataContract(Name = "AccountInfoCollection", ItemName = "item", KeyName = "key", ValueName = "value")]
    public class AccountInfoCollection: Dictionary<string, string>
    {
    }
    #endregion

    #region ServerInfo
    [Serializable]
    [CollectionDataContract(Name = "ServerInfoCollection", ItemName = "item", KeyName = "key", ValueName = "value")]
    public class ServerInfoCollection : Dictionary<string, string>
    {
    }
    #endregion
}
