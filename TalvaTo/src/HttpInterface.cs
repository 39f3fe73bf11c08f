/*
 * Posts URL-encoded forms over HTTP and keeps the session cookies from a login post in a
 * per-instance cookie container; each instance also opens its own log file in the current
 * directory. URL, Username and Password are static, so every constructor call overwrites them for
 * all instances. The private PostForm is reached only through Authenticate, which first replaces
 * the cookie container.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using TalvaTo;

namespace TalvaTo
{
	public class HttpInterface
	{
		private struct WebTransaction
		{
			public HttpWebRequest Request;
			public HttpWebResponse Response;
		}
		
		private Logger LOG;

		public static string URL;
		public static string Username;
		public static string Password;

		private CookieContainer cookies;

		public HttpInterface(int LogLevel = -1)
		{
			Initialize(null, null, null, LogLevel);
		}

		public HttpInterface(string URL, int LogLevel = -1)
		{
			Initialize(URL, null, null, LogLevel);
		}

		public HttpInterface(string URL, string Username, string Password, int LogLevel = -1)
		{
			Initialize(URL, Username, Password, LogLevel);
		}

		private void Initialize(string URL, string Username, string Password, int LogLevel)
		{
			// -1 means no level was given and selects Debug; any other number is cast straight to
			// Logger.Level.
			if (LogLevel == -1) LogLevel = (int)Logger.Level.Debug;
			LOG = new Logger(Path.Combine(Environment.CurrentDirectory, @"Miritia-comm-http.log"), (Logger.Level)LogLevel);
			HttpInterface.URL = URL;
			HttpInterface.Username = Username;
			HttpInterface.Password = Password;
			// Turns off the Expect: 100-continue handshake for the whole process, so POST bodies
			// go out without waiting for the server's interim reply.
			ServicePointManager.Expect100Continue = false;
		}

		public void Authenticate(string URL, string Username, string Password)
		{
			Uri URI = new Uri(URL);
			// A fresh container drops the cookies from any earlier login; the cookies in the login
			// response are stored in it for later requests.
			this.cookies = new CookieContainer();
			// Both values are URL-encoded, so characters such as & or = cannot split the form
			// fields.
			string FormValues = "email=" + HttpUtility.UrlEncode(Username) + "&password=" + HttpUtility.UrlEncode(Password);
			PostForm(URI, FormValues, true);
		}

		private WebTransaction PostForm(Uri URI, string FormValues, bool CloseReponse = false)
		{
			WebTransaction Transaction = new WebTransaction();

			// Set up the web page requested.
			Transaction.Request = (HttpWebRequest)WebRequest.Create(URI.OriginalString);
			Transaction.Request.ContentType = "application/x-www-form-urlencoded";
			Transaction.Request.Method = "POST";
			Transaction.Request.CookieContainer = this.cookies;
			Transaction.Request.ServicePoint.Expect100Continue = false;
			// ContentLength is the byte count of the body encoded with code page 1252, and it must
			// match exactly what is written to the request stream.
			byte[] bytes = System.Text.Encoding.GetEncoding(1252).GetBytes(FormValues);
			Transaction.Request.ContentLength = bytes.Length; ;

			Console.WriteLine("POSTing to: " + URI.OriginalString);
			Stream requestStream = Transaction.Request.GetRequestStream();
			requestStream.Write(bytes, 0, bytes.Length);
			requestStream.Close();

			// Assign a response object to HttpWebResponse.
			Transaction.Response = (HttpWebResponse)Transaction.Request.GetResponse();
			foreach (String x in Transaction.Response.Headers.AllKeys) Console.WriteLine(x + ": " + Transaction.Response.Headers[x]);
			this.cookies = Transaction.Request.CookieContainer;

			// When CloseReponse is false, the response stays open and the caller must close it.
			if (CloseReponse) Transaction.Response.Close();

			return Transaction;
		}
	}
}
