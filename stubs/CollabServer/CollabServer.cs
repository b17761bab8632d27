// A stand-in for the collaboration server that DtoRest talks to, which can't be had here: a small
// in-memory replacement that answers the paths, form fields and XML that
// src/HttpDtoDiscussionService.cs sends and reads. Accounts and product versions come from seed.txt.
// Its one argument is the base address it serves, such as http://127.0.0.1:8080/collaboration/
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace CollabServer
{
    /// <summary>
    /// Serves discussion and representation calls from memory over HttpListener. Start runs a
    /// background loop that hands each request in turn to Handle, which takes the first two path
    /// segments after the base path as the call name and the third as its argument. A login/auth
    /// call checks a Basic Authorization header against the users that the constructor reads from
    /// seed.txt and sets a session cookie; every other call needs that cookie, or gets 401. Answer
    /// reads the form from a POST body (URL-encoded, or multipart with the file part kept in the
    /// shared file and fileName fields) or from the query string, changes the in-memory lists, and
    /// returns an XElement sent as XML, a byte array sent as a download, or null for an empty body.
    /// A NotFoundException gives 404 and any other exception 500, while most changes also go
    /// through Record, whose strictly rising times let the events call return only what came after
    /// the time a client passes back.
    /// </summary>
    public class User
    {
        public long Id;
        public string Username, Password, RealName, Email, Type;
    }

    public class Attachment
    {
        public long Id;
        public int Type;
        public string Name, Title;
        public byte[] Data;
    }

    public class ContextObject
    {
        public long Id;
        public string Uri, Description, Type;
    }

    public class Item
    {
        public long Id, Created, Modified;
        public User Author;
        public string Body;
        public List<Attachment> Attachments = new List<Attachment>();
    }

    public class Discussion : Item
    {
        public string Title, DueDate;
        public bool PublicFlag, Archived;
        public int Access, Type, Priority;
        public User Owner;
        public List<User> Participants = new List<User>();
        public List<Item> Replies = new List<Item>();
        public List<ContextObject> ContextObjects = new List<ContextObject>();
        public HashSet<User> Viewers = new HashSet<User>();
    }

    public class Representation
    {
        public long Id, CreatorId;
        public string Name, NickName, Description, Fingerprint;
        public int Status, Access;
        public List<User> Participants = new List<User>();
        public Dictionary<string, string> Files = new Dictionary<string, string>();
    }

    class NotFoundException : Exception
    {
    }

    public class Server
    {
        readonly HttpListener listener = new HttpListener();
        readonly string basePath;
        readonly List<User> users = new List<User>();
        readonly Dictionary<string, string> products = new Dictionary<string, string>();
        readonly Dictionary<string, User> sessions = new Dictionary<string, User>();
        readonly List<Discussion> discussions = new List<Discussion>();
        readonly List<Representation> representations = new List<Representation>();
        readonly Dictionary<long, Attachment> files = new Dictionary<long, Attachment>();
        readonly List<KeyValuePair<long, XElement>> events = new List<KeyValuePair<long, XElement>>();
        long lastId, lastTime;

        // Set for each request; requests are answered one at a time.
        string root, fileName;
        byte[] file;

        public Server(string prefix)
        {
            listener.Prefixes.Add(prefix);
            basePath = prefix.Substring(prefix.IndexOf('/', prefix.IndexOf("//") + 2));
            string seed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.txt");
            foreach (string line in File.ReadAllLines(seed))
            {
                string[] f = line.Split('|');
                if (f[0] == "user")
                    users.Add(new User { Id = ++lastId, Username = f[1], Password = f[2], RealName = f[3], Email = f[4], Type = "selvezaUser" });
                else if (f[0] == "product")
                    products[f[1]] = f[2];
            }
        }

        public static void Main(string[] args)
        {
            new Server(args[0]).Start();
            Console.WriteLine("Collaboration server stand-in at " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Thread loop = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Handle(context);
                }
            });
            loop.IsBackground = true;
            loop.Start();
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest req = context.Request;
            HttpListenerResponse res = context.Response;
            try
            {
                root = req.Url.GetLeftPart(UriPartial.Authority) + basePath;
                string[] path = req.Url.AbsolutePath.Substring(basePath.Length).Split('/');
                string call = path[0] + "/" + (path.Length > 1 ? path[1] : "");
                User caller = call == "login/auth" ? SignIn(req, res) : Session(req);
                if (caller == null)
                {
                    res.StatusCode = 401;
                }
                else
                {
                    object answer = Answer(call, path.Length > 2 ? path[2] : "", caller, req);
                    byte[] body = answer as byte[] ?? Encoding.UTF8.GetBytes(answer == null ? "" : ((XElement)answer).ToString(SaveOptions.DisableFormatting));
                    res.ContentType = answer is byte[] ? "application/octet-stream" : "text/xml; charset=utf-8";
                    res.OutputStream.Write(body, 0, body.Length);
                }
            }
            catch (NotFoundException)
            {
                res.StatusCode = 404;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                res.StatusCode = 500;
            }
            res.Close();
        }

        User SignIn(HttpListenerRequest req, HttpListenerResponse res)
        {
            string auth = req.Headers["Authorization"] ?? "";
            string[] login = auth.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).Split(new[] { ':' }, 2) : new string[2];
            User user = users.FirstOrDefault(u => u.Password != null && u.Username == login[0] && u.Password == login[1]);
            if (user != null)
            {
                string token = Guid.NewGuid().ToString("N");
                sessions[token] = user;
                res.AppendHeader("Set-Cookie", "session=" + token + "; Path=/");
            }
            return user;
        }

        User Session(HttpListenerRequest req)
        {
            Cookie cookie = req.Cookies["session"];
            User user;
            return cookie != null && sessions.TryGetValue(cookie.Value, out user) ? user : null;
        }

        object Answer(string call, string arg, User caller, HttpListenerRequest req)
        {
            NameValueCollection f = req.HttpMethod == "POST" ? ReadForm(req) : req.QueryString;
            Discussion d;
            Representation r;
            switch (call)
            {
                case "login/auth":
                case "userRest/whoAmI":
                    return UserXml(caller);
                case "userRest/getContactsMin":
                    return new XElement("users", users.Where(u => u != caller).Select(u => new XElement("user",
                        new XElement("id", u.Id), new XElement("userRealName", u.RealName), new XElement("type", u.Type))));
                case "discussionRest/create":
                    d = new Discussion { Id = ++lastId, Author = caller, Created = Now() };
                    Apply(d, f, caller);
                    discussions.Add(d);
                    Record(0, caller, d.Title, new XElement("discussionId", d.Id));
                    return DiscussionXml(d, caller);
                case "discussionRest/get":
                    if (arg != "")
                        return DiscussionXml(Find(arg), caller);
                    return DiscussionsXml(Visible(caller).Take(f["max"] == null ? int.MaxValue : int.Parse(f["max"])), caller);
                case "discussionRest/getByType":
                    return DiscussionsXml(Visible(caller).Where(x => x.ContextObjects.Any(o => o.Type == f["type"])), caller);
                case "discussionRest/update":
                    d = Find(arg);
                    Apply(d, f, caller);
                    Record(1, caller, d.Title, new XElement("discussionId", d.Id));
                    return null;
                case "discussionRest/delete":
                    d = Find(arg);
                    discussions.Remove(d);
                    Record(2, caller, d.Title, new XElement("discussionId", d.Id));
                    return null;
                case "discussionRest/archive":
                    Find(arg).Archived = true;
                    return null;
                case "userRest/discussionViewed":
                    Find(arg).Viewers.Add(caller);
                    return null;
                case "discussionRest/addReply":
                case "discussionRest/addReplyWithAttachmets":
                    d = Find(arg);
                    Item reply = new Item { Id = ++lastId, Author = caller, Body = f["body"], Created = Now() };
                    reply.Modified = reply.Created;
                    if (file != null)
                        reply.Attachments.Add(NewAttachment(f));
                    d.Replies.Add(reply);
                    Changed(d, caller);
                    Record(3, caller, reply.Body, new XElement("discussionId", d.Id));
                    return ReplyXml(reply);
                case "discussionRest/getReplies":
                    return new XElement("replies", Find(arg).Replies.Select(ReplyXml));
                case "discussionRest/addAttachment":
                    d = Find(arg);
                    Attachment attachment = NewAttachment(f);
                    (f["replyAttachment"] == "1" ? d.Replies.Last() : d).Attachments.Add(attachment);
                    Changed(d, caller);
                    Record(4, caller, attachment.Name, new XElement("discussionId", d.Id));
                    return null;
                case "discussionRest/addContextObject":
                    d = Find(arg);
                    d.ContextObjects.Add(new ContextObject { Id = ++lastId, Uri = f["uri"], Description = f["description"], Type = f["type"] });
                    Record(6, caller, f["uri"], new XElement("discussionId", d.Id));
                    return null;
                case "userRest/invite":
                    d = Find(f["discussionId"]);
                    User invited = ByEmail(f["email"]);
                    if (!d.Participants.Contains(invited))
                        d.Participants.Add(invited);
                    Record(5, caller, invited.Email, new XElement("discussionId", d.Id));
                    return null;
                case "discussionRest/events":
                    long since = arg == "" ? 0 : long.Parse(arg);
                    List<KeyValuePair<long, XElement>> news = events.Where(e => e.Key > since).ToList();
                    return new XElement("events", new XAttribute("time", news.Count > 0 ? news.Last().Key.ToString() : arg), news.Select(e => e.Value));
                case "userRest/createRepresentation":
                    r = new Representation { Id = ++lastId, CreatorId = caller.Id };
                    Apply(r, f, caller);
                    representations.Add(r);
                    return RepresentationXml(r);
                case "userRest/updateRepresentation":
                    r = FindRepresentation(f["id"]);
                    Apply(r, f, caller);
                    return RepresentationXml(r);
                case "userRest/getRep":
                    return RepresentationXml(FindRepresentation(arg));
                case "userRest/getReps":
                    return new XElement("representations", representations.Where(x => x.CreatorId == caller.Id || x.Participants.Contains(caller) || x.Access == 1).Select(RepresentationXml));
                case "userRest/getRepByFingerprint":
                    return RepresentationXml(Found(representations.FirstOrDefault(x => x.Fingerprint == f["fingerprint"])));
                case "userRest/replaceRepFingerprint":
                    FindRepresentation(f["id"]).Fingerprint = f["fingerprint"];
                    return null;
                case "userRest/addFileToPart":
                    FindRepresentation(f["id"]).Files[f["fingerprint"]] = f["name"];
                    return null;
                case "userRest/shoutOut":
                    r = FindRepresentation(f["id"]);
                    Record(10, caller, f["shoutText"], new XElement("refId", r.Id), new XElement("refPage", RepresentationUrl(r)), new XElement("refName", r.Name));
                    return null;
                case "userRest/getRepresentationParticipants":
                    return new XElement("users", FindRepresentation(arg).Participants.Select(UserXml));
                case "userRest/inviteToRep":
                    r = FindRepresentation(f["repId"]);
                    r.Participants = r.Participants.Union(f.GetValues("emails").Select(ByEmail)).ToList();
                    return null;
                case "userRest/getRepsForDiscussion":
                    d = Find(f["discussionId"]);
                    return new XElement("representations", representations.Where(x => d.ContextObjects.Any(o => o.Uri == x.Fingerprint)).Select(RepresentationXml));
                case "userRest/getProduct":
                    return new XElement("product", new XElement("clientVersion", Found(products.ContainsKey(f["name"]) ? products[f["name"]] : null)));
                case "attachment/get":
                    Attachment stored;
                    if (files.TryGetValue(long.Parse(arg), out stored))
                        return stored.Data;
                    break;
            }
            throw new NotFoundException();
        }

        // Sets what the create and update forms carry; the older create form sends publicFlag
        // and users that may be ids, usernames or e-mails.
        void Apply(Discussion d, NameValueCollection f, User caller)
        {
            d.Title = f["title"];
            d.Body = f["body"];
            d.PublicFlag = f["publicFlag"] != null && bool.Parse(f["publicFlag"]);
            d.Access = f["access"] != null ? int.Parse(f["access"]) : d.PublicFlag ? 1 : 2;
            d.Type = int.Parse(f["type"] ?? "0");
            d.Priority = int.Parse(f["priority"] ?? "0");
            d.Owner = f["owner"] != null ? Resolve(f["owner"]) : null;
            d.DueDate = f["dueDate"] == null || f["dueDate"].StartsWith("0001") ? null : f["dueDate"];
            d.Participants = (f.GetValues("users") ?? new string[0]).Select(Resolve).Distinct().ToList();
            Changed(d, caller);
        }

        // After a change, only the user who made it has viewed the discussion.
        void Changed(Discussion d, User caller)
        {
            d.Modified = Now();
            d.Viewers.Clear();
            d.Viewers.Add(caller);
        }

        // Sets what the create and update forms of a representation carry; the caller takes part.
        void Apply(Representation r, NameValueCollection f, User caller)
        {
            r.Fingerprint = f["fingerprint"];
            r.Name = f["name"];
            r.NickName = f["nickname"];
            r.Description = f["description"];
            r.Access = int.Parse(f["access"]);
            r.Status = int.Parse(f["status"]);
            r.Participants = (f.GetValues("users") ?? new string[0]).Select(Resolve).Union(new[] { caller }).ToList();
        }

        static T Found<T>(T item) where T : class
        {
            if (item == null)
                throw new NotFoundException();
            return item;
        }

        Discussion Find(string id)
        {
            return Found(discussions.FirstOrDefault(x => x.Id.ToString() == id));
        }

        Representation FindRepresentation(string id)
        {
            return Found(representations.FirstOrDefault(x => x.Id.ToString() == id));
        }

        IEnumerable<Discussion> Visible(User caller)
        {
            return discussions.Where(d => !d.Archived && (d.Author == caller || d.Owner == caller || d.Participants.Contains(caller) || d.Access == 1))
                .OrderByDescending(d => d.Id);
        }

        User Resolve(string name)
        {
            return users.FirstOrDefault(u => u.Id.ToString() == name || u.Username == name) ?? ByEmail(name);
        }

        // The user with that e-mail; an unknown e-mail becomes a new user.
        User ByEmail(string email)
        {
            User user = users.FirstOrDefault(u => u.Email == email);
            if (user == null)
                users.Add(user = new User { Id = ++lastId, Username = email, RealName = email, Email = email, Type = "emailUser" });
            return user;
        }

        Attachment NewAttachment(NameValueCollection f)
        {
            Attachment a = new Attachment { Id = ++lastId, Name = fileName.Substring(fileName.LastIndexOfAny(new[] { '/', '\\' }) + 1), Title = f["attachmenttitle"], Type = int.Parse(f["attachment_type"] ?? "0"), Data = file };
            files[a.Id] = a;
            return a;
        }

        // Events are numbered as EventDto.EventType_e numbers them; each has a time after all
        // those before it.
        void Record(int type, User user, string description, params XElement[] refs)
        {
            lastTime = Math.Max(Now(), lastTime + 1);
            events.Add(new KeyValuePair<long, XElement>(lastTime, new XElement("event", new XElement("eventType", type), refs,
                new XElement("description", description), new XElement("dateCreatedStr", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")), UserXml(user))));
        }

        static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        NameValueCollection ReadForm(HttpListenerRequest req)
        {
            MemoryStream body = new MemoryStream();
            req.InputStream.CopyTo(body);
            file = null;
            fileName = null;
            if (!req.ContentType.StartsWith("multipart/form-data"))
                return HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body.ToArray()));

            // Parts are split at CRLF--boundary; the body's first boundary has no CRLF before it.
            NameValueCollection f = new NameValueCollection();
            byte[] data = new byte[] { 13, 10 }.Concat(body.ToArray()).ToArray();
            byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + req.ContentType.Substring(req.ContentType.IndexOf("boundary=") + 9));
            for (int at = IndexOf(data, delimiter, 0), next; at >= 0 && (next = IndexOf(data, delimiter, at + 1)) >= 0; at = next)
            {
                int start = at + delimiter.Length;
                int content = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), start) + 4;
                string head = Encoding.UTF8.GetString(data, start, content - start);
                byte[] value = data.Skip(content).Take(next - content).ToArray();
                Match name = Regex.Match(head, "filename=\"([^\"]*)\"");
                if (name.Success)
                {
                    fileName = name.Groups[1].Value;
                    file = value;
                }
                else
                {
                    f.Add(Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value, Encoding.UTF8.GetString(value));
                }
            }
            return f;
        }

        static int IndexOf(byte[] data, byte[] part, int from)
        {
            for (int i = from; i <= data.Length - part.Length; i++)
            {
                int j = 0;
                while (j < part.Length && data[i + j] == part[j])
                    j++;
                if (j == part.Length)
                    return i;
            }
            return -1;
        }

        static XElement UserXml(User u)
        {
            return new XElement("user", new XElement("id", u.Id), new XElement("username", u.Username),
                new XElement("userRealName", u.RealName), new XElement("email", u.Email), new XElement("type", u.Type));
        }

        XElement AttachmentXml(Attachment a)
        {
            return new XElement("attachment", new XElement("id", a.Id), new XElement("name", a.Name), new XElement("title", a.Title),
                new XElement("attachment_type", a.Type), new XElement("url", root + "attachment/get/" + a.Id));
        }

        XElement ReplyXml(Item r)
        {
            return new XElement("reply", new XElement("id", r.Id), new XElement("body", r.Body), new XElement("dateCreated", r.Created),
                new XElement("lastModified", r.Modified), new XElement("author", UserXml(r.Author)),
                new XElement("attachments", r.Attachments.Select(AttachmentXml)));
        }

        // A record's own fields come before its nested users, attachments and context objects,
        // since the client takes the first element of each name.
        XElement DiscussionXml(Discussion d, User caller)
        {
            return new XElement("discussion", new XElement("id", d.Id), new XElement("title", d.Title), new XElement("body", d.Body),
                new XElement("publicFlag", d.PublicFlag), new XElement("unViewed", !d.Viewers.Contains(caller)),
                new XElement("dateCreated", d.Created), new XElement("lastModified", d.Modified), new XElement("type", d.Type),
                new XElement("priority", d.Priority), new XElement("access", d.Access),
                d.DueDate == null ? null : new XElement("dueDate", d.DueDate),
                new XElement("author", UserXml(d.Author)), d.Owner == null ? null : new XElement("owner", UserXml(d.Owner)),
                new XElement("participants", d.Participants.Select(UserXml)),
                new XElement("attachments", d.Attachments.Select(AttachmentXml)),
                new XElement("contextObjects", d.ContextObjects.Select(o => new XElement("contextObject", new XElement("id", o.Id),
                    new XElement("uri", o.Uri), new XElement("type", o.Type), new XElement("description", o.Description)))));
        }

        string RepresentationUrl(Representation r)
        {
            return root + "userRest/getRep/" + r.Id;
        }

        // Nothing the client sends names a product, so productName is empty.
        XElement RepresentationXml(Representation r)
        {
            return new XElement("representation", new XElement("id", r.Id), new XElement("creatorId", r.CreatorId),
                new XElement("name", r.Name), new XElement("nickname", r.NickName), new XElement("description", r.Description),
                new XElement("fingerprint", r.Fingerprint), new XElement("productName", ""), new XElement("repUrl", RepresentationUrl(r)),
                new XElement("status", r.Status), new XElement("access", r.Access));
        }

        XElement DiscussionsXml(IEnumerable<Discussion> list, User caller)
        {
            return new XElement("discussions", list.Select(d => DiscussionXml(d, caller)));
        }
    }
}
