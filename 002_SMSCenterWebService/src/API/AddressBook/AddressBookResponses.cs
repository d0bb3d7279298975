using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    /// <summary>
    /// Adres defteri kişilerini almak için kullanılan yanıt sınıfı (KVKK) 
    /// </summary>
    [DataContract]
    public class SAddressListRecipientResponseForKVKKList
    {
        /// <summary>
        /// Alıcı tanımları, bilgi paketi
        /// </summary>
        [DataMember]
        public List<SAddressListRecipientCustomForKVKKList> RecipientArr;

        /// <summary>
        /// Listede aranan kriterlere uygun tüm tanımların sayısı
        /// </summary>
        [DataMember]
        public int TotalCount;

        /// <summary>
        /// Eğer varsa, dönülen hata kodu
        /// </summary>
        [DataMember]
        public int ErrorCode;

        /// <summary>
        /// Eğer varsa, hata açıklama
        /// </summary>
        [DataMember]
        public string ErrorDescription;
    }


    /// <summary>
    /// Adres defteri listelerinin kişi özel alan bilgilerini getirmek için yanıt sınıfı
    /// </summary>
    [DataContract]
    public class SAddressListCustomFieldArrResponse
    {
        /// <summary>
        /// Adres defteri listeleri özel alı stanımları, bilgi paketi
        /// </summary>
        [DataMember]
        public List<SAddressListCustomField> AddressListCustomFieldArr;

        /// <summary>
        /// Eğer varsa, dönülen hata kodu
        /// </summary>
        [DataMember]
        public int ErrorCode;

        /// <summary>
        /// Eğer varsa, hata açıklama
        /// </summary>
        [DataMember]
        public string ErrorDescription;
    }

    /// <summary>
    /// Adres defteri listelerinin kişi özel alan bilgilerini getirmek için yanıt sınıfı
    /// </summary>
    [DataContract]
    public class SAddressListCustomFieldResponse
    {
        /// <summary>
        /// Adres defteri liste özel alanı, bilgi paketi
        /// </summary>
        [DataMember]
        public SAddressListCustomField AddressListCustomField;

        /// <summary>
        /// Eğer varsa, dönülen hata kodu
        /// </summary>
        [DataMember]
        public int ErrorCode;

        /// <summary>
        /// Eğer varsa, hata açıklama
        /// </summary>
        [DataMember]
        public string ErrorDescription;
    }

    /// <summary>
    /// Kişilerin KVKK izin durumu güncelleme sonrasında dönülen yanıt sınıfı
    /// </summary>
    [DataContract]
    public class SAddressListKVKKPermissionResponse
    {
        /// <summary>
        /// Etkilenen kayıt sayısı
        /// </summary>
        [DataMember]
        public int AffectedCount;

        /// <summary>
        /// Eğer varsa, dönülen hata kodu
        /// </summary>
        [DataMember]
        public int ErrorCode;

        /// <summary>
        /// Eğer varsa, hata açıklama
        /// </summary>
        [DataMember]
        public string ErrorDescription;
    }

    /// <summary>
    /// Kişilerin izin durumu güncelleme sonrasında dönülen yanıt sınıfı
    /// </summary>
    [DataContract]
    public class SAddressListPermissionResponse
    {
        /// <summary>
        /// Etkilenen kayıt sayısı
        /// </summary>
        [DataMember]
        public int AffectedCount;

        /// <summary>
        /// Eğer varsa, dönülen hata kodu
        /// </summary>
        [DataMember]
        public int ErrorCode;

        /// <summary>
        /// Eğer varsa, hata açıklama
        /// </summary>
        [DataMember]
        public string ErrorDescription;
    }

    /// <summary>
    /// Operasyonların sonucunu dönen yardımcı sınıf
    /// </summary>
    [DataContract]
    public class OperationResponse
    {
        /// <summary>
        /// Operasyon başarılı ise true, değil ise false
        /// </summary>
        [DataMember]
        public bool OperationSuccess;
        /// <summary>
        /// Eğer varsa, dönülen hata kodu
        /// </summary>
        [DataMember]
        public int ErrorCode;

        /// <summary>
        /// Eğer varsa, hata açıklama
        /// </summary>
        [DataMember]
        public string ErrorDescription;
    }

    /// <summary>
    /// Adres defteri kişi özel alanlarını getirmek için kullanılan yanıt sınıfı
    /// </summary>
    public class SAddressListRecipientCustomFieldResponse
    {
        /// <summary>
        /// Kişi özel alan bilgileri bilgi paketi
        /// </summary>
        [DataMember]
        public SAddressListRecipientCustomField AddressListRecipientCustomField;

        /// <summary>
        /// Eğer varsa, dönülen hata kodu
        /// </summary>
        [DataMember]
        public int ErrorCode;

        /// <summary>
        /// Eğer varsa, hata açıklama
        /// </summary>
        [DataMember]
        public string ErrorDescription;
    }
}
