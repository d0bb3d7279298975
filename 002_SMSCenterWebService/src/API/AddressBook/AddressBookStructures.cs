using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMSCenter.SystemClasses.Address;

namespace SMSCenterWebService.API.AddressBook
{
    /// <summary>
    /// Adres defteri listesinin bilgilerini veren yapı
    /// </summary>
    [DataContract]
    public class SAddressList_v3
    {
        /// <summary>
        /// Adres Defteri Listesinin ID numarası
        /// </summary>
        [DataMember]
        public int ListId;

        /// <summary>
        /// Liste adı
        /// </summary>
        [DataMember]
        public string ListName;
    }

    /// <summary>
    /// Bir adres defteri listesi konusunun açıklamasını veren yapı
    /// </summary>
    [DataContract]
    public class SAddressList
    {
        /// <summary>
        /// Adres Defteri Listesinin ID numarası
        /// </summary>
        [DataMember]
        public int ListId;

        /// <summary>
        /// Liste adı
        /// </summary>
        [DataMember]
        public string ListName;

        /// <summary>
        /// Liste açıklaması
        /// </summary>
        [DataMember]
        public string ListComment;

        /// <summary>
        /// Listedeki alıcı sayısı
        /// </summary>
        [DataMember]
        public int RecipientCount;

        /// <summary>
        /// Listedeki SMS izini olan alıcı sayısı
        /// </summary>
        [DataMember]
        public int PermittedRecipientCount;

        /// <summary>
        ///  Listedeki SMS'e KVKK izni olan alıcı sayısı
        /// </summary>
        [DataMember]
        public int KVKKPermittedRecipientCount;

        /// <summary>
        /// Listenin oluşturulma tarihi
        /// </summary>
        [DataMember]
        public DateTime CreateDate;

        /// <summary>
        /// Listenin son güncellenme tarihi
        /// </summary>
        [DataMember]
        public DateTime UpdateDate;

        /// <summary>
        /// Listenin varyasyonu varsa bu alan dolu gelir
        /// </summary>
        [DataMember]
        public int ParentId;
    }

    /// <summary>
    /// Adres defteri listesi özel alan bilgilerini veren yapı
    /// </summary>
    [DataContract]
    public class SAddressListCustomField
    {
        /// <summary>
        /// Adres Defteri Listesinin Özel Alan ID numarası
        /// </summary>
        [DataMember]
        public int CustomFieldId;

        /// <summary>
        /// Adres Defteri Listesi ID numarası
        /// </summary>
        [DataMember]
        public int ListId;

        /// <summary>
        /// Özel alanının adı
        /// </summary>
        [DataMember]
        public string FieldName;

        /// <summary>
        /// Özel alan tipi
        /// </summary>
        [DataMember]
        public SECustomFieldType FieldType;

        /// <summary>
        /// Özel alanının zorunlu olup olmadığını belirtiyor
        /// </summary>
        [DataMember]
        public bool IsMandatory;

        /// <summary>
        /// Özel alanın oluşturma tarihi
        /// </summary>
        [DataMember]
        public DateTime CreateDate;

        /// <summary>
        /// Özel alanın son güncellenme tarihi
        /// </summary>
        [DataMember]
        public DateTime UpdateDate;
    }

    /// <summary>
    /// Adres defteri listesi içindeki alıcının numara ve izin bilgilerini veren yapı
    /// </summary>
    [DataContract]
    public class SAddressListRecipientCustom
    {
        /// <summary>
        /// Adres Defteri Alıcı ID numarası
        /// </summary>
        [DataMember]
        public int ListRecipientId;

        /// <summary>
        /// Adres Defteri Liste ID numarası
        /// </summary>
        [DataMember]
        public int ListId;

       /// <summary>
        /// Cep telefonu numarası
        /// </summary>
        [DataMember]
        public string MobilePhone;

        /// <summary>
        /// E-mail adresi
        /// </summary>
        [DataMember]
        public string Email;

        /// <summary>
        /// Cep telefonu izin bilgisi
        /// </summary>
        [DataMember]
        public SEPermissionStatus PermissionStatus;

        /// <summary>
        /// Cep telefonu izin kaynak bilgisi
        /// </summary>
        [DataMember]
        public SEPermissionSource PermissionSource;

        /// <summary>
        /// Cep telefonu KVKK izin bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionStatus? KVKKPermissionStatus;

        /// <summary>
        /// Cep telefonu KVKK izin kaynak bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionSource? KVKKPermissionSource;

        /// <summary>
        /// Alıcının oluşturulma tarihi
        /// </summary>
        [DataMember]
        public DateTime CreateDate;

        /// <summary>
        /// Alıcının son güncellenme tarihi
        /// </summary>
        [DataMember]
        public DateTime UpdateDate;

        /// <summary>
        /// SMS'e izin aktif mi
        /// </summary>
        [DataMember]
        public bool IsActiveSms;

        /// <summary>
        /// E-Maile izin aktif mi
        /// </summary>
        [DataMember]
        public bool IsActiveMail;

        /// <summary>
        /// Alıcının 3. taraf müşteri ID numarası
        /// </summary>
        [DataMember]
        public string CustomerId;
    }

    /// <summary>
    /// Adres defteri listesi içindeki alıcının kişisel bilgilerini veren yapı
    /// </summary>
    [DataContract]
    public class SAddressListRecipient
    {
        /// <summary>
        /// Adres Defteri Alıcı ID numarası
        /// </summary>
        [DataMember]
        public int ListRecipientId;

        /// <summary>
        /// Adres Defteri Liste ID numarası
        /// </summary>
        [DataMember]
        public int ListId;

        /// <summary>
        /// Alıcının adı
        /// </summary>
        [DataMember]
        public string Name;

        /// <summary>
        /// Alıcının soyadı
        /// </summary>
        [DataMember]
        public string Surname;

        /// <summary>
        /// Alıcının cep telefonu
        /// </summary>
        [DataMember]
        public string MobilePhone;

        /// <summary>
        /// Alıcının e-mail adresi
        /// </summary>
        [DataMember]
        public string Email;

        /// <summary>
        /// Alıcının T.C. kimlik numarası
        /// </summary>
        [DataMember]
        public string TcKimlik;

        /// <summary>
        /// Alıcının vergi numarası
        /// </summary>
        [DataMember]
        public string VergiNo;

        /// <summary>
        /// Alıcının cinsiyeti
        /// </summary>
        [DataMember]
        public SEGender? Gender;

        /// <summary>
        /// Alıcının doğum tarihi
        /// </summary>
        [DataMember]
        public DateTime Birthdate;

        /// <summary>
        /// Alıcının cep telefonu izin bilgisi
        /// </summary>
        [DataMember]
        public SEPermissionStatus PermissionStatus;

        /// <summary>
        /// Alıcının izin bilgisinin nereden alındığı
        /// </summary>
        [DataMember]
        public SEPermissionSource? PermissionSource;

        /// <summary>
        /// Alıcının cep telefonu izin tarihi
        /// </summary>
        [DataMember]
        public DateTime? PermissionProcessDate { get; set; }

        /// <summary>
        /// Alıcının açıklaması
        /// </summary>
        [DataMember]
        public string Description;

        /// <summary>
        /// Alıcının cep telefonu KVKK izin bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionStatus KVKKPermissionStatus;

        /// <summary>
        /// Alıcının cep telefonu KVKK izin tarihi
        /// </summary>
        [DataMember]
        public DateTime? KVKKPermissionProcessDate { get; set; }

        /// <summary>
        /// Alıcının cep telefonu KVKK izin kaynak bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionSource? KVKKPermissionSource;

        /// <summary>
        /// Alıcının oluşturulma tarihi
        /// </summary>
        [DataMember]
        public DateTime CreateDate;

        /// <summary>
        /// Alıcının son güncellenme tarihi
        /// </summary>
        [DataMember]
        public DateTime UpdateDate;

        /// <summary>
        /// SMS'e izin aktif mi
        /// </summary>
        [DataMember]
        public bool IsActiveSms;

        /// <summary>
        /// E-Maile izin aktif mi
        /// </summary>
        [DataMember]
        public bool IsActiveMail;

        /// <summary>
        /// MMS'e izin aktif mi
        /// </summary>
        [DataMember]
        public bool IsActiveMms;

        /// <summary>
        /// IVR'a izin aktif mi
        /// </summary>
        [DataMember]
        public bool IsActiveIvr;

        /// <summary>
        /// Push'a izin aktif mi
        /// </summary>
        [DataMember]
        public bool IsActivePush;

        /// <summary>
        /// Whatsapp'a izin aktif mi
        /// </summary>
        [DataMember]
        public bool IsActiveWhatsapp;

        /// <summary>
        /// Call Center'a izin aktif mi
        /// </summary>
        [DataMember]
        public bool IsActiveCallCenter;

        /// <summary>
        /// İl id'si
        /// </summary>
        [DataMember]
        public int CityId;

        /// <summary>
        /// İlçe id'si
        /// </summary>
        [DataMember]
        public int DistrictId;

        /// <summary>
        /// Alıcının adresi
        /// </summary>
        [DataMember]
        public string FullAddress;
    }

    /// <summary>
    /// Adres defteri listesi içindeki alıcının numara ve izin bilgilerini veren yapı
    /// </summary>
    [DataContract]
    public class SAddressListRecipientCustomForKVKKList
    {
        /// <summary>
        /// Adres Defteri Alıcı ID numarası
        /// </summary>
        [DataMember]
        public int ListRecipientId;
        
        /// <summary>
        /// Alıcının adı
        /// </summary>
        [DataMember]
        public string Name;

        /// <summary>
        /// Alıcının soyadı
        /// </summary>
        [DataMember]
        public string Surname;
        
        /// <summary>
        /// Cep telefonu numarası
        /// </summary>
        [DataMember]
        public string FixedMobilePhone;

        /// <summary>
        /// E-mail adresi
        /// </summary>
        [DataMember]
        public string Email;

        /// <summary>
        /// SMS'e izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveSms;

        /// <summary>
        /// E-Maile izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveMail;

        /// <summary>
        /// CallCenter'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveCallCenter;

        /// <summary>
        /// Cep telefonu KVKK izin bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionStatus KVKKPermissionStatus;

        /// <summary>
        /// Cep telefonu KVKK izin kaynak bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionSource KVKKPermissionSource;

        /// <summary>
        /// KVKK İzin cümlesi
        /// </summary>
        [DataMember]
        public string KVKKPermissionDescription;

        /// <summary>
        /// Alıcının oluşturulma tarihi
        /// </summary>
        [DataMember]
        public DateTime CreateDate;

        /// <summary>
        /// Cep telefonu KVKK izin tarihi 
        /// </summary>
        [DataMember]
        public DateTime KVKKProcessDate;
    }

    /// <summary>
    /// Adres defteri listesi özel alan bilgileri
    /// </summary>
    [DataContract]
    public class SAddressListRecipientCustomField
    {
        /// <summary>
        /// Adres Defteri Listesinin Özel Alan ID numarası
        /// </summary>
        [DataMember]
        public int CustomFieldId;

        /// <summary>
        /// Özel alan değeri
        /// </summary>
        [DataMember]
        public string CustomFieldValue;
    }

    /// <summary>
    /// Adres defteri listesi içindeki NDCP özelliği eklenmiş olan alıcının numara ve izin bilgilerini veren yapı
    /// </summary>
    [DataContract]
    public class SAddressListRecipientCustom_V2
    {
        /// <summary>
        /// Adres Defteri Alıcı ID numarası
        /// </summary>
        [DataMember]
        public int ListRecipientId;

        /// <summary>
        /// Adres Defteri Liste ID numarası
        /// </summary>
        [DataMember]
        public int ListId;

        /// <summary>
        /// Cep telefonu numarası
        /// </summary>
        [DataMember]
        public string MobilePhone;

        /// <summary>
        /// E-mail adresi
        /// </summary>
        [DataMember]
        public string Email;

        /// <summary>
        /// Cep telefonu izin bilgisi
        /// </summary>
        [DataMember]
        public SEPermissionStatus PermissionStatus;

        /// <summary>
        /// Cep telefonu izin kaynak bilgisi
        /// </summary>
        [DataMember]
        public SEPermissionSource PermissionSource;

        /// <summary>
        /// Alıcının oluşturulma tarihi
        /// </summary>
        [DataMember]
        public DateTime CreateDate;

        /// <summary>
        /// Alıcının son güncellenme tarihi
        /// </summary>
        [DataMember]
        public DateTime UpdateDate;

        /// <summary>
        /// SMS'e izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveSms;

        /// <summary>
        /// E-Maile izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveMail;

        /// <summary>
        /// CallCenter'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveCallCenter;

        /// <summary>
        /// Alıcının 3. taraf müşteri ID numarası
        /// </summary>
        [DataMember]
        public string CustomerId;
    }

    /// <summary>
    /// Yapı V3
    /// </summary>
    [DataContract]
    public class SAddressListRecipientV3
    {
        /// <summary>
        /// Adres Defteri Alıcı ID numarası
        /// </summary>
        [DataMember]
        public int ListRecipientId;

        /// <summary>
        /// V3 has no single ListId; this holds every list the recipient is in, by id and name.
        /// </summary>
        [DataMember]
        public List<SAddressList_v3> AddressListArr;

        /// <summary>
        /// Alıcının adı
        /// </summary>
        [DataMember]
        public string Name;

        /// <summary>
        /// Alıcının soyadı
        /// </summary>
        [DataMember]
        public string Surname;

        /// <summary>
        /// Alıcının cep telefonu
        /// </summary>
        [DataMember]
        public string MobilePhone;

        /// <summary>
        /// Alıcının e-mail adresi
        /// </summary>
        [DataMember]
        public string Email;

        /// <summary>
        /// Alıcının T.C. kimlik numarası
        /// </summary>
        [DataMember]
        public string TcKimlik;

        /// <summary>
        /// Alıcının vergi numarası
        /// </summary>
        [DataMember]
        public string VergiNo;

        /// <summary>
        /// Alıcının cinsiyeti
        /// </summary>
        [DataMember]
        public SEGender Gender;

        /// <summary>
        /// Alıcının doğum tarihi
        /// </summary>
        [DataMember]
        public DateTime Birthdate;

        /// <summary>
        /// Alıcının cep telefonu izin bilgisi
        /// </summary>
        [DataMember]
        public SEIYSStatus PermissionStatus;

        /// <summary>
        /// Alıcının izin bilgisinin nereden alındığı
        /// </summary>
        [DataMember]
        public SEPermissionSource? PermissionSource;

        /// <summary>
        /// Alıcının cep telefonu izin tarihi
        /// </summary>
        [DataMember]
        public DateTime? PermissionProcessDate { get; set; }

        /// <summary>
        /// Alıcının cep telefonu KVKK izin bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionStatus KVKKPermissionStatus;

        /// <summary>
        /// Alıcının cep telefonu KVKK izin tarihi
        /// </summary>
        [DataMember]
        public DateTime? KVKKPermissionProcessDate { get; set; }

        /// <summary>
        /// Alıcının cep telefonu KVKK izin kaynak bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionSource? KVKKPermissionSource;

        /// <summary>
        /// Alıcının oluşturulma tarihi
        /// </summary>
        [DataMember]
        public DateTime CreateDate;

        /// <summary>
        /// İYS onay kayıt tarihi (sms kanal)
        /// </summary>
        [DataMember]
        public DateTime? IysSmsCreationDate { get; set; }

        /// <summary>
        /// İYS onay kayıt tarihi (e-posta kanal)
        /// </summary>
        [DataMember]
        public DateTime? IysEmailCreationDate { get; set; }

        /// <summary>
        /// İYS onay kayıt tarihi (call center kanal)
        /// </summary>
        [DataMember]
        public DateTime? IysCallCreationDate { get; set; }

        /// <summary>
        /// SMS'e izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveSms;

        /// <summary>
        /// E-Maile izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveMail;

        /// <summary>
        /// IVR'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveIvr;

        /// <summary>
        /// Push'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActivePush;

        /// <summary>
        /// Whatsapp'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveWhatsapp;

        /// <summary>
        /// Call Center'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveCallCenter;

        /// <summary>
        /// İl id'si
        /// </summary>
        [DataMember]
        public int CityId { get; set; }

        /// <summary>
        /// İlçe id'si
        /// </summary>
        [DataMember]
        public int DistrictId { get; set; }

        /// <summary>
        /// Alıcının adresi
        /// </summary>
        [DataMember]
        public string FullAddress { get; set; }
    }

    /// <summary>
    /// Yapı V2
    /// </summary>
    [DataContract]
    public class SAddressListRecipientV2
    {
        /// <summary>
        /// Adres Defteri Alıcı ID numarası
        /// </summary>
        [DataMember]
        public int ListRecipientId;

        /// <summary>
        /// Adres Defteri Liste ID numarası
        /// </summary>
        [DataMember]
        public int ListId;

        /// <summary>
        /// Alıcının adı
        /// </summary>
        [DataMember]
        public string Name;

        /// <summary>
        /// Alıcının soyadı
        /// </summary>
        [DataMember]
        public string Surname;

        /// <summary>
        /// Alıcının cep telefonu
        /// </summary>
        [DataMember]
        public string MobilePhone;

        /// <summary>
        /// Alıcının e-mail adresi
        /// </summary>
        [DataMember]
        public string Email;

        /// <summary>
        /// Alıcının T.C. kimlik numarası
        /// </summary>
        [DataMember]
        public string TcKimlik;

        /// <summary>
        /// Alıcının vergi numarası
        /// </summary>
        [DataMember]
        public string VergiNo;

        /// <summary>
        /// Alıcının cinsiyeti
        /// </summary>
        [DataMember]
        public SEGender Gender;

        /// <summary>
        /// Alıcının doğum tarihi
        /// </summary>
        [DataMember]
        public DateTime Birthdate;

        /// <summary>
        /// Alıcının cep telefonu izin bilgisi
        /// </summary>
        [DataMember]
        public SEIYSStatus PermissionStatus;

        /// <summary>
        /// Alıcının izin bilgisinin nereden alındığı
        /// </summary>
        [DataMember]
        public SEPermissionSource? PermissionSource;

        /// <summary>
        /// Alıcının cep telefonu izin tarihi
        /// </summary>
        [DataMember]
        public DateTime? PermissionProcessDate { get; set; }

        /// <summary>
        /// Alıcının cep telefonu KVKK izin bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionStatus KVKKPermissionStatus;

        /// <summary>
        /// Alıcının cep telefonu KVKK izin tarihi
        /// </summary>
        [DataMember]
        public DateTime? KVKKPermissionProcessDate { get; set; }

        /// <summary>
        /// Alıcının cep telefonu KVKK izin kaynak bilgisi
        /// </summary>
        [DataMember]
        public SEKVKKPermissionSource? KVKKPermissionSource;

        /// <summary>
        /// Alıcının oluşturulma tarihi
        /// </summary>
        [DataMember]
        public DateTime CreateDate;

        /// <summary>
        /// Alıcının son güncellenme tarihi
        /// </summary>
        [DataMember]
        public DateTime UpdateDate;

        /// <summary>
        /// SMS'e izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveSms;

        /// <summary>
        /// E-Maile izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveMail;

        /// <summary>
        /// IVR'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveIvr;

        /// <summary>
        /// Push'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActivePush;

        /// <summary>
        /// Whatsapp'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveWhatsapp;

        /// <summary>
        /// Call Center'a izin aktif mi
        /// </summary>
        [DataMember]
        public SEActiveStatus IsActiveCallCenter;

        /// <summary>
        /// İl id'si
        /// </summary>
        [DataMember]
        public int CityId;

        /// <summary>
        /// İlçe id'si
        /// </summary>
        [DataMember]
        public int DistrictId;

        /// <summary>
        /// Alıcının adresi
        /// </summary>
        [DataMember]
        public string FullAddress;
    }

    /// <summary>
    /// One IYS activation record of a list recipient, as listed in
    /// SRecipientAddressListIYSLogHistory.
    /// </summary>
    [DataContract]
    public class SAddressListRecipient_IYSOrgActivationDetails
    {
        [DataMember]
        public SMSCenter.IYSOrg.EAddressListRecipientIYSOrgActivationDetailStatus Status { get; set; }

        [DataMember]
        public string ConsentType { get; set; }

        [DataMember]
        public string ContactDetail { get; set; }

        [DataMember]
        public string ConsentRequest { get; set; }

        /// <summary>
        /// Uses the system EPermissionSource, not the SE-prefixed contract enums used elsewhere in
        /// this file.
        /// </summary>
        [DataMember]
        public SMSCenter.SystemClasses.Address.EPermissionSource ConsentSource { get; set; }

        /// <summary>
        /// Nullable, so a record may come without a consent time.
        /// </summary>
        [DataMember]
        public DateTime? ConsentTimestamp { get; set; }

        [DataMember]
        public string TransactionId { get; set; }

        [DataMember]
        public string RequestStatus { get; set; }

        /// <summary>
        /// Nullable, so a record may come without a creation date.
        /// </summary>
        [DataMember]
        public DateTime? CreationDate { get; set; }

        [DataMember]
        public int ListRecipientId { get; set; }

        [DataMember]
        public string ConsentApplicationResponse { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    /// <summary>
    /// Unlike the other types in this file, this has no DataContract or DataMember attributes.
    /// </summary>
    public class SPermitRequestForm
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// Both dates are nullable, so a form may have neither.
        /// </summary>
        public DateTime? CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
    }

    /// <summary>
    /// Alıcının eski KVKK izin bilgilerini veren bilgi yapısı
    /// </summary>
    [DataContract]
    public class SRecipientKVKKPermissionHistory
    {
        /// <summary>
        /// İzin ID numarası
        /// </summary>
        [DataMember] 
        public int KVKKPermissionId;

        /// <summary>
        /// Alıcının cep telefonu numarası
        /// </summary>
        [DataMember]
        public string MobileNumber;

        /// <summary>
        /// Alıcının KVKK izin durumu
        /// </summary>
        [DataMember]
        public SEKVKKPermissionStatus KVKKPermissionStatus;

        /// <summary>
        /// Alıcının KVKK izin kaynağı
        /// </summary>
        [DataMember]
        public SEKVKKPermissionSource KVKKPermissionSource;

        /// <summary>
        /// Alıcının KVKK izin açıklama
        /// </summary>
        [DataMember]
        public string Description;

        /// <summary>
        /// Alıcının KVKK izin cevabı
        /// </summary>
        [DataMember]
        public string ResponseText;

        /// <summary>
        /// Alıcının KVKK izin oluşturma tarihi
        /// </summary>
        [DataMember]
        public DateTime ProcessDate;
    }

    /// <summary>
    /// Alıcının eski izin bilgilerini veren bilgi yapısı
    /// </summary>
    [DataContract]
    public class SRecipientPermissionHistory
    {
        /// <summary>
        /// İzin ID numarası
        /// </summary>
        [DataMember] 
        public int PermissionId;

        /// <summary>
        /// Alıcının cep telefonu numarası
        /// </summary>
        [DataMember]
        public string MobileNumber;

        /// <summary>
        /// Alıcının izin durumu
        /// </summary>
        [DataMember]
        public SEPermissionStatus PermissionStatus;

        /// <summary>
        /// Alıcının izin kaynağı
        /// </summary>
        [DataMember]
        public SEPermissionSource PermissionSource;

        /// <summary>
        /// Alıcının izin açıklama
        /// </summary>
        [DataMember]
        public string Description;

        /// <summary>
        /// Alıcının izin cevabı
        /// </summary>
        [DataMember]
        public string ResponseText;

        /// <summary>
        /// Alıcının izin oluşturma tarihi
        /// </summary>
        [DataMember]
        public DateTime ProcessDate;
    }
}
