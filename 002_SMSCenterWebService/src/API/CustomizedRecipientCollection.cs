/*
 * A list of CustomizedRecipient items that can be written to an XML string, read back from one,
 * and flattened into a DataTable. GetXml and FromXml each build an XmlSerializer for this
 * collection type. FromXml is an instance method, but it ignores the current contents and returns
 * a separate collection. GetDataTable makes one row per recipient in list order, and it stamps
 * every row with the same job and user IDs passed in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API
{
    /// <summary>
    /// Kişiselleştirilmiş alıcı listesi model
    /// </summary>
    [Serializable]
    [CollectionDataContract(Name = "CustomizedRecipientCollection", ItemName = "item")]
    public class CustomizedRecipientCollection : List<CustomizedRecipient>
    {
        /// <summary>
        /// Clasın xml karşılığını üretir
        /// </summary>
        /// <returns></returns>
        public string GetXml()
        {
            XmlSerializer xs = new XmlSerializer(typeof(CustomizedRecipientCollection));

            using (StringWriter sw = new StringWriter())
            {
                xs.Serialize(sw, this);

                return sw.ToString();
            }
        }

        /// <summary>
        /// Xml tanımlaması yapılan stringi bu sınıfa çeviren fonksiyon
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public CustomizedRecipientCollection FromXml(string data)
        {
            // Null or empty input returns null rather than an empty collection, so callers must
            // check the result.
            if (String.IsNullOrEmpty(data))
                return null;

            XmlSerializer xs = new XmlSerializer(typeof(CustomizedRecipientCollection));

            using (StringReader sr = new StringReader(data))
            {
                // DTD processing is prohibited and no resolver is set, so input that contains a
                // DOCTYPE declaration throws instead of being expanded.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader xr = XmlReader.Create(sr, settings))
                {
                    return xs.Deserialize(xr) as CustomizedRecipientCollection;
                }
            }
        }

        /// <summary>
        /// Alıcı koleksiyonunun veri tablosu karşılığını üreten fonksiyon.
        /// Jobs tablosundaki ID'lerin dolu olması gerektirir
        /// </summary>
        /// <returns></returns>
        public DataTable  GetDataTable(int jobId, int userId)
        {
            DataTable recpt = new DataTable();
            
            // These column names are the keys used when the rows are filled below, so renaming one
            // here requires the same change there.
            recpt.Columns.Add(new DataColumn("JobId", typeof(Int32)));
            recpt.Columns.Add(new DataColumn("UserId", typeof(Int32)));
            recpt.Columns.Add(new DataColumn("Address", typeof(String)));
            recpt.Columns.Add(new DataColumn("FriendlyName", typeof(String)));
            recpt.Columns.Add(new DataColumn("Text", typeof(String)));

            foreach (CustomizedRecipient recp in this)
            {
                DataRow newRow = recpt.NewRow();
                newRow["JobId"] = jobId;
                newRow["UserId"] = userId;
                newRow["Address"] = recp.Address;
                newRow["FriendlyName"] = recp.FriendlyName;
                // The recipient's Content goes into the column named Text.
                newRow["Text"] = recp.Content;
                recpt.Rows.Add(newRow);
            }

            // An empty collection yields a table with the five columns and no rows.
            return recpt;
        }
    }
}
