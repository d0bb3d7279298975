#!/bin/bash
# HTTP smoke check: starts the program with the README start command, calls each endpoint once and checks the answer.
cd "$(dirname "$0")/.."
PORT="${PORT:-8080}"
BASE="http://127.0.0.1:$PORT"
LOG=002_SMSCenterWebService/App_Data/smscenter.log
FAILED=0
PASSED=0

rm -f "$LOG"
setsid env PORT=$PORT NO_BUILD="${NO_BUILD:-}" ./run.sh > "run-smoke.log" 2>&1 &
RUN_PID=$!
trap 'kill -- -$RUN_PID 2>/dev/null; wait $RUN_PID 2>/dev/null' EXIT

# check NAME EXPECTED-TEXT CURL-ARGS...: one request, its answer must hold the expected text.
check() {
    local name="$1" expected="$2"
    shift 2
    local answer
    answer=$(curl -s -m 60 "$@")
    if [[ "$answer" == *"$expected"* ]]; then
        PASSED=$((PASSED + 1)); echo "ok   $name"
    else
        FAILED=$((FAILED + 1)); echo "FAIL $name: expected '$expected', got: ${answer:0:400}"
    fi
}

for i in $(seq 1 120); do
    curl -sf -m 30 -o /dev/null "$BASE/stubs/Ping.ashx" && break
    sleep 1
done

check "stubs application" "stubs " "$BASE/stubs/Ping.ashx"
curl -s -m 60 -o /dev/null "$BASE/Global.asax"
if grep -q "SmsCenterWebService is started" "$LOG" 2>/dev/null; then
    PASSED=$((PASSED + 1)); echo "ok   application start line in the log"
else
    FAILED=$((FAILED + 1)); echo "FAIL application start line is not in $LOG"
fi

# Endpoints (one request each).

# API core and process-message jobs.
SOAP_ENV='<s:Envelope xmlns:s="http://schemas.xmlsoap.org/soap/envelope/"><s:Body><OpenSession xmlns="http://tempuri.org/"><username>demo</username><password>demo123</password></OpenSession></s:Body></s:Envelope>'
check "XmlWebService.aspx sendmessage" "<msgId>" --data-urlencode 'data=<packet><header><auth userName="demo" password="demo123"/></header><body><sendmessage><type>sms</type><from>DEMO</from><to>905321112233</to><content>smoke</content></sendmessage></body></packet>' "$BASE/XmlWebService.aspx"
check "SimpleWebService.aspx account info" "DEMOSHOP" --data-urlencode 'data=<MainmsgBody><UserName>demo-1001</UserName><PassWord>demo123</PassWord><Action>4</Action></MainmsgBody>' "$BASE/SimpleWebService.aspx"
check "WebService.svc OpenSession" "<OpenSessionResult>" -H 'Content-Type: text/xml; charset=utf-8' -H 'SOAPAction: "http://tempuri.org/TORVONIXCell/OpenSession"' --data "$SOAP_ENV" "$BASE/WebService.svc"
check "soap/ProcessMessages.svc OpenSession" "<OpenSessionResult>" -H 'Content-Type: text/xml; charset=utf-8' -H 'SOAPAction: "http://tempuri.org/BranoRia/OpenSession"' --data "$SOAP_ENV" "$BASE/soap/ProcessMessages.svc"
check "http/SendMsg.aspx" "ID: J" -G --data-urlencode userName=demo --data-urlencode password=demo123 --data-urlencode text=smoke --data-urlencode to=905321112233 "$BASE/http/SendMsg.aspx"
check "http/QueryMsg.aspx" "TotalRecipientCount :1" -G --data-urlencode userName=demo --data-urlencode password=demo123 --data-urlencode referenceId=J300001 "$BASE/http/QueryMsg.aspx"
check "admin/AdminService.aspx" "ERR: 002, serviceType is not valid" -G --data-urlencode userName=demo --data-urlencode password=demo123 --data-urlencode serviceType=none "$BASE/admin/AdminService.aspx"

# Address book.
check "AddressBook/AddressBook.aspx addresslist_create" "<addresslist_create>" --data-urlencode 'data=<packet><header><auth userName="demo" password="demo123"/></header><body><addresslist_create><name>smoke</name></addresslist_create></body></packet>' "$BASE/AddressBook/AddressBook.aspx"
check "AddressBook/AddressBook.svc openSession" "<openSessionResult>" -H 'Content-Type: text/xml; charset=utf-8' -H 'SOAPAction: "http://tempuri.org/IAddressBook/openSession"' --data '<s:Envelope xmlns:s="http://schemas.xmlsoap.org/soap/envelope/"><s:Body><openSession xmlns="http://tempuri.org/"><username>demo</username><password>demo123</password></openSession></s:Body></s:Envelope>' "$BASE/AddressBook/AddressBook.svc"

# Voice messages.
check "VoiceMessage/VoiceMessage.aspx newproject" "<result>0</result>" --data-urlencode 'data=<packet><header><auth userName="demo" password="demo123"/></header><body><newproject><name>smoke</name><voicefile><filename>smoke.wav</filename><data>UklGRg==</data></voicefile><method>1</method><startdate>2026-12-11</startdate><endtdate>2026-12-20</endtdate><forbiddendays></forbiddendays><starthour>09:00</starthour><endhour>18:00</endhour><retry>1</retry><retryminutes>30</retryminutes><msisdnlist><msisdn>905321112233</msisdn></msisdnlist></newproject></body></packet>' "$BASE/VoiceMessage/VoiceMessage.aspx"
check "VoiceMessage/VoiceMessage.svc OpenSession" "<OpenSessionResult>" -H 'Content-Type: text/xml; charset=utf-8' -H 'SOAPAction: "http://tempuri.org/IVoiceMessage/OpenSession"' --data "$SOAP_ENV" "$BASE/VoiceMessage/VoiceMessage.svc"

# Caldetix Smart: operator stand-ins at /stubs/Caldetix.
check "CaldetixSmart/CaldetixSmart.aspx getMsisdnListForTCKN" "<msisdn>905321112244</msisdn>" --data-urlencode 'data=<packet><header><auth userName="smart" password="smart123"/></header><body><getMsisdnListForTCKN><tckno>10000000146</tckno></getMsisdnListForTCKN></body></packet>' "$BASE/CaldetixSmart/CaldetixSmart.aspx"
CALDETIX_SESSION=$(curl -s -m 60 -H 'Content-Type: text/xml; charset=utf-8' -H 'SOAPAction: "http://tempuri.org/ICaldetixSmart/openSession"' --data '<s:Envelope xmlns:s="http://schemas.xmlsoap.org/soap/envelope/"><s:Body><openSession xmlns="http://tempuri.org/"><username>smart</username><password>smart123</password></openSession></s:Body></s:Envelope>' "$BASE/CaldetixSmart/CaldetixSmart.svc" | sed -n 's:.*<openSessionResult>\(.*\)</openSessionResult>.*:\1:p')
check "CaldetixSmart/CaldetixSmart.svc openSession, getUDMByMSISDN" "<d4p1:deviceModel>iPhone 13</d4p1:deviceModel>" -H 'Content-Type: text/xml; charset=utf-8' -H 'SOAPAction: "http://tempuri.org/ICaldetixSmart/getUDMByMSISDN"' --data "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><getUDMByMSISDN xmlns=\"http://tempuri.org/\"><sessionId>$CALDETIX_SESSION</sessionId><msisdn xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"><a:long>905321112233</a:long></msisdn><history>false</history></getUDMByMSISDN></s:Body></s:Envelope>" "$BASE/CaldetixSmart/CaldetixSmart.svc"

# MMS.
check "XmlWebService.aspx sendmms" "<msgId>" --data-urlencode 'data=<packet><header><auth userName="demo" password="demo123"/></header><body><sendmms><from>DEMO</from><to>905321112233</to><content SendAsVideo="true"><mimepart filename="red.png" mimetype="image/png" duration="1">iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAACXBIWXMAAAABAAAAAQBPJcTWAAAAEklEQVR4nGP4w8CAFWEXHbQSAN0wPwH0NrsUAAAAAElFTkSuQmCC</mimepart></content></sendmms></body></packet>' "$BASE/XmlWebService.aspx"
check "Services/MMS.asmx WSDL" "DeliveryReportBinding" "$BASE/Services/MMS.asmx?wsdl"
check "Services/OldMMS.asmx WSDL" "OldMmsDeliveryReport" "$BASE/Services/OldMMS.asmx?wsdl"

# Incoming operator services: each service's WSDL, one Ralrovan push, the receiver and Vodafone gateway stand-ins.
for svc in IncomingServices/Ralrovan/DispatchSMS.asmx IncomingServices/Ralrovan/2313/DispatchSMS.asmx IncomingServices/Ralrovan/5650/DispatchSMS.asmx IncomingServices/Ralrovan/Popup/DispatchSMS.asmx IncomingServices/Ralrovan/AsyncRespServer.asmx IncomingServices/Avea/2313/PimsPartnerSmsNotification.asmx IncomingServices/Avea/5650/PimsPartnerSmsNotification.asmx IncomingServices/Avea/PimsPartnerSmsNotification3396.asmx AveaService/PimsPartnerSmsNotification.asmx stubs/Incoming/Receiver.asmx; do
    check "$svc WSDL" "wsdl:definitions" "$BASE/$svc?wsdl"
done
check "Ralrovan DispatchSMS push" ">OK<" -H 'Content-Type: text/xml; charset=utf-8' -H 'SOAPAction: "DispatchSMS"' --data '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body><tns:dispatchSMS xmlns:tns="http://smsgateway2.example/sections/service/ralrovan"><String_1>&lt;PUSHSERVICE&gt;&lt;ROUTE_OBJECT_LIST&gt;&lt;SMS&gt;&lt;MSG_CODE&gt;5133&lt;/MSG_CODE&gt;&lt;MSG_ID&gt;1&lt;/MSG_ID&gt;&lt;MSG_DATE&gt;101226134500&lt;/MSG_DATE&gt;&lt;CONTENT&gt;DEMO smoke&lt;/CONTENT&gt;&lt;SRC_MSISDN&gt;905321112233&lt;/SRC_MSISDN&gt;&lt;DST_MSISDN&gt;5133&lt;/DST_MSISDN&gt;&lt;/SMS&gt;&lt;/ROUTE_OBJECT_LIST&gt;&lt;/PUSHSERVICE&gt;</String_1></tns:dispatchSMS></soap:Body></soap:Envelope>' "$BASE/IncomingServices/Ralrovan/DispatchSMS.asmx"
check "stubs Vodafone gateway getSms" "<message-context" --data 'action=getSms&username=smoke&password=smoke' "$BASE/stubs/Incoming/VodafoneSms.ashx"
check "stubs REST receiver" "OK" -u smoke:smoke --data '{"from":"905321112233"}' "$BASE/stubs/Incoming/RestReceiver.ashx/newincomingmessage"

echo "smoke: $PASSED passed, $FAILED failed"
[ $FAILED -eq 0 ]
