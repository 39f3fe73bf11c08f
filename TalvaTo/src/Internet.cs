using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net;
using System.Text;
using System.IO;

namespace TalvaTo
{
    public class Internet
    {
        /// <summary>
        /// Bundles the request and response of one post with the response body, which PostForm
        /// reads in full before it returns.
        /// </summary>
        public struct WebTransaction
        {
            public HttpWebRequest Request;
            public HttpWebResponse Response;
            public string ResponseText;
        }

        /// <summary>
        /// No cookie container is set, so the response's cookies are not kept and each call stands
        /// alone.
        /// </summary>
        public static WebTransaction PostForm(Uri URI, string FormValues, bool CloseReponse = false)
        {
            WebTransaction Transaction = new WebTransaction();

            // Set up the web page requested.
            Transaction.Request = (HttpWebRequest)WebRequest.Create(URI.OriginalString);
            Transaction.Request.ContentType = "application/x-www-form-urlencoded";
            Transaction.Request.Method = "POST";
            Transaction.Request.ServicePoint.Expect100Continue = false;
            // ContentLength is the byte count of the code page 1252 body and must match exactly
            // what is written to the request stream.
            byte[] bytes = System.Text.Encoding.GetEncoding(1252).GetBytes(FormValues);
            Transaction.Request.ContentLength = bytes.Length; ;

            Stream requestStream = Transaction.Request.GetRequestStream();
            requestStream.Write(bytes, 0, bytes.Length);
            requestStream.Close();

            // Assign a response object to HttpWebResponse.
            Transaction.Response = (HttpWebResponse)Transaction.Request.GetResponse();

            // Use StreamReader to handle the content returned by the Web server.
            Stream dataStream = Transaction.Response.GetResponseStream();
            // The body is decoded as UTF-8 whatever charset the server declares.
            StreamReader reader = new StreamReader(dataStream, System.Text.Encoding.UTF8);
            Transaction.ResponseText = reader.ReadToEnd();

            // Close write resources.
            reader.Close();
            dataStream.Close();
            // ResponseText already holds the body, so when CloseReponse is false the open Response
            // is left for the caller to close.
            if (CloseReponse) Transaction.Response.Close();

            return Transaction;
        }

        public class FTPClient
        {
            public string Server { get; set;}
            public string Username {get; set;}
            public string Password { get; set; }
            public string RemoteDirectory { get; set; }

            public FTPClient()
            {
                // Null means paths are used relative to the server root, with nothing added in
                // front.
                RemoteDirectory = null;
            }

            public IEnumerable<string> ListDirectory(string Directory = "")
            {
                List<string> fileNames = new List<string>();

                // With RemoteDirectory "in" and the default empty Directory, the path becomes
                // "in/", which lists that folder.
                if (RemoteDirectory != null) Directory = RemoteDirectory + "/" + Directory;
                Uri uri = new Uri("ftp://" + this.Server + "/" + Directory, UriKind.Absolute);
                System.Net.FtpWebRequest ftpRequest = (System.Net.FtpWebRequest)WebRequest.Create(uri.OriginalString);
                // A name listing returns one entry per line, with no sizes or timestamps; each
                // line is added unchanged.
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                ftpRequest.Credentials = new NetworkCredential(this.Username, this.Password);
                System.Net.FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();

                using (Stream nlistStream = ftpResponse.GetResponseStream()) {
                    using (StreamReader nlistReader = new StreamReader(nlistStream)) {
                        while (!nlistReader.EndOfStream) {
                            string line = nlistReader.ReadLine();
                            fileNames.Add(line);
                        }
                    }
                }
                Console.WriteLine(string.Join("\n", fileNames));

                return fileNames;
            }

            public IEnumerable<string> DownloadFile(string DownloadFilename, string SaveAsFilename)
            {
                List<string> fileNames = new List<string>();

                if (RemoteDirectory != null) DownloadFilename = RemoteDirectory + "/" + DownloadFilename;
                Uri uri = new Uri("ftp://" + this.Server + "/" + DownloadFilename, UriKind.Absolute);
                System.Net.FtpWebRequest ftpRequest = (System.Net.FtpWebRequest)WebRequest.Create(uri.OriginalString);
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                ftpRequest.Credentials = new NetworkCredential(this.Username, this.Password);

                FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();

                using (Stream responseStream = ftpResponse.GetResponseStream()) {
                    // File.Create replaces any existing local file with that name, and CopyTo
                    // streams the download straight into it.
                    using (Stream fileStream = File.Create(SaveAsFilename)) {
                        responseStream.CopyTo(fileStream);
                    }
                }

                return fileNames;
            }

            public FtpWebResponse MoveFile(string SourcePath, string DestinationPath)
            {
                List<string> fileNames = new List<string>();
                // Only the source gets the RemoteDirectory prefix; RenameTo below takes
                // DestinationPath as given, and the server resolves it.
                if (RemoteDirectory != null) SourcePath = RemoteDirectory + "/" + SourcePath;

                Uri uri = new Uri("ftp://" + this.Server + "/" + SourcePath, UriKind.Absolute);
                Uri uri2 = new Uri("ftp://" + this.Server + "/" + DestinationPath, UriKind.Absolute);
                Uri uri3 = uri.MakeRelativeUri(uri2);

                // AbsoluteUri is the escaped form of the URI, so a space in the path is sent as
                // %20.
                System.Net.FtpWebRequest ftpRequest = (System.Net.FtpWebRequest)WebRequest.Create(uri.AbsoluteUri);
                // Active mode: the server opens the data connection back to this machine.
                ftpRequest.UsePassive = false;
                ftpRequest.Method = System.Net.WebRequestMethods.Ftp.Rename;
                ftpRequest.RenameTo = DestinationPath;
                ftpRequest.Credentials = new NetworkCredential(this.Username, this.Password);
                System.Net.FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();

                // The response is returned open; the caller owns it and must close it.
                return ftpResponse;
            }

            /// <summary>
            /// Uploads a local file. An empty Destination, or one ending in "/", is a folder and
            /// keeps the local file name. Returns the FTP status code and description.
            /// </summary>
            public KeyValuePair<string, string> UploadFile(string LocalFilename, string Destination = "")
            {
                // Example: RemoteDirectory "out" with an empty Destination gives "out/", which
                // ends in "/", so C:\data\report.csv uploads as "out/report.csv"; with no
                // RemoteDirectory it goes to "report.csv" at the root.
                if (RemoteDirectory != null) Destination = RemoteDirectory + "/" + Destination;
                if (Destination.Length == 0 || Destination.EndsWith("/")) Destination += Path.GetFileName(LocalFilename);

                Uri uri = new Uri("ftp://" + this.Server + "/" + Destination, UriKind.Absolute);
                System.Net.FtpWebRequest ftpRequest = (System.Net.FtpWebRequest)WebRequest.Create(uri.OriginalString);
                ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;
                ftpRequest.Credentials = new NetworkCredential(this.Username, this.Password);

                // The using blocks close the request stream, and that must happen before
                // GetResponse completes the upload.
                using (Stream requestStream = ftpRequest.GetRequestStream()) {
                    using (Stream fileStream = File.OpenRead(LocalFilename)) {
                        fileStream.CopyTo(requestStream);
                    }
                }

                using (FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse()) {
                    // The status code is returned as its number in text, for example "226", and
                    // the description is trimmed of its trailing line break.
                    return new KeyValuePair<string, string>(((int)ftpResponse.StatusCode).ToString(), ftpResponse.StatusDescription.Trim());
                }
            }

            public FtpWebResponse CreateDirectory(string NewDirectory)
            {
                List<string> fileNames = new List<string>();
                if (RemoteDirectory != null) NewDirectory = RemoteDirectory + "/" + NewDirectory;

                Uri uri = new Uri("ftp://" + this.Server + "/" + NewDirectory, UriKind.Absolute);
                // If the server refuses, for example because the folder already exists,
                // GetResponse throws WebException; otherwise the response is returned open for the
                // caller to close.
                System.Net.FtpWebRequest ftpRequest = (System.Net.FtpWebRequest)WebRequest.Create(uri.AbsoluteUri);
                ftpRequest.Method = System.Net.WebRequestMethods.Ftp.MakeDirectory;
                ftpRequest.Credentials = new NetworkCredential(this.Username, this.Password);
                System.Net.FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();

                return ftpResponse;
            }
        }
    }
}
