using System;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API
{
    /// <summary>
    /// Mesaj gönderim kuyruğuna atmada döndürülen parametreler
    /// </summary>
    [DataContract]
    public class ProcessMessageResult
    {
        /// <summary>
        /// Metodun sonucunu belirten alan. true ise işlem başarılı, false ise hata vakası mevcut.
        /// </summary>
        [DataMember]
        public Boolean IsSuccessful { get; set; }
        /// <summary>
        /// Başarılı sonucunda kuyruğa atılan mesajın benzersiz id numarası
        /// </summary>
        [DataMember]
        public String MessageId { get; set; }

        private Exception ex;

        /// <summary>
        /// Eğer hata var ise, hata class olarak mevcut.
        /// </summary>
        [DataMember]
        public Exception Exception 
        { 
            get
            {
                if (ex == null)
                    return null;
                // A new Exception holding only the message is built on every read. The stored
                // exception's type, stack trace and inner exception never reach the data contract,
                // and two reads never return the same instance.
                return new Exception(ex.Message);
            }
            set
            {
                ex = value; 
            }
        }
    }
}
