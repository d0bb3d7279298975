using System;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.ProcessMesage
{
    /// <summary>
    /// Tüm büyük mesaj servislerinde gönderilebilecek parametreleri içeren nesne
    /// </summary>
    public class ProcessLargeMessage
    {
        #region Yordamlar
        /// <summary>
        /// Sınıf yapıcı yordamı
        /// </summary>
        public ProcessLargeMessage()
        {
            // An object created with new starts with the current UTC time as SendDate, so a caller
            // that never assigns it schedules for "now". Any value the caller sets replaces this
            // default and should also be compared as UTC. ExpireDate gets no default here and
            // stays DateTime.MinValue until it is assigned.
            SendDate = DateTime.UtcNow;
        }
        #endregion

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
