using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SMSCenterWebService.AddressBook;
using SMSCenterWebService.AddressBook.DTO;
using SMSCenterWebService.API.AddressBook;
using SMSCenterWebService.API.AddressBook.AddressBookResponses;
using Xunit;
using APIError = ZenneNia.API.APIError;
using EPermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource;
using SESetStatus = SMSCenter.SystemClasses.Address.SESetStatus;

namespace SMSCenterWebService.Tests
{
    /// <summary>
    /// The address book through its two front ends: the XML page's AddressBookAPI.ExecuteXmlRequest and the WCF
    /// service class AddressBook (with a session opened over XML). Seed users: demo (1001, permission system and
    /// permit request forms on), book (1005, permission system off).
    /// </summary>
    public class AddressBookTests
    {
        private const string Demo = "<auth userName=\"demo\" password=\"demo123\"/>";
        private const string Book = "<auth userName=\"book\" password=\"book123\"/>";
        private static int unique = Environment.TickCount & 0xFFFF;

        private readonly AddressBook.AddressBook wcf = new AddressBook.AddressBook();

        private static XmlDocument Xml(string body, string auth = Demo)
        {
            return new AddressBookAPI().ExecuteXmlRequest("<packet><header>" + auth + "</header><body>" + body + "</body></packet>", "127.0.0.1");
        }

        private static string Value(XmlDocument doc, string xpath)
        {
            XmlNode node = doc.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }

        private static Guid Session(string auth = Demo)
        {
            return Guid.Parse(Value(Xml("<opensession/>", auth), "/packet/sessionId"));
        }

        private static string Name(string prefix)
        {
            return prefix + "-" + System.Threading.Interlocked.Increment(ref unique);
        }

        /// <summary>A mobile number no other test uses.</summary>
        private static string Mobile()
        {
            return "0532" + System.Threading.Interlocked.Increment(ref unique).ToString("D7");
        }

        private int NewList(Guid sid)
        {
            return wcf.AddressList_Create(sid, Name("list"), "test").AddressList.ListId;
        }

        private static SAddressListRecipient Recipient(int listId, string mobile, string email = null)
        {
            return new SAddressListRecipient
            {
                ListId = listId,
                Name = "Ali",
                Surname = "Veli",
                MobilePhone = mobile,
                Email = email,
                Gender = SEGender.Male,
                Birthdate = new DateTime(1990, 2, 1),
                PermissionStatus = SEPermissionStatus.Permitted,
                KVKKPermissionStatus = SEKVKKPermissionStatus.Permitted,
                PermissionSource = SEPermissionSource.WEB_PAGE,
                IsActiveSms = true,
                IsActiveMail = true,
                IsActiveCallCenter = true,
                CityId = 34,
                DistrictId = 7,
                FullAddress = "Kadikoy"
            };
        }

        private int NewRecipient(Guid sid, int listId, string mobile, string email = null)
        {
            SAddressListRecipientResponse response = wcf.AddressListRecipient_Create(sid, Recipient(listId, mobile, email));
            Assert.Equal(0, response.ErrorCode);
            return response.Recipient.ListRecipientId;
        }

        // ---- one test per job ----

        [Fact]
        public void OpenSession_GivesASessionTheServiceAccepts()
        {
            XmlDocument doc = Xml("<opensession/>");
            Assert.Equal("ok", Value(doc, "/packet/@type"));
            Guid sid = Guid.Parse(Value(doc, "/packet/sessionId"));

            Assert.True(wcf.AddressList_IsPermissionSystemActive(sid));
            Assert.Equal("True", Value(Xml("<addresslist_isPermissionSystemActive/>"), "//result"));
        }

        [Fact]
        public void Groups_AGroupHoldsSubListsAndOnlyListsAreLeaves()
        {
            Guid sid = Session();
            SAddressList group = wcf.AddressGroupCreate(sid, Name("group"), "g", true).AddressList;
            SAddressList sub = wcf.AddressGroupListCreate(sid, Name("sub"), "s", group.ListId).AddressList;

            Assert.Equal(group.ListId, sub.ParentId);
            Assert.Contains(wcf.AddressGroup_GetList(sid).AddressListArr, l => l.ListId == group.ListId);
            List<SAddressList> leaves = wcf.AddressList_GetList(sid).AddressListArr;
            Assert.Contains(leaves, l => l.ListId == sub.ListId);
            Assert.DoesNotContain(leaves, l => l.ListId == group.ListId);
            Assert.Equal(2, wcf.AddressList_GetAllList(sid).AddressListArr.Count(l => l.ListId == group.ListId || l.ListId == sub.ListId));
        }

        [Fact]
        public void Lists_CreateReadUpdateDelete_OverXml()
        {
            string name = Name("xml");
            string id = Value(Xml("<addresslist_create><name>" + name + "</name><comment>first</comment></addresslist_create>"), "//addresslist_create/id");

            XmlDocument get = Xml("<addresslist_get><id>" + id + "</id></addresslist_get>");
            Assert.Equal(name, Value(get, "//name"));
            Assert.Equal(DateTime.Now.ToString("ddMMyyyy HH"), Value(get, "//createDate").Substring(0, 11));
            Assert.Equal("True", Value(Xml("<addresslist_update><id>" + id + "</id><name>" + name + "b</name><comment>second</comment></addresslist_update>"), "//operationSuccess"));
            Assert.Equal("second", Value(Xml("<addresslist_getbyname><name>" + name + "b</name></addresslist_getbyname>"), "//comment"));
            Assert.Contains(name + "b", Value(Xml("<addresslist_getlist/>"), "//addresslist_getlist"));
            Assert.Equal("True", Value(Xml("<addresslist_delete><id>" + id + "</id></addresslist_delete>"), "//operationSuccess"));
            Assert.Equal(0, wcf.AddressList_Get(Session(), int.Parse(id)).AddressList.ListId);
        }

        [Fact]
        public void Recipients_CreateReadUpdateDelete()
        {
            Guid sid = Session();
            int listId = NewList(sid);
            string mobile = Mobile();
            int id = NewRecipient(sid, listId, mobile, mobile + "@example.com");

            Assert.Equal("Veli", wcf.AddressListRecipient_Get(sid, id).Recipient.Surname);
            Assert.Equal(34, wcf.AddressListRecipient_GetV2(sid, id).Recipient.CityId);
            SAddressListRecipientV3 v3 = wcf.AddressListRecipient_GetV3(sid, id).Recipient;
            Assert.Equal(listId, v3.AddressListArr.Single().ListId);
            Assert.Equal(SEPermissionSource.NONE, v3.PermissionSource);
            Assert.Equal(id, wcf.AddressListRecipient_GetByMobileNumber(sid, "90" + mobile.Substring(1)).Recipient.ListRecipientId);
            Assert.Equal(id, wcf.AddressListRecipient_GetByMobileNumber_V3(sid, mobile).Recipient.ListRecipientId);
            Assert.Equal(id, wcf.AddressListRecipient_GetByEmailAddress(sid, mobile + "@example.com").Recipient.ListRecipientId);
            Assert.Equal(id, wcf.AddressListRecipient_GetByEmailAddress_V3(sid, mobile + "@example.com").Recipient.ListRecipientId);
            Assert.Equal("1", Value(Xml("<addresslist_get><id>" + listId + "</id></addresslist_get>"), "//recipientCount"));

            SAddressListRecipient changed = Recipient(listId, mobile, "new@example.com");
            changed.ListRecipientId = id;
            changed.Surname = "Yilmaz";
            Assert.Equal("Yilmaz", wcf.AddressListRecipient_Update(sid, changed).Recipient.Surname);
            Assert.Equal("new@example.com", Value(Xml("<recipient_get><recipientId>" + id + "</recipientId></recipient_get>"), "//email"));

            Assert.True(wcf.AddressListRecipient_Delete(sid, id).OperationSuccess);
            Assert.Null(wcf.AddressListRecipient_GetV3(sid, id).Recipient);
        }

        [Fact]
        public void Recipients_BulkCreate_EachRecipientKeepsItsOwnChannels()
        {
            Guid sid = Session();
            int listId = NewList(sid);
            XmlDocument doc = Xml("<recipient_bulkcreate>"
                + "<recipient><listId>" + listId + "</listId><name>A</name><mobilePhone>" + Mobile() + "</mobilePhone></recipient>"
                + "<recipient><listId>" + listId + "</listId><name>B</name><mobilePhone>" + Mobile() + "</mobilePhone><isActiveSms>false</isActiveSms><cityId>6</cityId></recipient>"
                + "</recipient_bulkcreate>");
            List<int> ids = doc.SelectNodes("//recipientId").Cast<XmlNode>().Select(n => int.Parse(n.InnerText)).ToList();

            Assert.Equal(2, ids.Count);
            Assert.True(wcf.AddressListRecipient_Get(sid, ids[0]).Recipient.IsActiveSms);
            Assert.False(wcf.AddressListRecipient_Get(sid, ids[1]).Recipient.IsActiveSms);
            Assert.Equal(6, wcf.AddressListRecipient_Get(sid, ids[1]).Recipient.CityId);

            SAddressListRecipientArrResponse wcfBulk = wcf.AddressListRecipient_BulkCreate(sid, new List<SAddressListRecipient> { Recipient(listId, Mobile()) });
            Assert.Equal(1, wcfBulk.TotalCount);
        }

        [Fact]
        public void Recipients_BulkCreateForListAndMoveToList()
        {
            Guid sid = Session();
            int first = NewList(sid), second = NewList(sid);
            SAddressListRecipientArrResponse created = wcf.AddressListRecipient_BulkCreateForList(sid, new List<SAddressListRecipient> { Recipient(0, Mobile()), Recipient(0, Mobile()) }, first);
            Assert.Equal(2, created.TotalCount);
            Assert.Equal(2, wcf.AddressList_Get(sid, first).AddressList.RecipientCount);

            int id = created.RecipientArr[0].ListRecipientId;
            Assert.True(wcf.AddressListRecipient_MoveToList(sid, id, second).OperationSuccess);
            Assert.Equal(second, wcf.AddressListRecipient_GetV3(sid, id).Recipient.AddressListArr.Single().ListId);
        }

        [Fact]
        public void ListRecipients_EmptyListAnswers_RecipientsNeedTheDatabase()
        {
            Guid sid = Session();
            int listId = NewList(sid);
            SAddressListRecipientArrResponse empty = wcf.AddressList_GetRecipients(sid, listId, 1);
            Assert.Equal(0, empty.ErrorCode);
            Assert.Equal(0, empty.TotalCount);
            Assert.Equal("0", Value(Xml("<addresslist_getrecipients><id>" + listId + "</id></addresslist_getrecipients>"), "//totalcount"));

            NewRecipient(sid, listId, Mobile());
            Assert.NotEqual(0, wcf.AddressList_GetRecipients(sid, listId, 1).ErrorCode);
            Assert.Equal("error", Value(Xml("<addresslist_getrecipients><id>" + listId + "</id></addresslist_getrecipients>"), "/packet/@type"));
        }

        [Fact]
        public void CustomFields_CreateListGetSetValueDelete()
        {
            Guid sid = Session();
            int listId = NewList(sid);
            int id = NewRecipient(sid, listId, Mobile());
            SAddressListCustomField field = wcf.AddressListCustomField_Create(sid, listId, "CustomerNo", SECustomFieldType.NUMBER, true).AddressListCustomField;

            Assert.Equal(SECustomFieldType.NUMBER, wcf.AddressListCustomField_GetList(sid, listId).AddressListCustomFieldArr.Single().FieldType);
            Assert.Equal("CustomerNo", wcf.AddressListCustomField_Get(sid, listId, field.CustomFieldId).AddressListCustomField.FieldName);
            Assert.True(wcf.AddressListRecipient_UpdateCustomFields(sid, id, new List<SAddressListRecipientCustomField> { new SAddressListRecipientCustomField { CustomFieldId = field.CustomFieldId, CustomFieldValue = "4711" } }).OperationSuccess);
            Assert.Equal("4711", wcf.AddressListCustomField_GetValue(sid, id, field.CustomFieldId).AddressListRecipientCustomField.CustomFieldValue);
            Assert.True(wcf.AddressListCustomField_Delete(sid, listId, field.CustomFieldId).OperationSuccess);
            Assert.Empty(wcf.AddressListCustomField_GetList(sid, listId).AddressListCustomFieldArr);
        }

        [Fact]
        public void ListPermissions_ChangeEveryRecipientOfTheList()
        {
            Guid sid = Session();
            int listId = NewList(sid);
            int a = NewRecipient(sid, listId, Mobile()), b = NewRecipient(sid, listId, Mobile());

            Assert.Equal(2, wcf.AddressList_OptOut(sid, listId, SEPermissionSource.EMAIL, "out").AffectedCount);
            Assert.Equal(SEPermissionStatus.NotPermitted, wcf.AddressListRecipient_Get(sid, b).Recipient.PermissionStatus);
            Assert.Equal("2", Value(Xml("<addresslist_optin><id>" + listId + "</id><permissionSource>11</permissionSource></addresslist_optin>"), "//affectedCount"));
            Assert.Equal(2, wcf.AddressList_Get(sid, listId).AddressList.PermittedRecipientCount);
            Assert.Equal(2, wcf.AddressList_BlackList(sid, listId, SEPermissionSource.MANUAL, "black").AffectedCount);
            Assert.Equal(2, wcf.AddressList_KVKKOptOut(sid, listId, SEKVKKPermissionSource.EMAIL, "kvkk out").AffectedCount);
            Assert.Equal(SEKVKKPermissionStatus.NotPermitted, wcf.AddressListRecipient_Get(sid, a).Recipient.KVKKPermissionStatus);
            Assert.Equal(2, wcf.AddressList_KVKKOptIn(sid, listId, SEKVKKPermissionSource.WEB_PAGE, "kvkk in").AffectedCount);
        }

        [Fact]
        public void RecipientPermissions_ByNumberAndEmail()
        {
            Guid sid = Session();
            int listId = NewList(sid);
            string mobile = Mobile();
            int id = NewRecipient(sid, listId, mobile, mobile + "@example.com");

            Assert.Equal("1", Value(Xml("<recipient_optout><mobileNumber>" + mobile + "</mobileNumber><permissionSource>8</permissionSource><description>RET</description></recipient_optout>"), "//affected_count"));
            Assert.Equal(SEPermissionStatus.NotPermitted, wcf.AddressListRecipient_Get(sid, id).Recipient.PermissionStatus);
            Assert.Equal(1, wcf.AddressListRecipient_OptInWithProcessDate(sid, mobile, SEPermissionSource.WEB_PAGE, "in", new DateTime(2026, 1, 2)).AffectedCount);
            Assert.Equal(new DateTime(2026, 1, 2), wcf.AddressListRecipient_GetV3(sid, id).Recipient.PermissionProcessDate);

            Assert.Equal(1, wcf.AddressListRecipient_KVKKOptOut(sid, mobile, SEKVKKPermissionSource.EMAIL, "kvkk").AffectedCount);
            Assert.Equal(SEKVKKPermissionStatus.NotPermitted, wcf.AddressListRecipient_GetKVKKStatusByMobileNumber(sid, new[] { mobile }).Single());

            Assert.Equal(1, wcf.AddressListRecipient_OptOutByMobileNumber(sid, mobile, EPermissionSource.MOBILE_APP, "app", null, SESetStatus.Set, SESetStatus.NotSet, SESetStatus.NotSet, SESetStatus.NotSet, SESetStatus.Set, SESetStatus.NotSet).AffectedCount);
            SAddressListRecipient read = wcf.AddressListRecipient_Get(sid, id).Recipient;
            Assert.False(read.IsActiveSms);
            Assert.False(read.IsActiveCallCenter);
            Assert.True(read.IsActiveMail);
            Assert.Equal(1, wcf.AddressListRecipient_OptOutByEmail(sid, mobile + "@example.com", EPermissionSource.EMAIL, "mail", null, SESetStatus.Set).AffectedCount);
            Assert.False(wcf.AddressListRecipient_Get(sid, id).Recipient.IsActiveMail);

            Assert.Equal("1", Value(Xml("<recipient_blacklist><mobileNumber>" + mobile + "</mobileNumber><description>complaint</description></recipient_blacklist>"), "//affectedCount"));
            Assert.Equal(0, wcf.AddressListRecipient_BlackList(sid, mobile, "again").AffectedCount);
            Assert.Equal(SEPermissionStatus.BlackList, wcf.AddressListRecipient_GetIYSStatusByMobileNumber(sid, new[] { mobile }).Single());
        }

        [Fact]
        public void StatusesAndHistories_ShowWhatWasStored()
        {
            Guid sid = Session();
            int listId = NewList(sid);
            string mobile = Mobile();
            DateTime start = DateTime.Now.AddMinutes(-1);
            int id = NewRecipient(sid, listId, mobile, mobile + "@example.com");
            wcf.AddressListRecipient_OptOut(sid, mobile, SEPermissionSource.OPTOUT_SHORTNUMBER, "RET");
            wcf.AddressListRecipient_KVKKOptOut(sid, mobile, SEKVKKPermissionSource.EMAIL, "kvkk out");
            wcf.AddressListRecipient_KVKKOptIn(sid, mobile, SEKVKKPermissionSource.WEB_PAGE, "kvkk in");
            DateTime end = DateTime.Now.AddMinutes(1);

            Assert.Equal(new[] { SEPermissionStatus.NotPermitted, SEPermissionStatus.Unknown }, wcf.AddressListRecipient_GetIYSStatusByMobileNumber(sid, new[] { mobile, "5550000001" }));
            Assert.Equal("2", Value(Xml("<recipient_GetIysStatusByMobileNumber><mobileNumber>" + mobile + "</mobileNumber></recipient_GetIysStatusByMobileNumber>"), "//permissionStatus"));
            Assert.Equal(SEPermissionStatus.NotPermitted, wcf.AddressListRecipient_GetPermissionHistory(sid, id).PermissionHistoryArr.Last().PermissionStatus);
            Assert.Contains("RET", Value(Xml("<recipient_getpermissionhistory><recipientId>" + id + "</recipientId></recipient_getpermissionhistory>"), "/packet"));
            Assert.Equal(SEKVKKPermissionStatus.Permitted, wcf.AddressListRecipient_GetKVKKPermissionHistory(sid, id).KVKKPermissionHistoryArr.Last().KVKKPermissionStatus);

            List<SAddressListRecipient_IYSOrgActivationDetails> iys = wcf.AddressListRecipient_GetIYSLogHistoryByMobileNumber(sid, mobile.Substring(1)).IYSOrgHistoryList;
            Assert.Equal("RET", iys.Last(d => d.ConsentType == "MESAJ").ConsentRequest);
            Assert.Contains(wcf.AddressListRecipient_GetIYSLogHistoryByEmail(sid, mobile + "@example.com").IYSOrgHistoryList, d => d.ConsentType == "EPOSTA");
            Assert.Contains(wcf.AddressList_GetIYSLogHistoryBetweenDate(sid, start, end).IYSOrgHistoryList, d => d.ListRecipientId == id);

            Assert.Contains(wcf.AddressListRecipient_GetPermissionHistoryBetweenDate(sid, start, end).RecipientArr, r => r.ListRecipientId == id && r.PermissionSource == SEPermissionSource.OPTOUT_SHORTNUMBER);
            SRecipientPermissionHistoryArrResponse_V2 paged = wcf.AddressListRecipient_GetPermissionHistoryBetweenDate_V2(sid, start, end, 1);
            Assert.Contains(paged.RecipientArr, r => r.ListRecipientId == id);
            Assert.True(paged.TotalCount >= paged.RecipientArr.Count);
            Assert.Equal(9, wcf.AddressListRecipient_GetPermissionHistoryByMobileNumber_V2(sid, new[] { mobile.Substring(1) }).RecipientArr.Count);
            SAddressListRecipientCustomForKVKKList kvkk = wcf.AddressListRecipient_GetKVKKListBetweenDate(sid, start, end, "1", 1).RecipientArr.Single(r => r.ListRecipientId == id);
            Assert.Equal("kvkk in", kvkk.KVKKPermissionDescription);
        }

        [Fact]
        public void PermitRequestForms_ListRequestAndThanks()
        {
            Guid sid = Session();
            Assert.Equal("Kampanya izni", wcf.PermitRequestForm_GetList(sid).PermitRequestForms.Single().Name);
            Assert.True(wcf.PermitRequestForm_CreateRequest(sid, 1, Mobile(), "1234").OperationSuccess);
            Assert.True(wcf.PermitRequestForm_CreateRequestWithDetails(sid, 1, Mobile(), "a@example.com", "Ali", "Veli", new List<SPermitRequestFormRecipientCustomField> { new SPermitRequestFormRecipientCustomField { CustomFieldId = 1, CustomFieldValue = "x" } }, null).OperationSuccess);
            Assert.True(wcf.PermitRequestForm_SendThanksMessage(sid, 1, Mobile()).OperationSuccess);
            Assert.False(wcf.PermitRequestForm_SendThanksMessage(sid, 99, Mobile()).OperationSuccess);

            SMSCenter.MainSystem.Context.Data.PermitRequestForms.Add(new SMSCenter.Users.PermitRequestForms.PermitRequestForm { Id = 2, UserId = 1005, BeforeSMS = "{link}", AfterSMS = "{link}" });
            Assert.False(wcf.PermitRequestForm_CreateRequest(sid, 2, Mobile(), null).OperationSuccess);
            Assert.False(wcf.PermitRequestForm_SendThanksMessage(sid, 2, Mobile()).OperationSuccess);
        }

        [Fact]
        public void Lookups_ARecipientWithoutContactRowOrHistoriesIsFound()
        {
            Guid book = Session(Book);
            string mobile = Mobile();
            int id = NewRecipient(book, NewList(book), mobile, mobile + "@example.com");
            SMSCenter.MainSystem.Context.AddressListManager.AddressListRecipientContact_DeleteByListRecipientId(id);

            Assert.Equal(id, wcf.AddressListRecipient_GetByMobileNumber_V3(book, mobile).Recipient.ListRecipientId);
            Assert.Equal(id, wcf.AddressListRecipient_GetByEmailAddress_V3(book, mobile + "@example.com").Recipient.ListRecipientId);
            Assert.Equal(id, wcf.AddressListRecipient_GetByMobileNumber(book, mobile).Recipient.ListRecipientId);
            Assert.Equal(id, wcf.AddressListRecipient_GetByEmailAddress(book, mobile + "@example.com").Recipient.ListRecipientId);
        }

        // ---- rules ----

        [Fact]
        public void Ownership_AnotherUsersListsAndRecipientsAreNotReachable()
        {
            Guid demo = Session(), book = Session(Book);
            int listId = NewList(demo);
            int id = NewRecipient(demo, listId, Mobile());
            int bookList = NewList(book);

            Assert.Equal(0, wcf.AddressList_Get(book, listId).AddressList.ListId);
            Assert.False(wcf.AddressList_Update(book, listId, "stolen", "").OperationSuccess);
            Assert.False(wcf.AddressList_Delete(book, listId).OperationSuccess);
            Assert.Equal("error", Value(Xml("<addresslist_get><id>" + listId + "</id></addresslist_get>", Book), "/packet/@type"));
            Assert.Equal(0, wcf.AddressListRecipient_Get(book, id).Recipient.ListRecipientId);
            Assert.False(wcf.AddressListRecipient_Delete(book, id).OperationSuccess);
            Assert.Empty(wcf.AddressListRecipient_GetPermissionHistory(book, id).PermissionHistoryArr);
            Assert.False(wcf.AddressListRecipient_MoveToList(book, id, bookList).OperationSuccess);
            Assert.Null(wcf.AddressListRecipient_BulkCreateForList(book, new List<SAddressListRecipient> { Recipient(0, Mobile()) }, listId));
            Assert.Equal(0, wcf.AddressListRecipient_Create(book, Recipient(listId, Mobile())).Recipient.ListRecipientId);
            Assert.Equal(1, wcf.AddressList_Get(demo, listId).AddressList.RecipientCount);
        }

        [Fact]
        public void PermissionSystemSwitch_OffRefusesListPermissionsAndKeepsStatusesUndefined()
        {
            Guid book = Session(Book);
            int listId = NewList(book);
            Assert.False(wcf.AddressList_IsPermissionSystemActive(book));
            Assert.Equal((int)APIError.UnauthorizedPermissionDb, wcf.AddressList_OptOut(book, listId, SEPermissionSource.EMAIL, "").ErrorCode);
            Assert.Equal((int)APIError.UnauthorizedPermissionDb, wcf.AddressList_KVKKOptIn(book, listId, SEKVKKPermissionSource.EMAIL, "").ErrorCode);
            Assert.Equal("021", Value(Xml("<addresslist_optin><id>" + listId + "</id><permissionSource>6</permissionSource></addresslist_optin>", Book), "//error/code"));
            Assert.Equal((int)APIError.UnauthorizedPermissionDb, wcf.PermitRequestForm_GetList(book).ErrorCode);

            int id = wcf.AddressListRecipient_Create(book, Recipient(listId, Mobile())).Recipient.ListRecipientId;
            SAddressListRecipient read = wcf.AddressListRecipient_Get(book, id).Recipient;
            Assert.Equal(SEPermissionStatus.Unknown, read.PermissionStatus);
            Assert.Equal(SEKVKKPermissionStatus.Unknown, read.KVKKPermissionStatus);
            Assert.Empty(wcf.AddressListRecipient_GetPermissionHistory(book, id).PermissionHistoryArr);
            Assert.Equal(1, wcf.AddressList_BlackList(book, listId, SEPermissionSource.MANUAL, "black").AffectedCount);
        }

        [Fact]
        public void NameTaken_IsPerUserAndIgnoresCase()
        {
            Guid demo = Session(), book = Session(Book);
            string name = Name("taken");
            Assert.Equal(0, wcf.AddressList_Create(demo, name, "").ErrorCode);
            Assert.Equal((int)APIError.ListNameAlreadyExist, wcf.AddressList_Create(demo, name.ToUpperInvariant(), "").ErrorCode);
            Assert.Equal((int)APIError.ListNameAlreadyExist, wcf.AddressGroupCreate(demo, name, "", true).ErrorCode);
            Assert.Equal("020", Value(Xml("<addresslist_create><name>" + name + "</name></addresslist_create>"), "//error/code"));
            Assert.Equal(0, wcf.AddressList_Create(book, name, "").ErrorCode);
        }

        [Fact]
        public void History_RowsAreWrittenForEachChangeOnly()
        {
            Guid sid = Session();
            int listId = NewList(sid);
            string mobile = Mobile();
            int id = NewRecipient(sid, listId, mobile);

            List<SRecipientPermissionHistory> created = wcf.AddressListRecipient_GetPermissionHistory(sid, id).PermissionHistoryArr;
            Assert.Equal(8, created.Count);
            Assert.Equal(SEPermissionSource.WEB_PAGE, created[0].PermissionSource);
            Assert.Single(wcf.AddressListRecipient_GetKVKKPermissionHistory(sid, id).KVKKPermissionHistoryArr);

            SAddressListRecipient same = Recipient(listId, mobile);
            same.ListRecipientId = id;
            wcf.AddressListRecipient_Update(sid, same);
            Assert.Equal(8, wcf.AddressListRecipient_GetPermissionHistory(sid, id).PermissionHistoryArr.Count);

            same.IsActiveSms = false;
            same.PermissionStatus = SEPermissionStatus.NotPermitted;
            SAddressListRecipient updated = wcf.AddressListRecipient_Update(sid, same).Recipient;
            Assert.False(updated.IsActiveMail);
            List<SRecipientPermissionHistory> after = wcf.AddressListRecipient_GetPermissionHistory(sid, id).PermissionHistoryArr;
            Assert.Equal(8 + 1 + 3, after.Count);
            Assert.Contains(after.Skip(8), h => h.PermissionStatus == SEPermissionStatus.NotPermitted && h.Description == null);

            wcf.AddressListRecipient_OptOut(sid, mobile, SEPermissionSource.EMAIL, "already out");
            Assert.Equal(12, wcf.AddressListRecipient_GetPermissionHistory(sid, id).PermissionHistoryArr.Count);
        }
    }
}
