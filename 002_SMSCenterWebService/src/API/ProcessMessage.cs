using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API
{
    /// <summary>
    /// Tüm mesaj servislerinde gönderilebilecek parametreleri içeren nesne
    /// </summary>
    [DataContract(Name="ProcessMessage")]
    public class ProcessMessage
    {
        #region Alanlar
        /// <summary>
        /// Backing field for CustomizedRecipients. The constructor fills it, but a deserialised
        /// instance gets it only from the message, so it can be null.
        /// </summary>
        CustomizedRecipientCollection customizedRecipients;
        #endregion

        #region Yordamlar
        /// <summary>
        /// Sınıf yapıcı yordamı
        /// </summary>
        public ProcessMessage()
        {
            // Sending defaults to now, in UTC. Deserialisation does not run this constructor, so
            // an omitted SendDate arrives as DateTime.MinValue.
            SendDate = DateTime.UtcNow;
            customizedRecipients = new CustomizedRecipientCollection();
        }
        #endregion

        /// <summary>
        /// Gönderilecek numaraların virgülle ayrılmış hali
        /// </summary>
        public String recipientFromNumber
        {
            // This property is not a DataMember, so it never goes on the wire. A null list gives
            // "", and ["a", "b"] gives "a,b". Its name differs from RecipientFromNumber only by
            // case, so keep the two apart when renaming.
            get
            {
                if (RecipientFromNumber != null)
                    return String.Join(",", RecipientFromNumber);
                return "";
            }
        }
        /// <summary>
        /// Alıcı liste IDlerinin virgülle ayrılmış hali
        /// </summary>
        public String recipientFromList
        {
            // This property is not serialised. A null list gives "", and list ids [3, 7] give
            // "3,7".
            get
            {
                if (RecipientFromList != null)
                    return String.Join<int>(",", RecipientFromList);
                return "";
            }
        }
        /// <summary>
        /// Alıcı IDlerinin virgülle ayrılmış hali
        /// </summary>
        public String recipientFromListRecipient
        {
            // This property is not serialised. A null list gives "", and ids [12, 40] give
            // "12,40".
            get
            {
                if (RecipientFromListRecipient != null)
                    return String.Join<int>(",", RecipientFromListRecipient);
                return "";
            }
        }

        /// <summary>
        /// İşlem tipi doğrudan gönderim veya mesajı, yönetim merkezi onayına ver
        /// </summary>
        [DataMember]
        public ProcessMesage.EProcessMessageType MessageType { get; set; }
        /// <summary>
        /// Mobil gateway tanımının alındığı IP ve Port
        /// </summary>
        [DataMember]
        public String SenderId { get; set; }
        /// <summary>
        /// IYS ticari iletisim izin durumu
        /// </summary>
        [DataMember]
        public ProcessMesage.EIysStatus IysStatus { get; set; }
        /// <summary>
        /// Kisisel Verilerin Korunmasi Kanunu izin durumu
        /// </summary>
        [DataMember]
        public ProcessMesage.EKVKKStatus KVKKStatus { get; set; }
        /// <summary>
        /// Mesaj konusu
        /// </summary>
        [DataMember]
        public String Subject { get; set; }
        /// <summary>
        /// Mesaj içeriği
        /// </summary>
        [DataMember]
        public String Content { get; set; }
        /// <summary>
        /// Kişiselleştirilmiş gönderim yapılacaksa true
        /// </summary>
        [DataMember]
        public Boolean IsPersonalized { get; set; }
        /// <summary>
        /// Gönderim tarihi
        /// </summary>
        [DataMember]
        public DateTime SendDate { get; set; }
        /// <summary>
        /// Geçerlilik süresi
        /// </summary>
        [DataMember]
        public DateTime ExpireDate { get; set; }
        /// <summary>
        /// Alıcı_1 elle girilen tel numara, Alıcı_2 seç adres defterinden, Alıcı_3 ismine / numarasına göre
        /// </summary>
        [DataMember]
        public ProcessMesage.ERecipientFromType RecipientFromType { get; set; }
        /// <summary>
        /// Gönderilecek numaraların sabit uzunluklu string dizisi (92555XXXYYYY)
        /// </summary>
        [DataMember]
        public List<String> RecipientFromNumber { get; set; }
        /// <summary>
        /// Alıcının olduğu liste IDleri
        /// </summary>
        [DataMember]
        public List<int> RecipientFromList { get; set; }
        /// <summary>
        /// Alıcı IDleri
        /// </summary>
        [DataMember]
        public List<int> RecipientFromListRecipient { get; set; }
        /// <summary>
        /// Mesaj alıcılarını her biri için özelleştirilmiş olarak belirleten parametre. Kişiselleştirme etiketleri için,
        /// içeriğin yalnızca alıcı listesi ile kullanılması gerekir.
        /// </summary>
        [DataMember]
        public CustomizedRecipientCollection CustomizedRecipients
        {
            get { return customizedRecipients; }
            // The setter accepts null, which replaces the empty collection the constructor built.
            set { customizedRecipients = value; }
        }
        /// <summary>
        /// Mesajı göndermek için mevcut operatör listede yoksa mesaj gönderilsin mi?
        /// </summary>
        [DataMember]
        public Boolean DiscardBulkAnnoySettings { get; set; }
        /// <summary>
        /// MT nosunun 180 günden fazla süre sonra tekrar kullanıma açılabilmesi parametresi 
        /// (sayısal 30-270 arasında girilmelidir)
        /// </summary>
        [DataMember]
        public byte BulkAnnoyPeriod { get; set; }
    }
}
