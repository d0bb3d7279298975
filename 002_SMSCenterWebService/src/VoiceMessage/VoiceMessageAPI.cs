/*
 * Bridges an XML packet protocol to a remote voice-message HTTP endpoint and a local database.
 * ExecuteXmlRequest parses an incoming packet, authorizes it by username and password or by
 * session id, and dispatches on the body's first child element to an Execute* method, which reads
 * fields by XPath into a request object and calls the matching public operation. Each operation
 * builds a form-field collection with the user's voice-message credentials from their settings,
 * posts it to HostAddress (multipart with a saved file, or plain form values), logs it with the
 * password masked, and wraps the raw reply in a VoiceMessageResult. Only when that result's Result
 * is 0 do the *ToDb helpers copy the change into local records found by the remote project id, and
 * every packet path ends in GetResponsePacket, which renders the result as XML.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;
using System.Xml;
using System.Configuration;

using Calsabex.UploadHelper;

using ZenneNia.API;
using static ZenneNia.XmlWebService.API;
using GARMENIA.RalrovanLibrary.VoiceMessage;
using GARMENIA.CommonLibrary.Mime;
using SMSCenter;
using SMSCenter.Authorizes;

namespace SMSCenterWebService.VoiceMessage
{
    /// <summary>
    /// RequestPacketAuthHeader is the only per-request state on an instance; ExecuteXmlRequest
    /// assigns it before authorization reads it, and every operation otherwise works from its
    /// arguments, the user's settings and the configured host.
    /// </summary>
    public class VoiceMessageAPI : APIBase {
        public override string APIName {
            get { return "/services/voicemessage"; }
        }

        /// <summary>
        /// Builds the per-user folder where voice files are written before upload: the app domain's
        /// base directory, then the VoiceMessageFilePath setting (or the built-in fallback), then
        /// the user id as text. When the middle part is a rooted path, as the fallback is,
        /// Path.Combine drops the base directory, so user 42 gets the fallback folder with 42
        /// appended. The path is recomputed at each call rather than cached.
        /// </summary>
        public string GetFileCreatePath(int userId)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["VoiceMessageFilePath"] ?? "D:\\SMSCenter3\\UserPanel\\temp\\VoiceMessages\\", userId.ToString());
        }

        /// <summary>
        /// Endpoint for every remote call except CaldiSanirim. It is read from the
        /// VoiceMessageHostAddress setting when the instance is constructed and is null if that key
        /// is absent.
        /// </summary>
        public string HostAddress = ConfigurationManager.AppSettings["VoiceMessageHostAddress"];

        public VoiceMessageAPI() {
        }
        
        #region General Methods
        /// <summary>
        /// Thin wrappers over the shared MainSystem context logger; callers pass an already
        /// formatted string and no extra parameters.
        /// </summary>
        private void LogInfo(string logTxt, params object[] parameters) {
            MainSystem.Context.LogWebServiceInfoFormat(logTxt, parameters);
        }
        private void LogError(string logTxt) {
            MainSystem.Context.LogWebServiceError(logTxt);
        }
        
        /// <summary>
        /// Flattens every key and value as "key : value" followed by four spaces, with the password
        /// value included as is; GetParamString is the masked variant the operations log with.
        /// </summary>
        private string GetParamComments(NameValueCollection parameters) {
            StringBuilder sb = new StringBuilder();
            foreach (string nvk in parameters.AllKeys)
                sb.Append(nvk + " : " + parameters[nvk] + "    ");

            return sb.ToString();
        }
        #endregion

        #region Proje Yaratma, Tone Ekleme, Ekleme, Listeleme vb Methodlar

        /// <summary>
        /// Creates a remote project with its recipients and voice file in one multipart post and,
        /// on Result 0, records it locally through NewProjectToDb. Dates go as yyyy-MM-dd and hours
        /// as hh:mm; recipients become msisdn[0], msisdn[1] and so on in array order.
        /// </summary>
        public VoiceMessageResult NewProject(VoiceProject project, int userId)
        {            
            // The remote credentials come from the user's stored settings, not from the incoming
            // packet, so two users map to whatever accounts their settings hold.
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);
            SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

            string action = "newproject";

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("action", action);
            parameters.Add("user", settings.VoiceMessage_UserName);
            parameters.Add("pass", settings.VoiceMessage_Password);
            parameters.Add("name", project.Name);
            parameters.Add("method", project.Method.ToString());
            parameters.Add("startdate", project.StartDate.ToString("yyyy-MM-dd"));
            parameters.Add("enddate", project.EndDate.ToString("yyyy-MM-dd"));
            parameters.Add("forbiddendays", project.ForbiddenDays);
            // For a span under one day TimeSpan.ToString yields hh:mm:ss, so the first five
            // characters are hh:mm: a start hour of 09:30:00 is sent as 09:30.
            parameters.Add("starthour", project.StartHour.ToString().Substring(0,5));
            parameters.Add("endhour", project.EndHour.ToString().Substring(0,5));
            parameters.Add("retry", project.RetryCount.ToString());
            parameters.Add("retryminutes", project.RetryMinute.ToString());
            
            // The index gives each number its own key; with three numbers the keys are msisdn[0],
            // msisdn[1] and msisdn[2]. An empty list adds no msisdn keys at all.
            var index = 0;
            foreach(var item in project.Msisdn)
            {
                parameters.Add("msisdn[" + index + "]", item);                
                index++;
            }

            // The upload helper takes a file path rather than bytes, so the file has to exist on
            // disk first; the user's folder is created on its first use.
            if (!Directory.Exists(GetFileCreatePath(userId)))
            {
                Directory.CreateDirectory(GetFileCreatePath(userId));
            }            

            // Only the file-name part of the client-supplied name is kept, so a name such as
            // a\b\tone.wav is written as tone.wav inside the user folder. File.WriteAllBytes
            // replaces an existing file of that name.
            File.WriteAllBytes(Path.Combine(GetFileCreatePath(userId), Path.GetFileName(project.VoiceFile.Filename)), project.VoiceFile.Data);

            UploadFile file = new UploadFile(Path.Combine(GetFileCreatePath(userId), Path.GetFileName(project.VoiceFile.Filename)), "file");
            // The fields and the file go in one multipart request, the file under form field name
            // "file"; the raw reply text is what VoiceMessageResult parses.
            string _retValue = HttpUploadHelper.Upload(HostAddress, new UploadFile[] { file }, parameters);
            // GetParamString prints the pass value as ****, so the log line carries the action,
            // the other fields and the full reply but not the password.
            LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));

            VoiceMessageResult voiceMessageResult = new VoiceMessageResult(_retValue, action);
            
            // Local rows are written only after the remote side accepted the project, so a
            // rejected request leaves the database untouched and the remote project id for the row
            // comes from this parsed reply.
            if (voiceMessageResult.Result == 0) {
                NewProjectToDb(project, voiceMessageResult, userId);
            }
            
            return voiceMessageResult;
        }

        /// <summary>
        /// Stores the project row linked to the remote id from the reply, then one recipient row
        /// per number in project.Msisdn. The project's Create runs first so that each recipient can
        /// take voiceMessageDb.ProjectId.
        /// </summary>
        public void NewProjectToDb(VoiceProject project, VoiceMessageResult _result, int userId) {

            var voiceMessageDb = GetVoiceMessage(project, userId);                        
            voiceMessageDb.RalrovanId = _result.ProjectId;

            // Logs whether the record carries a data provider just before Create uses it, which
            // helps tie a failed insert to configuration in the log.
            LogInfo("VOICE MESSAGE API dp is null ? : " + (voiceMessageDb.DataProvider == null ? true : false));

            voiceMessageDb.Create();

            foreach (string _msisdn in project.Msisdn) {
                ClsCaldetixVoiceMessageRecipient _clsCaldetixVoiceMessageRecipient = new ClsCaldetixVoiceMessageRecipient();
                _clsCaldetixVoiceMessageRecipient.ProjectId = voiceMessageDb.ProjectId;
                _clsCaldetixVoiceMessageRecipient.MSISDN = _msisdn;

                _clsCaldetixVoiceMessageRecipient.Create();
            }
        }

        /// <summary>
        /// Maps the request onto a new local record with ProjectStatus 0 (Yaratilmamis in
        /// EProjectStatus), IsReported false and CreateDate from the local clock. ContentPath is
        /// built the same way NewProject built the written file's path, so it points at that file.
        /// </summary>
        private ClsCaldetixVoiceMessage GetVoiceMessage(VoiceProject project, int userId)
        {
            return new ClsCaldetixVoiceMessage
            {
                Name = project.Name,
                Method = project.Method,
                StartDate = project.StartDate,
                EndDate = project.EndDate,
                StartHour = project.StartHour,
                EndHour = project.EndHour,
                ForbiddenDays = project.ForbiddenDays,
                RetryCount = project.RetryCount,
                RetryMinute = project.RetryMinute,
                ProjectStatus = 0,
                UserId = userId,
                IsReported = false,
                CreateDate = DateTime.Now,
                ContentPath = Path.Combine(GetFileCreatePath(userId), Path.GetFileName(project.VoiceFile.Filename))
            };
        }
        
        /// <summary>
        /// Adds recipients to an existing remote project with a plain form post; testprod is T for
        /// a test list and P otherwise. Local recipient rows are added only when the list is not a
        /// test and the remote side returned 0, so the numbers RunTest passes here never reach the
        /// database.
        /// </summary>
        public VoiceMessageResult AddMsisdn(bool isTest, string[] msisdnList, int projectId, int userId) {
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);
            // Fetching the user and settings happens before any request is built, so an unknown
            // user id fails here before anything is sent.
            SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

            string action = "addmsisdn";

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("action", action);
            parameters.Add("user", settings.VoiceMessage_UserName);
            parameters.Add("pass", settings.VoiceMessage_Password);
            parameters.Add("projectid", projectId.ToString());
            parameters.Add("testprod", isTest ? "T" : "P");

            int count = 0;
            foreach (string _msisdn in msisdnList) {
                parameters.Add("msisdn[" + count + "]", _msisdn);
                count++;
            }

            // UploadValues posts the collection as form-encoded data and returns the body bytes;
            // decoding with Encoding.ASCII turns any byte above 127 into '?'.
            WebClient client = new WebClient();
            Byte[] response = client.UploadValues(HostAddress, parameters);
            String _retValue = Encoding.ASCII.GetString(response);
            LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));

            VoiceMessageResult result = new VoiceMessageResult(_retValue, action);

            if (result.Result == 0 && !isTest) {
                AddMsisdnToDb(projectId, msisdnList);
            }

            return result;
        }

        /// <summary>
        /// Finds the local project by its remote id and adds one recipient row per number; this
        /// method does no de-duplication, so a number listed twice is created twice as far as this
        /// code goes.
        /// </summary>
        private void AddMsisdnToDb(int projectId, string[] msisdnList) {
            ClsCaldetixVoiceMessage voiceMessageDb = new ClsCaldetixVoiceMessage();
            voiceMessageDb.ReadByRalrovanId(projectId);

            foreach (string _msisdn in msisdnList) {
                ClsCaldetixVoiceMessageRecipient _clsCaldetixVoiceMessageRecipient = new ClsCaldetixVoiceMessageRecipient();
                _clsCaldetixVoiceMessageRecipient.ProjectId = voiceMessageDb.ProjectId;
                _clsCaldetixVoiceMessageRecipient.MSISDN = _msisdn;

                _clsCaldetixVoiceMessageRecipient.Create();
            }
        }

        /// <summary>
        /// Uploads a tone file for a project in a multipart post, the same way NewProject uploads
        /// its voice file. Zeros become blanks or defaults before sending: ToneId 0, Tone 3,
        /// FileMethod 0 is sent as toneid "", tone "3", filemethod "1". The local copy is written
        /// only on Result 0.
        /// </summary>
        public VoiceMessageResult AddTone(VoiceMessageTone tone, int userId) {
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);
            SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

            string action = "addtone";

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("action", action);
            parameters.Add("user", settings.VoiceMessage_UserName);
            parameters.Add("pass", settings.VoiceMessage_Password);
            parameters.Add("projectid", tone.ProjectId.ToString());
            parameters.Add("toneid", tone.ToneId == 0 ? "" : tone.ToneId.ToString());
            parameters.Add("tone", tone.Tone == 0 ? "" : tone.Tone.ToString());
            parameters.Add("filemethod", tone.FileMethod == 0 ? "1" : tone.FileMethod.ToString());
            parameters.Add("filedesc", tone.FileDescription);

            // The folder is computed once and reused for the write, the upload and, in
            // AddToneToDb, the stored ContentPath.
            string folderPath = GetFileCreatePath(userId);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }            

            File.WriteAllBytes(Path.Combine(folderPath, Path.GetFileName(tone.VoiceFile.Filename)), tone.VoiceFile.Data);

            UploadFile file = new UploadFile(Path.Combine(folderPath, Path.GetFileName(tone.VoiceFile.Filename)), "file");
            string _retValue = HttpUploadHelper.Upload(HostAddress, new UploadFile[] { file }, parameters);
            LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));
            
            VoiceMessageResult voiceMessageResult = new VoiceMessageResult(_retValue, action);

            if (voiceMessageResult.Result == 0) {
                AddToneToDb(tone, voiceMessageResult, userId);
            }
            
            return voiceMessageResult;
        }

        /// <summary>
        /// Records the tone under the local project found by its remote id. When the request named
        /// a parent tone (ToneId not 0) that parent's local row is read so ParentToneId can hold
        /// its local id; otherwise ParentToneId is 0. The parent's remote id and the new tone's
        /// remote id from the reply are stored alongside.
        /// </summary>
        private void AddToneToDb(VoiceMessageTone tone, VoiceMessageResult result, int userId) {
            ClsCaldetixVoiceMessage voiceMessageDb = new ClsCaldetixVoiceMessage();
            voiceMessageDb.ReadByRalrovanId(tone.ProjectId);

            ClsCaldetixVoiceMessageTone parentToneDb = null;

            if (tone.ToneId != 0) {
                parentToneDb = new ClsCaldetixVoiceMessageTone();
                parentToneDb.ReadByRalrovanId(tone.ToneId);
            }

            // FileMethod is stored as received, so a request with FileMethod 0 keeps 0 here even
            // though 1 was sent to the remote side.
            ClsCaldetixVoiceMessageTone toneDb = new ClsCaldetixVoiceMessageTone
            {
                ContentPath = Path.Combine(GetFileCreatePath(userId), Path.GetFileName(tone.VoiceFile.Filename)),
                Tone = tone.Tone,
                FileMethod = tone.FileMethod,
                FileDescription = tone.FileDescription,
                ParentToneId = parentToneDb == null ? 0 : parentToneDb.ToneId,
                ParentRalrovanToneId = tone.ToneId,
                ProjectId = voiceMessageDb.ProjectId,
                RalrovanToneId = result.ToneId
            };

            toneDb.Create();
        }

        /// <summary>
        /// Partial update: a field is sent only when it differs from the "not given" value that
        /// ExecuteUpdateProject sets for missing or empty nodes, namely null or empty strings,
        /// DateTime.MinValue, TimeSpan.Zero and -1 for both retry values. An hour of exactly 00:00
        /// equals TimeSpan.Zero and is therefore not sent; a retry count of 0 is sent.
        /// </summary>
        public VoiceMessageResult UpdateProject(UpdateVoiceProject project, int userId) {
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);
            SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

            string action = "updateproject";

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("action", action);
            parameters.Add("user", settings.VoiceMessage_UserName);
            parameters.Add("pass", settings.VoiceMessage_Password);
            parameters.Add("projectid", project.ProjectId.ToString());

            if (!string.IsNullOrEmpty(project.Name))
                parameters.Add("name", project.Name);

            if (project.StartDate != DateTime.MinValue)
                parameters.Add("startdate", project.StartDate.ToString("yyyy-MM-dd"));

            if (project.EndDate != DateTime.MinValue)
                parameters.Add("enddate", project.EndDate.ToString("yyyy-MM-dd"));

            if (!string.IsNullOrEmpty(project.ForbiddenDays))
                parameters.Add("forbiddendays", project.ForbiddenDays);

            if (project.StartHour != TimeSpan.Zero)
                parameters.Add("starthour", project.StartHour.ToString().Substring(0, 5));

            if (project.EndHour != TimeSpan.Zero)
                parameters.Add("endhour", project.EndHour.ToString().Substring(0, 5));

            if (project.RetryCount != -1)
                parameters.Add("retry", project.RetryCount.ToString());

            if (project.RetryMinute != -1)
                parameters.Add("retryminutes", project.RetryMinute.ToString());

            // The folder is created even when no new voice file is supplied, since the check runs
            // before the VoiceFile test.
            string folderPath = GetFileCreatePath(userId);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }            

            if (project.VoiceFile != null)
                File.WriteAllBytes(Path.Combine(folderPath, Path.GetFileName(project.VoiceFile.Filename)), project.VoiceFile.Data);

            // Without a new voice file the request still goes through the multipart helper, with
            // an empty file array and only the form fields.
            UploadFile[] files = project.VoiceFile == null ? new UploadFile[0] : new UploadFile[] { new UploadFile(Path.Combine(folderPath, Path.GetFileName(project.VoiceFile.Filename)), "file") };
            string _retValue = HttpUploadHelper.Upload(HostAddress, files, parameters);
            LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));

            VoiceMessageResult voiceMessageResult = new VoiceMessageResult(_retValue, action);

            // On success only the fields that were sent are copied into the local row; a non-zero
            // result leaves the local row as it was.
            if (voiceMessageResult.Result == 0) {
                UpdateProjectDb(project);
            }

            return voiceMessageResult;
        }

        /// <summary>
        /// Applies the same "not given" checks as UpdateProject so local fields change only where
        /// the request carried a value. ContentPath is not touched here, so after a file change the
        /// local row still points at the earlier file path.
        /// </summary>
        private void UpdateProjectDb(UpdateVoiceProject project) {
            ClsCaldetixVoiceMessage voiceMessageDb = new ClsCaldetixVoiceMessage();
            voiceMessageDb.ReadByRalrovanId(project.ProjectId);

            if (!string.IsNullOrEmpty(project.Name))
                voiceMessageDb.Name = project.Name;

            if (project.StartDate != DateTime.MinValue)
                voiceMessageDb.StartDate = project.StartDate;

            if (project.EndDate != DateTime.MinValue)
                voiceMessageDb.EndDate = project.EndDate;

            if (!string.IsNullOrEmpty(project.ForbiddenDays))
                voiceMessageDb.ForbiddenDays = project.ForbiddenDays;

            if (project.StartHour != TimeSpan.Zero)
                voiceMessageDb.StartHour = project.StartHour;

            if (project.EndHour != TimeSpan.Zero)
                voiceMessageDb.EndHour = project.EndHour;

            if (project.RetryCount != -1)
                voiceMessageDb.RetryCount = project.RetryCount;

            if (project.RetryMinute != -1)
                voiceMessageDb.RetryMinute = project.RetryMinute;

            voiceMessageDb.Update();
        }

        /// <summary>
        /// Fetches the remote state of one project and makes no local changes. CancelProjectToDb
        /// and CommitProjectToDb also call it to learn the status the remote side assigned after
        /// their action.
        /// </summary>
        public VoiceMessageResult ListProject(int projectId, int userId) {
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);
            SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

            string action = "listproject";

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("action", action);
            parameters.Add("user", settings.VoiceMessage_UserName);
            parameters.Add("pass", settings.VoiceMessage_Password);
            parameters.Add("projectid", projectId.ToString());

            WebClient client = new WebClient();
            Byte[] response = client.UploadValues(HostAddress, parameters);
            String _retValue = Encoding.ASCII.GetString(response);
            LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));

            return new VoiceMessageResult(_retValue, action);
        }

        /// <summary>
        /// Requests delivery reports starting from msisdnstart, which is always sent, as an empty
        /// string when the packet had none. On Result 0 the report XML in the reply is written into
        /// the matching recipient rows.
        /// </summary>
        public VoiceMessageResult ReportProject(int projectId, string msisdnstart, int userId) {
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);
            SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

            string action = "report";

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("action", action);
            parameters.Add("user", settings.VoiceMessage_UserName);
            parameters.Add("pass", settings.VoiceMessage_Password);
            parameters.Add("projectid", projectId.ToString());
            parameters.Add("msisdnstart", msisdnstart);

            WebClient client = new WebClient();
            Byte[] response = client.UploadValues(HostAddress, parameters);
            String _retValue = Encoding.ASCII.GetString(response);
            LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));

            VoiceMessageResult voiceMessageResult = new VoiceMessageResult(_retValue, action);

            if (voiceMessageResult.Result == 0) {
                ReportProjectToDb(projectId, voiceMessageResult);
            }
            
            return voiceMessageResult;

        }

        /// <summary>
        /// Parses the reply's ReportXml and, for each report element, updates the recipient row
        /// matched by local project id and MSISDN. Response gets the whole details element with its
        /// tags through OuterXml. A report missing its msisdn or details child makes the indexer
        /// return null and the member access throw, which ExecuteXmlRequest turns into an
        /// UnknownError packet.
        /// </summary>
        private void ReportProjectToDb(int projectId, VoiceMessageResult _result) {
            ClsCaldetixVoiceMessage voiceMessageDb = new ClsCaldetixVoiceMessage();
            voiceMessageDb.ReadByRalrovanId(projectId);

            XmlDocument xmlDocument = new XmlDocument();
            // With XmlResolver set to null the parser does not fetch external DTDs or entities
            // named in the reply.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(_result.ReportXml);

            // GetElementsByTagName matches report elements at any depth, not only direct children
            // of the root.
            XmlNodeList nodeList = xmlDocument.GetElementsByTagName("report");

            string _msisdn = "";
            foreach (XmlNode node in nodeList) {
                _msisdn = node["msisdn"].InnerText;
                string _response = node["details"].OuterXml;
                ClsCaldetixVoiceMessageRecipient _clsCaldetixVoiceMessageRecipient = new ClsCaldetixVoiceMessageRecipient();
                _clsCaldetixVoiceMessageRecipient.ProjectId = voiceMessageDb.ProjectId;
                _clsCaldetixVoiceMessageRecipient.MSISDN = _msisdn;
                _clsCaldetixVoiceMessageRecipient.Response = _response;

                _clsCaldetixVoiceMessageRecipient.UpdateByMsisdn();
            }
        }

        /// <summary>
        /// Cancelling is allowed only while the local status is Yaratilmamis (0), OnayBekliyor (1)
        /// or Onaylanmis (2); any other status returns Result 4 without calling the remote service.
        /// The status check uses the local row, so it is only as current as the last status stored
        /// there.
        /// </summary>
        public VoiceMessageResult CancelProject(int projectId, string reason, int userId) {
            
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);

            ClsCaldetixVoiceMessage voiceMessageDb = new ClsCaldetixVoiceMessage();
            voiceMessageDb.ReadByRalrovanId(projectId);

            if (voiceMessageDb.ProjectStatus == (int)EProjectStatus.Yaratilmamis
                || voiceMessageDb.ProjectStatus == (int)EProjectStatus.OnayBekliyor
                || voiceMessageDb.ProjectStatus == (int)EProjectStatus.Onaylanmis) {
                
                SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

                string action = "cancelproject";

                NameValueCollection parameters = new NameValueCollection();
                parameters.Add("action", action);
                parameters.Add("user", settings.VoiceMessage_UserName);
                parameters.Add("pass", settings.VoiceMessage_Password);
                parameters.Add("projectid", projectId.ToString());
                // The reason travels under the key "reson" exactly as written here; that key is
                // what the remote side receives.
                parameters.Add("reson", reason);

                WebClient client = new WebClient();
                Byte[] response = client.UploadValues(HostAddress, parameters);
                String _retValue = Encoding.ASCII.GetString(response);
                LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));

                VoiceMessageResult voiceMessageResult = new VoiceMessageResult(_retValue, action);

                // The new status is not assumed after a successful cancel: CancelProjectToDb asks
                // the remote side and stores whatever status it reports.
                if (voiceMessageResult.Result == 0) {
                    CancelProjectToDb(voiceMessageDb, projectId, userId);
                }
                
                return voiceMessageResult;

            } else {
                // Result 4 is this class's own code for an action the project's status forbids;
                // CommitProject and RunTest return it in the same way.
                return new VoiceMessageResult {
                    Result = 4,
                    ResultDescription = "Sadece 'Onay Bekleyen' ve 'Aktif' mesajları iptal edebilirsiniz"
                };
            }
        }

        /// <summary>
        /// Costs a second remote call; if that ListProject call does not return 0, the local status
        /// stays unchanged even though the cancel itself succeeded.
        /// </summary>
        private void CancelProjectToDb(ClsCaldetixVoiceMessage _voiceMessage, int projectId, int userId) {
            VoiceMessageResult result = ListProject(projectId, userId);

            if (result.Result == 0) {

                _voiceMessage.ProjectStatus = result.ProjectStatus;
                _voiceMessage.Update();
            }
        }

        /// <summary>
        /// Committing is allowed only while the local status is Yaratilmamis (0); every other
        /// status returns Result 4 without a remote call. On success the stored status is refreshed
        /// from ListProject.
        /// </summary>
        public VoiceMessageResult CommitProject(int projectId, int userId) {
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);

            ClsCaldetixVoiceMessage voiceMessageDb = new ClsCaldetixVoiceMessage();
            voiceMessageDb.ReadByRalrovanId(projectId);

            if (voiceMessageDb.ProjectStatus == (int)EProjectStatus.Yaratilmamis) {
                
                SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

                string action = "commitproject";

                NameValueCollection parameters = new NameValueCollection();
                parameters.Add("action", action);
                parameters.Add("user", settings.VoiceMessage_UserName);
                parameters.Add("pass", settings.VoiceMessage_Password);
                parameters.Add("projectid", projectId.ToString());

                WebClient client = new WebClient();
                Byte[] response = client.UploadValues(HostAddress, parameters);
                String _retValue = Encoding.ASCII.GetString(response);
                LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));

                VoiceMessageResult voiceMessageResult = new VoiceMessageResult(_retValue, action);

                if (voiceMessageResult.Result == 0) {
                    CommitProjectToDb(voiceMessageDb, projectId, userId);
                }
                
                return voiceMessageResult;

            } else {
                return new VoiceMessageResult {
                    Result = 4,
                    ResultDescription = "Sadece 'Onay Bekleyen' mesajları onaylayabilirsiniz"
                };
            }
        }

        /// <summary>
        /// Same refresh as CancelProjectToDb: a second ListProject call, and the local status is
        /// updated only if that call returns 0.
        /// </summary>
        private void CommitProjectToDb(ClsCaldetixVoiceMessage _voiceMessage, int projectId, int userId) {
            VoiceMessageResult result = ListProject(projectId, userId);

            if (result.Result == 0) {
                _voiceMessage.ProjectStatus = result.ProjectStatus;
                _voiceMessage.Update();
            }
        }

        /// <summary>
        /// Lists a project's recipients from the remote side without local changes; msisdnstart is
        /// added only when non-empty, whereas ReportProject always sends it.
        /// </summary>
        public VoiceMessageResult ListMsisdn(int projectId, string msisdnstart, int userId) {
            
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);
            SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

            string action = "getmsisdnlist";

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("action", action);
            parameters.Add("user", settings.VoiceMessage_UserName);
            parameters.Add("pass", settings.VoiceMessage_Password);
            parameters.Add("projectid", projectId.ToString());

            if (!string.IsNullOrEmpty(msisdnstart)) {
                parameters.Add("msisdnstart", msisdnstart);
            }

            WebClient client = new WebClient();
            Byte[] response = client.UploadValues(HostAddress, parameters);
            String _retValue = Encoding.ASCII.GetString(response);
            LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));

            return new VoiceMessageResult(_retValue, action);
        }


        /// <summary>
        /// Runs a test call for a project whose local status is still Yaratilmamis (0). The numbers
        /// are first registered remotely through AddMsisdn with isTest true, which stores nothing
        /// locally, and only if that returns 0 is starttestrun posted. A failing AddMsisdn result
        /// is returned unchanged; any other status gives Result 4.
        /// </summary>
        public VoiceMessageResult RunTest(int projectId, string[] testMsisdns, int userId) {
            ClsCaldetixVoiceMessage voiceMessage = new ClsCaldetixVoiceMessage();
            voiceMessage.ReadByRalrovanId(projectId);

            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);

            // The user is fetched before this check, so an unknown user id fails even for a
            // project that would be rejected here.
            if (voiceMessage.ProjectStatus == (int)EProjectStatus.Yaratilmamis) {

                SMSCenter.Users.Configs.UserSettingsCaldetix settings = user.SettingsCaldetix;

                string action = "starttestrun";

                // With an empty number list AddMsisdn still posts, carrying no msisdn keys, and
                // the test run proceeds only if the remote side returns 0 for that.
                VoiceMessageResult addMsisdnResult = AddMsisdn(true, testMsisdns, projectId, userId);

                if (addMsisdnResult.Result == 0) {
                    NameValueCollection parameters = new NameValueCollection();
                    parameters.Add("action", action);
                    parameters.Add("user", settings.VoiceMessage_UserName);
                    parameters.Add("pass", settings.VoiceMessage_Password);
                    parameters.Add("projectid", projectId.ToString());

                    WebClient client = new WebClient();
                    Byte[] response = client.UploadValues(HostAddress, parameters);
                    String _retValue = Encoding.ASCII.GetString(response);
                    LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", action, GetParamString(parameters), _retValue));

                    return new VoiceMessageResult(_retValue, action);
                } else {
                    return addMsisdnResult;
                }
            } else {
                return new VoiceMessageResult {
                    Result = 4,
                    ResultDescription = "Onaylanmış veya test çalışması başlatılmış proje. Test araması yapılamaz."
                };
            }
        }
        #endregion
                
        
        /// <summary>
        /// Same layout as GetParamComments but prints the value under the key "pass" as ****; user
        /// and every other value are logged in full. Keys action, user and pass with values
        /// listproject and u give "action : listproject    user : u    pass : ****    ".
        /// </summary>
        private string GetParamString(NameValueCollection parameters) {
            StringBuilder sb = new StringBuilder();

            foreach (string nvk in parameters.AllKeys)
                sb.Append(nvk + " : " + (nvk == "pass" ? "****" : parameters[nvk]) + "    ");

            return sb.ToString();
        }

        /// <summary>
        /// Posts one MSISDN to a separate endpoint from the CaldiSanirimAddress setting, with a
        /// built-in fallback, using user and pass set in the code rather than taken from user
        /// settings. Unlike the other calls it decodes the reply with Encoding.Default and writes
        /// nothing locally. It is not among the actions ExecuteXmlRequest dispatches.
        /// </summary>
        public VoiceMessageResult CaldiSanirim(string msisdn) {
            WebClient client = new WebClient();
            NameValueCollection parameters = new NameValueCollection();

            parameters["user"] = "<IVR_USERNAME>";
            parameters["pass"] = "<IVR_PASSWORD>";
            parameters["msisdn"] = msisdn;

            Byte[] response = client.UploadValues(ConfigurationManager.AppSettings["CaldiSanirimAddress"] ?? "http://ivr-gateway.example/caldisanirim.php", "POST", parameters);
            String _retValue = Encoding.Default.GetString(response);
            LogInfo(string.Format("VOICE MESSAGE API, action:{0} postData:{1}, _retValue:{2}", "caldisanirim", GetParamString(parameters), _retValue));
            
            return new VoiceMessageResult(_retValue, "caldisanirim");
        }


        #region Request / Response 
        /// <summary>
        /// Auth header of the packet being processed, replaced at the start of each
        /// ExecuteXmlRequest call once the packet has parsed; subclasses may assign it through the
        /// protected setter.
        /// </summary>
        public PacketAuthHeader RequestPacketAuthHeader { get; protected set; }

        /// <summary>
        /// Entry point for a raw XML packet with the shape packet/header/auth plus packet/body
        /// holding one action element. Exceptions raised while parsing, authorizing or running the
        /// action become result packets: APIException maps through GetApiErrorCode, XmlException to
        /// -6, anything else to -3000. Successful actions return GetResponsePacket output, or the
        /// session packet for opensession.
        /// </summary>
        public XmlDocument ExecuteXmlRequest(string xml, string clientIp) {
            try { 
                // İşlenecek temel kriterleri kontrol et.
                if( string.IsNullOrEmpty( xml ) )
                    throw new APIException(APIError.XmlEmptyError, "no input to process.");

                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                // XmlResolver is cleared before LoadXml so the incoming packet cannot make the
                // parser fetch external DTDs or entities.
                xmlDocument.LoadXml( xml );

                if( xmlDocument.DocumentElement == null)
                    throw new APIException (APIError.XmlEmptyError, "documentElement does not exist.");

                // The auth node is required; without it GetXmlNode throws XmlNodeMissing, which is
                // returned as an error packet before any authorization is attempted.
                XmlNode authHeader = GetXmlNode(xmlDocument, "/packet/header/auth", true);
                RequestPacketAuthHeader = new PacketAuthHeader(authHeader);

                // date nodu bizim için anlamlı değil şu aşamada. o yüzden kullanmıyoruz.
                XmlNode requestBody = GetXmlNode(xmlDocument, "/packet/body", true).FirstChild;

                // FirstChild takes the first child node of any type. LoadXml drops insignificant
                // whitespace by default, but an XML comment placed before the action element would
                // be picked and rejected as an unknown command.
                if( requestBody == null)
                    throw new APIException (APIError.MissingActionNode, "/packet doesn't contain any action node.");

                // Dispatch ignores case, but the Execute* XPaths are lowercase and XPath matching
                // is case-sensitive, so a NewProject body passes here and then fails with a
                // missing-node error.
                string action = requestBody.Name.ToLowerInvariant();

                AuthResponse authorization = null;

                // A non-empty username means credential login, with the opensession flag true only
                // for that action and the client IP passed along; otherwise the session id from
                // the header alone is used.
                if( !string.IsNullOrEmpty(RequestPacketAuthHeader.Username))
                    authorization = ValidateAuthorization(RequestPacketAuthHeader.Username, RequestPacketAuthHeader.Password, action == "opensession", clientIp);
                else
                    authorization = ValidateAuthorization(RequestPacketAuthHeader.SessionId);

                switch (action) {
                    case "opensession":
                        // Only opensession uses the session id from authorization; every other
                        // action uses its user id to select credentials and storage folder.
                        return XmlOpenSession(requestBody, authorization.SessionId.ToString());

                    case "newproject":
                        return ExecuteNewProject(xmlDocument, authorization.UserId);

                    case "addmsisdn":
                        return ExecuteAddMsisdn(xmlDocument, authorization.UserId);

                    case "addtone":
                        return ExecuteAddTone(xmlDocument, authorization.UserId);

                    case "updateproject":
                        return ExecuteUpdateProject(xmlDocument, authorization.UserId);

                    case "listproject":
                        return ExecuteListProject(xmlDocument, authorization.UserId);

                    // Packet action names and remote action names differ in places: reportproject
                    // sends "report", listmsisdn sends "getmsisdnlist" and runtest sends
                    // "starttestrun".
                    case "reportproject":
                        return ExecuteReportProject(xmlDocument, authorization.UserId);

                    case "cancelproject":
                        return ExecuteCancelProject(xmlDocument, authorization.UserId);

                    case "commitproject":
                        return ExecuteCommitProject(xmlDocument, authorization.UserId);

                    case "listmsisdn":
                        return ExecuteListMsisdn(xmlDocument, authorization.UserId);

                    case "runtest":
                        return ExecuteRunTest(xmlDocument, authorization.UserId);

                    default:
                        throw new APIException(APIError.UnknownCommand, string.Format("unknown node '{0}'", requestBody.Name));
                }
            } catch(APIException ae) {
                // API errors become negative codes through GetApiErrorCode, with the exception
                // message as the description.
                VoiceMessageResult result = new VoiceMessageResult();
                result.Result = GetApiErrorCode(ae.ErrorCode);
                result.ResultDescription = ae.Message;
               
                return GetResponsePacket(result);
            } catch(XmlException ex) {
                VoiceMessageResult result = new VoiceMessageResult();
                // -6 is this method's fixed code for input that LoadXml cannot parse; the parser's
                // message is appended to the description.
                result.Result = -6;
                result.ResultDescription = "XmlDocumentError - Post edilen veri geçerli bir xml belgesi değil. " + ex.Message;

                return GetResponsePacket(result);
            } catch(Exception ex) {
                VoiceMessageResult result = new VoiceMessageResult();
                // Everything else, including FormatException from int, bool, date or base64
                // parsing in the Execute* methods and exceptions from network calls, ends up as
                // -3000, the same code GetApiErrorCode uses for APIError.Unknown.
                result.Result = -3000;
                result.ResultDescription = "UnknownError - " + ex.Message;

                return GetResponsePacket(result);
            }
        }

        /// <summary>
        /// Builds a packet with version 1.0 and a single sessionId child; the opensession node
        /// itself is not read. Unlike every other action this reply has no voiceMessageResult
        /// element.
        /// </summary>
        protected XmlDocument XmlOpenSession(XmlNode nodeOpenSession, string sessionId) {
            XmlDocument xmlDocument = new XmlDocument();

            // Packet node root elamenti olacak.
            XmlElement xPacket = xmlDocument.CreateElement("packet");
            XmlAttribute xVersion = xmlDocument.CreateAttribute("version");
            xVersion.InnerText = "1.0";
            xPacket.Attributes.Append(xVersion);

            xmlDocument.AppendChild(xPacket);

            // SessionId nodeu van.
            XmlElement xSessionId = xmlDocument.CreateElement("sessionId");
            xSessionId.InnerText = sessionId;
            xmlDocument.DocumentElement.AppendChild(xSessionId);

            return xmlDocument;
        }

        /// <summary>
        /// Reads the required name, voicefile/filename, voicefile/data (base64), method, startdate,
        /// endtdate, starthour, endhour and msisdnlist nodes, then calls NewProject. The end date
        /// must be in an element named endtdate exactly as the XPath spells it. Optional
        /// forbiddendays, retry and retryminutes default to an empty string, 0 and 0.
        /// </summary>
        private XmlDocument ExecuteNewProject(XmlDocument _xmlDocument, int userId) {
            VoiceProject project = new VoiceProject();

            XmlNode titleElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/name", true);
            project.Name = titleElement.InnerText;

            XmlNode filenameElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/voicefile/filename", true);
            XmlNode contentElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/voicefile/data", true);

            // Convert.FromBase64String throws FormatException on invalid base64, which reaches the
            // caller as -3000.
            project.VoiceFile = new MimeAttachment {
                Data = Convert.FromBase64String(contentElement.InnerText),
                Filename = filenameElement.InnerText,
                EncodingType = MimeEncoding.Base64
            };

            XmlNode methodElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/method", true);
            project.Method = int.Parse(methodElement.InnerText);

            XmlNode startDateElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/startdate", true);
            // DateTime.Parse uses the current culture, so which day-month order is accepted
            // depends on the server's culture settings.
            project.StartDate = DateTime.Parse(startDateElement.InnerText);

            XmlNode endDateElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/endtdate", true);
            project.EndDate = DateTime.Parse(endDateElement.InnerText);

            
            XmlNode forbiddenDaysElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/forbiddendays", false);
            project.ForbiddenDays = forbiddenDaysElement == null ? "" : forbiddenDaysElement.InnerText;

            XmlNode startHourElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/starthour", true);
            // TimeSpan.Parse reads "09:30" as nine hours thirty minutes, which NewProject later
            // sends back as 09:30.
            project.StartHour = TimeSpan.Parse(startHourElement.InnerText);

            XmlNode endHourElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/endhour", true);
            project.EndHour = TimeSpan.Parse(endHourElement.InnerText);

            XmlNode retryElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/retry", false);
            // Missing node or empty text gives 0; "3" gives 3; non-numeric text throws
            // FormatException.
            project.RetryCount = retryElement == null ? 0 : string.IsNullOrEmpty(retryElement.InnerText) ? 0 : Convert.ToInt32(retryElement.InnerText);

            XmlNode retryMinutesElement = GetXmlNode(_xmlDocument, "/packet/body/newproject/retryminutes", false);
            project.RetryMinute = retryMinutesElement == null ? 0 : string.IsNullOrEmpty(retryMinutesElement.InnerText) ? 0 : Convert.ToInt32(retryMinutesElement.InnerText);

            XmlNodeList msisdnlistElementList = GetXmlNode(_xmlDocument, "/packet/body/newproject/msisdnlist", true).ChildNodes;

            List<string> msisdnList = new List<string>();
            // Every child node of msisdnlist contributes its InnerText, whatever the child element
            // is named; an empty msisdnlist yields a project with no numbers.
            foreach (XmlNode _msisdnElement in msisdnlistElementList) {
                if (_msisdnElement != null) {
                    msisdnList.Add(_msisdnElement.InnerText);
                }
            }

            project.Msisdn = msisdnList.ToArray();

            VoiceMessageResult _result = NewProject(project, userId);

            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Wraps AddMsisdn; istest goes through bool.Parse, which accepts true or false in any case
        /// and throws for values such as 1.
        /// </summary>
        private XmlDocument ExecuteAddMsisdn(XmlDocument _xmlDocument, int userId) {
            bool isTest = bool.Parse(GetXmlNode(_xmlDocument, "/packet/body/addmsisdn/istest", true).InnerText);
            int projectId = int.Parse(GetXmlNode(_xmlDocument, "/packet/body/addmsisdn/projectid", true).InnerText);

            XmlNodeList msisdnElementList = GetXmlNode(_xmlDocument, "/packet/body/addmsisdn/msisdnlist", true).ChildNodes;

            List<string> msisdns = new List<string>();
            foreach (XmlNode _msisdnElement in msisdnElementList) {
                if (_msisdnElement != null) {
                    msisdns.Add(_msisdnElement.InnerText);
                }
            }

            VoiceMessageResult _result = AddMsisdn(isTest, msisdns.ToArray(), projectId, userId);
            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Wraps AddTone. toneid is optional and missing or empty becomes 0, meaning no parent
        /// tone; tone, filemethod, filedescription and the voice file are required. The
        /// filedescription element is sent to the remote side under the key filedesc.
        /// </summary>
        private XmlDocument ExecuteAddTone(XmlDocument _xmlDocument, int userId) {
            VoiceMessageTone tone = new VoiceMessageTone();

            XmlNode projectIdElement = GetXmlNode(_xmlDocument, "/packet/body/addtone/projectid", true);
            tone.ProjectId = int.Parse(projectIdElement.InnerText);

            XmlNode toneIdElement = GetXmlNode(_xmlDocument, "/packet/body/addtone/toneid", false);
            tone.ToneId = toneIdElement == null ? 0 : string.IsNullOrEmpty(toneIdElement.InnerText) ? 0 : Convert.ToInt32(toneIdElement.InnerText);

            XmlNode toneElement = GetXmlNode(_xmlDocument, "/packet/body/addtone/tone", true);
            tone.Tone = int.Parse(toneElement.InnerText);

            XmlNode fileMethodElement = GetXmlNode(_xmlDocument, "/packet/body/addtone/filemethod", true);
            tone.FileMethod = int.Parse(fileMethodElement.InnerText);

            XmlNode fileDescElement = GetXmlNode(_xmlDocument, "/packet/body/addtone/filedescription", true);
            tone.FileDescription = fileDescElement.InnerText;

            XmlNode filenameElement = GetXmlNode(_xmlDocument, "/packet/body/addtone/voicefile/filename", true);
            XmlNode contentElement = GetXmlNode(_xmlDocument, "/packet/body/addtone/voicefile/data", true);

            tone.VoiceFile = new MimeAttachment {
                Data = Convert.FromBase64String(contentElement.InnerText),
                Filename = filenameElement.InnerText,
                EncodingType = MimeEncoding.Base64
            };

            VoiceMessageResult _result = AddTone(tone, userId);
            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Wraps UpdateProject and turns each missing or empty optional node into the "not given"
        /// value UpdateProject and UpdateProjectDb check for: null, DateTime.MinValue,
        /// TimeSpan.Zero or -1. Only projectid is required.
        /// </summary>
        private XmlDocument ExecuteUpdateProject(XmlDocument _xmlDocument, int userId) {
            UpdateVoiceProject project = new UpdateVoiceProject();

            XmlNode projectIdElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/projectid", true);
            project.ProjectId = int.Parse(projectIdElement.InnerText);

            XmlNode titleElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/name", false);
            // A missing name node gives null and an empty one gives an empty string; both are
            // treated as "not given" downstream.
            project.Name = titleElement == null ? null : titleElement.InnerText;

            XmlNode _voiceFileElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/voicefile", false);
            // The voice file is read only when its element exists and has text; once it does, both
            // filename and data become required.
            if (_voiceFileElement != null && !string.IsNullOrEmpty(_voiceFileElement.InnerText)) {
                XmlNode filenameElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/voicefile/filename", true);
                XmlNode contentElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/voicefile/data", true);

                project.VoiceFile = new MimeAttachment {
                    Data = Convert.FromBase64String(contentElement.InnerText),
                    Filename = filenameElement.InnerText,
                    EncodingType = MimeEncoding.Base64
                };
            }
            XmlNode startDateElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/startdate", false);
            project.StartDate = startDateElement == null || string.IsNullOrEmpty(startDateElement.InnerText) ? DateTime.MinValue : DateTime.Parse(startDateElement.InnerText);

            XmlNode endDateElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/endtdate", false);
            project.EndDate = endDateElement == null || string.IsNullOrEmpty(endDateElement.InnerText) ? DateTime.MinValue: DateTime.Parse(endDateElement.InnerText);

            XmlNode forbiddenDaysElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/forbiddendays", false);
            project.ForbiddenDays = forbiddenDaysElement == null || string.IsNullOrEmpty(forbiddenDaysElement.InnerText) ? null : forbiddenDaysElement.InnerText;

            XmlNode startHourElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/starthour", false);
            project.StartHour = startHourElement == null || string.IsNullOrEmpty(startHourElement.InnerText) ? TimeSpan.Zero : TimeSpan.Parse(startHourElement.InnerText);

            XmlNode endHourElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/endhour", false);
            project.EndHour = endHourElement == null || string.IsNullOrEmpty(endHourElement.InnerText) ? TimeSpan.Zero : TimeSpan.Parse(endHourElement.InnerText);

            XmlNode retryElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/retry", false);
            // -1 marks "not given", so an explicit 0 in the packet is still sent and stored.
            project.RetryCount = retryElement == null || string.IsNullOrEmpty(retryElement.InnerText) ? -1 : Convert.ToInt32(retryElement.InnerText);

            XmlNode retryMinutesElement = GetXmlNode(_xmlDocument, "/packet/body/updateproject/retryminutes", false);
            project.RetryMinute = retryMinutesElement == null || string.IsNullOrEmpty(retryMinutesElement.InnerText) ? -1 : Convert.ToInt32(retryMinutesElement.InnerText);

            VoiceMessageResult _result = UpdateProject(project, userId);

            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Wraps ListProject; projectid is the remote project id and must parse as an int.
        /// </summary>
        private XmlDocument ExecuteListProject(XmlDocument _xmlDocument, int userId) {

            int projectId = int.Parse(GetXmlNode(_xmlDocument, "/packet/body/listproject/projectid", true).InnerText);

            VoiceMessageResult _result = ListProject(projectId, userId);

            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Wraps ReportProject; a missing or empty msisdnstart is passed on as an empty string.
        /// </summary>
        private XmlDocument ExecuteReportProject(XmlDocument _xmlDocument, int userId) {

            int projectId = int.Parse(GetXmlNode(_xmlDocument, "/packet/body/reportproject/projectid", true).InnerText);

            string msisdnStart = "";

            
            XmlNode msisdnStartElement = GetXmlNode(_xmlDocument, "/packet/body/reportproject/msisdnstart", false);

            if (msisdnStartElement != null && !string.IsNullOrEmpty(msisdnStartElement.InnerText)) {
                msisdnStart = msisdnStartElement.InnerText;
            }
            

            VoiceMessageResult _result = ReportProject(projectId, msisdnStart, userId);

            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Wraps CancelProject; a missing reason is sent as an empty string.
        /// </summary>
        private XmlDocument ExecuteCancelProject(XmlDocument _xmlDocument, int userId) {

            int projectId = int.Parse(GetXmlNode(_xmlDocument, "/packet/body/cancelproject/projectid", true).InnerText);

            XmlNode reasonElement = GetXmlNode(_xmlDocument, "/packet/body/cancelproject/reason", false);

            string _reason = reasonElement == null ? "" : reasonElement.InnerText;

            VoiceMessageResult _result = CancelProject(projectId, _reason, userId);

            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Wraps CommitProject; only projectid is read from the packet.
        /// </summary>
        private XmlDocument ExecuteCommitProject(XmlDocument _xmlDocument, int userId) {
            int projectId = int.Parse(GetXmlNode(_xmlDocument, "/packet/body/commitproject/projectid", true).InnerText);

            VoiceMessageResult _result = CommitProject(projectId, userId);

            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Wraps ListMsisdn; a missing msisdnstart becomes an empty string, which ListMsisdn then
        /// leaves out of the request.
        /// </summary>
        private XmlDocument ExecuteListMsisdn(XmlDocument _xmlDocument, int userId) {

            int projectId = int.Parse(GetXmlNode(_xmlDocument, "/packet/body/listmsisdn/projectid", true).InnerText);

            XmlNode msisdnStartElement = GetXmlNode(_xmlDocument, "/packet/body/listmsisdn/msisdnstart", false);

            string msisdnStart = msisdnStartElement == null ? "" : msisdnStartElement.InnerText;

            VoiceMessageResult _result = ListMsisdn(projectId, msisdnStart, userId);

            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Wraps RunTest; the msisdnlist node is optional and, when absent or childless, RunTest
        /// gets an empty array.
        /// </summary>
        private XmlDocument ExecuteRunTest(XmlDocument _xmlDocument, int userId) {

            int projectId = int.Parse(GetXmlNode(_xmlDocument, "/packet/body/runtest/projectid", true).InnerText);

            XmlNode msisdnListElement = GetXmlNode(_xmlDocument, "/packet/body/runtest/msisdnlist", false);

            List<string> msisdnList = new List<string>();
            if (msisdnListElement != null && msisdnListElement.HasChildNodes) {
                foreach (XmlNode _msisdn in msisdnListElement.ChildNodes) {
                    msisdnList.Add(_msisdn.InnerText);
                }
            }

            VoiceMessageResult _result = RunTest(projectId, msisdnList.ToArray(), userId);

            return GetResponsePacket(_result);
        }

        /// <summary>
        /// Sadece document içerisinde ilgili xml node'u bulmak için kullanılır.
        /// </summary>
        /// <param name="source">Document içerisinde belirlenen xpath node'unu bulmak için elimizde olan XmlDocument değişkeni.</param>
        /// <param name="xpath">XPath</param>
        /// <param name="isMustExist">Eğer istenilen node döndürülmüyorsa bunun bir hata olup olmadığı bilgisini gösteren flag.</param>
        /// <returns></returns>
        private XmlNode GetXmlNode(XmlNode source, string xpath, bool isMustExist) {
            return GetXmlNode( source, new[] {xpath}, isMustExist );
        }

        /// <summary>
        /// Tries each XPath in order and returns the first match. The paths used here start with
        /// "/", so they are evaluated from the document root whatever node is passed. When none
        /// match, a required lookup throws XmlNodeMissing naming every path tried, and an optional
        /// one returns null.
        /// </summary>
        private XmlNode GetXmlNode(XmlNode source, IEnumerable<string> xpath, bool isMustExist) {
            foreach( string item in xpath) {
                XmlNode node = source.SelectSingleNode( item );

                if( node != null )
                    return node;
            }
            if( isMustExist)
                throw new APIException( APIError.XmlNodeMissing, string.Format("node '{0}' not exist.", string.Join(", ", xpath)) );

            return null;
        }
        #endregion

        #region Yardımcı Methodlar

        /// <summary>
        /// These values are compared with the local ProjectStatus, which CancelProjectToDb and
        /// CommitProjectToDb overwrite with the status from a remote ListProject reply, so they
        /// need to match the remote status numbers. There is no member for 5.
        /// </summary>
        public enum EProjectStatus {
            Yaratilmamis = 0,
            OnayBekliyor = 1,
            Onaylanmis = 2,
            Iptl = 3,
            Sonlanmis = 4,
            TestAranacak = 6
        }


        /// <summary>
        /// Unknown maps to -3000; any other error code is the enum's integer value negated, so a
        /// member with value 3 becomes -3.
        /// </summary>
        private int GetApiErrorCode(APIError apiError) {
            if (apiError == APIError.Unknown)
                return -3000;
            
            int _returnValue = (int)apiError;

            return _returnValue * -1;
        }

        /// <summary>
        /// Dışarı dönülecek xml response'u oluşturur ve geri döndürür.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected XmlDocument GetResponsePacket(VoiceMessageResult result) {
            
            // Ne olursa olsun paket dönülüyor.
            XmlDocument responseDocument = new XmlDocument();
            // Every reply built here has a packet root with version 1.0 and exactly one
            // voiceMessageResult child, whether the action succeeded or failed.
            XmlElement xPacket = responseDocument.CreateElement( "packet" );
            XmlAttribute xVersion = responseDocument.CreateAttribute( "version" );
            xVersion.InnerText = "1.0";
            xPacket.Attributes.Append(xVersion);
            responseDocument.AppendChild( xPacket );

            // The result node is created by responseDocument itself, because a node can only be
            // appended to the document that created it.
            XmlNode resultNode = GetResultNode(result, responseDocument);
            responseDocument.DocumentElement.AppendChild( resultNode );

            return responseDocument;
        }

        /// <summary>
        /// Response xml dökümanı içeisnde yer alacak resultNode.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="xmlDocument"></param>
        /// <returns></returns>
        private XmlNode GetResultNode(VoiceMessageResult result, XmlDocument xmlDocument) {
            // All seven children are always emitted, with default values when the action does not
            // fill them, such as projectId 0 for a report or an empty msisdnList, so clients can
            // rely on a fixed shape.
            XmlElement xResultNode = xmlDocument.CreateElement("voiceMessageResult");

            XmlElement xResult = xmlDocument.CreateElement("result");
            xResult.InnerText = result.Result.ToString();
            xResultNode.AppendChild(xResult);

            XmlElement xResultDescription = xmlDocument.CreateElement("resultDescription");
            xResultDescription.InnerText = result.ResultDescription;
            xResultNode.AppendChild(xResultDescription);

            XmlElement xProjectIdElement = xmlDocument.CreateElement("projectId");
            xProjectIdElement.InnerText = result.ProjectId.ToString();
            xResultNode.AppendChild(xProjectIdElement);

            XmlElement xToneIdElement = xmlDocument.CreateElement("toneId");
            xToneIdElement.InnerText = result.ToneId.ToString();
            xResultNode.AppendChild(xToneIdElement);

            XmlElement xProjectStatusElement = xmlDocument.CreateElement("projectStatus");
            xProjectStatusElement.InnerText = result.ProjectStatus.ToString();
            xResultNode.AppendChild(xProjectStatusElement);

            XmlElement xMsisdnListElement = xmlDocument.CreateElement("msisdnList");
            // A null MsisdnList leaves an empty msisdnList element rather than omitting it.
            if (result.MsisdnList != null) {
                foreach (string _msisdn in result.MsisdnList) {
                    XmlElement xMsisdnElement = xmlDocument.CreateElement("msisdn");
                    xMsisdnElement.InnerText = _msisdn;
                    xMsisdnListElement.AppendChild(xMsisdnElement);
                }
            }

            xResultNode.AppendChild(xMsisdnListElement);

            XmlElement xReportXmlElement = xmlDocument.CreateElement("reportXml");
            // The report is rebuilt rather than copied: the reply's ReportXml is parsed again and
            // each report's msisdn and details text go into new elements. details keeps only
            // InnerText, so any markup inside it is flattened to text, unlike ReportProjectToDb,
            // which stores the element's OuterXml.
            if (!string.IsNullOrEmpty(result.ReportXml)) {
                XmlDocument _xConvert = new XmlDocument();
                _xConvert.XmlResolver = null;
                _xConvert.LoadXml(result.ReportXml);
                XmlNodeList nodeList = _xConvert.GetElementsByTagName("report");

                XmlElement reportsNode = xmlDocument.CreateElement("reports");
                xReportXmlElement.AppendChild(reportsNode);
                foreach (XmlNode node in nodeList) {
                    XmlElement reportNode = xmlDocument.CreateElement("report");
                    reportsNode.AppendChild(reportNode);

                    XmlElement msisdn = xmlDocument.CreateElement("msisdn");
                    // A report without an msisdn or details child makes the indexer return null
                    // and this line throw, which surfaces as -3000 when called from
                    // ExecuteXmlRequest.
                    msisdn.InnerText = node["msisdn"].InnerText;
                    reportNode.AppendChild(msisdn);

                    XmlElement details = xmlDocument.CreateElement("details");
                    details.InnerText = node["details"].InnerText;
                    reportNode.AppendChild(details);
                }
            }

            xResultNode.AppendChild(xReportXmlElement);

            return xResultNode;
        }
        #endregion
    }
}
