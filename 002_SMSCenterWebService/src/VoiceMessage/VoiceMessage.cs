/*
 * Exposes a voice-message service contract by forwarding each call to a shared VoiceMessageAPI
 * instance. OpenSession turns a username, password and the caller's network address into a session
 * Guid. Every other operation takes that Guid, validates it again to get a user id, and passes its
 * own arguments plus that id to the API method of the same name. Exceptions thrown by validation
 * or the API call are logged through MainSystem.Context and returned as a VoiceMessageResult with
 * a negative Result. Callers must therefore call OpenSession first, and should treat Guid.Empty or
 * a negative Result as a failure.
 */
using System;
using SMSCenter;
using System.ServiceModel;
using System.ServiceModel.Channels;
using SMSCenter.Authorizes;
using ZenneNia.API;

namespace SMSCenterWebService.VoiceMessage
{
    /// <summary>
    /// Instances keep no per-call fields, so every instance the host creates reads the same static
    /// API object and the same per-request context.
    /// </summary>
    public class VoiceMessage : IVoiceMessage
    {
        /// <summary>
        /// Holds the API object for all instances. It stays null until Api is first read.
        /// </summary>
        protected static VoiceMessageAPI m_Api;
        public static VoiceMessageAPI Api
        {
            get
            {
                // The object is built on the first read that finds the field null, and every later
                // read returns that same object.
                if (m_Api == null)
                {
                    m_Api = new VoiceMessageAPI();
                }
                return m_Api;
            }
        }

        #region DataMembers

        /// <summary>
        /// Reads the caller's address from OperationContext.Current, so it only works while a
        /// service operation is running. Outside a call there is no current context to read.
        /// </summary>
        private string ClientIp
        {
            get
            {
                // The remote endpoint property is looked up by its well-known key in the incoming
                // message properties and cast before its Address is read.
                RemoteEndpointMessageProperty remoteEndpointMessageProperty =
                                  (RemoteEndpointMessageProperty)OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name];
                return remoteEndpointMessageProperty.Address;
            }
        }

        /// <summary>
        /// Api Hata kodunda -1 çarpilarak Web Servis Hata koduna cevrilir
        /// </summary>
        private int GetApiErrorCode(APIError apiError)
        {
            // UnexpectedError is the one case that is not simply negated. It maps to -3000, the
            // same code the general catch blocks below return, so callers see one code for
            // unexpected failures whatever their source.
            if (apiError == APIError.UnexpectedError) return -3000; // Unexpected Error
            // For example, an APIError whose numeric value is 12 yields -12, which keeps API
            // errors negative and separate from non-negative results.
            return ((int)apiError) * -1;
        }

        #endregion

        #region SessionManagement

        /// <summary>
        /// Unlike the project operations, this method catches only APIException, so any other
        /// exception reaches the service host. A failed login is reported as Guid.Empty rather than
        /// as an error code.
        /// </summary>
        public Guid OpenSession(string username, string password)
        {
            try
            {
                // The boolean argument and the client IP are passed only on this credential
                // overload. The session overload used by the other methods takes just the Guid.
                AuthResponse authRes = Api.ValidateAuthorization(username, password, true, ClientIp);
                return authRes.SessionId;
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, username:" + username + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                // Guid.Empty is the failure signal, so a client that passes it on to a later call
                // will fail that call's session validation.
                return Guid.Empty;
            }
        }

        #endregion

        #region VoiceMessage Methods

        /// <summary>
        /// The project description is passed to the API unchanged, together with the id of the
        /// session's user. The API's result is returned as it is.
        /// </summary>
        public VoiceMessageResult NewProject(Guid sessionId, VoiceProject project)
        {
            try
            {
                // Validation comes first on purpose: if the session is invalid it throws, and the
                // API call after it never runs. Every method below follows this same order.
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.NewProject(project, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                // An APIException becomes a result that carries the negated error code and the
                // exception message, so the client gets a code instead of a fault.
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                // Any other exception is logged without an error code and reported as -3000 with
                // its message. Because APIException is caught first, this block sees only non-API
                // failures.
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        /// <summary>
        /// Forwards the test flag, the msisdn array and the target project id, followed by the
        /// session user's id. No check for null or an empty list is made here, so that case is left
        /// to the API.
        /// </summary>
        public VoiceMessageResult AddMsisdn(Guid sessionId, bool isTest, string[] msisdnList, int projectId)
        {
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.AddMsisdn(isTest, msisdnList, projectId, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        /// <summary>
        /// Forwards the tone object and the session user's id.
        /// </summary>
        public VoiceMessageResult AddTone(Guid sessionId, VoiceMessageTone tone)
        {
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.AddTone(tone, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        /// <summary>
        /// Takes a separate UpdateVoiceProject type rather than VoiceProject and passes it to the
        /// API's update call together with the user id.
        /// </summary>
        public VoiceMessageResult UpdateProject(Guid sessionId, UpdateVoiceProject project)
        {
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.UpdateProject(project, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        /// <summary>
        /// Looks up the single project with this id on behalf of the session's user. Any scoping to
        /// that user is done inside the API.
        /// </summary>
        public VoiceMessageResult ListProject(Guid sessionId, int projectId)
        {
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.ListProject(projectId, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        /// <summary>
        /// The msisdnstart string is passed through unchanged next to the project id. Its meaning
        /// and what happens when it is empty are decided by the API.
        /// </summary>
        public VoiceMessageResult ReportProject(Guid sessionId, int projectId, string msisdnstart)
        {
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.ReportProject(projectId, msisdnstart, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        /// <summary>
        /// The reason text is forwarded together with the project id and user id. Nothing here
        /// checks it for null or empty.
        /// </summary>
        public VoiceMessageResult CancelProject(Guid sessionId, int projectId, string reason)
        {
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.CancelProject(projectId, reason, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        /// <summary>
        /// Forwards the project id and user id to the API's commit call. Any rule about which
        /// project states may be committed is enforced by the API.
        /// </summary>
        public VoiceMessageResult CommitProject(Guid sessionId, int projectId)
        {
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.CommitProject(projectId, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        /// <summary>
        /// Uses the same argument shape as ReportProject (project id, msisdnstart, user id), but
        /// calls the API's listing method instead.
        /// </summary>
        public VoiceMessageResult ListMsisdn(Guid sessionId, int projectId, string msisdnstart)
        {
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.ListMsisdn(projectId, msisdnstart, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        /// <summary>
        /// The testMsisdns array is sent as given, separately from the isTest path of AddMsisdn.
        /// </summary>
        public VoiceMessageResult RunTest(Guid sessionId, int projectId, string[] testMsisdns)
        {
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                return Api.RunTest(projectId, testMsisdns, authRes.UserId);
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        //Caldı Sanırım
        public VoiceMessageResult CaldiSanirim(Guid sessionId, string msisdn)
        {
            // The same session validation and error mapping are used here, but the API call is
            // further limited to one specific account.
            try
            {
                AuthResponse authRes = Api.ValidateAuthorization(sessionId);
                // The user record is loaded by the id returned from validation, because the check
                // below needs the user's name and reseller id, which the session response does not
                // carry.
                var user = MainSystem.Context.Users.GetUser(authRes.UserId);
                // Both the user name and the reseller id must match these fixed values. If either
                // one differs, the API is not called at all.
                if (user.UserName == "5550000000" && user.ResellerId == 5010)
                {
                    // This API call receives only the msisdn, with no user id, unlike every other
                    // forwarded call.
                    return Api.CaldiSanirim(msisdn);
                }
                // A failed account check is reported as -4000. This code is separate from both the
                // negated API codes and -3000, and because nothing is thrown, nothing is logged.
                return new VoiceMessageResult()
                {
                    Result = -4000, //Yetkisiz Kullanıcı
                    ResultDescription = "Yetkisiz Kullanıcı"
                };
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId + " ErrorCode:" + ex.ErrorCode + " Message:" + ex.Message, ex);
                return new VoiceMessageResult()
                {
                    Result = GetApiErrorCode(ex.ErrorCode),
                    ResultDescription = ex.Message
                };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("VOICE MESSAGE API Error, sessionId:" + sessionId, ex);
                return new VoiceMessageResult()
                {
                    Result = -3000, // Unexpected Error
                    ResultDescription = ex.Message
                };
            }
        }

        #endregion
    }
}
