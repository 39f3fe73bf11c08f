/*
 * Runs a shipping request server that reads XML requests from TCP clients and from a watched
 * folder, sends each to a carrier engine and returns an XML result. The constructor reads logging
 * settings from an INI file, builds the shared ZenrivikInterface in CYREFEN, and loads engine
 * classes by reflection from the assemblies listed under GLOBAL/ENGINES. Start then opens a
 * background TCP listener and, if MONITOR_PATH is set, a polling timer over the request folder.
 * Both of these parse a request and call ProcessRequest while holding TempLock. ProcessRequest
 * picks an engine method from the request's root name and the service's carrier ID, and for ship
 * and close requests hands the engine output to Print. Print builds PRINT_DOCUMENT entries and
 * then saves or prints each one, using the static Temp scratch slots along the way.
 */
using TalvaTo;
using static CYREFENCommon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Zenrivik
{
    public class Zenrivik
    {
        /// <summary>
        /// Pairs an engine's reflected class with the object created from it. A default Engine has
        /// a null Instance, and the constructor uses that to tell that a load failed and leave the
        /// engine out of the dictionary.
        /// </summary>
        private struct Engine
        {
            public Type ClassType;

            public object Instance;
        }

        /// <summary>
        /// Static scratch storage whose Str, Int and Xml slots are reused as temporaries by Start,
        /// DirWatchTimer_Elapsed and Print. Because it is static, every Zenrivik instance shares
        /// the same slots, and TempLock keeps two requests from overwriting each other's values.
        /// </summary>
        private static TempVars Temp = new TempVars();

        /// <summary>
        /// Both request paths, the folder monitor and the TCP listener, take this lock around
        /// request processing because ProcessRequest and Print write into Temp.
        /// </summary>
        private static readonly object TempLock = new object();

        public ZenrivikInterface CYREFEN;

        private static Dictionary<string, string> Config = null;

        private static Dictionary<string, Dictionary<string, string>> ConfigX = null;

        /// <summary>
        /// Gets and sets the static ConfigX, so a value assigned through one instance is seen by
        /// all of them.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> x { get { return ConfigX; } set { ConfigX = value; } }

        private static System.Timers.Timer timer = null;

        /// <summary>
        /// Polls the monitored request folder. Its handler stops it on entry and restarts it in a
        /// finally block, so two passes never overlap.
        /// </summary>
        private static System.Timers.Timer dirWatchTimer = null;

        private static DirectoryInfo dirWatch = null;

        private XDocument xdSys;

        /// <summary>
        /// Set by Start and by every accepted TCP connection, and compared against the current time
        /// in timer1_Tick.
        /// </summary>
        private static DateTime LastActivity = DateTime.MinValue;

        private static string AppBasePath = null;

        private static string AppDataPath = null;

        private static string AppSettingsPath = null;

        /// <summary>
        /// Checked by the Listen loop before each wait. Because AcceptTcpClient blocks, clearing
        /// the flag takes effect only after the next connection has been accepted and handled.
        /// </summary>
        private static bool Listening = false;

        private static TcpListener tcpListener = null;

        /// <summary>
        /// Used only to render the PDF for a GENERIC_LABEL print request.
        /// </summary>
        private Pdf.PdfSharp pdfSharp = new Pdf.PdfSharp();

        /// <summary>
        /// Keyed by the element names found under GLOBAL/ENGINES. ProcessRequest looks engines up
        /// by the service's CarrierID, so each element name has to match a carrier ID for requests
        /// to reach that engine.
        /// </summary>
        private Dictionary<string, Engine> engine;

        public Zenrivik(string CfgIni = null)
        {
            // With no argument, the INI file is taken as Config.ini in the application base
            // directory.
            if (CfgIni is null)
                CfgIni = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.ini");
            if (!File.Exists(CfgIni))
            {
                // When the INI file is missing and its folder is named bin, the parent folder is
                // tried instead. For example, ...\bin\Config.ini falls back to ...\config.ini,
                // which covers running from a build output folder.
                if (Path.GetFileName(Path.GetDirectoryName(CfgIni)).Equals("bin", StringComparison.OrdinalIgnoreCase))
                {// Find in project root.
                    CfgIni = Path.Combine(new DirectoryInfo(Path.GetDirectoryName(CfgIni)).Parent.FullName, "config.ini");
                }
            }
            // Init
            var misc = new List<KeyValuePair<string, string>>();
            // LOG_DIR is read first, then LogDir, and finally a Logs folder next to the INI file.
            misc.Add(new KeyValuePair<string, string>("LOG_DIR", Ini.Read(CfgIni, "Settings", "LOG_DIR", Ini.Read(CfgIni, "Settings", "LogDir", Path.Combine(Path.GetDirectoryName(CfgIni), "Logs"), 255))));
            // Same lookup order as above: LOG_LEVEL, then LogLevel, then "1".
            misc.Add(new KeyValuePair<string, string>("LOG_LEVEL", Ini.Read(CfgIni, "Settings", "LOG_LEVEL", Ini.Read(CfgIni, "Settings", "LogLevel", "1", 255))));
            try
            {
                // The interface is built from these two settings only. It supplies the logger and
                // the Config, Countries, Services, Packaging and ChargeTypes XML that the rest of
                // this class uses.
                CYREFEN = new ZenrivikInterface(misc.ToArray());
            }
            catch (Exception e)
            {
                // The rethrow keeps the message and inner exception of the failure, but the caller
                // receives a plain Exception rather than the original type.
                throw new Exception(e.Message, e.InnerException);
            }
            // At trace level, every assembly loaded in the domain is logged to help diagnose
            // engine loading.
            if (CYREFEN.LOG.GetLevel() >= Logger.Level.TRACE)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    CYREFEN.LOG.LogTrace(a.GetName().FullName, true);
            }
            CYREFEN.LOG.LogDebug($"Configs:\n{CYREFEN.Config}", true);
            // Countries are loaded before any engine is created, so an engine's constructor can
            // already rely on them.
            CYREFEN.LoadCountries();
            // Load engines.
            engine = new Dictionary<string, Engine>();
            // Each child of GLOBAL/ENGINES describes one engine, and the child's element name
            // becomes its key. If GLOBAL or ENGINES is missing, Element returns null and the
            // constructor throws.
            foreach (XElement XEng in CYREFEN.Config.Element("GLOBAL").Element("ENGINES").Elements())
            {
                CYREFEN.LOG.LogDebug($"Load:\n{XEng}", true);
                string name = XEng.Name.LocalName;
                // LoadEngine never throws; on failure it returns a default Engine. Only engines
                // whose instance was created are added, and a duplicate element name makes
                // Dictionary.Add throw.
                Engine newEngine = LoadEngine(name);
                if (newEngine.Instance != null)
                    engine.Add(name, newEngine);
            }
            try
            {
                // Writes snapshots of the loaded XML into the base directory. Any write failure is
                // ignored, so a read-only folder does not stop construction.
                CYREFEN.Config.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));
                CYREFEN.Countries.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "countries.xml"));
                CYREFEN.Services.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "services.xml"));
                CYREFEN.Packaging.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "packaging.xml"));
                CYREFEN.ChargeTypes.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chargetypes.xml"));
            }
            catch { }
        }

        // Set listening port.
        public void Start()
        {
            CYREFEN.LOG.LogDebug($"CYREFEN.Start() start.", true);

            int port;
            // The listener starts only when LISTEN_PORT parses as an integer; any other value
            // leaves TCP disabled. A missing LISTEN_PORT element throws here, because Value is
            // read from a null element.
            if (int.TryParse(CYREFEN.Config.Element("GLOBAL").Element("LISTEN_PORT").Value, out port))
            {
                Listening = true;
                // A background thread, so the blocking accept loop does not keep the process alive
                // after the foreground threads end.
                System.Threading.Thread tr = new System.Threading.Thread(Listen);
                tr.IsBackground = true;
                tr.Start(port);
                CYREFEN.LOG.LogInfo($"Listening on {port}.", true);
            }

            // Folder monitoring is turned on only when GLOBAL/MONITOR_PATH is present.
            Temp.Str[0] = XmlLinq.GetElementValueOrDefault(CYREFEN.Config.Element("GLOBAL"), "MONITOR_PATH", null);
            if (Temp.Str[0] != null)
            {
                dirWatch = new DirectoryInfo(Temp.Str[0]);
                // The three working subfolders are created up front; CreateDirectory does nothing
                // for folders that already exist.
                Directory.CreateDirectory(Path.Combine(dirWatch.FullName, "Processed"));
                Directory.CreateDirectory(Path.Combine(dirWatch.FullName, "Output"));
                Directory.CreateDirectory(Path.Combine(dirWatch.FullName, "Invalid"));
                // Monitor the request folder...
                dirWatchTimer = new System.Timers.Timer();
                dirWatchTimer.Elapsed += DirWatchTimer_Elapsed;
                // The folder is polled every 500 ms.
                dirWatchTimer.Interval = 500;
                dirWatchTimer.Enabled = true;
                dirWatchTimer.Start();
            }
            LastActivity = DateTime.Now;
        }

        public void Stop()
        {
            Listening = false;
        }

        private void DirWatchTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            dirWatchTimer.Stop();
            try
            {
            lock (TempLock)
            {
            // Only *.xml files directly in the monitored folder are picked up. The Processed,
            // Output and Invalid subfolders are never scanned, so files moved there are not
            // processed again.
            FileInfo[] fiRequests = dirWatch.GetFiles("*.xml");
            if (fiRequests.Count() > 0)
            {
                // Waits 100 ms before reading, which gives a process still writing a request file
                // a short moment to finish.
                System.Threading.Thread.Sleep(100);
                foreach (FileInfo fiRequest in fiRequests)
                {
                    CYREFEN.LOG.LogDebug($"Processing {fiRequest.FullName}...", true);
                    System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                    // An earlier output with the same name is deleted first. A failed delete is
                    // retried every 10 ms for up to 5 s, after which the error is logged and
                    // processing goes on.
                    Temp.Str[1] = Path.Combine(fiRequest.DirectoryName, "Output", fiRequest.Name);
                    sw.Restart();
                    while (File.Exists(Temp.Str[1]))
                    {
                        try
                        {
                            File.Delete(Temp.Str[1]);
                        }
                        catch
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                        if (sw.ElapsedMilliseconds > 5000)
                        {
                            CYREFEN.LOG.LogError($"Unable to delete \"{Temp.Str[1]}\"", true);
                            break;
                        }
                    }
                    // The same clean-up is done for the Processed copy, because FileInfo.MoveTo
                    // throws when the destination already exists.
                    Temp.Str[1] = Path.Combine(fiRequest.DirectoryName, "Processed", fiRequest.Name);
                    sw.Restart();
                    while (File.Exists(Temp.Str[1]))
                    {
                        try
                        {
                            File.Delete(Temp.Str[1]);
                        }
                        catch
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                        if (sw.ElapsedMilliseconds > 5000)
                        {
                            CYREFEN.LOG.LogError($"Unable to delete \"{Temp.Str[1]}\"", true);
                            break;
                        }
                    }

                    XElement XERequest = null;
                    try
                    {
                        // A file that is not well-formed XML is moved to Invalid and gets no
                        // output file.
                        XERequest = XElement.Load(fiRequest.FullName);
                    }
                    catch (Exception ex)
                    {
                        CYREFEN.LOG.LogError($"Unable to load \"{fiRequest.FullName}\"\n{ex}", true);
                        Temp.Str[1] = Path.Combine(fiRequest.DirectoryName, "Invalid", fiRequest.Name);
                        File.Delete(Temp.Str[1]);
                        fiRequest.MoveTo(Temp.Str[1]);
                    }

                    if (XERequest != null)
                    {
                        // ProcessRequest always returns an element, with errors embedded in it, so
                        // a reply file is written for every parsed request.
                        XElement XERes = ProcessRequest(XERequest);
                        // Save output.
                        XERes.Save(Path.Combine(fiRequest.DirectoryName, "Output", fiRequest.Name));
                        // Moving the request out of the folder is what keeps it from being picked
                        // up again on the next poll.
                        fiRequest.MoveTo(Path.Combine(fiRequest.DirectoryName, "Processed", fiRequest.Name));
                    }
                }
            }

            }
            }
            catch (Exception ex)
            {
                // Any exception here abandons the rest of this batch. Files left in the folder are
                // retried on the next poll.
                CYREFEN.LOG.LogError($"Folder monitor error:\n{ex}", true);
            }
            finally
            {
                // Restarting in finally keeps polling going even after an error.
                dirWatchTimer.Start();
            }
        }

        public void Listen(object objPort)
        {
            // Binds to every local interface on the configured port.
            tcpListener = new TcpListener(IPAddress.Any, (int)objPort);
            tcpListener.Start();

            // Appends a start-up line to a CYREFEN-Listen file in the base directory, separately
            // from the logger.
            using (StreamWriter sw = File.AppendText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CYREFEN-Listen")))
            {
                sw.WriteLine($"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")} Listening on {IPAddress.Any}:{objPort}.");
            }

            while (Listening)
            {
                CYREFEN.LOG.LogInfo("Waiting for a connection on port " + ((int)objPort).ToString() + "... ", true);
                string data = "";
                NetworkStream nsStream = null;
                TcpClient client = null;
                try
                {
                    // Blocks until a client connects. Each connection carries exactly one request
                    // and one response.
                    client = tcpListener.AcceptTcpClient();
                    CYREFEN.LOG.LogInfo("Connected! Buffer size: " + client.SendBufferSize.ToString(), true);
                    LastActivity = DateTime.Now;
                    // The receive buffer is sized from the client's SendBufferSize.
                    byte[] buffer = new byte[client.SendBufferSize];
                    nsStream = client.GetStream();
                    int i;
                    // Loop to receive all the data sent by the client.
                    while ((i = nsStream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        // Decoded as ASCII, so any byte above 127 becomes '?'.
                        string datastr = System.Text.Encoding.ASCII.GetString(buffer, 0, i);
                        CYREFEN.LOG.LogDebug("Reading buffer: [" + i.ToString() + "] " + datastr, true);
                        data += datastr;
                        if (data.EndsWith(((char)3).ToString()))
                        {
                            break;
                        }
                    }
                    // Removes the trailing marker before parsing. A message cut off by a closed
                    // stream arrives without it and is used as it is.
                    if (data.EndsWith(((char)03).ToString()))
                        data = data.Substring(0, data.Length - 1);
                    CYREFEN.LOG.LogDebug($"Received:\n{data}", true);
                }
                catch (Exception ex)
                {
                    CYREFEN.LOG.LogError(ex.Message, true);
                    client?.Close();
                    // A read failure drops this connection and goes back to waiting for the next
                    // client.
                    continue;
                }

                XElement XeRequest = null;
                XElement XeResponse = null;
                string resLine = "";
                try
                {
                    XeRequest = XElement.Parse(data);
                    // TempLock serialises TCP requests with the folder monitor, because both reach
                    // the shared Temp slots.
                    lock (TempLock) XeResponse = ProcessRequest(XeRequest);
                }
                catch
                {
                    // Malformed XML, or an exception that escapes ProcessRequest, is answered with
                    // an ERROR element rather than closing the connection silently.
                    XeResponse = XElement.Parse("<ERROR />");
                    XeResponse.Value = "Improperly formatted request.";
                }
                // The reply uses the same framing as the request: the XML text followed by
                // character 3.
                resLine = resLine + XeResponse.ToString() + ((char)3);
                byte[] outBuf = System.Text.Encoding.ASCII.GetBytes(resLine);
                nsStream.Write(outBuf, 0, outBuf.Length);
                CYREFEN.LOG.LogDebug($"Sent: {resLine}", true);
                client.Close();
                LastActivity = DateTime.Now;
            }
            CYREFEN.LOG.LogInfo("Listen loop exited.", true);
        }

        private XElement ProcessRequest(XElement XERequest)
        {
            XElement XERes = null;
            try
            {
                CYREFEN.LOG.LogInfo("Request type: " + XERequest.Name.LocalName, true);
                // The result root is named after the request root. For example, RATEREQUEST
                // becomes RATERESULT, and TEST, which has no REQUEST suffix, becomes TESTRESULT.
                if (XERequest.Name.LocalName.EndsWith("REQUEST"))
                    XERes = new XElement(XERequest.Name.LocalName.Replace("REQUEST", "RESULT"));
                else
                    XERes = new XElement(XERequest.Name.LocalName + "RESULT");

                RequestSourceType src;
                // SOURCE is parsed case-insensitively. A missing or unknown value falls back to
                // Default.
                if (!Enum.TryParse(XmlLinq.GetElementValueOrDefault(XERequest, "SOURCE", "Default"), true, out src))
                    src = RequestSourceType.Default;

                // These five root names are sent to a carrier engine; any other root is handled by
                // the switch further down.
                string[] rqTypes = new string[5] { "RATEREQUEST", "SHIPREQUEST", "VOIDREQUEST", "CLOSEREQUEST", "VALIDATEREQUEST" };
                string[] addrCheckTypes = new string[2] { "RATEREQUEST", "SHIPREQUEST" };
                // Address standardisation applies only to rate and ship requests.
                if (addrCheckTypes.Contains(XERequest.Name.LocalName))
                {
                    if (src == RequestSourceType.Default || src == RequestSourceType.Shipper)
                    {
                        // Runs unless the configuration's STANDARDIZEADDRESS is something other
                        // than a yes value; the default is Y. The comparison ignores case.
                        if (CYREFENCommon.YesValues.Contains(XmlLinq.GetElementValueOrDefault(CYREFEN.Config, "STANDARDIZEADDRESS", "Y"), System.StringComparer.CurrentCultureIgnoreCase))
                        {
                            try
                            {
                                CYREFEN.LOG.LogDebug("Attempt to standardize address...", true);
                                // Takes the first SHIPTO found under a SHIPMENT, and only one that
                                // contains at least one ADDRESS_LINE* child.
                                XElement xeShipTo = XERequest.XPathSelectElement("//SHIPMENT//SHIPTO");
                                if (xeShipTo != null)
                                    if (xeShipTo.Elements().Where(X => X.Name.LocalName.StartsWith("ADDRESS_LINE")).Count() > 0)
                                    {
                                        // StandardizeAddress receives the element by ref. When it
                                        // returns true, the children of the first SHIPTO in the
                                        // request are replaced with the standardised nodes. Any
                                        // failure is swallowed, so the request continues with the
                                        // original address.
                                        if (CYREFENCommon.StandardizeAddress(ref xeShipTo))
                                        {
                                            XERequest.Descendants("SHIPTO").FirstOrDefault().RemoveNodes();
                                            XERequest.Descendants("SHIPTO").FirstOrDefault().Add(xeShipTo.Nodes());
                                        }
                                    }
                            }
                            catch { }
                        }
                    }

                    if (src == RequestSourceType.Consignee)
                    {
                        var XrSt = new XElement("SHIPTO");
                        XrSt.Add(new XElement("COMPANY", XmlLinq.GetElementValueOrDefault(XERequest.Element("SHIPMENT"), "CONSIGNEE_COMPANY", "")));
                        XrSt.Add(new XElement("CONTACT", XmlLinq.GetElementValueOrDefault(XERequest.Element("SHIPMENT"), "CONSIGNEE_CONTACT", "")));
                        XrSt.Add(new XElement("ADDRESS1", XmlLinq.GetElementValueOrDefault(XERequest.Element("SHIPMENT"), "CONSIGNEE_ADDRESS1", "")));
                        XrSt.Add(new XElement("ADDRESS2", XmlLinq.GetElementValueOrDefault(XERequest.Element("SHIPMENT"), "CONSIGNEE_ADDRESS2", "")));
                        XrSt.Add(new XElement("ADDRESS3", XmlLinq.GetElementValueOrDefault(XERequest.Element("SHIPMENT"), "CONSIGNEE_ADDRESS3", "")));
                        XrSt.Add(new XElement("CITY", XmlLinq.GetElementValueOrDefault(XERequest.Element("SHIPMENT"), "CONSIGNEE_CITY", "")));
                        XrSt.Add(new XElement("STATE", XmlLinq.GetElementValueOrDefault(XERequest.Element("SHIPMENT"), "CONSIGNEE_STATE", "")));
                        XrSt.Add(new XElement("ZIP", XmlLinq.GetElementValueOrDefault(XERequest.Element("SHIPMENT"), "CONSIGNEE_POSTALCODE", "")));
                        XrSt.Add(new XElement("COUNTRY", XmlLinq.GetElementValueOrDefault(XERequest.Element("SHIPMENT"), "CONSIGNEE_COUNTRY", "")));
                    }
                }

                if (rqTypes.Contains(XERequest.Name.LocalName))
                {
                    // The service is looked up in this order: a direct SERVICE child, then
                    // //SHIPMENT/SERVICE, then any SERVICE element in the document.
                    string serviceStr = XmlLinq.GetElementValueOrDefault(XERequest, "SERVICE", XmlLinq.ReadXPath(XERequest, "//SHIPMENT/SERVICE", XmlLinq.ReadXPath(XERequest, "//SERVICE")));
                    if (StringTools.NullOrEmpty(serviceStr))
                        throw new Exception("Unable to determine carrier/service, no SERVICE element found.");
                    // The carrier ID taken from the service picks the engine. A request fails here
                    // if the ID is empty or no engine with that key was loaded.
                    ShippingService service = CYREFEN.CreateService(serviceStr);
                    if (StringTools.NullOrEmpty(service.CarrierID))
                        throw new Exception("Unable to determine carrier from service.");
                    else if (!engine.ContainsKey(service.CarrierID))
                        throw new Exception($"Engine[{ service.CarrierID }] not loaded.");
                    try
                    {
                        // Call the engine's method...
                        string methodName = null;
                        // Maps each request root to the engine method of the same action: Rate,
                        // Ship, Void, Validate or Close.
                        if (XERequest.Name.LocalName == "RATEREQUEST")
                            methodName = "Rate";
                        else if (XERequest.Name.LocalName == "SHIPREQUEST")
                            methodName = "Ship";
                        else if (XERequest.Name.LocalName == "VOIDREQUEST")
                            methodName = "Void";
                        else if (XERequest.Name.LocalName == "VALIDATEREQUEST")
                            methodName = "Validate";
                        else if (XERequest.Name.LocalName == "CLOSEREQUEST")
                            methodName = "Close";
                        if (methodName is null)
                            throw new Exception($"Unhandled request type {XERequest.Name.LocalName}");
                        // Only a public method taking a single XElement matches. If none is found,
                        // the error is only logged and the result element stays empty.
                        MethodInfo m = engine[service.CarrierID].ClassType.GetMethod(methodName, new Type[] { typeof(XElement) });
                        if (m == null) CYREFEN.LOG.LogError($"Error calling {service.CarrierID}.{methodName}()", true);
                        else XERes.Add((List<XElement>)m.Invoke(engine[service.CarrierID].Instance, new object[] { XERequest }));
                        if (new string[] { "Ship" }.Contains(methodName, StringComparer.CurrentCultureIgnoreCase))
                        {
                        }
                        // For Ship and Close, the engine's output is passed to Print. Print's
                        // returned list is not added to XERes, so the print outcome appears only
                        // in the log.
                        if (new string[] { "Ship", "Close" }.Contains(methodName))
                            Print(XERequest, XERes);
                    }
                    catch (Exception e)
                    {
                        // Exceptions thrown inside the engine arrive wrapped in
                        // TargetInvocationException, so the message placed in the result is the
                        // wrapper's, while the logged exception includes the inner one.
                        XERes.Add(new XElement("ERROR", new XElement("MESSAGE", e.Message)));
                        CYREFEN.LOG.LogError($"Exception:\n{e}", true);
                    }
                }
                else
                {
                    switch (XERequest.Name.LocalName)
                    {
                        // Accepted, but answered with an empty ITNRESULT.
                        case "ITNREQUEST":
                            break;
                        case "TEST":
                            // A liveness check: the reply is <TESTRESULT>RUNNING</TESTRESULT>.
                            XERes.Add("RUNNING");
                            break;
                        case "PRINTREQUEST":
                            // The request is passed to Print without a response, so it must
                            // already contain its PRINT_DOCUMENT elements. Print's outcome list is
                            // not added to the reply.
                            Print(XERequest);
                            break;
                        case "INFOREQUEST":
                            // For SERVICES or CONFIG, the whole loaded XML element is returned in
                            // place of a result. Any other value gives an empty INFORESULT.
                            switch (XERequest.Value.ToUpper())
                            {
                                case "SERVICES":
                                    XERes = CYREFEN.Services;
                                    break;
                                case "CONFIG":
                                    XERes = CYREFEN.Config;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            XERes.Add(new XElement("ERROR", "Unhandled XML docment: " + XERequest.Name.LocalName));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches the exceptions thrown above, such as a missing SERVICE or an unloaded
                // engine, and reports them as an ERROR child of the result.
                XERes.Add(new XElement("ERROR", ex.Message));
            }
            return XERes;
        }

        private List<XElement> Print(XElement xeRequest)
        {
            // With no response, Print skips building a print request and works directly from the
            // PRINT_DOCUMENT and GENERIC_LABEL elements of the request.
            return Print(xeRequest, null);
        }

        private void SaveToDb(XElement XRequest, XElement XResponse)
        {
            using (var cn = new SQLiteConnection())
            {
                cn.ConnectionString = string.Format("Data Source={0}", CYREFEN.Config.Element("database").Value);
                cn.Open();
                long lLastId = -1;

                using (var cmd = new SQLiteCommand(cn))
                {
                    cmd.CommandText = "INSERT INTO shipments () VALUES ()";
                    CYREFEN.LOG.LogDebug(cmd.CommandText, true);
                    CYREFEN.LOG.LogDebug($"{cmd.ExecuteNonQuery()} row(s) affected.", true);
                    lLastId = cn.LastInsertRowId;
                }
                using (var cmd = new SQLiteCommand(cn))
                {
                }
            }
        }

        /// <summary>
        /// A request's own paths are kept inside the service's folders: SETTINGS_DIR, LABEL_DIR, DOCUMENT_DIR, MANIFEST_DIR.
        /// </summary>
        private string KeepInServiceFolder(string FilePath)
        {
            // Each of the four GLOBAL settings is read from the configuration, with a missing one
            // passed as an empty string, and FileFunctions.KeepInFolder's result is returned
            // unchanged.
            return FileFunctions.KeepInFolder(FilePath, new[] { "SETTINGS_DIR", "LABEL_DIR", "DOCUMENT_DIR", "MANIFEST_DIR" }.Select(S => XmlLinq.ReadXPath(CYREFEN.Config, "//GLOBAL/" + S, "")).ToArray());
        }

        // XElement <PRINT_DOCUMENT> 
        //             <DOCUMENT_TYPE>LABEL | MANIFEST</DOCUMENT_TYPE> 
        //             <IMAGETYPE>EPL2 | ZPL | PDF | PNG</IMAGETYPE>
        //             <DATA Coding="Base64">...</DATA>
        //             <COPIES>#</COPIES>
        //         </PRINT_DOCUMENT>
        private List<XElement> Print(XElement XRq, XElement XRs)
        {
            // Returns a list of RESULT, ERROR and INFO elements describing what was saved or
            // printed. A per-document failure is added to the list and the loop moves on to the
            // next document, while an unexpected exception ends the whole call with one INFO
            // message.
            CYREFEN.LOG.LogInfo($"Print({XRq.Name.LocalName}, {(XRs == null ? "<NULL>" : XRs.Name.LocalName)}) started.", true);
            List<XElement> lRv = new List<XElement>();
            try
            {
                // XERq starts out as the incoming request. For a SHIPREQUEST or CLOSEREQUEST that
                // comes with a response, it is replaced by a newly built PRINTREQUEST.
                XElement XERq = XRq;
                // Create Print request if coming from a SHIP or CLOSE request.
                if (new string[] { "SHIPREQUEST", "CLOSEREQUEST" }.Contains(XERq.Name.LocalName) && XRs != null)
                {
                    CYREFEN.LOG.LogTrace($"Creating PRINTREQUEST...", true);
                    // The service is found in the same order as in ProcessRequest. If there is
                    // none, service stays null and document IDs are not given a carrier prefix.
                    Temp.Str[0] = XmlLinq.GetElementValueOrDefault(XRq, "SERVICE", XmlLinq.ReadXPath(XRq, "//SHIPMENT/SERVICE", XmlLinq.ReadXPath(XRq, "//SERVICE")));
                    ShippingService service = null;
                    if (!StringTools.NullOrEmpty(Temp.Str[0]))
                        service = CYREFEN.CreateService(Temp.Str[0]);

                    // Create new XElement to duplicate PRINTREQUEST
                    XERq = new XElement("PRINTREQUEST");
                    XElement xeSettings = new XElement("PRINT_SETTINGS");
                    // Every value is null, so the check further down always keeps the key as the
                    // element name. A non-null value would rename that setting in the output.
                    Dictionary<string, string> PrintSettings = new Dictionary<string, string>()
                    {
                            { "LABEL_PRINTER", null },
                            { "LABEL_DIR", null },
                            { "PREPEND_ZPL", null },
                            { "PREPEND_ZPL_FILE", null },
                            { "APPEND_ZPL", null },
                            { "APPEND_ZPL_FILE", null },
                            { "PRINTER", null },
                            { "MANIFEST_DIR", null }
                    };
                    foreach (var kvp in PrintSettings)
                    {
                        Temp.Str[0] = kvp.Key;
                        CYREFEN.LOG.LogTrace($"Check setting \"{Temp.Str[0]}\"", true);
                        // A setting in the request's own PRINT_SETTINGS wins over the GLOBAL
                        // configuration. For example, LABEL_PRINTER found in either place becomes
                        // <LABEL_PRINTER>value</LABEL_PRINTER> in the new settings element.
                        Temp.Str[1] = XmlLinq.ReadXPath(XRq, $"//PRINT_SETTINGS/{Temp.Str[0]}", XmlLinq.ReadXPath(CYREFEN.Config, $"//GLOBAL/{Temp.Str[0]}"));
                        if (Temp.Str[1] != null)
                        {
                            Temp.Str[0] = kvp.Value != null ? kvp.Value : kvp.Key;
                            CYREFEN.LOG.LogTrace($"{Temp.Str[0]}={Temp.Str[1]}", true);
                            xeSettings.Add(new XElement(Temp.Str[0], Temp.Str[1]));
                        }
                    }
                    // Without LABEL_PRINTER or LABEL_DIR, the call returns early with a RESULT
                    // message, even if PRINTER or MANIFEST_DIR is set.
                    if (xeSettings.Elements().Where(X => X.Name == "LABEL_PRINTER" || X.Name == "LABEL_DIR").Count() == 0)
                    {
                        Temp.Str[1] = "No printer or save settings defined";
                        CYREFEN.LOG.LogDebug(Temp.Str[1], true);
                        lRv.Add(new XElement("RESULT", Temp.Str[1]));
                        return lRv; // Nothing to print to.
                    }
                    CYREFEN.LOG.LogTrace($"Print Settings:\n{xeSettings}", true);

                    // The carrier ID is taken from CARRIER or, failing that, from the first
                    // SERVICE element. It is only written to the log below.
                    var sCarrierID = XmlLinq.GetElementValueOrDefault(XRq, "CARRIER");
                    if (sCarrierID == null)
                    {
                        ShippingService o = CYREFEN.CreateService(XmlLinq.ReadXPath(XRq, "//SERVICE", ""));
                        CYREFEN.LOG.LogDebug($"Service:\n{o.Xml}", true);
                        sCarrierID = o.CarrierID;
                    }
                    CYREFEN.LOG.LogTrace($"Carrier: {sCarrierID}", true);

                    // Fill in PRINT_DOCUMENTs from labels and documents.
                    int iPackageIndex = 0;
                    // Covers every PACKAGE anywhere in the engine response. iPackageIndex counts
                    // packages from 1 and is used in fallback IDs.
                    foreach (XElement xePackage in XRs.XPathSelectElements("//PACKAGE"))
                    {
                        iPackageIndex++;
                        foreach (XElement xeLabel in xePackage.Elements("LABEL"))
                        {
                            // Read labels.
                            XElement xeTemp = new XElement("PRINT_DOCUMENT",
                                new XElement("DOCUMENT_TYPE", "LABEL"));
                            // The ID is LABEL/ID if present, else the package's TRACKING_NUMBER,
                            // else the package index followed by a yyyyMMdd_hhmmssff timestamp
                            // (12-hour clock).
                            Temp.Str[0] = XmlLinq.GetElementValueOrDefault(xeLabel, "ID", XmlLinq.GetElementValueOrDefault(xePackage, "TRACKING_NUMBER"));
                            if (Temp.Str[0] == null)
                                Temp.Str[0] = $"{iPackageIndex}_{DateTime.Now.ToString("yyyyMMdd_hhmmssff")}";

                            CYREFEN.LOG.LogTrace($"Getting label data for {Temp.Str[0]}", true);

                            // With a service known, the carrier ID is prefixed. For example,
                            // carrier AB and tracking 123 give AB_123. The later file search for
                            // saved labels relies on the same prefix.
                            if (service != null)
                                Temp.Str[0] = $"{service.CarrierID}_{Temp.Str[0]}";
                            xeTemp.Add(new XElement("ID", Temp.Str[0]));
                            // DATA is copied as an empty string when absent. IMAGETYPE is added
                            // only when the label has one.
                            xeTemp.Add(new XElement("DATA", XmlLinq.GetElementValueOrDefault(xeLabel, "DATA", "")));
                            if (XmlLinq.GetElementValueOrDefault(xeLabel, "IMAGETYPE") != null)
                                xeTemp.Add(new XElement("IMAGETYPE", XmlLinq.GetElementValueOrDefault(xeLabel, "IMAGETYPE")));
                            XERq.Add(xeTemp);
                        }
                    }
                    foreach (XElement xeManifest in XRs.XPathSelectElements("//MANIFEST"))
                    {
                        foreach (XElement xeDocument in xeManifest.Elements("DOCUMENT"))
                        {
                            // Read documents.
                            XElement xeTemp = new XElement("PRINT_DOCUMENT",
                                new XElement("DOCUMENT_TYPE", "MANIFEST"));
                            try
                            {
                                // Manifest documents use DOCUMENT/ID, then MANIFEST_NUMBER. The
                                // index fallback reuses iPackageIndex, which by now holds the
                                // total package count.
                                Temp.Str[0] = XmlLinq.GetElementValueOrDefault(xeDocument, "ID", XmlLinq.GetElementValueOrDefault(xeManifest, "MANIFEST_NUMBER"));
                                if (Temp.Str[0] == null)
                                    Temp.Str[0] = $"{iPackageIndex}_{DateTime.Now.ToString("yyyyMMdd_hhmmssff")}";

                                if (service != null)
                                    Temp.Str[0] = $"{service.CarrierID}_{Temp.Str[0]}";
                                xeTemp.Add(new XElement("ID", Temp.Str[0]));
                                xeTemp.Add(new XElement("DATA", XmlLinq.GetElementValueOrDefault(xeDocument, "DATA", "")));
                                xeTemp.Add(new XElement("IMAGETYPE", XmlLinq.GetElementValueOrDefault(xeDocument, "IMAGETYPE", "")));
                            }
                            catch (Exception ex)
                            {
                                Temp.Str[1] = $"No data for manifest";
                                CYREFEN.LOG.LogError(Temp.Str[1], true);
                                CYREFEN.LOG.LogDebug($"{ex}", false);
                                lRv.Add(new XElement("RESULT", Temp.Str[0]));
                                continue;
                            }
                            XERq.Add(xeTemp);
                        }
                    }
                    // If neither labels nor manifests produced a document, nothing is printed and
                    // the call returns.
                    if (XERq.Elements("PRINT_DOCUMENT").Count() == 0)
                    {// Nothing to print.
                        lRv.Add(new XElement("RESULT", "Nothing to print"));
                        return lRv;
                    }
                    // Add settings.
                    XERq.Add(xeSettings);
                    CYREFEN.LOG.LogDebug($"Print request:\n{XERq}", true);
                }

                // A GENERIC_LABEL can appear in any print request, including one built above. It
                // makes Print render a PDF label itself and queue it as an extra document.
                if (XERq.Elements("GENERIC_LABEL").Count() > 0) // Create empty printdoc for generic label and add to XERq
                {
                    // The file name defaults to a yyyyMMddHHmmss timestamp.
                    string generateFileFullName = XmlLinq.GetElementValueOrDefault(XERq.Element("GENERIC_LABEL"), "ID", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
                    if (!StringTools.NullOrEmpty(generateFileFullName))
                    {
                        CYREFEN.LOG.LogDebug($"Generic label: {generateFileFullName}", true);
                        // A bare file name with no folder is placed in SAVE_DIR, or failing that
                        // in GLOBAL/LABEL_DIR.
                        if (Path.GetFileName(generateFileFullName) == generateFileFullName) // No path...
                        {
                            Temp.Str[1] = XmlLinq.ReadXPath(XERq, "//PRINT_SETTINGS/SAVE_DIR",
                                                                    XmlLinq.ReadXPath(CYREFEN.Config, "//GLOBAL/LABEL_DIR"));
                            generateFileFullName = Path.Combine(Temp.Str[1], generateFileFullName);
                        }
                        // The name is forced to end in .pdf. For example, label1 becomes
                        // label1.pdf, while label1.PDF is kept as it is.
                        if (!Path.GetExtension(generateFileFullName).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
                            generateFileFullName += ".pdf";
                        CYREFEN.LOG.LogDebug($"Save path: {generateFileFullName}", true);
                        // The PDF is generated from the first SHIPMENT in the original request
                        // XRq, not from XERq.
                        byte[] btGenericLabel = pdfSharp.GenericShippingLabel(XRq.Descendants("SHIPMENT").FirstOrDefault());
                        CYREFEN.LOG.LogDebug($"Pdf generated {btGenericLabel.Length} bytes", true);
                        // The path goes through KeepInServiceFolder and
                        // FileFunctions.GetNextFileName before writing, and the returned name is
                        // the one recorded in FILE below.
                        generateFileFullName = FileFunctions.GetNextFileName(KeepInServiceFolder(generateFileFullName), true, true);
                        File.WriteAllBytes(generateFileFullName, btGenericLabel);
                        // Add print document...
                        Temp.Xml[1] = new XElement("PRINT_DOCUMENT");
                        // Queued as a PDF label read from FILE, with COPIES defaulting to 1. The
                        // loop below then prints it from disk.
                        Temp.Xml[1].Add(
                            new XElement("DOCUMENT_TYPE", "LABEL"),
                            new XElement("IMAGETYPE", "PDF"),
                            new XElement("FILE", generateFileFullName),
                            new XElement("COPIES", XmlLinq.GetElementValueOrDefault(XERq.Element("GENERIC_LABEL"), "COPIES", "1"))
                            );
                        XERq.Add(Temp.Xml[1]);
                    }
                }

                // Possible document types.
                var RawPrinter = new List<DocumentFormat>() { DocumentFormat.EPL2, DocumentFormat.ZPL };
                // EPL2 and ZPL are sent to the printer as raw bytes, GIF and PNG go through image
                // printing, and PDF is handled on its own. Any other format is only saved.
                var ProcessPrinter = new List<DocumentFormat>() { DocumentFormat.GIF, DocumentFormat.PNG };

                string sPrintSize = null;
                string s = null;
                string a = null;
                // The label size comes from the request's settings, then the configuration, then
                // 4x6, and is upper-cased.
                sPrintSize = XmlLinq.ReadXPath(XRq, "//PRINT_SETTINGS/LABEL_SIZE", XmlLinq.ReadXPath(CYREFEN.Config, "//GLOBAL/LABEL_SIZE", "4x6")).ToUpper();
                // Documents are handled in document order. This includes any GENERIC_LABEL
                // document added just above.
                for (int i = 0; i < XERq.Elements("PRINT_DOCUMENT").Count(); i++)
                {
                    XElement xePrintDoc = XERq.Elements("PRINT_DOCUMENT").ElementAt(i);
                    // A document without an ID gets a yyyyMMdd_HHmmssff timestamp, which is used
                    // both in the file search and as the saved file name.
                    string sId = XmlLinq.GetElementValueOrDefault(xePrintDoc, "ID", DateTime.Now.ToString("yyyyMMdd_HHmmssff"));
                    string sData = XmlLinq.GetElementValueOrDefault(xePrintDoc, "DATA");
                    byte[] btPrintData = null;
                    string sPrinterName = null;
                    string sSaveDirectory = null;
                    // FILE is read first, then PRINT_FILE, with an empty string when neither is
                    // present.
                    string sPrintFromFile = XmlLinq.GetElementValueOrDefault(xePrintDoc, "FILE", XmlLinq.GetElementValueOrDefault(xePrintDoc, "PRINT_FILE", ""));
                    DocumentFormat docFormat = DocumentFormat.UNDEF;

                    // Set printer based on document type.
                    if (XmlLinq.GetElementValueOrDefault(xePrintDoc, "DOCUMENT_TYPE", "LABEL") == "LABEL")
                    {
                        // A missing DOCUMENT_TYPE counts as LABEL. Labels use LABEL_PRINTER, and
                        // SAVE_DIR or else GLOBAL/LABEL_DIR.
                        sPrinterName = XmlLinq.ReadXPath(XERq, "//PRINT_SETTINGS/LABEL_PRINTER", XmlLinq.ReadXPath(CYREFEN.Config, "//GLOBAL/LABEL_PRINTER"));
                        sSaveDirectory = XmlLinq.ReadXPath(XERq, "//PRINT_SETTINGS/SAVE_DIR", XmlLinq.ReadXPath(CYREFEN.Config, "//GLOBAL/LABEL_DIR"));
                    }
                    else
                    {
                        // Every other type uses PRINTER. A MANIFEST falls back to
                        // GLOBAL/MANIFEST_DIR for saving, and any other type saves only when
                        // SAVE_DIR is given.
                        sPrinterName = XmlLinq.ReadXPath(XERq, "//PRINT_SETTINGS/PRINTER", XmlLinq.ReadXPath(CYREFEN.Config, "//GLOBAL/PRINTER"));
                        if (XmlLinq.GetElementValueOrDefault(xePrintDoc, "DOCUMENT_TYPE", "") == "MANIFEST")
                        {
                            sSaveDirectory = XmlLinq.ReadXPath(XERq, "//PRINT_SETTINGS/SAVE_DIR", XmlLinq.ReadXPath(CYREFEN.Config, "//GLOBAL/MANIFEST_DIR"));
                        }
                        else
                        {
                            sSaveDirectory = XmlLinq.ReadXPath(XERq, "//PRINT_SETTINGS/SAVE_DIR");
                        }
                    }

                    // ImageType sets the printer method.
                    Enum.TryParse(XmlLinq.GetElementValueOrDefault(xePrintDoc, "IMAGETYPE"), true, out docFormat);
                    CYREFEN.LOG.LogDebug($"Document:\nImagetype: {docFormat}\nData:\n{btPrintData}", true);

                    // If data specified in print document, use it.  Otherwise find a file to print.
                    if (!StringTools.NullOrEmpty(sData))
                    {
                        // Inline DATA wins over any FILE. It is Base64-decoded and the file path
                        // is cleared.
                        btPrintData = Base64.Decode(sData);
                        sPrintFromFile = null;
                    }
                    else
                    {
                        // If FILE was not specified, search Print folders and Save folders
                        if (StringTools.NullOrEmpty(sPrintFromFile))
                        {
                            // Candidate file-name prefixes are tried in order: the document ID,
                            // then carrier_tracking and carrier_master-tracking from an embedded
                            // SHIPMENT.
                            var lFileSearch = new List<String>();
                            // Look by ID first
                            if (!StringTools.NullOrEmpty(sId))
                                lFileSearch.Add(sId);
                            if (xePrintDoc.Element("SHIPMENT") != null)
                            {
                                Temp.Str[1] = XmlLinq.ReadXPath(xePrintDoc, "./SHIPMENT//SERVICE", "");
                                ShippingService service = CYREFEN.CreateService(Temp.Str[1]);
                                // Tracking numbers with service...
                                Temp.Str[2] = XmlLinq.ReadXPath(xePrintDoc, "./SHIPMENT//PACKAGE/TRACKING_NUMBER", "");
                                if (!StringTools.NullOrEmpty(Temp.Str[2]))
                                    lFileSearch.Add($"{service.CarrierID}_{Temp.Str[2]}");
                                // Master tracking numbers
                                Temp.Str[2] = XmlLinq.ReadXPath(xePrintDoc, "./SHIPMENT/COMMON/MASTER_TRACKING_NUMBER", "");
                                if (!StringTools.NullOrEmpty(Temp.Str[2]))
                                    lFileSearch.Add($"{service.CarrierID}_{Temp.Str[2]}");
                            }
                            // Begin looking through FILE_SEARCH and use the first match.
                            foreach (string sFileStart in lFileSearch)
                            {
                                // Only sSaveDirectory is searched, and the first file whose name
                                // starts with the prefix is used. Its extension sets the format,
                                // so AB_123.zpl is read as ZPL.
                                string[] sAnyFile = Directory.GetFiles(sSaveDirectory, sFileStart + "*.*");
                                for (int j = 0; j < sAnyFile.Length; j++)
                                {
                                    string sFile = sAnyFile[j];
                                    string sExt = Path.GetExtension(sFile).Replace(".", "");
                                    sPrintFromFile = sFile;
                                    Enum.TryParse(sExt, true, out docFormat);
                                    CYREFEN.LOG.LogDebug($"Document:\nImagetype: {docFormat}\nData:\n{btPrintData}", true);
                                    break;
                                }
                                if (!StringTools.NullOrEmpty(sPrintFromFile))
                                {
                                    break;
                                }
                            }
                        }
                        // A PDF stays a file path for the PDF printer. Every other format is read
                        // into bytes, and a read failure adds an ERROR and leaves the data null.
                        if (docFormat != DocumentFormat.PDF)
                        {// Read the file into btPrintData for all file types except PDF.
                            CYREFEN.LOG.LogDebug($"Read label from: {sPrintFromFile}...", true);
                            try
                            {
                                // Read the data...
                                btPrintData = File.ReadAllBytes(sPrintFromFile);
                            }
                            catch (Exception ex)
                            {
                                Temp.Str[1] = $"Unable to read print data from \"{sPrintFromFile}\"";
                                CYREFEN.LOG.LogError($"{Temp.Str[1]}:\n{ex.Message}", true);
                                CYREFEN.LOG.LogDebug($"{ex}", true);
                                lRv.Add(CreateXError(Temp.Str[1], null));
                            }
                        }
                    }
                    if (btPrintData == null && (docFormat == DocumentFormat.PDF && !File.Exists(sPrintFromFile)))
                    {
                        lRv.Add(CreateXError("Nothing to print", null));
                        CYREFEN.LOG.LogError("Nothing to print", true);
                    }
                    // No printer... and no directory... 
                    else if (StringTools.NullOrEmpty(sPrinterName) && StringTools.NullOrEmpty(sSaveDirectory))
                    {
                        // With neither a printer nor a save folder, this document is skipped with
                        // an error.
                        Temp.Str[1] = "No printer or save folder defined. Nothing to do.";
                        lRv.Add(CreateXError(Temp.Str[1], null));
                        CYREFEN.LOG.LogError(Temp.Str[1], true);
                        continue;
                    }
                    else
                    {
                        Temp.Str[0] = docFormat.ToString();

                        // Append or Prepend Zpl is a special case
                        if (docFormat == DocumentFormat.ZPL)
                        {
                            // ZPL extra commands come from base64 PREPEND_ZPL/APPEND_ZPL on the
                            // document or in PRINT_SETTINGS, or else from the matching *_ZPL_FILE
                            // path if that file exists.
                            byte[] btZplGoo = null;
                            // Prepend
                            s = XmlLinq.GetElementValueOrDefault(xePrintDoc, "PREPEND_ZPL",
                                XmlLinq.ReadXPath(XERq, "./PRINT_SETTINGS/PREPEND_ZPL"));
                            if (s != null)
                            {
                                CYREFEN.LOG.LogDebug($"PREPEND_ZPL Base64:{s}", true);
                                btZplGoo = Base64.Decode(s);
                            }
                            else
                            {
                                Temp.Str[1] = XmlLinq.GetElementValueOrDefault(xePrintDoc, "PREPEND_ZPL_FILE",
                                    XmlLinq.ReadXPath(XERq, "./PRINT_SETTINGS/PREPEND_ZPL_FILE", ""));
                                if (File.Exists(Temp.Str[1]))
                                {
                                    CYREFEN.LOG.LogDebug($"PREPEND_ZPL_FILE:{Temp.Str[1]}", true);
                                    btZplGoo = File.ReadAllBytes(Temp.Str[1]);
                                }
                            }
                            if (btZplGoo != null)
                            {
                                try
                                {
                                    CYREFEN.LOG.LogDebug($"Prepending ZPL...", true);
                                    CYREFEN.LOG.LogDebug($"ZPL:{Encoding.ASCII.GetString(btZplGoo)}", false);
                                    // The prepend bytes go in front of the first ^FO. For example,
                                    // in ^XA^FO50,50 the insertion index is 3, just after ^XA.
                                    // When ^FO is not found, the data is left unchanged.
                                    int iPrependPosition = RawData.FindBytePattern(btPrintData, "^FO");
                                    CYREFEN.LOG.LogDebug($"Prepend position: {iPrependPosition}", true);
                                    if (iPrependPosition >= 0)
                                    {
                                        btPrintData = RawData.InsertBytes(btPrintData, btZplGoo, iPrependPosition);
                                        CYREFEN.LOG.LogTrace("Label " + Temp.Int[1].ToString() + ":\n" + Encoding.UTF8.GetString(btPrintData), true);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    CYREFEN.LOG.LogError("Prepend ZPL error: " + ex.Message, true);
                                    lRv.Add(new XElement("ERROR", "Prepend ZPL error: " + ex.Message));
                                }
                            }
                            // Cleared so that prepend bytes cannot be reused as append bytes when
                            // no append source is found.
                            btZplGoo = null;
                            // Append
                            a = XmlLinq.GetElementValueOrDefault(xePrintDoc, "APPEND_ZPL",
                                XmlLinq.ReadXPath(XERq, "./PRINT_SETTINGS/APPEND_ZPL"));
                            if (a != null)
                            {
                                CYREFEN.LOG.LogDebug($"PREPEND_ZPL Base64:{a}", true);
                                btZplGoo = Base64.Decode(a);
                            }
                            else
                            {
                                Temp.Str[1] = XmlLinq.GetElementValueOrDefault(xePrintDoc, "APPEND_ZPL_FILE",
                                    XmlLinq.ReadXPath(XERq, "./PRINT_SETTINGS/APPEND_ZPL_FILE", ""));
                                if (File.Exists(Temp.Str[1]))
                                {
                                    CYREFEN.LOG.LogDebug($"APPEND_ZPL_FILE:{Temp.Str[1]}", true);
                                    btZplGoo = File.ReadAllBytes(Temp.Str[1]);
                                }
                            }
                            if (btZplGoo != null)
                            {
                                try
                                {
                                    CYREFEN.LOG.LogDebug($"Appending ZPL...", true);
                                    CYREFEN.LOG.LogDebug($"ZPL:{Encoding.ASCII.GetString(btZplGoo)}", false);
                                    // The append bytes go right after the last ^FS, three bytes
                                    // past where it starts. For ...^FS^XZ this is in front of the
                                    // closing ^XZ.
                                    int iAppendPosition = RawData.FindBytePatternLast(btPrintData, "^FS");
                                    if (iAppendPosition >= 0)
                                    {
                                        iAppendPosition += 3;
                                    CYREFEN.LOG.LogDebug($"Append position: {iAppendPosition}", true);
                                        btPrintData = RawData.InsertBytes(btPrintData, btZplGoo, iAppendPosition);
                                        CYREFEN.LOG.LogTrace("Label " + Temp.Int[1].ToString() + ":\n" + Encoding.UTF8.GetString(btPrintData), true);
                                    }
                                    else
                                    {
                                        Temp.Str[1] = $"Append ZPL error: {"^XZ not found in label data."}";
                                        CYREFEN.LOG.LogError(Temp.Str[1], true);
                                        lRv.Add(new XElement("ERROR", Temp.Str[1]));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Temp.Str[1] = $"Append ZPL error:\n{ex}";
                                    CYREFEN.LOG.LogError(Temp.Str[1], true);
                                    lRv.Add(new XElement("ERROR", "Append ZPL error: " + ex.Message));
                                }
                            }

                        }

                        // Only documents whose bytes came from inline DATA are saved. Data that
                        // was read from a file is not written again.
                        if (!StringTools.NullOrEmpty(sSaveDirectory) && StringTools.NullOrEmpty(sPrintFromFile))
                        {
                            try
                            {
                                KeepInServiceFolder(Path.Combine(sSaveDirectory, sId));
                                if (!Directory.Exists(sSaveDirectory))
                                    Directory.CreateDirectory(sSaveDirectory);
                                // The file extension is the lower-cased format name, such as zpl
                                // or pdf.
                                Temp.Str[3] = FileFunctions.GetNextFileName(sSaveDirectory, sId, docFormat.ToString().ToLower(), true, true);
                                File.WriteAllBytes(Temp.Str[3], btPrintData);
                                CYREFEN.LOG.LogDebug("Document saved to: " + Temp.Str[3], true);
                                lRv.Add(new XElement("RESULT", "Document saved to: " + Temp.Str[3]));
                                // A freshly saved PDF becomes the file that the PDF printer reads
                                // below.
                                if (docFormat == DocumentFormat.PDF)
                                    sPrintFromFile = Temp.Str[3];
                            }
                            catch (Exception ex)
                            {
                                CYREFEN.LOG.LogError("Document save error: " + ex.Message, true);
                                lRv.Add(CreateXError("Document save error: " + ex.Message, null));
                            }
                        }

                        if (sPrinterName != null)
                        {
                            if (RawPrinter.Contains(docFormat))
                            {// Send raw data.
                                try
                                {
                                    CYREFEN.LOG.LogInfo($"Sending raw label data to: {sPrinterName}", true);
                                    // At debug level, label text up to 1024 characters is logged
                                    // whole. Longer text is cut to its first 100 characters
                                    // followed by a marker.
                                    if (CYREFEN.LOG.GetLevel() >= Logger.Level.DEBUG)
                                    {
                                        string s2 = Encoding.UTF8.GetString(btPrintData);
                                        CYREFEN.LOG.LogDebug($"Label data:\n{(s2.Length <= 1024 ? s2 : s2.Substring(0, 100))}{(s2.Length <= 1024 ? "" : "<raw data truncated>")}", true);
                                    }
                                    // The print job is named "Print Document - " followed by the
                                    // document ID.
                                    RawPrinterHelper.SendBytesToPrinter(sPrinterName, btPrintData, $"{"Print Document"} - {sId}");
                                    lRv.Add(new XElement("RESULT", "Label printed: " + sPrinterName));
                                }
                                catch (Exception ex)
                                {
                                    CYREFEN.LOG.LogError("Print error: " + ex.Message, true);
                                    lRv.Add(CreateXError("Print error: " + ex.Message, null));
                                }
                            }
                            else if (ProcessPrinter.Contains(docFormat))
                            {
                                // PRINT_SIZE defaults to 4X6 and is upper-cased.
                                Temp.Str[1] = XmlLinq.GetElementValueOrDefault(xePrintDoc, "PRINT_SIZE", "4X6").ToUpper();
                                CYREFEN.LOG.LogDebug($"Call PrintImage('{sPrinterName}', '{btPrintData}', {sPrintSize}, '{Temp.Str[1]}')...", true);
                                // Copied into a local because the task runs later, while
                                // Temp.Str[1] may already have been overwritten by the next
                                // document.
                                string sImageSize = Temp.Str[1];
                                // Started without waiting, so image printing adds no RESULT, and
                                // its errors never reach the returned list.
                                Task.Run(() => CYREFEN.PrintImage(sPrinterName, btPrintData, sPrintSize, sImageSize));
                            }
                            else if (docFormat == DocumentFormat.PDF)
                            {
                                try
                                {
                                    Temp.Int[1] = 1;
                                    // Int32.TryParse sets the value to 0 when COPIES is not a
                                    // number, replacing the 1 assigned above.
                                    Int32.TryParse(XmlLinq.GetElementValueOrDefault(xePrintDoc, "COPIES", "1"), out Temp.Int[1]);
                                    Temp.Str[1] = XmlLinq.ReadXPath(XERq, "//PRINT_SETTINGS/PAGES");
                                    CYREFEN.LOG.LogDebug($"Call PrintPdf('{sPrinterName}', '{sPrintFromFile}', {Temp.Int[1]}, '{(Temp.Str[1] != null ? Temp.Str[1] : "<null>")}')...", true);
                                    Action PrintPdfAction = null;
                                    Task PrintPdfTask = null;
                                    // Locals are captured so that the background task does not
                                    // read Temp slots that later documents change.
                                    int iCopies = Temp.Int[1];
                                    string sPages = Temp.Str[1];
                                    // Decoded bytes are printed when there is no file path;
                                    // otherwise an existing file is printed. If neither applies,
                                    // the action stays null, Task.Run throws
                                    // ArgumentNullException, and the catch below reports it.
                                    if (sPrintFromFile == null && btPrintData.Length > 0)
                                        PrintPdfAction = () => Pdf.Print(btPrintData, sPrinterName, iCopies, sPages);
                                    else if (File.Exists(sPrintFromFile))
                                        PrintPdfAction = () => Pdf.Print(sPrintFromFile, sPrinterName, iCopies, sPages);
                                    PrintPdfTask = Task.Run(PrintPdfAction);
                                }
                                catch (Exception e)
                                {
                                    Temp.Str[1] = $"PDF print error: {e.Message}";
                                    CYREFEN.LOG.LogError(Temp.Str[1], true);
                                    CYREFEN.LOG.LogDebug($"{e}", false);
                                    lRv.Add(new XElement("ERROR", new XElement("MESSAGE", Temp.Str[1])));
                                }
                            }
                        }
                    }


                }

            }
            catch (Exception ex)
            {
                CYREFEN.LOG.LogError(ex.Message, true);
                CYREFEN.LOG.LogDebug($"{ex}", false);
                // An unexpected exception ends the whole call, and the remaining documents are not
                // processed.
                lRv.Add(new XElement("INFO", new XElement("MESSAGE", "Error printing: " + ex.Message)));
            }
            CYREFEN.LOG.LogInfo("Print() done.", true);
            return lRv;
        }

        public void StopListener()
        {
            // Only writes a stop message and a line of 80 '>' characters to the log; it does not
            // change Listening or close the listener.
            CYREFEN.LOG.LogFatal("Service stopped.", true);
            CYREFEN.LOG.LogFatal("".PadRight(80, '>'), false);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (LastActivity.AddMinutes(5) > DateTime.Now)
                CYREFEN.LOG = new Logger(AppDataPath + "\\Logs\\Zenrivik-" + DateTime.Today.ToString("yyyyMMdd") + ".log", Logger.Level.FATAL, -1);
        }

        private Engine LoadEngine(string EngineID)
        {
            CYREFEN.LOG.LogInfo($"LoadEngine({EngineID}) start.", true);
            Engine e = new Engine() { };
            try
            {
                // The engine's element is looked up by the upper-cased ID, so only upper-case
                // element names under ENGINES can be found. A missing element throws and is caught
                // below.
                XElement XEngine = CYREFEN.Config.Element("GLOBAL").Element("ENGINES").Element(EngineID.ToUpper());
                CYREFEN.LOG.LogDebug($"Loading {XEngine.ToString()}...", true);

                // ASSEMBLY holds the file path of the engine assembly. Assembly.LoadFile requires
                // that path to be absolute.
                Assembly a = Assembly.LoadFile(XEngine.Element("ASSEMBLY").Value);

                CYREFEN.LOG.LogDebug($"Assembly loaded: {a.FullName}", true);
                if (CYREFEN.LOG.GetLevel() >= Logger.Level.DEBUG)
                {
                    CYREFEN.LOG.LogDebug($"Resources in {a.FullName}:", true);
                    foreach (string s in a.GetManifestResourceNames())
                        CYREFEN.LOG.LogDebug($"\t{s}", false);
                    CYREFEN.LOG.LogDebug($"Classes in {a.FullName}:", true);
                    foreach (Type t in a.ExportedTypes.Where(T => T.IsClass))
                        CYREFEN.LOG.LogDebug($"\t{t.FullName}", false);
                }

                CYREFEN.LOG.LogInfo($"Creating instance of {EngineID}:{XmlLinq.GetElementValueOrDefault(XEngine, "CLASS", "")}...", true);
                foreach (Type t in a.ExportedTypes.Where(T => T.IsClass && T.FullName.Equals(XmlLinq.GetElementValueOrDefault(XEngine, "CLASS", ""), StringComparison.CurrentCultureIgnoreCase)))
                    CYREFEN.LOG.LogTrace(t.FullName + ", " + t.AssemblyQualifiedName, true);
                // The first exported type whose full name equals CLASS, ignoring case, is chosen.
                // If none matches, ClassType is null and CreateInstance throws.
                e.ClassType = a.GetExportedTypes().Where(X => X.FullName.Equals(XmlLinq.GetElementValueOrDefault(XEngine, "CLASS", ""), StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();

                object[] objParams = new object[] { CYREFEN };
                // The engine class must have a public constructor that takes the ZenrivikInterface
                // as its only argument.
                e.Instance = Activator.CreateInstance(e.ClassType, objParams);
                CYREFEN.LOG.LogInfo($"{EngineID}:{XEngine.Element("CLASS").Value} loaded.", true);

                if (CYREFEN.LOG.GetLevel() >= Logger.Level.DEBUG)
                {
                    CYREFEN.LOG.LogDebug($"Methods in {e.ClassType}:", true);
                    foreach (MethodInfo m in e.ClassType.GetMethods())
                        CYREFEN.LOG.LogDebug($"{m.Name}", true);
                }

                CYREFEN = (ZenrivikInterface)objParams[0];
            }
            catch (Exception ex)
            {
                // Any load failure is logged, and an empty Engine is returned so the constructor
                // leaves it out.
                CYREFEN.LOG.LogError(ex.Message, true);
                e = new Engine() { };
            }
            CYREFEN.LOG.LogInfo($"LoadEngine({EngineID}) done.", true);
            return e;
        }

        private List<XElement> EngineCallMethod(Engine Engine, string Method, XElement XERequest)
        {
            MethodInfo m = Engine.ClassType.GetMethod(Method, new Type[] { typeof(XElement) });
            if (m == null)
            {
                string s = $"Error calling {Engine.ClassType}.{Method}().";
                CYREFEN.LOG.LogError(s, true);
                return new List<XElement>() { new XElement("ERROR", s) };
            }
            else return (List<XElement>)m.Invoke(Engine.Instance, new object[] { XERequest });
        }

    }
}
