using System;
using System.Text;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Web;
using System.Collections.Generic;

namespace DtoRest {
	public class ProxySettings {
		/// <summary>
		/// proxyHost null means no proxy; login and password are used only when both are set.
		/// </summary>
		public string proxyHost;
		public ushort proxyPort;
		public string proxyLogin;
		public string proxyPassword;
	}

	public abstract class HttpMethod  // this is an abstract class for all other http methods (get,post,multipart/post)
	{
		/// <summary>
		/// Static, so every request in the process shares one cookie store, including session
		/// cookies.
		/// </summary>
		private static CookieContainer cookies = new CookieContainer();  // my cookie container!!! it contains all the cookies from the server, they are updated on every request and reach response
		protected HttpWebRequest req;
		protected HttpWebResponse res;
		protected ProxySettings proxySettings;

		protected bool showResponse = false;  // set to true to print content of response to the log

		protected struct Param  // struct for a single parameter used in POST and MULTIPART/POST
		{
			internal string key;
			internal string value;

			internal Param(string key, string value) {
				this.key=key;
				this.value=value;
			}
		}

		protected List<HttpMethod.Param> parameters=new List<Param>();  // parameters to send in this request
		protected string responseBodyAsString="";

		/// <summary>
		/// Each instance wraps one HttpWebRequest, so a method object can be executed only once.
		/// </summary>
		protected HttpMethod(string uri) {	// constructor sets uri, sets and updates cookie, disables 100 expect
			req=(HttpWebRequest) WebRequest.Create(uri);

			req.CookieContainer=cookies;
			// This is a process-wide setting, so it turns off 100-continue for every request in
			// the process, not just this one.
			System.Net.ServicePointManager.Expect100Continue = false;	// disables 100Expect using "Hack", at JIGSAW there is a problem with 100 continue -- its resolved this way

			IWebProxy proxy = req.Proxy;  // get the IWebProxy interface
			if (proxy != null) {
				Logger.WriteLine("Proxy: " + proxy.GetProxy(req.RequestUri));
			}
		}

		public void addParameter(string key, string value) {  // add param to send in POST or Multipart/POST request
			parameters.Add(new Param(key, value));
		}

		public void execute(string username, string password) {	// execute for requests requiring autentication, adds auth header to request
			req.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; .NET CLR 1.0.3)";  // there is some JIGSAW hack to set this correctly
			req.Credentials = new NetworkCredential(username, password); // set credentials via apis
			// The header is set explicitly so the credentials go on the first request instead of
			// only after a challenge.
			req.Headers["Authorization"] = "Basic "+Convert.ToBase64String(new UTF8Encoding().GetBytes(username+":"+password));  // set credentials explicitly
			req.KeepAlive = false;

			try {
				// An environment variable, when set, replaces the fixed user agent string.
				String userAgentOverride = Environment.GetEnvironmentVariable("selveza_UserAgent");
				if (userAgentOverride != null)
					req.UserAgent = userAgentOverride;
			} catch (Exception e) {
				Logger.WriteLine("Exception: " + e.Message + "\n" + e.StackTrace);
			}

			execute();
		}

		/// <summary>
		/// Throws on non-success status codes from GetResponse; responseBodyAsString then keeps its
		/// previous value.
		/// </summary>
		public void execute() {  // execute method using current configuration, request and response info goes to the log
			req.KeepAlive = false;
			// Must run before GetResponse, since the body has to be written before the request is
			// sent.
			writeRequest();  // write request to server, using new api (must flush etc to use this)

			Logger.WriteLine("\n ==> request ("+req.Method+"): "+req.RequestUri);
			res=(HttpWebResponse) req.GetResponse();  // get response from the server
			StreamReader reader = new StreamReader(res.GetResponseStream());
			string xmlString = reader.ReadToEnd();
			reader.Close();  // closing the stream frees the connection for the next request

			Logger.WriteLine(" >== response ("+res.StatusDescription+")");

			if (showResponse) {
				Logger.WriteLine("---------XML---------XML---------XML---------");
				Logger.WriteLine(xmlString+"\n");
				Logger.WriteLine("---------XML---------XML---------XML---------");
			}

			responseBodyAsString=xmlString;
			// Stores the response cookies in the shared container so later requests send them.
			cookies.Add(req.RequestUri, res.Cookies);  // Cookies need updating after each response
		}

		protected virtual void writeRequest() {
			// do nothing
		}

		/// <summary>
		/// Valid only after execute has succeeded; before that res is null.
		/// </summary>
		public int getStatusCode() {
			return (int) res.StatusCode;
		}

		public string getResponseBodyAsString() {
			return responseBodyAsString;
		}

		public void logResponse(bool log) {
			showResponse=log;
		}
	}

	class GetMethod : HttpMethod {  // http get request
		public GetMethod(string uri, ProxySettings proxy)
			: base(uri) {
			req.Method="GET";

            this.proxySettings = proxy;
            // A null ProxySettings throws here. Setting Proxy to null bypasses any system proxy.
            if (proxySettings.proxyHost != null)
            {
                WebProxy proxyData = new WebProxy("http://" + proxySettings.proxyHost + ":" + proxySettings.proxyPort);
                if (proxySettings.proxyLogin != null && proxySettings.proxyPassword != null)
                {
                    proxyData.Credentials = new NetworkCredential(proxySettings.proxyLogin, proxySettings.proxyPassword);
                }
                req.Proxy = proxyData;
            }
            else
            {
                req.Proxy = null;
            }
		}
	}

	class PostMethod : HttpMethod {  // http post request
        public PostMethod(string uri, ProxySettings proxy)
			: base(uri) {
			req.Method="POST";
            this.proxySettings = proxy;
            if (proxySettings.proxyHost != null)
            {
                WebProxy proxyData = new WebProxy("http://" + proxySettings.proxyHost + ":" + proxySettings.proxyPort);
                if (proxySettings.proxyLogin != null && proxySettings.proxyPassword != null)
                {
                    proxyData.Credentials = new NetworkCredential(proxySettings.proxyLogin, proxySettings.proxyPassword);
                }
                req.Proxy = proxyData;
            }
            else
            {
                req.Proxy = null;
            }
		}

		protected override void writeRequest() {  // in a post request, write key=value to the stream
			req.ContentType="application/x-www-form-urlencoded";
			req.Headers.Add("Accept-Language", "en-us");

			string requestBody="";

			foreach (Param p in parameters) {  // for each parameter in the parameters field, add URL encoded string to request string
				// Each pair gets a leading "&", so the body starts with "&", e.g. "&a=1&b=x%20y";
				// keys are not URL encoded.
				requestBody+="&"+p.key+"="+HttpUtility.UrlEncode(p.value);
			}

			// The length is in characters, which matches bytes only because the body is written as
			// ASCII and values are URL encoded.
			req.ContentLength=requestBody.Length;

			StreamWriter requestStream=new StreamWriter(req.GetRequestStream(), Encoding.ASCII);
			requestStream.Write(requestBody);
			requestStream.Close();
		}
	}

	class MultipartPostMethod : HttpMethod {
		private FileInfo fileInfo=null;

		public MultipartPostMethod(string uri, ProxySettings proxy)
			: base(uri) {
			req.Method="POST";
            this.proxySettings = proxy;
            if (proxySettings.proxyHost != null)
            {
                WebProxy proxyData = new WebProxy("http://" + proxySettings.proxyHost + ":" + proxySettings.proxyPort);
                if (proxySettings.proxyLogin != null && proxySettings.proxyPassword != null)
                {
                    proxyData.Credentials = new NetworkCredential(proxySettings.proxyLogin, proxySettings.proxyPassword);
                }
                req.Proxy = proxyData;
            }
            else
            {
                req.Proxy = null;
            }
		}

		/// <summary>
		/// The key is ignored and only one file is kept; a second call replaces the first.
		/// </summary>
		public void addParameter(string key, FileInfo fi) {  // overload of addParameter from parent class
			fileInfo=fi;
		}

		protected override void writeRequest() {
			// The tick count in hex gives a boundary that is unlikely to occur in the body.
			string boundary="----------"+DateTime.Now.Ticks.ToString("x");
			req.ContentType="multipart/form-data; boundary="+boundary;

			byte[] boundaryBytes=System.Text.Encoding.ASCII.GetBytes("\r\n--"+boundary+"--\r\n");
			string contentType="application/octet-stream";

			string postData="";

			// add all params to the post data
			foreach (Param p in parameters) {
				postData+="--"+boundary+"\r\n";
				postData+="Content-Disposition: form-data; name=\""+p.key+"\"\r\n\r\n";
				postData+=p.value+"\r\n";
			}

			byte[] paramBytes=Encoding.UTF8.GetBytes(postData);

			// in the case when the fileInfo isnt null then we need to post a file attachment as well
			if (fileInfo != null) {
				StringBuilder sb=new StringBuilder();

				// add attachment params and attachment to the post stream
				sb.Append("--"+boundary+"\r\n");
				sb.Append("Content-Disposition: form-data; name=\"file\";");
				sb.Append("filename=\""+fileInfo.FullName+"\"\r\n");
				sb.Append("Content-Type: "+contentType+"\r\n\r\n");

				string multipartPreHeader=sb.ToString();
				byte[] multipartPreHeaderBytes=Encoding.UTF8.GetBytes(multipartPreHeader);

				FileStream fileStream;

				// If file is marked temporary, e.g. when embedded in other pics, then make a
				//   copy before opening to make sure the file is accessible by other processes.
				try {
					// If the file cannot be opened, a copy named with ".temp" is opened instead
					// and deleted afterwards.
					fileStream=new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
				} catch {
					File.Copy(fileInfo.FullName, fileInfo.FullName+".temp", true);
					try {
						fileStream=new FileStream(fileInfo.FullName+".temp", FileMode.Open, FileAccess.Read);
					} catch {
						File.Delete(fileInfo.FullName+".temp");
						throw;
					}
				}

				// We can handle this cast since we never use large objects...
				long totalLength=multipartPreHeaderBytes.Length+fileStream.Length+boundaryBytes.Length+paramBytes.Length;
				req.ContentLength=totalLength;

				// get the request stream
				Stream requestStream=req.GetRequestStream();

				// write out post data
				requestStream.Write(paramBytes, 0, paramBytes.Length);

				// write multipart pre-header
				requestStream.Write(multipartPreHeaderBytes, 0, multipartPreHeaderBytes.Length);

				// copy file into request stream
				byte[] buffer=new Byte[checked((uint) fileStream.Length)];
				int bytesRead;
				while ((bytesRead=fileStream.Read(buffer, 0, buffer.Length)) != 0) {
					requestStream.Write(buffer, 0, bytesRead);
				}

				// The closing boundary ends with "--", marking the end of the multipart body.
				requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
				requestStream.Flush();
				requestStream.Close();
				fileStream.Close();

				// Cleanup the temp if any
				try {
					File.Delete(fileInfo.FullName+".temp");
				} catch {
					// Ignore errors in cleanup code
				}
			} else {
				// The last parameter already ends with CRLF, so the closing boundary goes without its own.
				req.ContentLength=paramBytes.Length+boundaryBytes.Length-2;
				Stream requestStream=req.GetRequestStream();
				requestStream.Write(paramBytes, 0, paramBytes.Length);
				requestStream.Write(boundaryBytes, 2, boundaryBytes.Length-2);
				requestStream.Close();
			}
		}
	}

    public class Authentication
    {
        public virtual string Username
		{
			get
			{
				return username;
			}
			
			set
			{
				username = value;
			}
			
		}
		public virtual string Password
		{
			get
			{
				return password;
			}
			
			set
			{
				password = value;
			}
			
		}
		private string username;
		private string password;
    }
}
