/*
 * Client for a discussion and representation server over HTTP. Each public method builds a GET,
 * form POST or multipart POST to a path under serverUrl, runs it through the shared SwddHttpClient
 * with the shared proxySettings, and turns the XML reply into DTOs through the private builders at
 * the end. The server address is fixed in the constructor, proxy and login values come from the
 * setters, and the stored username and password are handed to the HTTP client only by
 * authenticate. Most methods follow one error pattern: an inner catch logs request or parse
 * failures and returns a default (false, null or an empty list), while an outer catch logs and
 * rethrows anything thrown while the request is being built. getUpdates keeps a static cursor,
 * LastUpdateTime, shared by all instances, and server dates in milliseconds since 1970 are rebuilt
 * from TicksFrom1970.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Collections;
using System.Net;
using System.Globalization;
using System.Windows.Forms;
using System.Web;
using System.Diagnostics;

namespace DtoRest
{
    /// <summary>
    /// Marked Serializable, so instance fields such as username, password and proxySettings are
    /// included when an instance is serialized; the static LastUpdateTime is not, since static
    /// fields never are.
    /// </summary>
    [Serializable]
    public class HttpDtoDiscussionService : DtoDiscussionService
    {
        /// <summary>
        /// Tick count of the Unix epoch, used to turn server times in milliseconds since 1970 into
        /// DateTime. Because the string names GMT, DateTime.Parse converts it to the local time
        /// zone, so every date built from it is local time. Example: a value of 1500 gives 1500 ×
        /// TicksPerMillisecond (10,000) = 15,000,000 ticks, 1.5 seconds after the epoch.
        /// </summary>
        readonly long TicksFrom1970 = DateTime.Parse("January 1, 1970 00:00:00 GMT").Ticks;
        /// <summary>
        /// Base address every request path is appended to; it is only set in the constructor and
        /// read through ServerURL. The paths below all start with a slash, so a base ending in a
        /// slash produces a double slash.
        /// </summary>
        private string serverUrl;
        /// <summary>
        /// Credentials stored by setUsernamePassword and used only by authenticate; null until that
        /// setter is called.
        /// </summary>
        private string username;
        private string password;
        /// <summary>
        /// Single executor for every request this instance makes, created once in the constructor.
        /// </summary>
        private SwddHttpClient httpClient;
        /// <summary>
        /// Event cursor for getUpdates. Being static, it is shared by every instance in the
        /// process: the first poll sends it empty, so the URL ends in /events/, and each successful
        /// poll stores the response's time attribute for the next one.
        /// </summary>
        private static string LastUpdateTime = "";
        /// <summary>
        /// Proxy host, port and credentials passed to each method object built in this class;
        /// SetProxy and SetProxyCredentials change this same instance, so requests built after
        /// those calls see the new values.
        /// </summary>
        private ProxySettings proxySettings = new ProxySettings();


        /// <summary>
        /// Creates the HTTP client and chooses the server address: the built-in default stays
        /// unless the environment variable below is found, checking process, then user, then
        /// machine scope and taking the first non-null value. Any exception while reading the
        /// environment is logged and ignored, leaving the default in place.
        /// </summary>
        public HttpDtoDiscussionService()
        {
            httpClient = new SwddHttpClient();
            // Default base address, replaced below only when the environment variable is present.
            serverUrl = "https://collab-server.example/collaboration";

            // Name of the environment variable that can override the default server address.
            string varname = "selveza_server_sw";

            try
            { // Returns null if variable is not set.
                string val = null;

                // Try local scope.
                val = Environment.GetEnvironmentVariable(varname);

                // Try user-scope.
                if (val == null) val = Environment.GetEnvironmentVariable(varname, EnvironmentVariableTarget.User);

                // Try system-wide scope.
                if (val == null) val = Environment.GetEnvironmentVariable(varname, EnvironmentVariableTarget.Machine);

                if (val != null) serverUrl = val;

                // Logs the effective address, whether default or overridden, so the log shows
                // which server later requests go to.
                Logger.WriteLine("Selveza Server: " + serverUrl);

            }
            catch (Exception e)
            {
                Logger.WriteLine("Exception: " + e.Message);
            }
        }
        /// <summary>
        /// Read-only view of the base address chosen at construction.
        /// </summary>
        public string ServerURL { get { return serverUrl; } }
        #region Login
        /// <summary>
        /// Only stores the credentials; nothing is sent until authenticate runs, so this must be
        /// called before authenticate for the login to carry real values.
        /// </summary>
        public virtual void setUsernamePassword(string username, string password)
        {
          
            try
            {
                Logger.WriteLine("setUsernamePassword");
                this.username = username;
                this.password = password;

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

        }
        #endregion
        #region Proxy Support
        /// <summary>
        /// Sets the proxy host and port to use
        /// </summary>
        /// <param name="host">Proxy host</param>
        /// <param name="port">Proxy port</param>
        public virtual void SetProxy(string host, UInt16 port)
        {
            try
            {
                // Logs the new proxy endpoint before storing it.
                Logger.WriteLine("SetProxy: host=" + host+" port="+port.ToString());

                // Written into the shared proxySettings object that every request built afterwards
                // receives.
                proxySettings.proxyHost = host;
                proxySettings.proxyPort = port;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Sets login and password to use for proxy authentication
        /// </summary>
        /// <param name="login">Proxy login</param>
        /// <param name="password">Proxy password</param>
        public virtual void SetProxyCredentials(string login, string password)
        {
            try
            {
                // Only the login is written to the log; the password is masked.
                Logger.WriteLine("SetProxyCredentials: login=" + login+ " password=******");

                // Stored alongside host and port in the same proxySettings instance.
                proxySettings.proxyLogin = login;
                proxySettings.proxyPassword = password;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        #endregion
        #region Add
        /// <summary>
        /// Uploads a local file to a discussion as a multipart POST and reports whether the request
        /// returned without an exception. A null file name sends nothing and returns false. The
        /// file, its title and its numeric type go as form fields; when discussionAttach is false
        /// an extra replyAttachment=1 field marks the upload as belonging to a reply rather than to
        /// the discussion itself.
        /// </summary>
        public virtual bool addAttachment(long discussionID, string attachmentFileName,
                                   string attachmentTitle, int type,bool discussionAttach)
        {
            Logger.WriteLine("addAttachment");
            try
            {
                if (attachmentFileName != null)
                {
                    // The discussion id is the last path segment of the upload URL.
                    MultipartPostMethod M =
                        new MultipartPostMethod(serverUrl + "/discussionRest/addAttachment/"
                        + discussionID, proxySettings);
                    try
                    {
                        // Building the file part happens inside the inner try, so a problem with
                        // the file is logged and turns into a false result rather than an
                        // exception.
                        M.addParameter("file", new FileInfo(attachmentFileName));
                        M.addParameter("attachmenttitle", attachmentTitle);
                        M.addParameter("attachment_type", type.ToString());
                        if (!discussionAttach)
                        {
                             M.addParameter("replyAttachment", "1");
                        }
                        // The result is true as soon as executeMethod returns; the response status
                        // and body are not read here.
                        httpClient.executeMethod(M);
                        return true;
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                        if (e.InnerException != null)
                              Logger.WriteLine("Inner Exception: " +
                                  e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                    }         

                }
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
            // Reached for a null file name and after a logged upload failure.
            return false;

        }
        /// <summary>
        /// Posts a context object's uri, description and type to an existing discussion; true when
        /// the request returns without an exception, false when contextObject is null or the
        /// request throws. Both createDiscussion overloads call it only after the discussion
        /// exists, because the new id is needed in the path.
        /// </summary>
        public virtual bool addContextObject(long discussionID, ContextObjectDto contextObject)
        {
            try
            { Logger.WriteLine("addContextObject");
                if (contextObject != null)
                {
                    
                    PostMethod P = new PostMethod(serverUrl + "/discussionRest/addContextObject/"
                        + discussionID, proxySettings);
                    // The object's Id is not sent; the server receives only uri, description and
                    // type.
                    P.addParameter("uri", contextObject.Uri);
                    P.addParameter("description", contextObject.Description);
                    P.addParameter("type", contextObject.Type);
                    try
                    {                      
                        httpClient.executeMethod(P);
                        return true;
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                        if (e.InnerException != null)
                            Logger.WriteLine("Inner Exception: " +
                                e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                        return false;
                    }
                   
                }

				// Null context object: nothing is posted.
				return false;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Checks the stored username and password against the login endpoint through
        /// executeAuthMethod and returns true only when the status is 200 OK. Every other outcome,
        /// including a thrown request error, returns false; an exception escapes only if building
        /// the GetMethod itself fails, and that one is logged and rethrown.
        /// </summary>
        public virtual bool authenticate()
        {
            try
            {
                Logger.WriteLine("authenticate");

                GetMethod g = new GetMethod(serverUrl + "/login/auth",proxySettings);
                try
                {
                    // Uses whatever setUsernamePassword stored; without that call both values are
                    // null and are passed on as null.
                    httpClient.executeAuthMethod(g, username, password);
                    if (g.getStatusCode() == (int)HttpStatusCode.OK)
                    {
                        return true;
                    }
                }
                catch (System.Net.WebException e)
                {
                    Logger.WriteLine(e.Message + "\n");
                    // A proxy rejection surfaces as a WebException whose message ends with this
                    // text; the user is shown a modal dialog, which blocks until dismissed, and
                    // false is returned.
                    if (e.Message.EndsWith("Proxy Authentication Required."))
                        MessageBox.Show("Proxy Authentication Required.", "Error", MessageBoxButtons.OK);
                    return false;
                }
                catch (Exception e)
                {
                    // Other failures are logged and fall through to the status check below, which
                    // reads whatever status the method recorded.
                    Logger.WriteLine(e.Message + "\n");
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                }

                // Both this branch and the final return give false, so a proxy 407 and any other
                // non-200 status look the same to the caller.
                if (g.getStatusCode() == (int)HttpStatusCode.ProxyAuthenticationRequired)
                {
                    return false;
                }
            }
            catch (Exception e)
            { 
                Logger.WriteLine(e.Message);
                throw e;
            }

            return false;
        }
        /// <summary>
        /// Posts a reply body to discussion id and returns the reply the server sends back, parsed
        /// by buildReplyFromXml. Parsing sits inside the inner try, so a failed request and a
        /// response missing any required reply element both give null.
        /// </summary>
        public virtual ReplyDto addReply(long id, string reply)
        {
            try
            {
                Logger.WriteLine("addReply");
                // The discussion id is the last path segment; the reply text goes as the body
                // field.
                PostMethod P = new PostMethod(
                    serverUrl + "/discussionRest/addReply/" +
                     id, proxySettings);
                P.addParameter("body", reply);
                try
                {

                    httpClient.executeMethod(P);
                    return buildReplyFromXml(P.getResponseBodyAsString());
                }
                catch (Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                    return null;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Posts a reply together with one file in a single multipart request. A null attachs
        /// throws inside the outer try and is rethrown; an empty collection returns false without
        /// any request. Only the first element the enumeration yields is uploaded.
        /// </summary>
        public virtual bool addReplyWithAttachmets(long discussionID, string reply, ICollection<AttachmentDto> attachs)
        {
            try
            { Logger.WriteLine("addReplyWithAttachmets");
                if (attachs.Count < 1)
                {
                    return false;
                }
                else
                {
                    AttachmentDto attachment = null;

                    // foreach with an immediate break picks the first element, which works for any
                    // ICollection, including ones without an indexer.
                    foreach (AttachmentDto a in attachs)
                    {
                        attachment = a;
                        break;
                    }

                    // A first attachment without a FileName sends nothing and falls through to
                    // false; here FileName is used as a local path to read the file from.
                    if (attachment.FileName != null)
                    {
                        MultipartPostMethod M =
                            new MultipartPostMethod(serverUrl
                            + "/discussionRest/addReplyWithAttachmets/" + discussionID, proxySettings);
                        try
                        {
                            
                            M.addParameter("file", new FileInfo(attachment.FileName));
                            M.addParameter("attachmenttitle", attachment.Title);
                            M.addParameter("attachment_type", attachment.Type.ToString());
                            M.addParameter("body", reply);
                            // replyAttachment=1 is always set here, whereas addAttachment sets it
                            // only when discussionAttach is false.
                            M.addParameter("replyAttachment", "1");
                            httpClient.executeMethod(M);
                            return true;
                        }
                        catch (Exception e)
                        {
                            Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                            if (e.InnerException != null)
                                Logger.WriteLine("Inner Exception: " +
                                    e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                        }

                    }
                    // Reached when the first attachment has no file name or the upload failed and
                    // was logged.
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Creates a discussion from a filled DiscussionDto and returns the server's copy, or null.
        /// Fields travel as form values: enums as integers, owner and participants as user ids, due
        /// date as yyyy-MM-dd. A null discusIn or Post throws while the form is built and is
        /// rethrown; request and parse failures are only logged. The context object, if any, is
        /// added by a second request once the server's id is known.
        /// </summary>
        public virtual DiscussionDto createDiscussion(DiscussionDto discusIn)
        {
            DiscussionDto retDiscus = null;
            try
            {
                Logger.WriteLine("createDiscussion");

                // Create has no id in the path; the server's reply carries the new id.
                PostMethod P = new PostMethod(serverUrl + "/discussionRest/create/", proxySettings);
                P.addParameter("title", discusIn.Title);
                P.addParameter("body", discusIn.Post.Body);
                // Access, Type and Priority travel as their numeric values, which
                // buildOneDiscussion reads back with numeric parsing and enum casts.
                P.addParameter("access", ((int)discusIn.Access).ToString());
                P.addParameter("type", ((int)discusIn.Type).ToString());
                P.addParameter("priority", ((int)discusIn.Priority).ToString());

                if(discusIn.Owner!=null)
                    P.addParameter("owner", discusIn.Owner.Id.ToString());

                // The due date is sent on every create; the time of day is dropped by the format.
                string duedate = discusIn.DueDate.ToString("yyyy-MM-dd");
                P.addParameter("dueDate", duedate);

                if (discusIn.Participants != null)
                {
                    // One users field per participant, repeated under the same name.
                    foreach (UserDto user in discusIn.Participants)
                    {
                        P.addParameter("users", (user.Id).ToString());
                    }
                }
                try
                {
                    // A failed send is only logged; the code still goes on to parse the method's
                    // response body, and a parse failure leaves retDiscus null.
                    httpClient.executeMethod(P);
                }
                catch (Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                }
                try
                {
                    retDiscus = getDiscussionFromXml(P.getResponseBodyAsString());
                }
                catch (Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                }
               
               
                // The context object needs the new discussion's id, so it can only be posted after
                // a successful parse; its bool result is not checked, so a false there still
                // returns the created discussion.
                if (retDiscus != null)
                {
                    if (discusIn.ContextObject != null)
                    {
                        addContextObject(retDiscus.Id, discusIn.ContextObject);
                    }
                 
                }

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
            return retDiscus;
        }
        /// <summary>
        /// Older form of createDiscussion taking loose values: participants go as the given strings
        /// rather than ids, visibility as publicFlag, and no access, type, priority, owner or due
        /// date is sent. After creation it adds the context object and, when a file name is given,
        /// uploads it as a discussion attachment with type 0; neither follow-up result is checked.
        /// </summary>
        [Obsolete]
        public virtual DiscussionDto createDiscussion(string name, string body,
             ICollection<String> participants,
             ContextObjectDto contextObject, string attachFileName, bool publicFlag, string attachTitle)
        {
            try
            { Logger.WriteLine("createDiscussion");
                DiscussionDto retDiscus;
                PostMethod P = new PostMethod(serverUrl + "/discussionRest/create/", proxySettings);
                retDiscus = null;
                P.addParameter("title", name);
                P.addParameter("body", body);
                // bool.ToString yields "True" or "False".
                P.addParameter("publicFlag", publicFlag.ToString());

                if (participants != null)
                {
                    foreach (string user in participants)
                    {
                        P.addParameter("users", user);
                    }
                }

                try
                {
                    httpClient.executeMethod(P);
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                }

                try
                {
                    retDiscus = getDiscussionFromXml(P.getResponseBodyAsString());

                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                }
                // Follow-up requests need the new id, so they run only when the response parsed.
                if (retDiscus != null)
                {
                    if (contextObject != null)
                    {
                        addContextObject(retDiscus.Id, contextObject);
                    }
                    if (attachFileName != null)
                    {
                        addAttachment(retDiscus.Id, attachFileName, attachTitle, 0,true);
                    }

                }

                return retDiscus;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        #endregion
        #region Update
        /// <summary>
        /// Sends the full editable state of a discussion to the update path for its id and returns
        /// true when the request does not throw. Unlike createDiscussion it also sends publicFlag,
        /// and it leaves context objects and attachments alone. A null discussion or Post throws
        /// and is rethrown by the outer catch.
        /// </summary>
        public virtual bool updateDiscussion(DiscussionDto discussion)
        {
            try
            {
                Logger.WriteLine("updateDiscussion");

                // The discussion's own Id selects which record the server updates.
                PostMethod P = new PostMethod(serverUrl + "/discussionRest/update/" + discussion.Id, proxySettings);
                P.addParameter("title", discussion.Title);
                P.addParameter("body", discussion.Post.Body);
                P.addParameter("publicFlag", discussion.PublicFlag.ToString());
                P.addParameter("access", ((int)discussion.Access).ToString());
                P.addParameter("type", ((int)discussion.Type).ToString());
                P.addParameter("priority", ((int)discussion.Priority).ToString());

                if (discussion.Owner != null)
                    P.addParameter("owner", discussion.Owner.Id.ToString());


                // Sent on every update; buildOneDiscussion leaves DueDate untouched when the
                // element is absent, so whatever value the DTO holds is sent.
                string duedate = discussion.DueDate.ToString("yyyy-MM-dd");
                P.addParameter("dueDate", duedate);

                if (discussion.Participants != null)
                {
                    foreach (UserDto user in discussion.Participants)
                    {
                        P.addParameter("users", (user.Id).ToString());
                    }
                }

                try
                {
                    httpClient.executeMethod(P);
                    return true;
                }
                catch (Exception e)
                {

                     Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                     if (e.InnerException != null)
                     {
                         Logger.WriteLine("Inner Exception: " +
                             e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                     }
                    return false;

                }

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        #endregion
        #region Delete
        /// <summary>
        /// Posts to the delete path for the discussion's id. The caller gets no result: a failed
        /// request is logged and swallowed, while a null discussion throws and is rethrown.
        /// </summary>
        public virtual void deleteDiscussion(DiscussionDto discussion)
        {
            try
            {
                Logger.WriteLine("deleteDiscussion");

                PostMethod P = new PostMethod(serverUrl + "/discussionRest/delete/" + discussion.Id, proxySettings);
                try
                {
                    httpClient.executeMethod(P);
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                }

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        #endregion
        #region Get Information
        /// <summary>
        /// Re-reads the discussion from the server by id rather than using the attachments on dto,
        /// and returns its post's attachments. buildOneDiscussion sets Post.Attachments only when
        /// the attachments element has children, and getDiscussionById returns null on failure;
        /// both cases yield a new empty list.
        /// </summary>
        public ICollection<AttachmentDto> getAttachments(DiscussionDto dto)
        {
            try
            { Logger.WriteLine("getAttachments");
                DiscussionDto read = getDiscussionById(dto.Id);
                if (read != null && read.Post.Attachments != null)
                    return read.Post.Attachments;
                List<AttachmentDto> retD = new List<AttachmentDto>();
                return retD;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Same re-read as getAttachments, returning the discussion's context objects;
        /// ContextObjects is set only when the contextObjects element has children, otherwise a new
        /// empty list is returned.
        /// </summary>
        public ICollection<ContextObjectDto> getContextObjects(DiscussionDto discussion)
        {
            try
            { Logger.WriteLine("getContextObjects");
                DiscussionDto read = getDiscussionById(discussion.Id);
                if (read != null && read.ContextObjects != null)
                    return read.ContextObjects;
                List<ContextObjectDto> retD = new List<ContextObjectDto>();
                return retD;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Fetches the discussion list. buildDiscussionsFromXml never throws, so a malformed
        /// response gives an empty or partial list; only a failed request reaches the inner catch,
        /// which leaves the empty list created above.
        /// </summary>
        public ICollection<DiscussionDto> getDiscussions()
        {
            try
            {
                Logger.WriteLine("getDiscussions");
           
                List<DiscussionDto> retD = new List<DiscussionDto>();
                GetMethod G = new GetMethod(serverUrl + "/discussionRest/get", proxySettings);

                try
                {
                    httpClient.executeMethod(G);

                    retD = buildDiscussionsFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                }

                return retD;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        public ICollection<DiscussionDto> getMyDiscussions()
        {
            try
            {
                Logger.WriteLine("getMyDiscussions");
                List<DiscussionDto> retD = new List<DiscussionDto>();
                // Same endpoint as getDiscussions with a max=100 query parameter added.
                GetMethod G = new GetMethod(serverUrl + "/discussionRest/get?max=100", proxySettings);

                try
                {
                    httpClient.executeMethod(G);

                    retD = buildDiscussionsFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                }

                return retD;

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        public ICollection<DiscussionDto> getDiscussionsByContextType(string cont)
        {
            try
            { Logger.WriteLine("getDiscussionsByContextType");
                List<DiscussionDto> retD = new List<DiscussionDto>();
                // The type is URL-encoded so spaces and reserved characters survive in the query;
                // a space, for example, becomes a plus sign.
                GetMethod G = new GetMethod(serverUrl + "/discussionRest/getByType/?type="
                                           +HttpUtility.UrlEncode(cont), proxySettings);

                try
                {
                    httpClient.executeMethod(G);
                    retD = buildDiscussionsFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                }
                return retD;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

        }
        /// <summary>
        /// Returns the parsed discussion, or null when the request or parsing fails; getAttachments
        /// and getContextObjects depend on that null.
        /// </summary>
        public DiscussionDto getDiscussionById(long Id)
        {
            try
            { Logger.WriteLine("getDiscussionById");
                GetMethod G = new GetMethod(serverUrl + "/discussionRest/get/" + Id, proxySettings);

                try
                {
                    httpClient.executeMethod(G);
                    return getDiscussionFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                }
                return null;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Archives through a GET on the archive path. Unlike most methods here it never throws:
        /// both catches set the result to false, so true only means executeMethod returned.
        /// </summary>
        public bool archiveDiscussionById(string Id)
        {
            bool res = true;
            try
            { Logger.WriteLine("archiveDiscussionById");
                GetMethod G = new GetMethod(serverUrl + "/discussionRest/archive/" + Id, proxySettings);

                try
                {
                    httpClient.executeMethod(G);
               }
               catch (System.Exception e)
               {
                    Logger.WriteLine(e.Message);
                    res = false;
               }
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                res = false;
            }
            return res;
        }
        /// <summary>
        /// Marks a discussion as viewed through the user endpoint. Fire-and-forget: every failure
        /// is logged and swallowed, and nothing is returned.
        /// </summary>
        public void setDiscussionWasViewed(long Id)
        {
            try
            { Logger.WriteLine("setDiscussionWasViewed");
                GetMethod G = new GetMethod(serverUrl + "/userRest/discussionViewed/" + Id, proxySettings);

                try
                {
                    httpClient.executeMethod(G);

                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                }
    
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Reads the contact list in its reduced form: buildUsersMinFromXml fills only Id,
        /// UserRealName and Type, leaving Username and Email unset. On failure the empty list is
        /// returned.
        /// </summary>
        public ICollection<UserDto> getUsers()
        {
            try
            { Logger.WriteLine("getUsers");
                List<UserDto> retD = new List<UserDto>();
                GetMethod G = new GetMethod(serverUrl + "/userRest/getContactsMin/", proxySettings);

                try
                {
                    httpClient.executeMethod(G);

                    retD = buildUsersMinFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                }

                return retD;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Returns the user described by the whoAmI response, parsed with every field, or null when
        /// the request or the parse fails.
        /// </summary>
        public UserDto whoAmI()
        {
            try
            { Logger.WriteLine("whoAmI");
                GetMethod G = new GetMethod(serverUrl + "/userRest/whoAmI", proxySettings);

                try
                {
                    httpClient.executeMethod(G);

                    return buildUserFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                }

                return null;

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

        }
        /// <summary>
        /// Posts an invitation for one email address to discussion id; true when the request
        /// returns without throwing, false after a logged failure.
        /// </summary>
        public virtual bool sendInvitation(long id, string email)
        {
            try
            { Logger.WriteLine("sendInvitation");
                PostMethod P = new PostMethod(serverUrl + "/userRest/invite", proxySettings);
                P.addParameter("discussionId", id.ToString());
                P.addParameter("email", email);

                try
                {
                    httpClient.executeMethod(P);
                    return true;
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                }

                return false;

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Returns all replies of a discussion. The cast holds because buildRepliesFromXml always
        /// builds a List&lt;ReplyDto&gt;. One reply lacking a required element fails the whole
        /// parse, and the empty list is returned instead.
        /// </summary>
        public ICollection<ReplyDto> getReplies(long id)
        {
            try
            {
                Logger.WriteLine("getReplies");
                List<ReplyDto> retD = new List<ReplyDto>();
                GetMethod G = new GetMethod(serverUrl + "/discussionRest/getReplies/" + id, proxySettings);

                try
                {
                    httpClient.executeMethod(G);
                    retD = (List<ReplyDto>)buildRepliesFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                }

                return retD;

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Polls for events newer than the shared cursor and returns them, advancing the cursor
        /// from the response. Failures are logged and give an empty list; only an exception while
        /// building the request is rethrown.
        /// </summary>
        public ICollection<EventDto> getUpdates()
        {
            try
            { Logger.WriteLine("getUpdates");
                List<EventDto> retD = new List<EventDto>();
                // LastUpdateTime is appended unchanged as the last path segment; it is empty on
                // the first poll in the process.
                GetMethod G = new GetMethod(serverUrl + "/discussionRest/events/" + LastUpdateTime, proxySettings);

                try
                {
                   
                    httpClient.executeMethod(G);
                    retD = buildEventsFromXml(G.getResponseBodyAsString());
                    // The cursor moves only after the events parsed, so when parsing throws the
                    // old time is kept and the next poll asks for the same range again. A response
                    // without a time attribute sets the cursor back to empty.
                    LastUpdateTime = getEventTimeFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                }
                return retD;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Lists representations linked to a discussion. Errors are not swallowed: the inner catch
        /// logs and rethrows, the outer catch logs the message again and rethrows, so callers must
        /// handle exceptions. A response whose root has no children returns an empty list.
        /// </summary>
        public ICollection<RepresentationDto> getRepsForDiscussion(long discussion_id)
        {
            List<RepresentationDto> retD= new List<RepresentationDto>();

            try
            { Logger.WriteLine("getRepsForDiscussion");
                GetMethod G = new GetMethod(serverUrl + "/userRest/getRepsForDiscussion/?discussionId=" + discussion_id, proxySettings);

                try
                {

                    httpClient.executeMethod(G);
                    retD=buildRepresentationsFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                    throw e;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

            return retD;
        }
        /// <summary>
        /// Lists representations; failures are logged twice and rethrown, as in
        /// getRepsForDiscussion.
        /// </summary>
        public ICollection<RepresentationDto> getRepresentations()
        {
            List<RepresentationDto> retD = new List<RepresentationDto>();

            try
            { Logger.WriteLine("getRepresentations");
                GetMethod G = new GetMethod(serverUrl + "/userRest/getReps", proxySettings);

                try
                {

                    httpClient.executeMethod(G);
                    retD = buildRepresentationsFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                    throw e;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

            return retD;
        }
        /// <summary>
        /// Returns one representation parsed from the response root; errors are logged and rethrown
        /// as in getRepresentations.
        /// </summary>
        public RepresentationDto getRepresentation(long rep_id)
        {
            RepresentationDto retD =null;

            try
            { Logger.WriteLine("getRepresentation");
                GetMethod G = new GetMethod(serverUrl + "/userRest/getRep/" + rep_id, proxySettings);

                try
                {

                    httpClient.executeMethod(G);
                    retD = buildOneRepresentationFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                           e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                    throw e;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

            return retD;

        }
        /// <summary>
        /// Looks up a representation by fingerprint. A null or empty fingerprint returns null
        /// without any request. The inner catch rethrows, but the outer catch only logs, so any
        /// failure ends as null.
        /// </summary>
        public RepresentationDto getRepresentationByFingerprint(string fingerprint)
        {
            if (string.IsNullOrEmpty(fingerprint))
                return null;

            RepresentationDto retD = null;

            try
            { 
                Logger.WriteLine("getRepresentationByFingerprint");
                GetMethod G = new GetMethod(serverUrl + "/userRest/getRepByFingerprint?fingerprint=" + fingerprint, proxySettings);

                try
                {

                    httpClient.executeMethod(G);
                    retD = buildOneRepresentationFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                           e.InnerException.Message + "\n" + e.InnerException.StackTrace);

                    throw e;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
            }

            return retD;

        }
        /// <summary>
        /// Returns full user records for a representation's participants. Failures are logged twice
        /// and swallowed, returning the empty list made above, because retD is replaced only after
        /// a successful parse.
        /// </summary>
        public ICollection<UserDto> getRepParticipants(long rep_id)
        {
            List<UserDto> retD = new List<UserDto>();

            try
            { Logger.WriteLine("getRepParticipants");
                GetMethod G = new GetMethod(serverUrl + "/userRest/getRepresentationParticipants/" +rep_id, proxySettings);

                try
                {

                    httpClient.executeMethod(G);
                    retD= buildUsersFromXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                           e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                    throw e;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
               
            }
            return retD;

        }
        /// <summary>
        /// Posts a part id, fingerprint and file name; true unless executeMethod throws. There is
        /// no outer catch, so an exception while building the form reaches the caller without being
        /// logged here.
        /// </summary>
        public bool addFileToPart(long partId, string fingerprint, string fileName)
        {   bool ret = true;
            Logger.WriteLine("addFileToPart");
            PostMethod P = new PostMethod(serverUrl + "/userRest/addFileToPart/", proxySettings);
            P.addParameter("id", partId.ToString());
            P.addParameter("fingerprint", fingerprint);
            P.addParameter("name", fileName);
            try
            {

                httpClient.executeMethod(P);

            }
            catch (System.Exception e)
            {
                ret = false;
                Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                if (e.InnerException != null)
                    Logger.WriteLine("Inner Exception: " +
                       e.InnerException.Message + "\n" + e.InnerException.StackTrace);

            }
            return ret;
        }
        /// <summary>
        /// Sends a new fingerprint for representation id; true unless the request throws, with no
        /// outer catch around the form building.
        /// </summary>
        public bool replaceRepresentation(long id, string fingerprint)
        {
            bool ret = true;

            Logger.WriteLine("replaceRepresentation");
            PostMethod P = new PostMethod(serverUrl + "/userRest/replaceRepFingerprint/", proxySettings);
            P.addParameter("id", id.ToString());
            P.addParameter("fingerprint", fingerprint);
            try
            {

                httpClient.executeMethod(P);

            }
            catch (System.Exception e)
            {
                ret = false;
                Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                if (e.InnerException != null)
                    Logger.WriteLine("Inner Exception: " +
                       e.InnerException.Message + "\n" + e.InnerException.StackTrace);

            }
            return ret;
        }
        /// <summary>
        /// Creates a representation from repIn and returns the server's copy, or null after a
        /// logged failure. Access and Status travel as integers, users as repeated ids, and
        /// Description only when non-empty. A null repIn throws while the form is built and is not
        /// caught here.
        /// </summary>
        public RepresentationDto createRepresentation(RepresentationDto repIn, ICollection<UserDto> users)
        {
            Logger.WriteLine("createRepresentation");
            PostMethod P = new PostMethod(serverUrl + "/userRest/createRepresentation/", proxySettings);
            P.addParameter("fingerprint", repIn.Fingerprint);
            P.addParameter("name", repIn.Name);
            P.addParameter("nickname", repIn.NickName);
            P.addParameter("access", ((int)repIn.Access).ToString());
            P.addParameter("status", ((int)repIn.Status).ToString());

            // Empty or null descriptions are left out of the form entirely.
            if (!string.IsNullOrEmpty(repIn.Description))
                P.addParameter("description", repIn.Description);

            if (users != null)
            {
                foreach (UserDto user in users)
                {
                    P.addParameter("users", user.Id.ToString());
                }
            }

            RepresentationDto retRep = null;

            try
            {

                httpClient.executeMethod(P);
                retRep = getRepresentationFromXml(P.getResponseBodyAsString());
            }
            catch (System.Exception e)
            {
                Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                if (e.InnerException != null)
                    Logger.WriteLine("Inner Exception: " +
                       e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
            return retRep;
        }
        /// <summary>
        /// Same form as createRepresentation plus the id, sent to the update path; returns the
        /// parsed result or null after a logged failure. An empty Description is not sent at all.
        /// </summary>
        public RepresentationDto updateRepresentation(RepresentationDto repIn, ICollection<UserDto> users)
        {
              Logger.WriteLine("updateRepresentation");
              PostMethod P = new PostMethod(serverUrl + "/userRest/updateRepresentation/", proxySettings);

              P.addParameter("id",repIn.Id.ToString());
              P.addParameter("fingerprint",repIn.Fingerprint);
              P.addParameter("name",repIn.Name);
              P.addParameter("nickname",repIn.NickName);
              P.addParameter("access", ((int)repIn.Access).ToString());
              P.addParameter("status", ((int)repIn.Status).ToString());

              if (!string.IsNullOrEmpty(repIn.Description))
                  P.addParameter("description",repIn.Description);

              if (users != null)
              {
                  foreach (UserDto user in users)
                  {
                      P.addParameter("users", user.Id.ToString());
                  }
              }

              RepresentationDto retRep=null;

            try
            {

                httpClient.executeMethod(P);
                 retRep=getRepresentationFromXml(P.getResponseBodyAsString());
            }
            catch (System.Exception e)
            {
                Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                if (e.InnerException != null)
                    Logger.WriteLine("Inner Exception: " +
                       e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
            return retRep;
        }
        /// <summary>
        /// Invites every address in emails to a representation, each as a repeated emails field in
        /// one POST. A null emails throws before the request and is not caught; a failed request is
        /// only logged, so the caller cannot tell it failed.
        /// </summary>
        public void inviteToRepresentation(long rep_id, ICollection<string> emails)
        {
            Logger.WriteLine("inviteToRepresentation");
            PostMethod P = new PostMethod(serverUrl + "/userRest/inviteToRep", proxySettings);
            P.addParameter("repId", rep_id.ToString());

            foreach(string email in emails)
            {
                 P.addParameter("emails", email);
            }
            try
            {

                httpClient.executeMethod(P);
              
            }
            catch (System.Exception e)
            {
                Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                if (e.InnerException != null)
                    Logger.WriteLine("Inner Exception: " +
                       e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
        }
        /// <summary>
        /// Posts a short text for a representation id; failures are logged and swallowed, and
        /// nothing is returned.
        /// </summary>
        public void shoutOut(long rep_id, string text)
        { 
            Logger.WriteLine("shoutOut");
            PostMethod P = new PostMethod(serverUrl + "/userRest/shoutOut", proxySettings);
            P.addParameter("id", rep_id.ToString());
            P.addParameter("shoutText", text);
            
            try
            {

                httpClient.executeMethod(P);

            }
            catch (System.Exception e)
            {
                Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                if (e.InnerException != null)
                    Logger.WriteLine("Inner Exception: " +
                       e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
        }
        /// <summary>
        /// Asks the server for the latest client version of the named product and returns the
        /// clientVersion text, or "0" when the request or parse fails. A null name throws at
        /// CompareTo and is logged and rethrown.
        /// </summary>
        public string getLastVersion(string name)
        {
            string ret = "0";
            try
            {
                //special case
                if (name.CompareTo("SolidWorks64").Equals(0))
                  name = "SolidWorks";

                Logger.WriteLine("getLastVesrion");
                // After the special-case mapping above, both names send the same query.
                GetMethod G = new GetMethod(serverUrl + "/userRest/getProduct?name="+name, proxySettings);

                try
                {

                    httpClient.executeMethod(G);
                    ret = buildLastVersionXml(G.getResponseBodyAsString());
                }
                catch (System.Exception e)
                {
                    Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
                    if (e.InnerException != null)
                        Logger.WriteLine("Inner Exception: " +
                            e.InnerException.Message + "\n" + e.InnerException.StackTrace);
                }

                return ret;

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

        }
        #endregion
        #region Private methods
        /// <summary>
        /// Returns the text of the first clientVersion element anywhere under the root.
        /// XmlNodeList's indexer returns null when nothing matches, so a missing element throws
        /// NullReferenceException, which is logged and rethrown; getLastVersion then keeps "0".
        /// </summary>
        private string buildLastVersionXml(string xml)
        {
            string result="";
            try
            {
                XmlDocument xmlD = new XmlDocument();
                // XmlResolver is null before loading, as in every parser here, so DTDs or external
                // entities named in the response are not fetched.
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                result = root.GetElementsByTagName("clientVersion")[0].InnerText;

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

            return result;
       
        }
        /// <summary>
        /// Treats each direct child of the root as one representation. The foreach casts every
        /// child to XmlElement, so a comment child would throw, while whitespace is not a child
        /// since XmlDocument drops it by default. A failure in any entry aborts the whole list and
        /// is rethrown.
        /// </summary>
        private List<RepresentationDto> buildRepresentationsFromXml(string xml)
        {
            List<RepresentationDto> ret = new List<RepresentationDto>();

            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                XmlNodeList repNodes = root.ChildNodes;

                foreach (XmlElement repElement in repNodes)
                {
                    try
                    {
                        ret.Add(buildOneRepresenatation(repElement));
                    }
                    catch (System.Exception e)
                    {
                        Logger.WriteLine(e.Message);
                        throw e;
                    }
                }

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

            return ret;
        }
        /// <summary>
        /// Parses a response whose root is itself the representation element, for the
        /// single-representation lookups.
        /// </summary>
        private RepresentationDto buildOneRepresentationFromXml(string xml)
        {
            RepresentationDto ret = null;

            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;
                ret = buildOneRepresenatation(root);
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

            return ret;
        }
        /// <summary>
        /// Collects every discussion element at any depth under the root. Unlike the other list
        /// builders it never throws: a bad entry is logged and skipped, and a document that fails
        /// to load is logged and yields whatever was collected, usually an empty list.
        /// </summary>
        private List<DiscussionDto> buildDiscussionsFromXml(string xml)
        {
            List<DiscussionDto> ret = new List<DiscussionDto>();

            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                XmlNodeList discussionNodes = root.GetElementsByTagName("discussion");

                foreach (XmlElement discusElement in discussionNodes)
                {
                    try
                    {
                        ret.Add(buildOneDiscussion(discusElement));
                    }
                    catch (System.Exception e)
                    {
                        Logger.WriteLine(e.Message);

                    }

                }                
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
              
            }
            return ret;
        }
        /// <summary>
        /// Builds one EventDto per event element found at any depth; any bad event makes the whole
        /// call throw, which getUpdates catches before the cursor moves.
        /// </summary>
        private List<EventDto> buildEventsFromXml(string xml)
        {
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                List<EventDto> retL = new List<EventDto>();

                XmlNodeList eventNodes = root.GetElementsByTagName("event");

                foreach (XmlElement eventElement in eventNodes)
                {
                    retL.Add(buildOneEvent(eventElement));
                }
                return retL;

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

        }
        /// <summary>
        /// Same parsing as buildOneRepresentationFromXml, used by createRepresentation and
        /// updateRepresentation.
        /// </summary>
        private RepresentationDto getRepresentationFromXml(string xml)
        {
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;
                return buildOneRepresenatation(root);
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

        }
        /// <summary>
        /// Parses a response whose root is one discussion; used by getDiscussionById and both
        /// createDiscussion overloads.
        /// </summary>
        private DiscussionDto getDiscussionFromXml(string xml)
        {
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;
                return buildOneDiscussion(root);
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

        }
        /// <summary>
        /// Maps one discussion element to a DiscussionDto. GetElementsByTagName searches all
        /// descendants in document order, so [0] reads the discussion's own value only when it
        /// comes before any nested user, attachment or context object with the same tag. Missing
        /// required elements make the indexer return null, and the resulting exception is logged
        /// and rethrown. unViewed, owner and dueDate are optional.
        /// </summary>
        private DiscussionDto buildOneDiscussion(XmlElement dElement)
        {
            try
            {

                DiscussionDto retDiscus = new DiscussionDto();

                retDiscus.Title = dElement.GetElementsByTagName("title")[0].InnerText;
                string id = dElement.GetElementsByTagName("id")[0].InnerText;
                retDiscus.Id = long.Parse(id);

                string pb = dElement.GetElementsByTagName("publicFlag")[0].InnerText;
                // bool.Parse accepts "true" or "false" in any letter case; any other text throws
                // and fails the discussion.
                retDiscus.PublicFlag = bool.Parse(pb);

                try {
                    string uv = dElement.GetElementsByTagName("unViewed")[0].InnerText;
                    // The server sends unViewed, so Viewed is its negation: unViewed=true gives
                    // Viewed=false.
                    retDiscus.Viewed = !bool.Parse(uv);
                } catch {
                    retDiscus.Viewed = true; // если старый сервер и не присылает данных, то старая дискуссия
                }

                PostDto post = new PostDto();
                retDiscus.Post = post;

                post.Body = dElement.GetElementsByTagName("body")[0].InnerText;

                string d = dElement.GetElementsByTagName("dateCreated")[0].InnerText;

                // Milliseconds to DateTime: for d = 60000, 60000 × 10,000 = 600,000,000 ticks are
                // added to TicksFrom1970, one minute after the epoch.
                post.DateCreated = new DateTime(TimeSpan.TicksPerMillisecond * long.Parse(d) + TicksFrom1970);

                d = dElement.GetElementsByTagName("lastModified")[0].InnerText;
                post.DateUpdated = new DateTime(TimeSpan.TicksPerMillisecond * long.Parse(d) + TicksFrom1970);



                // The author is the first user element inside the first author element; if either
                // is missing, the call on null throws.
                XmlElement xml_user = (XmlElement)((XmlElement)dElement.GetElementsByTagName("author")[0]).GetElementsByTagName("user")[0];
                post.Author = getUserFromElement(xml_user);

                #region Attachments
                                
                    // The attachments element itself is required, but an empty one leaves
                    // post.Attachments unset rather than an empty list.
                    XmlNodeList xml_atts = dElement.GetElementsByTagName("attachments")[0].ChildNodes;

                    if (xml_atts != null && xml_atts.Count > 0)
                    {
                        post.Attachments = buildAttachmentsFromXml(xml_atts);
                    }
                #endregion

                #region ContextObject
                XmlNodeList xmlCOs = dElement.GetElementsByTagName("contextObjects")[0].ChildNodes;

                if (xmlCOs != null && xmlCOs.Count > 0)
                {
                    // The first child becomes the single ContextObject; the loop below then adds
                    // every child, that first one included, to ContextObjects.
                    XmlElement coE = (XmlElement)xmlCOs[0];

                    ContextObjectDto co = new ContextObjectDto();
                    retDiscus.ContextObject = co;

                    string ID = coE.GetElementsByTagName("id")[0].InnerText;
                    co.Id = long.Parse(ID);

                    co.Uri = coE.GetElementsByTagName("uri")[0].InnerText;

                    co.Type = coE.GetElementsByTagName("type")[0].InnerText;

                    co.Description = coE.GetElementsByTagName("description")[0].InnerText;

                    retDiscus.ContextObjects = new List<ContextObjectDto>();

                    // foreach casts each child to XmlElement; a non-element child throws.
                    foreach (XmlElement xc in xmlCOs)
                    {
                        ContextObjectDto c = new ContextObjectDto();

                        ID = xc.GetElementsByTagName("id")[0].InnerText;
                        c.Id = int.Parse(ID);

                        c.Uri = xc.GetElementsByTagName("uri")[0].InnerText;

                        c.Type = xc.GetElementsByTagName("type")[0].InnerText;

                        c.Description = xc.GetElementsByTagName("description")[0].InnerText;

                        retDiscus.ContextObjects.Add(c);

                    }    
                }                
                #endregion               

                #region Users
                // Each child of participants is read as a full user; an empty participants element
                // gives an empty list, never null.
                XmlNodeList users = dElement.GetElementsByTagName("participants")[0].ChildNodes;

                ICollection<UserDto> retU = new List<UserDto>();

                foreach (XmlElement xmlUser in users)
                {
                    retU.Add(getUserFromElement(xmlUser));

                }

                retDiscus.Participants = retU;


                #endregion

                string type=dElement.GetElementsByTagName("type")[0].InnerText;
                // Numeric codes become enum values by a plain cast, with no check that the value
                // is defined: "2" gives (DiscussionTypes)2.
                retDiscus.Type = (DiscussionTypes)(int)long.Parse(type);

                string priority = dElement.GetElementsByTagName("priority")[0].InnerText;
                retDiscus.Priority = (DiscussionPriority)(int)long.Parse(priority);

                //owner
                XmlElement xml_owner = (XmlElement)dElement.GetElementsByTagName("owner")[0];
                // Owner is optional, but when present it must contain a user element.
                if (xml_owner != null)
                {
                    xml_owner = (XmlElement)xml_owner.GetElementsByTagName("user")[0];
                    retDiscus.Owner = getUserFromElement(xml_owner);
                }

                //dueDate may be null
                if (dElement.GetElementsByTagName("dueDate")[0] != null)
                {
                    string duedate = dElement.GetElementsByTagName("dueDate")[0].InnerText;

                    // Strips a GMT suffix so the rest can match yyyy-MM-dd exactly; any other
                    // extra characters make ParseExact fail.
                    duedate = duedate.Replace("GMT", "");

                    string format = "yyyy-MM-dd";

                    try
                    {
                        retDiscus.DueDate = DateTime.ParseExact(duedate, format, CultureInfo.InvariantCulture);
                    }
                    catch 
                    { 
                        // An unparseable due date becomes the current local time instead of
                        // failing the whole discussion.
                        retDiscus.DueDate = DateTime.Now;
                    }
                }
                

                string access = dElement.GetElementsByTagName("access")[0].InnerText;
                // Parsed as short, so a value outside -32768..32767 throws and fails the
                // discussion.
                int iaccess = short.Parse(access);

                retDiscus.Access = (DiscussionAccess)iaccess;

                return retDiscus;

            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Builds the event subclass matching eventType: the discussion-related types give a
        /// DiscussionEventDto with an optional discussionId, the shout-out type gives a
        /// ShoutOutEventDto with optional refId, refPage and refName, and others give a plain
        /// EventDto. Common fields are then filled, each only if its element exists. Lookups search
        /// all descendants, so the first user element anywhere in the event becomes its User.
        /// </summary>
        private EventDto buildOneEvent(XmlElement eElement)
        {
            try
            {
                string type = eElement.GetElementsByTagName("eventType")[0].InnerText;
                // The number is cast to the enum without range checks, and the switch below picks
                // the branch by that value.
                EventDto.EventType_e ntype = (EventDto.EventType_e)(int)long.Parse(type);
               
                EventDto retEvent = null;
                switch (ntype)
                {
                    // Created falls through to the shared discussion branch; these seven types are
                    // all built the same way.
                    case EventDto.EventType_e.TYPE_DISCUSSION_CREATED:

                    case EventDto.EventType_e.TYPE_DISCUSSION_UPDATED:
                    case EventDto.EventType_e.TYPE_DISCUSSION_DELETED:
                    case EventDto.EventType_e.TYPE_REPLY_ADDED:
                    case EventDto.EventType_e.TYPE_ATTACHMENT_ADDED:
                    case EventDto.EventType_e.TYPE_USER_ADDED:
                    case EventDto.EventType_e.TYPE_CONTEXT_ADDED:

                        retEvent = new DiscussionEventDto();

                        if (eElement.GetElementsByTagName("discussionId").Count > 0)
                        {
                            string id = eElement.GetElementsByTagName("discussionId")[0].InnerText;
                            ((DiscussionEventDto)retEvent).DiscussionId = long.Parse(id);
                        }


                        break;
                    case EventDto.EventType_e.TYPE_SHOUT_OUT_CREATED:

                        retEvent = new ShoutOutEventDto();

                        if (eElement.GetElementsByTagName("refId").Count > 0)
                        {
                            string id = eElement.GetElementsByTagName("refId")[0].InnerText;
                            ((ShoutOutEventDto)retEvent).RefId = long.Parse(id);
                        }

                        if (eElement.GetElementsByTagName("refPage").Count > 0)
                        {
                            ((ShoutOutEventDto)retEvent).RefPageURL = eElement.GetElementsByTagName("refPage")[0].InnerText;
                        }

                        if (eElement.GetElementsByTagName("refName").Count > 0)
                        {
                            ((ShoutOutEventDto)retEvent).RefName = eElement.GetElementsByTagName("refName")[0].InnerText;
                        }

                        break;
                    default:
                        retEvent = new EventDto();  // a type this client doesn't know keeps the common fields
                        // Debug.Assert acts only in debug builds; release builds continue with the
                        // plain event.
                        Debug.Assert(false, "Unsupported EventDto type");
                        break;
                }
                Debug.Assert(retEvent != null);
                retEvent.Type = ntype;

                if (eElement.GetElementsByTagName("dateCreatedStr").Count > 0)
                {
                    // DateCreated is kept as the server's text, not converted through
                    // TicksFrom1970.
                    retEvent.DateCreated = eElement.GetElementsByTagName("dateCreatedStr")[0].InnerText; 
                }
                if (eElement.GetElementsByTagName("description").Count > 0)
                {
                    retEvent.Description = eElement.GetElementsByTagName("description")[0].InnerText;

                }
                if (eElement.GetElementsByTagName("user").Count > 0)
                {
                    XmlElement xml_user = (XmlElement)eElement.GetElementsByTagName("user")[0];
                    retEvent.User = getUserFromElement(xml_user);
                }

                return retEvent;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Maps a representation element. id, name, nickname, description, fingerprint,
        /// productName, repUrl and access are required; creatorId, unViewed and status are
        /// optional. An access value that is empty or rejected by int.Parse leaves Access at its
        /// default instead of failing the whole representation.
        /// </summary>
        private RepresentationDto buildOneRepresenatation(XmlElement repElement)
        {
            try
            {

                RepresentationDto retRep = new RepresentationDto();

                string id = repElement.GetElementsByTagName("id")[0].InnerText;
                retRep.Id = long.Parse(id);

                if (repElement.GetElementsByTagName("creatorId").Count > 0)
                {
                    string ids = repElement.GetElementsByTagName("creatorId")[0].InnerText;
                    retRep.CreatorId = long.Parse(ids);
                }
                retRep.Name = repElement.GetElementsByTagName("name")[0].InnerText;

                retRep.NickName = repElement.GetElementsByTagName("nickname")[0].InnerText;

                retRep.Description = repElement.GetElementsByTagName("description")[0].InnerText;

                retRep.Fingerprint = repElement.GetElementsByTagName("fingerprint")[0].InnerText;

                retRep.ProductName = repElement.GetElementsByTagName("productName")[0].InnerText;

                retRep.Url = repElement.GetElementsByTagName("repUrl")[0].InnerText;

                try
                {
                    string uv = repElement.GetElementsByTagName("unViewed")[0].InnerText;
                    // Viewed is the negation of unViewed; a missing or unparseable value lands in
                    // the catch below.
                    retRep.Viewed = !bool.Parse(uv);
                }
                catch
                {
                    retRep.Viewed = true; // если старый сервер и не присылает данных, то не новый
                }


                if (repElement.GetElementsByTagName("status").Count > 0)
                {
                    string status = repElement.GetElementsByTagName("status")[0].InnerText;
                    retRep.Status = (DiscussionPriority)(int)long.Parse(status);
                }
                
                string access = repElement.GetElementsByTagName("access")[0].InnerText;

                if (!string.IsNullOrEmpty(access))
                {
                    int iaccess = -1;

                    try
                    {
                        // A number is cast and stored even if the enum does not define it; only
                        // text int.Parse rejects is ignored.
                        iaccess = int.Parse(access);
                        retRep.Access = (RepresentationAccess)iaccess;
                    }
                    catch 
                    {
                    
                    }
                }

                return retRep;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Returns the root's time attribute as text, or an empty string when it has none;
        /// getUpdates stores the result as its next cursor. The body is parsed again here rather
        /// than shared with buildEventsFromXml.
        /// </summary>
        private string getEventTimeFromXml(string xml)
        {
            string res = "";
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                if (root.HasAttributes)
                    if (root.HasAttribute("time"))
                        res = root.GetAttribute("time");
                return res;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
            
        }
        /// <summary>
        /// Builds one AttachmentDto per node; every node must be an element, and one bad attachment
        /// fails the whole list.
        /// </summary>
        private ICollection<AttachmentDto> buildAttachmentsFromXml(XmlNodeList xml_attachs)
        {
            try
            {
                List<AttachmentDto> ret = new List<AttachmentDto>();

                foreach (XmlElement xml_attach in xml_attachs)
                {
                    ret.Add(buildAttachFromXmlElement(xml_attach));
                }
                return ret;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

        }
        /// <summary>
        /// name, title, attachment_type, url and id are all required. FileName receives the
        /// server's name text, while the upload methods read FileName as a local path.
        /// </summary>
        private AttachmentDto buildAttachFromXmlElement(XmlElement xml_attach)
        {
            try
            {
                AttachmentDto r_attach = new AttachmentDto();

                r_attach.FileName = xml_attach.GetElementsByTagName("name")[0].InnerText;
                r_attach.Title = xml_attach.GetElementsByTagName("title")[0].InnerText;
                r_attach.Type = (int)long.Parse(xml_attach.GetElementsByTagName("attachment_type")[0].InnerText);
                r_attach.Url = xml_attach.GetElementsByTagName("url")[0].InnerText;
                r_attach.Id = long.Parse(xml_attach.GetElementsByTagName("id")[0].InnerText);
                
                return r_attach;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }        
        /// <summary>
        /// Parses a response whose root is one reply; used by addReply.
        /// </summary>
        private ReplyDto buildReplyFromXml(string xml)
        {
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                return buildReplyFromXmlElement(root);
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Maps one reply element. author/user, body, id, attachments, dateCreated and lastModified
        /// are required. Unlike buildOneDiscussion, Attachments is always set, to an empty list
        /// when the attachments element has no children. The id lookup searches descendants, so it
        /// reads the reply's own id only when that element comes before the author's user id.
        /// </summary>
        private ReplyDto buildReplyFromXmlElement(XmlElement reply)
        {
            try
            {
                string d = null;
                ReplyDto r = new ReplyDto();

                XmlElement xml_user = (XmlElement)((XmlElement)reply.GetElementsByTagName("author")[0]).GetElementsByTagName("user")[0];

                r.Author = getUserFromElement(xml_user);
                r.Body = reply.GetElementsByTagName("body")[0].InnerText;

                r.Id = long.Parse(reply.GetElementsByTagName("id")[0].InnerText);

                #region Attachments
   

                XmlNodeList xml_atts = reply.GetElementsByTagName("attachments")[0].ChildNodes;


                r.Attachments = buildAttachmentsFromXml(xml_atts);
                #endregion

                

                d = reply.GetElementsByTagName("dateCreated")[0].InnerText;

                // Same epoch conversion as in buildOneDiscussion: milliseconds × 10,000 ticks
                // added to TicksFrom1970.
                r.DateCreated = new DateTime(TimeSpan.TicksPerMillisecond * long.Parse(d) + TicksFrom1970);

                d = reply.GetElementsByTagName("lastModified")[0].InnerText;

                r.DateUpdated = new DateTime(TimeSpan.TicksPerMillisecond * long.Parse(d) + TicksFrom1970);

                return r;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Each direct child of the root is one reply; one bad reply makes the whole call throw,
        /// and getReplies then returns its empty list.
        /// </summary>
        private ICollection<ReplyDto> buildRepliesFromXml(string xml) 
        { 
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                XmlNodeList replyNodes = root.ChildNodes;

                List<ReplyDto> retReplies = new List<ReplyDto>();

                foreach (XmlElement xmlReply in replyNodes)
                {
                    retReplies.Add(buildReplyFromXmlElement(xmlReply));
                }
                return retReplies;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }        
        }
        /// <summary>
        /// Builds reduced users from the root's direct children for getUsers; one bad child fails
        /// the whole list.
        /// </summary>
        private List<UserDto> buildUsersMinFromXml(string xml)
        {
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                XmlNodeList members = root.ChildNodes;

                List<UserDto> retU = new List<UserDto>();

                foreach (XmlElement xmlUser in members)
                {
                    retU.Add(getUserMinFromElement(xmlUser));
                }
                return retU;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }

        }
        /// <summary>
        /// Full-user counterpart used by getRepParticipants: each child must carry id, username,
        /// userRealName, email and type.
        /// </summary>
        private List<UserDto> buildUsersFromXml(string xml)
        {
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                XmlNodeList members = root.ChildNodes;

                List<UserDto> retU = new List<UserDto>();

                foreach (XmlElement xmlUser in members)
                {
                    retU.Add(getUserFromElement(xmlUser));
                }
                return retU;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
                
            }
                
        }            
        /// <summary>
        /// Reads the root element itself as one full user, for whoAmI.
        /// </summary>
        private UserDto buildUserFromXml(string xml)
        {
            try
            {
                XmlDocument xmlD = new XmlDocument();
                xmlD.XmlResolver = null;
                xmlD.LoadXml(xml);

                XmlElement root = xmlD.DocumentElement;

                return getUserFromElement(root);
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Reads id, userRealName and type only; Username and Email stay unset. The type text maps
        /// emailUser to email_user and everything else, selvezaUser or unknown, to selveza_user.
        /// </summary>
        private UserDto getUserMinFromElement(XmlElement element)
        {
            try
            {
                UserDto retU = new UserDto();

                string id = element.GetElementsByTagName("id")[0].InnerText;
                retU.Id = long.Parse(id);

                retU.UserRealName = element.GetElementsByTagName("userRealName")[0].InnerText;


                string type = element.GetElementsByTagName("type")[0].InnerText;

                if (type == "selvezaUser")
                {
                    retU.Type = UserDto.userType.selveza_user;
                }
                else if (type == "emailUser")
                {
                    retU.Type = UserDto.userType.email_user;
                }
                else
                {
                    retU.Type = UserDto.userType.selveza_user;
                }
                return retU;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        /// <summary>
        /// Full user: id, username, userRealName, email and type are all required, so one missing
        /// element throws. Type mapping matches getUserMinFromElement, with exact, case-sensitive
        /// string comparison.
        /// </summary>
        private UserDto getUserFromElement(XmlElement element)
        {
            try
            { 
                UserDto retU = new UserDto();

                string id = element.GetElementsByTagName("id")[0].InnerText;
                retU.Id = long.Parse(id);

                retU.Username = element.GetElementsByTagName("username")[0].InnerText;

                retU.UserRealName = element.GetElementsByTagName("userRealName")[0].InnerText;

                retU.Email = element.GetElementsByTagName("email")[0].InnerText;

                string type=element.GetElementsByTagName("type")[0].InnerText;

                if(type=="selvezaUser")
                {
                    retU.Type=UserDto.userType.selveza_user;
                }
                else if(type=="emailUser")
                {
                    retU.Type=UserDto.userType.email_user;
                }
                else
                {
                    retU.Type=UserDto.userType.selveza_user;
                }
                return retU;
            }
            catch (Exception e)
            {
                Logger.WriteLine(e.Message);
                throw e;
            }
        }
        #endregion
    }
}
