/*
 * Loads carrier engine assemblies chosen by license and configuration, then takes XML requests
 * from a TCP socket, a watched folder or direct calls and routes each one to an engine method or
 * to a built-in handler. Either the constructor with AutoInit or InitializeFromProshipConfig must
 * build LGXI, the engine table and the special-services form before Start or ProcessRequest is
 * used. ProcessRequest is the shared entry point: rate, ship, void, close and validate requests go
 * by reflection to the engine named by the request's service. Ship and close results without
 * errors are handed to Print, which turns them into print documents and then prints or saves them.
 * Listener and folder-watch state is static, so every LGX instance shares it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;

using TalvaTo;
using static TalvaTo.Internet;

using static LGX.LgxCommon;

namespace CalvoVel
{
	public class LGX
	{
		/// <summary>
		/// LGXI stays null until one of the two initialization paths runs. LoadEngine passes it to
		/// each engine constructor, and every request, print and log step reads Config, services
		/// and logging from it.
		/// </summary>
		public LgxInterface LGXI = null;
		/// <summary>
		/// This field is static, so every LGX instance reads and replaces the same dictionary
		/// through the x property.
		/// </summary>
		static Dictionary<string, Dictionary<string, string>> ConfigX;
		public Dictionary<string, Dictionary<string, string>> x
		{ get => ConfigX; set => ConfigX = value; }
		/// <summary>
		/// One PdfSharp helper per instance; Print uses it only to render generic shipping labels.
		/// </summary>
		TalvaTo.Pdf.PdfSharp pdfSharp = new TalvaTo.Pdf.PdfSharp();
		/// <summary>
		/// Scratch values are kept per thread, so the listener thread, timer callbacks and print
		/// tasks each see their own Str and Xml slots. Within one thread, any step that reuses a
		/// slot overwrites what an earlier step stored there.
		/// </summary>
		private static readonly System.Threading.ThreadLocal<TalvaTo.TempVars> TempByThread = new System.Threading.ThreadLocal<TalvaTo.TempVars>(() => new TalvaTo.TempVars(10));
		private static TalvaTo.TempVars Temp => TempByThread.Value;
		/// <summary>
		/// Startup trace file. The constructor deletes it first, so it holds only the latest run
		/// plus any InitializeFromProshipConfig output.
		/// </summary>
		private static string lgxTempFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "LGX.txt");
		public LGX(bool AutoInit = true, string CfgIni = null)
		{
			// Any delete error is ignored so that tracing never stops construction.
			try { System.IO.File.Delete(lgxTempFile); } catch (Exception) {}
			Temp.Str[1] = System.Environment.CommandLine.Trim();
			System.IO.File.AppendAllText(lgxTempFile, Temp.Str[1] + "\n");
			// Reduces the command line to the executable's file name. Example: "C:\App\pstest.exe"
			// -x loses its leading quote, is cut at the closing quote to C:\App\pstest.exe, then
			// cut after the last backslash to pstest.exe.
			if (Temp.Str[1].StartsWith("\""))
			{
				Temp.Str[1] = Temp.Str[1].Substring(1);
				if (Temp.Str[1].Contains('\"')) Temp.Str[1] = Temp.Str[1].Substring(0, Temp.Str[1].IndexOf('\"'));
			}
			if (Temp.Str[1].Contains("\\")) Temp.Str[1] = Temp.Str[1].Substring(Temp.Str[1].LastIndexOf("\\") + 1);
			System.IO.File.AppendAllText(lgxTempFile, $"Command Line: {Temp.Str[1]}\n");
			// The match is exact and case-sensitive, so a name such as PsTest.exe falls to the
			// default mode.
			switch (Temp.Str[1])
			{
				case "esc.exe":
				case "proship.exe":
				case "pstest.exe": runningMode = RunningMode.Proship; break;
				case "ils_sis.exe": runningMode = RunningMode.Sis; break;
				default: runningMode = RunningMode.Default; break;
			}
			System.IO.File.AppendAllText(lgxTempFile, $"Running Environment: {runningMode}\n");
			// With AutoInit false only the running mode is set, and LGXI stays null until
			// InitializeFromProshipConfig builds it.
			if (!AutoInit) return;
			System.IO.File.AppendAllText(lgxTempFile, $"AutoInit\n");
			Temp.Str[0] = System.IO.Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
			System.IO.File.AppendAllText(lgxTempFile, $"Base Directory: {Temp.Str[0]}\n");
			Logger log = new Logger(System.IO.Path.Combine(Temp.Str[0], "LGX-Init.log"));
			log.LogDebug($"{runningMode}", true);

			// Clears the listen marker so that it only reappears once listenTimer_Elapsed runs
			// with Listening set.
			System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LGX-Listen"));
			List<KeyValuePair<string, string>> Kvp = new List<KeyValuePair<string, string>>();
			XElement XE;
			List<string> licensedModules;

			// Modes listed in ProshipModes skip the ini file, so no LOG_DIR or LOG_LEVEL pairs
			// reach LgxInterface from here.
			if (!ProshipModes.Contains(runningMode))
			{
				// The default ini sits in the base directory. Its Settings/SETTINGS_DIR key may
				// point to another folder whose config.ini is the one actually used; without that
				// key the base directory is kept.
				if (CfgIni == null)
				{
					CfgIni = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini");
					CfgIni = System.IO.Path.Combine(Ini.Read(CfgIni, "Settings", "SETTINGS_DIR", System.IO.Path.GetDirectoryName(CfgIni)), "config.ini");
				}
				log.LogDebug("Config: " + CfgIni);
				// Fallback for running from a bin folder: a missing C:\App\bin\config.ini becomes
				// C:\App\config.ini. The new path is not checked again.
				if (!System.IO.File.Exists(CfgIni))
				{
					if (System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(CfgIni)).Equals("bin", StringComparison.OrdinalIgnoreCase))
					{
						CfgIni = System.IO.Path.Combine(new System.IO.DirectoryInfo(System.IO.Path.GetDirectoryName(CfgIni)).Parent.FullName, "config.ini");
						log.LogDebug("Not found, use: " + CfgIni);
					}
				}
				// LOG_DIR comes from Settings/LOG_DIR, else the LogDir key, else a Logs folder
				// under the base directory. LOG_LEVEL follows the same pattern with LogLevel and a
				// default of "4".
				Kvp.Add(new KeyValuePair<string, string>("LOG_DIR", Ini.ReadAndInit(CfgIni, "Settings", "LOG_DIR", Ini.Read(CfgIni, "Settings", "LogDir", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs")))));
				Kvp.Add(new KeyValuePair<string, string>("LOG_LEVEL", Ini.ReadAndInit(CfgIni, "Settings", "LOG_LEVEL", Ini.Read(CfgIni, "Settings", "LogLevel", "4"))));
				foreach (var kvp in Kvp) log.LogDebug($"{kvp.Key}={kvp.Value}", false);
			}

			// A failed LgxInterface build is written in full to LGX-Init.log. It is then rethrown
			// with the same message and inner exception, so construction fails and no engine
			// loads.
			try
			{
				log.LogDebug("Initialize LGXI...");
				LGXI = new LgxInterface(Kvp.ToArray());
			}
			catch (Exception ex)
			{
				log.LogDebug(ex.ToString());
				throw new Exception(ex.Message, ex.InnerException);
			}
			// Loaded assembly names are listed only at trace level and above.
			if (LGXI.LOG.GetLevel() >= Logger.Level.Trace)
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					LGXI.LOG.LogTrace(a.GetName().FullName);
			LGXI.LOG.LogDebug($"Configs:\n{LGXI.Config}");
			LGXI.LoadCountries();
			// Keys in this engine table are upper-case engine IDs. ProcessRequest looks them up
			// with the default case-sensitive comparer, so a service's CarrierID must match in
			// case.
			engine = new Dictionary<string, Engine>();

			// Any ENGINES element under GLOBAL is removed, and a new empty ENGINES is added at the
			// top of Config. This loop adds one child per module checked, and LoadEngine writes
			// failure status into that top-level element.
			if (LGXI.Config.Element("GLOBAL").Element("ENGINES") != null) LGXI.Config.Element("GLOBAL").Element("ENGINES").Remove();
			LGXI.Config.Add(new XElement("ENGINES"));
			XE = LGXI.Config.Element("ENGINES");
			// MODULES is a comma-separated list. An empty value splits into one empty string,
			// which the loop skips.
			licensedModules = LGXI.Config.ReadXPath("/GLOBAL/LICENSE/MODULES", "").Split(',').ToList();
			// Candidates are the licensed modules plus every key in the ini's Engines section,
			// each name once regardless of case. An engine named only in the ini therefore still
			// gets a status element saying why it didn't load.
			foreach (string moduleName in licensedModules.Union(Ini.GetKeysList(CfgIni, "Engines")).Distinct(Misc.CaseInsensitive2))
			{
				if (string.IsNullOrEmpty(moduleName)) continue;
				LGXI.LOG.LogInfo($"Checking module '{moduleName}'...");
				// Only the part before the first hyphen names the engine, upper-cased: abc-2
				// becomes ABC.
				string EngineID = moduleName.Split('-')[0].ToUpper();
				XE.Add(new XElement(EngineID));
				var eng = XE.Element(EngineID);
				// An engine is on unless its Engines key fails CheckFlag; a missing key reads as
				// "Y".
				if (!CheckFlag(Ini.Read(CfgIni, "Engines", EngineID, "Y")))
				{
					LGXI.LOG.LogInfo($"{EngineID} disabled in config '{CfgIni}'.");
					eng.Add(new XElement("STATUS", "NOT LOADED: Disabled in config."));
					continue;
				}
				// Being listed in the ini is not enough: the ID must also appear among the license
				// modules, compared without case.
				if (!licensedModules.Contains(EngineID, StringComparer.OrdinalIgnoreCase))
				{
					LGXI.LOG.LogError($"{EngineID} not enabled on license {CfgIni}.");
					eng.Add(new XElement("STATUS", "NOT LOADED: Not enabled on license."));
					continue;
				}
				// On any failure LoadEngine returns an Engine with a null Instance, and only
				// loaded engines enter the table.
				Engine EngineData = LoadEngine(EngineID);
				if (EngineData.Instance != null) engine.Add(EngineID, EngineData);
			}
			// These JSON dumps use relative paths, so they land in the current working directory
			// rather than the base directory.
			System.IO.File.WriteAllText("carriers.json", Newtonsoft.Json.JsonConvert.SerializeObject(LGXI.Carriers, Newtonsoft.Json.Formatting.Indented, JssIgnoreLoops));
			System.IO.File.WriteAllText("services.json", Newtonsoft.Json.JsonConvert.SerializeObject(LGXI.Carriers.Services, Newtonsoft.Json.Formatting.Indented, JssIgnoreLoops));
			System.IO.File.WriteAllText("translations.json", Newtonsoft.Json.JsonConvert.SerializeObject(LGXI.Carriers.Translations, Newtonsoft.Json.Formatting.Indented, JssIgnoreLoops));
			// The XML snapshots go to the base directory; any write failure is ignored so that
			// construction still completes.
			try
			{
				LGXI.Config.Save(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));
				LGXI.Countries.Save(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "countries.xml"));
				LGXI.Packaging.Save(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "packaging.xml"));
				LGXI.ChargeTypes.Save(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chargetypes.xml"));
			}
			catch { }
			// Created last; SS_REQUEST handling in ProcessRequest depends on this form.
			FormSpecialServices = TalvaTo.Forms.CreateFormSpecialServices();
		}

		/// <summary>
		/// Alternative startup for hosts that supply configuration as XML strings. The shippers
		/// document is nested inside the config root, and LOG_DIR, LOG_LEVEL and LICENSE are read
		/// from root children with defaults. Engines come from GLOBAL/ENGINES instead of the
		/// license and ini. This method sets LGXI and the engine table itself, which the
		/// constructor skips when AutoInit is false.
		/// </summary>
		public void InitializeFromProshipConfig(string PsConfigXml, string PsShippersXml)
		{
			System.IO.File.AppendAllText(lgxTempFile, "InitializeFromProshipConfig\n");
			XElement XE = null;
			// A parse failure is replaced by a short message, and the parser's details are not
			// kept.
			try { XE = XElement.Parse(PsConfigXml); }
			catch { throw new Exception("Unable to parse config XML."); }
			try
			{
				Temp.Xml[1] = XElement.Parse(PsShippersXml);
				XE.Add(Temp.Xml[1]);
			}
			catch { throw new Exception("Unable to parse shippers XML."); }
			System.IO.File.AppendAllText(lgxTempFile, XE.ToString() + "\n");
			List<KeyValuePair<string, string>> Kvp = new List<KeyValuePair<string, string>>();
			// Without a LOG_DIR child the default is a folder under Program Files (x86). The
			// chosen value is written back into the config so that LgxInterface and the saved
			// config.xml carry it.
			Kvp.Add(new KeyValuePair<string, string>("LOG_DIR", XE.ReadXPath("./LOG_DIR", System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Proship", "Server"))));
			XE.SetOrAddElementValue("LOG_DIR", Kvp.Last().Value);
			Kvp.Add(new KeyValuePair<string, string>("LOG_LEVEL", XE.ReadXPath("./LOG_LEVEL", "4")));
			Kvp.Add(new KeyValuePair<string, string>("LICENSE", XE.ReadXPath("./LICENSE", "")));
			try
			{
				LGXI = new LgxInterface(XE, Kvp.ToArray());
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex.InnerException);
			}
			if (LGXI.LOG.GetLevel() >= Logger.Level.Trace)
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					LGXI.LOG.LogTrace(a.GetName().FullName);
			LGXI.LOG.LogDebug($"Configs:\n{LGXI.Config}");
			LGXI.LoadCountries();
			engine = new Dictionary<string, Engine>();
			// GLOBAL/ENGINES must exist here. Its children are copied into a new top-level ENGINES
			// element so LoadEngine can record a failure STATUS the same way as in the constructor
			// path.
			LGXI.Config.Add(new XElement("ENGINES", LGXI.Config.Element("GLOBAL").Element("ENGINES").Elements()));
			// Each child's element name is used as written, not upper-cased, as the table key that
			// ProcessRequest looks up.
			foreach (XElement xeEngine in LGXI.Config.Element("GLOBAL").Element("ENGINES").Elements())
			{
				LGXI.LOG.LogDebug($"Load:\n{xeEngine}");
				string engKey = xeEngine.Name.LocalName;
				Engine EngineData = LoadEngine(engKey);
				if (EngineData.Instance != null) engine.Add(engKey, EngineData);
			}
			try
			{
				LGXI.Config.Save(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"));
				LGXI.Countries.Save(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "countries.xml"));
				LGXI.Packaging.Save(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "packaging.xml"));
				LGXI.ChargeTypes.Save(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "chargetypes.xml"));
			}
			catch { }
			FormSpecialServices = TalvaTo.Forms.CreateFormSpecialServices();
		}

		/// <summary>
		/// Needs LGXI from one of the initialization paths. GLOBAL/LISTEN_PORT must exist as an
		/// element, while MONITOR_PATH is optional.
		/// </summary>
		public void Start()
		{
			LGXI.LOG.LogDebug($"LGX.Start() start.");

			// The marker timer fires every 500 ms for the life of the object but writes only while
			// Listening is true.
			listenTimer = new System.Timers.Timer();
			listenTimer.Elapsed += listenTimer_Elapsed;
			listenTimer.Interval = 500;     // 500 ms
			listenTimer.Enabled = true;
			listenTimer.Start();

			// A non-numeric port skips listening entirely. Listen runs on a background thread, so
			// that thread does not keep the process alive.
			if (int.TryParse(LGXI.Config.Element("GLOBAL").Element("LISTEN_PORT").Value, out int Port))
			{
				Listening = true;
				System.Threading.Thread listenThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(Listen));
				listenThread.IsBackground = true;
				listenThread.Start(Port);
				LGXI.LOG.LogInfo($"Listening on {Port}.");
			}

			// A configured MONITOR_PATH turns on the folder watch. The three subfolders are
			// created up front because DirWatchTimer_Elapsed moves and writes files into them
			// without checking.
			if ((Temp.Str[0] = LGXI.Config.Element("GLOBAL").GetElementValueOrDefault("MONITOR_PATH")) != null)
			{
				dirWatch = new System.IO.DirectoryInfo(Temp.Str[0]);
				System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dirWatch.FullName, "Processed"));
				System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dirWatch.FullName, "Output"));
				System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dirWatch.FullName, "Invalid"));
				dirWatchTimer = new System.Timers.Timer();
				dirWatchTimer.Elapsed += DirWatchTimer_Elapsed;
				dirWatchTimer.Interval = 500;       // 500 ms milliseconds
				dirWatchTimer.Enabled = true;
				dirWatchTimer.Start();
			}
			LastActivity = DateTime.Now;
		}

		/// <summary>
		/// Only clears the flag. Listen finishes the accept in progress before leaving its loop,
		/// and the marker timer stops writing.
		/// </summary>
		public void Stop()
		{
			Listening = false;
		}

		/// <summary>
		/// Stopping the timer first keeps two passes from handling the same files; it restarts only
		/// at the end. For each *.xml file, older copies in Output and Processed are removed, then
		/// the file is parsed and processed. The response is saved under Output and the request
		/// moved to Processed, while unparsable files go to Invalid.
		/// </summary>
		private void DirWatchTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			dirWatchTimer.Stop();
			System.IO.FileInfo[] xmlRequestFiles = dirWatch.GetFiles("*.xml");
			if (xmlRequestFiles.Count() > 0)   // Await file copy complete
			{
				System.Threading.Thread.Sleep(100);
				foreach (System.IO.FileInfo fi in xmlRequestFiles)
				{
					LGXI.LOG.LogDebug($"Processing {fi.FullName}...");
					Stopwatch FileStopWatch = new Stopwatch();
					Temp.Str[1] = System.IO.Path.Combine(fi.DirectoryName, "Output", fi.Name);
					FileStopWatch.Restart();
					// Deletes are retried every 10 ms for up to 5 seconds so that a briefly held
					// file can clear. After that the error is logged and processing goes on.
					while (System.IO.File.Exists(Temp.Str[1]))
					{
						try { System.IO.File.Delete(Temp.Str[1]); }
						catch { System.Threading.Thread.Sleep(10); }
						if (FileStopWatch.ElapsedMilliseconds > 5000)
						{
							LGXI.LOG.LogError($"Unable to delete \"{Temp.Str[1]}\"");
							break;
						}
					}
					Temp.Str[1] = System.IO.Path.Combine(fi.DirectoryName, "Processed", fi.Name);
					FileStopWatch.Restart();
					while (System.IO.File.Exists(Temp.Str[1]))
					{
						try { System.IO.File.Delete(Temp.Str[1]); }
						catch { System.Threading.Thread.Sleep(10); }
						if (FileStopWatch.ElapsedMilliseconds > 5000)
						{
							LGXI.LOG.LogError($"Unable to delete \"{Temp.Str[1]}\"");
							break;
						}
					}

					XElement XdRequest = null;
					// A load failure leaves XdRequest null, so the file is only moved to Invalid
					// and no response is written.
					try { XdRequest = XElement.Load(fi.FullName); }
					catch (Exception xcp)
					{
						LGXI.LOG.LogError($"Unable to load \"{fi.FullName}\"\n{xcp}");
						Temp.Str[1] = System.IO.Path.Combine(fi.DirectoryName, "Invalid", fi.Name);
						// The delete clears an older file of the same name under Invalid, since
						// MoveTo throws when the target exists.
						try { System.IO.File.Delete(Temp.Str[1]); fi.MoveTo(Temp.Str[1]); }
						catch (Exception mxcp) { LGXI.LOG.LogError($"Unable to move \"{fi.FullName}\"\n{mxcp}"); }
					}
					if (XdRequest != null)
					{
						// ProcessRequest catches its own errors, so even a failed request yields a
						// response file.
						XElement XdResponse = ProcessRequest(XdRequest);
						XdResponse.Save(System.IO.Path.Combine(fi.DirectoryName, "Output", fi.Name));
						fi.MoveTo(System.IO.Path.Combine(fi.DirectoryName, "Processed", fi.Name));
					}
				}
			}
			dirWatchTimer.Start();
		}

		/// <summary>
		/// While Listening, writes LGX-Listen in the base directory with a timestamp and the bound
		/// address and port, unless a file named LGX-Listen already exists.
		/// </summary>
		private void listenTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			if (Listening)
				if (!System.IO.File.Exists("LGX-Listen"))
					using (System.IO.StreamWriter sw = System.IO.File.CreateText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LGX-Listen")))
						sw.WriteLine($"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")} Listening on {System.Net.IPAddress.Any}:{ListenPort}.");
		}

		/// <summary>
		/// Serves one request per connection. It reads ASCII text until the peer closes or the text
		/// ends with ETX (character 3), strips that ETX and processes the XML. It then writes the
		/// response followed by ETX and closes the client.
		/// </summary>
		public void Listen(object objPort)
		{
			ListenPort = (int)objPort;
			// Binds all local addresses on the given port; ListenPort also keeps the port for the
			// marker text.
			tcpListener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Any, ListenPort);
			tcpListener.Start();
			// The flag is checked only between connections, because AcceptTcpClient blocks until a
			// client arrives.
			while (Listening)
			{
				LGXI.LOG.LogInfo("Waiting for a connection on port " + ((int)objPort).ToString() + "... ");
				string StreamData = "";
				try
				{
					System.Net.Sockets.TcpClient acceptedTcpClient = tcpListener.AcceptTcpClient();
					LGXI.LOG.LogInfo("Connected! Buffer size: " + acceptedTcpClient.SendBufferSize.ToString());
					LastActivity = DateTime.Now;
					// The read buffer is sized from the client's send buffer. Longer messages take
					// several reads, which are joined.
					byte[] byteBuffer = new byte[acceptedTcpClient.SendBufferSize];
					System.Net.Sockets.NetworkStream networkStream = acceptedTcpClient.GetStream();
					int BytesRead;
					while ((BytesRead = networkStream.Read(byteBuffer, 0, byteBuffer.Length)) != 0)
					{
						string buffData = System.Text.Encoding.ASCII.GetString(byteBuffer, 0, BytesRead);
						LGXI.LOG.LogDebug("Reading buffer: [" + BytesRead.ToString() + "] " + buffData);
						StreamData += buffData;
						// Reading stops as soon as the joined text ends with ETX, so the client
						// need not close its side first.
						if (StreamData.EndsWith(((char)3).ToString()))   // <ETX> End of text
						{
							break;
						}
					}
					if (StreamData.EndsWith(((char)3).ToString())) StreamData = StreamData.Substring(0, StreamData.Length - 1);
					LGXI.LOG.LogDebug($"Received:\n{StreamData}");
					XElement XF = null;
					XElement XR = null;
					string outputString = "";
					// A parse failure, or an exception escaping ProcessRequest, becomes an ERROR
					// reply, so the client always gets an answer.
					try
					{
						XF = XElement.Parse(StreamData);
						XR = ProcessRequest(XF);
					}
					catch
					{
						XR = XElement.Parse("<ERROR />");
						XR.Value = "Improperly formatted request.";
					}
					outputString += XR.ToString() + ((char)3).ToString();
					byte[] byteResponseString = System.Text.Encoding.ASCII.GetBytes(outputString);
					networkStream.Write(byteResponseString, 0, byteResponseString.Length);
					LGXI.LOG.LogDebug($"Sent: {outputString}");
					acceptedTcpClient.Close();
					LastActivity = DateTime.Now;
				}
				catch (Exception e)
				{
					LGXI.LOG.LogError(e.Message);
				}
			}
			LGXI.LOG.LogInfo("Listen loop exited.");
		}

		/// <summary>
		/// String form of ProcessRequest. A parse failure throws with a short message; otherwise
		/// the response element is returned as XML text.
		/// </summary>
		public string ProcessRequest(string XmlRequestString)
		{
			XElement XERequest = null;
			try { XERequest = XElement.Parse(XmlRequestString); }
			catch { throw new Exception("Unable to parse XML"); }
			XElement XEResponse = ProcessRequest(XERequest);
			return XEResponse.ToString();
		}

		public XElement ProcessRequest(XElement XERequest)
		{
			LGXI.LOG.LogInfo($"ProcessRequest() start.");
			LGXI.LOG.LogDebug(XERequest.ToString(), false);
			XElement XEResponse = null;
			try
			{
				LGXI.LOG.LogInfo("Request type: " + XERequest.Name.LocalName);
				// The response is named after the request: REQUEST is replaced with RESULT, or
				// RESULT is appended. RATEREQUEST gives RATERESULT, and TEST gives TESTRESULT.
				if (XERequest.Name.LocalName.EndsWith("REQUEST")) XEResponse = new XElement(XERequest.Name.LocalName.Replace("REQUEST", "RESULT"));
				else XEResponse = new XElement(XERequest.Name.LocalName + "RESULT");
				// SOURCE is matched without case; a missing or unknown value means Default.
				if (!Enum.TryParse(XERequest.GetElementValueOrDefault("SOURCE", "Default"), true, out RequestSourceType RSource)) RSource = RequestSourceType.Default;
				string[] RequestList = { "RATEREQUEST", "SHIPREQUEST", "VOIDREQUEST", "CLOSEREQUEST", "VALIDATEREQUEST" };
				string[] AutomationList = { "RATEREQUEST", "SHIPREQUEST" };
				if (AutomationList.Contains(XERequest.Name.LocalName))
				{
					if (RSource == RequestSourceType.Default || RSource == RequestSourceType.Api)
					{
						// Only Default and Api sources are standardized. The config's
						// STANDARDIZEADDRESS must be a yes value, and a missing one counts as Y.
						if (YesValues.Contains(LGXI.Config.GetElementValueOrDefault("STANDARDIZEADDRESS", "Y"), StringComparer.CurrentCultureIgnoreCase))
						{
							try
							{
								LGXI.LOG.LogDebug($"Attempt to standardize address...");
								// Only a SHIPTO under SHIPMENT with at least one ADDRESS_LINE
								// child is tried. When StandardizeAddress reports success, the
								// children of the first SHIPTO descendant are replaced. Any
								// failure is swallowed, and the request continues unchanged.
								XElement XEAddress = XERequest.XPathSelectElement("//SHIPMENT//SHIPTO");
								if (XEAddress != null)
									if (XEAddress.Elements().Where(X => X.Name.LocalName.StartsWith("ADDRESS_LINE")).Count() > 0)
									{
										if (StandardizeAddress(ref XEAddress))
										{
											XERequest.Descendants("SHIPTO").FirstOrDefault().RemoveNodes();
											XERequest.Descendants("SHIPTO").FirstOrDefault().Add(XEAddress.Nodes());
										}
									}
							}
							catch { }
						}
					}
					if (RSource == RequestSourceType.Web)
					{
						XElement XEAddress = new XElement("SHIPTO");
						XEAddress.Add(new XElement("COMPANY", XERequest.Element("SHIPMENT").GetElementValueOrDefault("CONSIGNEE_COMPANY", "")));
						XEAddress.Add(new XElement("CONTACT", XERequest.Element("SHIPMENT").GetElementValueOrDefault("CONSIGNEE_CONTACT", "")));
						XEAddress.Add(new XElement("ADDRESS1", XERequest.Element("SHIPMENT").GetElementValueOrDefault("CONSIGNEE_ADDRESS1", "")));
						XEAddress.Add(new XElement("ADDRESS2", XERequest.Element("SHIPMENT").GetElementValueOrDefault("CONSIGNEE_ADDRESS2", "")));
						XEAddress.Add(new XElement("ADDRESS3", XERequest.Element("SHIPMENT").GetElementValueOrDefault("CONSIGNEE_ADDRESS3", "")));
						XEAddress.Add(new XElement("CITY", XERequest.Element("SHIPMENT").GetElementValueOrDefault("CONSIGNEE_CITY", "")));
						XEAddress.Add(new XElement("STATE", XERequest.Element("SHIPMENT").GetElementValueOrDefault("CONSIGNEE_STATE", "")));
						XEAddress.Add(new XElement("ZIP", XERequest.Element("SHIPMENT").GetElementValueOrDefault("CONSIGNEE_POSTALCODE", "")));
						XEAddress.Add(new XElement("COUNTRY", XERequest.Element("SHIPMENT").GetElementValueOrDefault("CONSIGNEE_COUNTRY", "")));
					}
				}
				if (RequestList.Contains(XERequest.Name.LocalName))
				{
					// The service is looked up in order: a SERVICE child of the request, then
					// //SHIPMENT/SERVICE, then any SERVICE anywhere. With none found, the request
					// fails with an ERROR.
					string requestCarrierService = XERequest.GetElementValueOrDefault(
						"SERVICE",
						XERequest.ReadXPath("//SHIPMENT/SERVICE",
						XERequest.ReadXPath("//SERVICE", null)
					));
					if (requestCarrierService.NullOrEmpty()) throw new Exception("Unable to determine carrier/service, no SERVICE element found.");
					// The service decides the engine: its CarrierID must be a key in the engine
					// table, compared with case.
					ShippingService ss = LGXI.GetService(requestCarrierService, XERequest);
					if (ss.CarrierID.NullOrEmpty())
						throw new Exception("Unable to determine carrier from service.");
					if (!engine.ContainsKey(ss.CarrierID))
						throw new Exception($"Engine[{ss.CarrierID}] not loaded.");
					try
					{
						string methodName = null;
						if (XERequest.Name.LocalName == "RATEREQUEST") methodName = "Rate";
						else if (XERequest.Name.LocalName == "SHIPREQUEST") methodName = "Ship";
						else if (XERequest.Name.LocalName == "VOIDREQUEST") methodName = "Void";
						else if (XERequest.Name.LocalName == "VALIDATEREQUEST") methodName = "Validate";
						else if (XERequest.Name.LocalName == "CLOSEREQUEST") methodName = "Close";
						if (methodName == null) throw new Exception($"Unhandled request type {XERequest.Name.LocalName}");
						// The engine method must be public, take exactly one XElement and return
						// List<XElement>. A missing method is only logged, so the response carries
						// no ERROR.
						MethodInfo mi = engine[ss.CarrierID].ClassType.GetMethod(methodName, new Type[] { typeof(XElement) });
						if (mi == null)
						{
							LGXI.LOG.LogError($"Error calling {ss.CarrierID}.{methodName}()");
						}
						else
						{
							LGXI.LOG.LogInfo($"Calling {ss.CarrierID}.{methodName}()");
							// Calls to one engine are serialized by locking its instance, since
							// the listener thread, the folder-watch timer and direct callers can
							// all reach it. The returned elements become children of the response.
							lock (engine[ss.CarrierID].Instance) XEResponse.Add(((List<XElement>)mi.Invoke(engine[ss.CarrierID].Instance, new object[] { XERequest })));
							LGXI.LOG.LogInfo("Result: " + XEResponse.Name.LocalName);
							LGXI.LOG.LogDebug(XEResponse.ToString(), false);
						}
						// Auto-printing runs only after a Ship or Close response that has no ERROR
						// child. LabelMod receives the response by ref first. Print then runs on
						// its own task and is not awaited, so the caller gets the response before
						// printing ends and never sees print results.
						if (new string[] { "Ship", "Close" }.Contains(methodName) && XEResponse.Element("ERROR") == null)
						{
							LabelMod(ref XEResponse, XERequest);
							var t = new System.Threading.Tasks.Task(() => { Print(XERequest, XEResponse); }); t.Start();
						}
					}
					catch (Exception ex)
					{
						XEResponse.Add(new XElement("ERROR", new XElement("MESSAGE", ex.Message)));
						LGXI.LOG.LogError($"Exception:\n{ex}");
					}
				}
				else
				{
					LGXI.LOG.LogInfo("Non-carrier request detected.");
					switch (XERequest.Name.LocalName)
					{
						case "ITNREQUEST":
							{
								break;
							}
						case "TEST":
							// Adds the text RUNNING, giving <TESTRESULT>RUNNING</TESTRESULT>.
							XEResponse.Add("RUNNING");
							break;
						// Runs synchronously, and Print's RESULT and ERROR elements become part of
						// the response.
						case "PRINTREQUEST":
							{
								XEResponse.Add(Print(XERequest));
								break;
							}
						case "FTP_REQUEST":
							{
								XEResponse.Add(ProcessFTP(XERequest));
								break;
							}
						case "INFOREQUEST":
							{
								// The request text is upper-cased, so "services" and "Config" both
								// match.
								switch (Temp.Str[1] = XERequest.Value.ToUpper())
								{
									case "SERVICES":
										{
											XEResponse.Add(LGXI.Services);
											break;
										}
									case "CONFIG":
										{
											XEResponse.Add(LGXI.Config);
											break;
										}
									default:
										{
											LGXI.LOG.LogError($"Unhandled INFOREQUEST: {Temp.Str[1]}");
											break;
										}
								};

								break;
							}
						case "SS_REQUEST":
							{
								// Shows a modal dialog on the calling thread, which blocks that
								// request until the dialog closes. Only an OK result returns the
								// edited shipment.
								FormSpecialServices.Shipment = XERequest.Element("SHIPMENT");
								if (FormSpecialServices.ShowDialog() == System.Windows.Forms.DialogResult.OK)
								{
									XEResponse.Add(FormSpecialServices.Shipment);
								}
								break;
							}
						default:
							{
								XEResponse.Add(new XElement("ERROR", "Unhandled XML docment: " + XERequest.Name.LocalName));
								break;
							}
					}
				}
			}
			catch (Exception ex)
			{
				// The full exception goes to the debug log only; the caller sees just the message.
				XEResponse.Add(new XElement("ERROR", ex.Message));
				LGXI.LOG.LogDebug(ex.ToString());
			}
			LGXI.LOG.LogInfo($"ProcessRequest() done. ({XEResponse.Name.LocalName})");
			return XEResponse;
		}

		/// <summary>
		/// Print without a response element. A SHIPREQUEST or CLOSEREQUEST sent this way is used as
		/// a ready print request and is not auto-printed.
		/// </summary>
		private List<XElement> Print(XElement xeRequest)
			=> Print(xeRequest, null);

		/// <summary>
		/// A request's own paths are kept inside the service's folders: SETTINGS_DIR, LABEL_DIR, DOCUMENT_DIR, MANIFEST_DIR.
		/// </summary>
		private string KeepInServiceFolder(string FilePath)
			=> FileFunctions.KeepInFolder(FilePath, new[] { "SETTINGS_DIR", "LABEL_DIR", "DOCUMENT_DIR", "MANIFEST_DIR" }.Select(S => LGXI.Config.ReadXPath("//GLOBAL/" + S, "")).ToArray());

		/// <summary>
		/// Each FTP_ child of the request is one operation. The top-level SERVER gives the default
		/// connection, and an operation with its own SERVER replaces the client for itself and
		/// every later operation. Example: upload A uses the default, upload B with a SERVER uses
		/// B's server, and a later upload C without one still uses B's.
		/// </summary>
		private XElement ProcessFTP(XElement XRq)
		{
			XElement XEResponse = new XElement("FTP_RESPONSE");
			FTPClient ftp = new FTPClient();
			ftp.Server = XRq.ReadXPath("./SERVER/HOST", "");
			ftp.Username = XRq.ReadXPath("./SERVER/USERNAME", "");
			ftp.Password = XRq.ReadXPath("./SERVER/PASSWORD", "");
			foreach (XElement xe in XRq.Elements().Where(X => X.Name.LocalName.StartsWith("FTP_")))
			{
				if (xe.Elements("SERVER").Count() > 0)
				{
					ftp = new FTPClient();
					ftp.Server = xe.ReadXPath("./SERVER/HOST", "");
					ftp.Username = xe.ReadXPath("./SERVER/USERNAME", "");
					ftp.Password = xe.ReadXPath("./SERVER/PASSWORD", "");
				}
				switch (xe.Name.LocalName)
				{
					case "FTP_UPLOAD":
						// Every file in the source directory is uploaded, after the path passes
						// through KeepInServiceFolder.
						List<string> fileNames = System.IO.Directory.EnumerateFiles(KeepInServiceFolder(xe.ReadXPath("SOURCEDIR", "SOURCEFILE"))).ToList();
						foreach (string fileName in fileNames)
						{
							LGXI.LOG.LogInfo($"Upload {fileName}...");
							try
							{
								// UploadFile's key and value are reported as RESULT_CODE and
								// RESULT_DESC.
								KeyValuePair<string, string> uploadResult = ftp.UploadFile(fileName, xe.ReadXPath("DESTINATION", ""));
								try
								{
									// The move happens only when MOVETO names an existing
									// directory, and GetNextFileName picks the target name. A
									// failed move is logged without changing the upload result.
									if (System.IO.Directory.Exists(xe.ReadXPath("MOVETO", "")))
									{
										System.IO.File.Move(fileName, FileFunctions.GetNextFileName(KeepInServiceFolder(xe.ReadXPath("MOVETO", "")), System.IO.Path.GetFileNameWithoutExtension(fileName), System.IO.Path.GetExtension(fileName), true, System.IO.Path.HasExtension(fileName)));
									}
								}
								catch (Exception xcp)
								{
									LGXI.LOG.LogDebug($"Error moving file:\n{xcp}");
								}
								XEResponse.Add(new XElement("UPLOAD_RESULT",
									new XElement("FILE", fileName),
									new XElement("RESULT_CODE", uploadResult.Key),
									new XElement("RESULT_DESC", uploadResult.Value)
								));
							}
							catch (Exception xcp)
							{
								LGXI.LOG.LogError($"Upload error.");
								LGXI.LOG.LogDebug($"{xcp}");
								XEResponse.Add(new XElement("UPLOAD_RESULT",
									new XElement("FILE", fileName),
									new XElement("RESULT_DESC", xcp.Message)
								));
							}
						}
						break;
					case "FTP_DOWNLOAD":
						break;
				}

			}
			return XEResponse;
		}

		/// <summary>
		/// Returns RESULT and ERROR elements that describe each document. For a SHIPREQUEST or
		/// CLOSEREQUEST with a response, a PRINTREQUEST is first built from the engine output; any
		/// other request is used as the PRINTREQUEST itself. A GENERIC_LABEL may add a generated
		/// PDF. Each PRINT_DOCUMENT is then decoded or read, optionally adjusted, saved and
		/// printed.
		/// </summary>
		private List<XElement> Print(XElement XRq, XElement XRs)
		{
			LGXI.LOG.LogInfo($"Print({XRq.Name.LocalName}, {(XRs == null ? "<NULL>" : XRs.Name.LocalName)}) started.");
			List<XElement> XEResponse = new List<XElement>();
			try
			{
				XElement XPrintRequest = XRq;
				if (new string[] { "SHIPREQUEST", "CLOSEREQUEST" }.Contains(XPrintRequest.Name.LocalName)
					&& XRs != null)      // if auto-print
				{
					LGXI.LOG.LogTrace("Creating PRINTREQUEST...");
					Temp.Str[0] = XRq.GetElementValueOrDefault(
						"SERVICE",                                      // first check XRq/SERVICE
						XRq.ReadXPath("//SHIPMENT/SERVICE",             // second check XRq//SHIPMENT/SERVICE
						XRq.ReadXPath("//SERVICE", null)));             // last chance, XRq//SERVICE
					ShippingService ssService = null;
					if (!Temp.Str[0].NullOrEmpty()) ssService = LGXI.GetService(Temp.Str[0], null);
					XPrintRequest = new XElement("PRINTREQUEST");
					XElement XPrintSettings = new XElement("PRINT_SETTINGS");
					// All values are null, so each setting keeps its own name in PRINT_SETTINGS. A
					// value in the request's PRINT_SETTINGS wins over the GLOBAL config value, and
					// settings found in neither place are left out.
					Dictionary<string, string> printSettingsOutput = new Dictionary<string, string>
					{
						{ "LABEL_PRINTER", null },
						{ "LABEL_COPIES", null },
						{ "LABEL_DIR", null },
						{ "PREPEND_ZPL", null },
						{ "PREPEND_ZPL_FILE", null },
						{ "APPEND_ZPL", null },
						{ "APPEND_ZPL_FILE", null },
						{ "PRINTER", null },
						{ "MANIFEST_DIR", null },
						{ "MANIFEST_COPIES", null }
					};
					foreach (KeyValuePair<string, string> printSetting in printSettingsOutput)
					{
						Temp.Str[0] = printSetting.Key;
						LGXI.LOG.LogTrace($"Check setting \"{Temp.Str[0]}\"");
						Temp.Str[1] = XRq.ReadXPath($"//PRINT_SETTINGS/{Temp.Str[0]}", LGXI.Config.ReadXPath($"//GLOBAL/{Temp.Str[0]}", null));
						if (Temp.Str[1] != null)
						{
							Temp.Str[0] = printSetting.Value != null ? printSetting.Value : printSetting.Key;
							LGXI.LOG.LogTrace($"{Temp.Str[0]}={Temp.Str[1]}");
							XPrintSettings.Add(new XElement(Temp.Str[0], Temp.Str[1]));
						}
					}
					// Auto-printing needs LABEL_PRINTER or LABEL_DIR from the request or config.
					// Without either, one RESULT is returned and nothing prints.
					if (XPrintSettings.Elements().Where(X => (X.Name == "LABEL_PRINTER" || X.Name == "LABEL_DIR")).Count() == 0)
					{   // printer required
						Temp.Str[1] = "No printer or save settings defined";
						LGXI.LOG.LogDebug(Temp.Str[1]);
						XEResponse.Add(new XElement("RESULT", Temp.Str[1]));
						return XEResponse;
					}
					LGXI.LOG.LogTrace($"Print Settings:\n{XPrintSettings}");

					// CARRIER from the request, or the carrier of its service, is only logged; the
					// shipper lookups below use ssService.
					string sCarrier = XRq.GetElementValueOrDefault("CARRIER");
					if (sCarrier == null)
					{
						ShippingService TS = LGXI.GetService(XRq.ReadXPath("//SERVICE", ""), null);
						LGXI.LOG.LogDebug($"Service:\n{TS.Xml}");
						sCarrier = TS.CarrierID;
					}
					LGXI.LOG.LogTrace($"Carrier: {sCarrier}");
					List<string> PrintList = new List<string>();
					// Each document kind prints when the carrier's SHIPPER entry, selected by the
					// request's COMMON/SHIPPER, allows it. Without that entry /SYSTEM/GLOBAL
					// decides, and a missing global flag counts as yes.
					if (CheckFlag(LGXI.Config.ReadXPath($"//{ssService.CarrierID}/SHIPPERS/SHIPPER[ID='{XRq.ReadXPath("//COMMON/SHIPPER", "")}']/AUTOPRINTLABELS", LGXI.Config.ReadXPath($"/SYSTEM/GLOBAL/AUTOPRINTLABELS", "Y"))))
						PrintList.Add("LABEL");
					if (CheckFlag(LGXI.Config.ReadXPath($"//{ssService.CarrierID}/SHIPPERS/SHIPPER[ID='{XRq.ReadXPath("//COMMON/SHIPPER", "")}']/AUTOPRINTDOCS", LGXI.Config.ReadXPath($"/SYSTEM/GLOBAL/AUTOPRINTDOCS", "Y"))))
						PrintList.Add("DOCUMENT");
					if (CheckFlag(LGXI.Config.ReadXPath($"//{ssService.CarrierID}/SHIPPERS/SHIPPER[ID='{XRq.ReadXPath("//COMMON/SHIPPER", "")}']/AUTOPRINTMANIFEST", LGXI.Config.ReadXPath($"/SYSTEM/GLOBAL/AUTOPRINTMANIFEST", "Y"))))
						PrintList.Add("MANIFEST");
					int package = 0;
					// package counts every PACKAGE in the response. The documents are each
					// package's children named LABEL, DOCUMENT or MANIFEST whose kind is enabled.
					foreach (XElement xePackage in XRs.XPathSelectElements("//PACKAGE"))
					{
						package++;
						foreach (XElement xeDocument in xePackage.Elements().Where(X => PrintList.Contains(X.Name.LocalName)))
						{
							XElement XPrintDocument = new XElement("PRINT_DOCUMENT", new XElement("DOCUMENT_TYPE", xeDocument.Name.LocalName));
							string PrintItemID = xeDocument.GetElementValueOrDefault("ID");
							// A missing ID is built from tracking numbers. Master M1 and package
							// tracking T2 give M1-T2, and if both are M1 the ID stays M1. With
							// neither, package 2 gives 2_ plus a timestamp. A DESCRIPTION Invoice
							// then makes M1-T2_Invoice.
							if (PrintItemID == null)
							{   // if ID not provided, create one
								PrintItemID = XRs.ReadXPath("//SHIPMENT/COMMON/MASTER_TRACKING_NUMBER", "");
								Temp.Str[1] = xePackage.GetElementValueOrDefault("TRACKING_NUMBER");
								if (!string.IsNullOrEmpty(PrintItemID) && !string.IsNullOrEmpty(Temp.Str[1]) && PrintItemID != Temp.Str[1]) PrintItemID = PrintItemID + "-" + Temp.Str[1];
								if (string.IsNullOrEmpty(PrintItemID)) PrintItemID = string.Format("{0}_{1}", package, DateTime.Now.ToString("yyyyMMdd_hhmmssff"));
								if (!string.IsNullOrEmpty(xeDocument.GetElementValueOrDefault("DESCRIPTION"))) PrintItemID = PrintItemID + "_" + xeDocument.GetElementValueOrDefault("DESCRIPTION");
							}
							LGXI.LOG.LogTrace($"Getting label data for {PrintItemID}");
							// The carrier prefix is added even to IDs supplied with the document,
							// so carrier ABC turns M1-T2 into ABC_M1-T2.
							if (ssService != null) PrintItemID = ssService.CarrierID + "_" + PrintItemID;
							XPrintDocument.Add(new XElement("ID", PrintItemID));
							XPrintDocument.Add(new XElement("DATA", xeDocument.GetElementValueOrDefault("DATA", "")));
							if (xeDocument.GetElementValueOrDefault("IMAGETYPE") != null) XPrintDocument.Add(new XElement("IMAGETYPE", xeDocument.GetElementValueOrDefault("IMAGETYPE")));
							XPrintRequest.Add(XPrintDocument);
						}
					}
					// Shipment-level documents use only the master tracking number; their fallback
					// counter is the package count reached above.
					if (XRs.XPathSelectElement("//SHIPMENT/COMMON/DOCUMENTS") != null)
					{
						foreach (XElement xeDocument in XRs.XPathSelectElement("//SHIPMENT/COMMON/DOCUMENTS").Elements().Where(X => PrintList.Contains(X.Name.LocalName)))
						{
							XElement XPrintDocument = new XElement("PRINT_DOCUMENT", new XElement("DOCUMENT_TYPE", xeDocument.Name.LocalName));
							string PrintItemID = xeDocument.GetElementValueOrDefault("ID");
							if (PrintItemID == null)
							{   // if ID not provided, create one
								PrintItemID = XRs.ReadXPath("//SHIPMENT/COMMON/MASTER_TRACKING_NUMBER", "");
								if (string.IsNullOrEmpty(PrintItemID)) PrintItemID = string.Format("{0}_{1}", package, DateTime.Now.ToString("yyyyMMdd_hhmmssff"));
								if (!string.IsNullOrEmpty(xeDocument.GetElementValueOrDefault("DESCRIPTION"))) PrintItemID = PrintItemID + "_" + xeDocument.GetElementValueOrDefault("DESCRIPTION");
							}
							LGXI.LOG.LogTrace($"Getting label data for {PrintItemID}");
							if (ssService != null) PrintItemID = ssService.CarrierID + "_" + PrintItemID;
							XPrintDocument.Add(new XElement("ID", PrintItemID));
							XPrintDocument.Add(new XElement("DATA", xeDocument.GetElementValueOrDefault("DATA", "")));
							if (xeDocument.GetElementValueOrDefault("IMAGETYPE") != null) XPrintDocument.Add(new XElement("IMAGETYPE", xeDocument.GetElementValueOrDefault("IMAGETYPE")));
							XPrintRequest.Add(XPrintDocument);
						}
					}
					#region ADD MANIFEST TO PRINTREQUEST
					// Each DOCUMENT under every MANIFEST becomes a manifest print document. Its ID
					// comes from the DOCUMENT, else the MANIFEST_NUMBER, else the counter and a
					// timestamp.
					if (PrintList.Contains("MANIFEST"))
					{
						foreach (XElement xeManifest in XRs.XPathSelectElements("//MANIFEST"))
						{
							foreach (XElement xeDoc in xeManifest.Elements("DOCUMENT"))
							{
								XElement XEManifest = new XElement("PRINT_DOCUMENT", new XElement("DOCUMENT_TYPE", "MANIFEST"));
								try
								{
									Temp.Str[0] = xeDoc.GetElementValueOrDefault("ID", xeManifest.GetElementValueOrDefault("MANIFEST_NUMBER"));
									if (Temp.Str[0] == null) Temp.Str[0] = string.Format("{0}_{1}", package, DateTime.Now.ToString("yyyyMMdd_hhmmssff"));
									if (ssService != null) Temp.Str[0] = ssService.CarrierID + "_" + Temp.Str[0];
									XEManifest.Add(new XElement("ID", Temp.Str[0]));
									XEManifest.Add(new XElement("DATA", xeDoc.GetElementValueOrDefault("DATA", "")));
									XEManifest.Add(new XElement("IMAGETYPE", xeDoc.GetElementValueOrDefault("IMAGETYPE", "")));
								}
								catch (Exception ex)
								{
									Temp.Str[1] = string.Format("No data for manifest");
									LGXI.LOG.LogError(Temp.Str[1]);
									LGXI.LOG.LogDebug($"{ex}", false);
									XEResponse.Add(new XElement("RESULT", Temp.Str[0]));
									continue;
								}
								XPrintRequest.Add(XEManifest);
							}
						}
					}
					#endregion
					// With no documents found, one RESULT reports it and nothing further runs.
					if (XPrintRequest.Elements("PRINT_DOCUMENT").Count() == 0)
					{
						XEResponse.Add(new XElement("RESULT", "Nothing to print"));
						return XEResponse;
					}
					// Settings are added after the documents, and later lookups read them through
					// //PRINT_SETTINGS.
					XPrintRequest.Add(XPrintSettings);
					LGXI.LOG.LogDebug($"Print request:\n{XPrintRequest}");
				}
				#region CREATE_GENERIC_LABEL_DOCUMENT
				// A GENERIC_LABEL element asks for a PDF label drawn from the first SHIPMENT in
				// the request. Its ID names the file and defaults to a timestamp.
				if (XPrintRequest.Elements("GENERIC_LABEL").Count() > 0)
				{
					Temp.Str[0] = XPrintRequest.Element("GENERIC_LABEL").GetElementValueOrDefault("ID", DateTime.Now.ToString("yyyyMMddHHmmss"));
					if (!Temp.Str[0].NullOrEmpty())
					{
						LGXI.LOG.LogDebug($"Generic label: {Temp.Str[0]}");
						// A bare file name goes into PRINT_SETTINGS/SAVE_DIR, else the GLOBAL
						// LABEL_DIR, while a name with a folder is kept. ID 12345 with LABEL_DIR
						// D:\Labels becomes D:\Labels\12345.pdf.
						if (System.IO.Path.GetFileName(Temp.Str[0]) == Temp.Str[0])
						{
							Temp.Str[1] = XPrintRequest.ReadXPath("//PRINT_SETTINGS/SAVE_DIR", LGXI.Config.ReadXPath("//GLOBAL/LABEL_DIR", null));
							Temp.Str[0] = System.IO.Path.Combine(Temp.Str[1], Temp.Str[0]);
						}
						if (!System.IO.Path.GetExtension(Temp.Str[0]).Equals(".pdf", StringComparison.CurrentCultureIgnoreCase))
							Temp.Str[0] = Temp.Str[0] + ".pdf";
						LGXI.LOG.LogDebug($"Save path: {Temp.Str[0]}");
						var pdfData = pdfSharp.GenericShippingLabel(XRq.Descendants("SHIPMENT").FirstOrDefault());
						LGXI.LOG.LogDebug($"Pdf generated {pdfData.Length} bytes");
						// The path passes through KeepInServiceFolder and GetNextFileName before
						// writing. The saved file becomes a LABEL document printed from FILE, with
						// COPIES defaulting to 1.
						Temp.Str[0] = TalvaTo.FileFunctions.GetNextFileName(KeepInServiceFolder(Temp.Str[0]), true, true);
						System.IO.File.WriteAllBytes(Temp.Str[0], pdfData);
						Temp.Xml[1] = new XElement("PRINT_DOCUMENT");
						Temp.Xml[1].Add(
							new XElement("DOCUMENT_TYPE", "LABEL"),
							new XElement("IMAGETYPE", "PDF"),
							new XElement("FILE", Temp.Str[0]),
							new XElement("COPIES", XPrintRequest.Element("GENERIC_LABEL").GetElementValueOrDefault("COPIES", "1"))
						);
						XPrintRequest.Add(Temp.Xml[1]);
					}
				}
				#endregion
				// JPG and PNG go to LGXI.PrintImage, ZPL, EZPL and SPL are sent as raw bytes, and
				// PDF uses the PDF printer.
				List<DocumentFormat> ReadFormats = new List<DocumentFormat> { DocumentFormat.JPG, DocumentFormat.Png };
				List<DocumentFormat> RawFormats = new List<DocumentFormat> { DocumentFormat.ZPL, DocumentFormat.EZPL, DocumentFormat.SPL };
				string sPrintSize = null;
				string prependZpl = null;
				string appendZpl = null;
				// LABEL_SIZE comes from the request or config, defaults to 4x6 and is upper-cased;
				// every image print receives it.
				sPrintSize = XRq.ReadXPath("//PRINT_SETTINGS/LABEL_SIZE", LGXI.Config.ReadXPath("//GLOBAL/LABEL_SIZE", "4x6")).ToUpper();
				// Count is re-read on each pass, but the loop adds no PRINT_DOCUMENT, so each
				// document, including a generic label, is visited once.
				for (int document = 0; document < XPrintRequest.Elements("PRINT_DOCUMENT").Count(); document++)
				{
					XElement xeDocument = XPrintRequest.Elements("PRINT_DOCUMENT").ElementAt(document);
					string PrintItemID = xeDocument.GetElementValueOrDefault("ID", DateTime.Now.ToString("yyyyMMdd_HHmmssff"));
					string PrintData = xeDocument.GetElementValueOrDefault("DATA", null);
					byte[] btPrintData = null;
					string sPrinterName = null;
					string SaveDir = null;
					string sPrintFromFile = xeDocument.GetElementValueOrDefault("FILE", xeDocument.GetElementValueOrDefault("PRINT_FILE", ""));
					int Copies = 1;
					DocumentFormat imageType = DocumentFormat.None;
					SaveDir = XPrintRequest.ReadXPath("//PRINT_SETTINGS/SAVE_DIR", null);
					// A missing DOCUMENT_TYPE counts as LABEL, which uses LABEL_PRINTER, the label
					// folder and LABEL_COPIES. Other types use PRINTER, manifests use MANIFEST_DIR
					// and MANIFEST_COPIES, and the rest use the document folder. A PRINT_SETTINGS
					// SAVE_DIR overrides each folder.
					if (xeDocument.GetElementValueOrDefault("DOCUMENT_TYPE", "LABEL") == "LABEL")
					{
						sPrinterName = XPrintRequest.ReadXPath("//PRINT_SETTINGS/LABEL_PRINTER", LGXI.Config.ReadXPath("//GLOBAL/LABEL_PRINTER", null));
						if (SaveDir == null) SaveDir = LGXI.Config.ReadXPath("//GLOBAL/LABEL_DIR", System.IO.Path.Combine(LGXI.Config.ReadXPath("//GLOBAL/SETTINGS_DIR", ""), "Label"));
						// TryParse sets Copies to 0 when the value is not a number, so the copy
						// loops below then run zero times.
						int.TryParse(XPrintRequest.ReadXPath("//PRINT_SETTINGS/LABEL_COPIES", LGXI.Config.ReadXPath("//GLOBAL/LABEL_COPIES", "1")), out Copies);
					}
					else
					{
						sPrinterName = XPrintRequest.ReadXPath("//PRINT_SETTINGS/PRINTER", LGXI.Config.ReadXPath("//GLOBAL/PRINTER", null));
						if (xeDocument.GetElementValueOrDefault("DOCUMENT_TYPE", "") == "MANIFEST")
						{
							SaveDir = XPrintRequest.ReadXPath("//PRINT_SETTINGS/SAVE_DIR", LGXI.Config.ReadXPath("//GLOBAL/MANIFEST_DIR", null));
							if (SaveDir == null) SaveDir = LGXI.Config.ReadXPath("//GLOBAL/MANIFEST_DIR", System.IO.Path.Combine(LGXI.Config.ReadXPath("//GLOBAL/SETTINGS_DIR", ""), "Manifest"));
							int.TryParse(XPrintRequest.ReadXPath("//PRINT_SETTINGS/MANIFEST_COPIES", LGXI.Config.ReadXPath("//GLOBAL/MANIFEST_COPIES", "1")), out Copies);
						}
						else
						{
							SaveDir = XPrintRequest.ReadXPath("//PRINT_SETTINGS/SAVE_DIR", null);
							if (SaveDir == null) SaveDir = LGXI.Config.ReadXPath("//GLOBAL/DOCUMENT_DIR", System.IO.Path.Combine(LGXI.Config.ReadXPath("//GLOBAL/SETTINGS_DIR", ""), "Document"));
						}
					}
					// IMAGETYPE is matched without case; a missing or unknown value leaves the
					// enum's default value.
					Enum.TryParse(xeDocument.GetElementValueOrDefault("IMAGETYPE", null), true, out imageType);
					LGXI.LOG.LogDebug($"Document:\nImagetype: {imageType}\nData:\n{btPrintData}");
					// Inline base64 DATA wins over any FILE. Clearing the file path also means the
					// decoded data is saved to SaveDir below.
					if (!PrintData.NullOrEmpty())
					{
						btPrintData = Base64.Decode(PrintData);
						sPrintFromFile = null;
					}
					else
					{
						// Candidate names are tried in order: the document ID, the carrier plus
						// package tracking number, then the carrier plus master tracking number.
						// The first SaveDir file starting with a candidate is used, and its
						// extension sets the type, so ABC_M1.zpl is treated as ZPL.
						if (sPrintFromFile.NullOrEmpty())  // no data source, the expectation is that the lgx uses has placed a file in the temp directory with name spec <CARRIER>_<ID>.ext
						{
							List<string> PrintSearchDocList = new List<string>();
							if (!PrintItemID.NullOrEmpty()) PrintSearchDocList.Add(PrintItemID);
							if (xeDocument.Element("SHIPMENT") != null)
							{
								Temp.Str[1] = xeDocument.ReadXPath("./SHIPMENT//SERVICE", "");
								ShippingService shipServ = LGXI.GetService(Temp.Str[1], null);
								Temp.Str[2] = xeDocument.ReadXPath("./SHIPMENT//PACKAGE/TRACKING_NUMBER", "");
								if (!Temp.Str[2].NullOrEmpty()) PrintSearchDocList.Add($"{shipServ.CarrierID}_{Temp.Str[2]}");
								Temp.Str[2] = xeDocument.ReadXPath("./SHIPMENT/COMMON/MASTER_TRACKING_NUMBER", "");
								if (!Temp.Str[2].NullOrEmpty()) PrintSearchDocList.Add($"{shipServ.CarrierID}_{Temp.Str[2]}");
							}
							foreach (string findDoc in PrintSearchDocList)
							{
								string[] docFiles = System.IO.Directory.GetFiles(SaveDir, $"{findDoc}*.*");
								for (int docFileIdx = 0; docFileIdx < docFiles.Length; docFileIdx++)
								{
									string docFileName = docFiles[docFileIdx];
									string docFileExt = System.IO.Path.GetExtension(docFileName).Replace(".", "");
									sPrintFromFile = docFileName;
									Enum.TryParse(docFileExt, true, out imageType);
									LGXI.LOG.LogDebug($"Document:\nImagetype: {imageType}\nData:\n{btPrintData}");
									break;
								}
								if (!sPrintFromFile.NullOrEmpty()) break;
							}
						}
						// PDFs stay on disk and print from their path. Other formats are read into
						// memory, and a read failure adds an ERROR.
						if (imageType != DocumentFormat.PDF)
						{
							LGXI.LOG.LogDebug($"Read label from: {sPrintFromFile}...");
							try { btPrintData = System.IO.File.ReadAllBytes(sPrintFromFile); }
							catch (Exception xcp)
							{
								Temp.Str[1] = $"Unable to read print data from \"{sPrintFromFile}\"";
								LGXI.LOG.LogError($"{Temp.Str[1]}:\n{xcp.Message}");
								LGXI.LOG.LogDebug($"{xcp}");
								XEResponse.Add(CreateXError(Temp.Str[1]));
							}
						}
					}
					// Each document needs bytes, or a PDF file that exists, plus a printer or save
					// folder. Otherwise an ERROR is added and the loop moves to the next document.
					if (btPrintData == null
						&& (imageType != DocumentFormat.PDF
							|| !System.IO.File.Exists(sPrintFromFile)))
					{
						XEResponse.Add(CreateXError("Nothing to print"));
						LGXI.LOG.LogError("Nothing to print");
					}
					else if (sPrinterName.NullOrEmpty() && SaveDir.NullOrEmpty())
					{
						Temp.Str[1] = "No printer or save folder defined. Nothing to do.";
						XEResponse.Add(CreateXError(Temp.Str[1]));
						LGXI.LOG.LogError(Temp.Str[1]);
					}
					else
					{
						Temp.Str[0] = imageType.ToString();
						// Extra ZPL is added only to ZPL data. Each block comes from base64 on the
						// document, else PRINT_SETTINGS, else a file named the same two ways.
						if (imageType == DocumentFormat.ZPL)
						{
							byte[] BytesNew = null;
							prependZpl = xeDocument.GetElementValueOrDefault("PREPEND_ZPL", XPrintRequest.ReadXPath("./PRINT_SETTINGS/PREPEND_ZPL", null));
							if (prependZpl != null)
							{
								LGXI.LOG.LogDebug($"PREPEND_ZPL Base64:{prependZpl}");
								BytesNew = Base64.Decode(prependZpl);
							}
							else
							{
								Temp.Str[1] = xeDocument.GetElementValueOrDefault("PREPEND_ZPL_FILE", XPrintRequest.ReadXPath("./PRINT_SETTINGS/PREPEND_ZPL_FILE", ""));
								if (System.IO.File.Exists(Temp.Str[1]))
								{
									LGXI.LOG.LogDebug($"PREPEND_ZPL_FILE:{Temp.Str[1]}");
									BytesNew = System.IO.File.ReadAllBytes(Temp.Str[1]);
								}
							}
							if (BytesNew != null)
							{
								try
								{
									LGXI.LOG.LogDebug($"Prepending ZPL...");
									LGXI.LOG.LogDebug($"ZPL:{System.Text.Encoding.ASCII.GetString(BytesNew)}", false);
									// The prepended bytes go just before the first ^FO, and data
									// without one is left unchanged. In ^XA^FO50,50 the block is
									// inserted at byte 3.
									int Pos = RawData.FindBytePattern(btPrintData, "^FO");
									LGXI.LOG.LogDebug($"Prepend position: " + Pos.ToString());
									if (Pos >= 0)
									{
										btPrintData = RawData.InsertBytes(btPrintData, BytesNew, Pos);
										LGXI.LOG.LogTrace("Label " + Temp.Int[1].ToString() + ":\n" + System.Text.Encoding.UTF8.GetString(btPrintData));
									}
								}
								catch (Exception xcp)
								{
									LGXI.LOG.LogError("Prepend ZPL error: " + xcp.Message);
									XEResponse.Add(new XElement("ERROR", "Prepend ZPL error: " + xcp.Message));
								}
							}
							BytesNew = null;
							appendZpl = xeDocument.GetElementValueOrDefault("APPEND_ZPL", XPrintRequest.ReadXPath("./PRINT_SETTINGS/APPEND_ZPL", null));
							if (appendZpl != null)
							{
								LGXI.LOG.LogDebug($"APPEND_ZPL Base64:{appendZpl}");
								BytesNew = Base64.Decode(appendZpl);
							}
							else
							{
								Temp.Str[1] = xeDocument.GetElementValueOrDefault("APPEND_ZPL_FILE", XPrintRequest.ReadXPath("./PRINT_SETTINGS/APPEND_ZPL_FILE", ""));
								if (System.IO.File.Exists(Temp.Str[1]))
								{
									LGXI.LOG.LogDebug($"APPEND_ZPL_FILE:{Temp.Str[1]}");
									BytesNew = System.IO.File.ReadAllBytes(Temp.Str[1]);
								}
							}
							if (BytesNew != null)
							{
								try
								{
									LGXI.LOG.LogDebug($"Appending ZPL...");
									LGXI.LOG.LogDebug($"ZPL:{System.Text.Encoding.ASCII.GetString(BytesNew)}", false);
									// The appended bytes go right after the last ^FS. In
									// ^FO10^FS^XZ the last ^FS starts at 5, so 5 + 3 = 8 places
									// the block just before ^XZ.
									int Pos = RawData.FindBytePatternLast(btPrintData, "^FS");
									if (Pos >= 0)
									{
										Pos = Pos + 3;
										LGXI.LOG.LogDebug($"Append position: {Pos}");
										btPrintData = RawData.InsertBytes(btPrintData, BytesNew, Pos);
										LGXI.LOG.LogTrace("Label " + Temp.Int[1].ToString() + ":\n" + System.Text.Encoding.UTF8.GetString(btPrintData));
									}
									else
									{
										Temp.Str[1] = "Append ZPL error: ^XZ not found in label data.";
										LGXI.LOG.LogError(Temp.Str[1]);
										XEResponse.Add(new XElement("ERROR", Temp.Str[1]));
									}
								}
								catch (Exception xcp)
								{
									Temp.Str[1] = $"Append ZPL error:\n{xcp}";
									LGXI.LOG.LogError(Temp.Str[1]);
									XEResponse.Add(new XElement("ERROR", "Append ZPL error: " + xcp.Message));
								}
							}
						}
						// Only data that did not come from a file is saved: the ID is the name and
						// the lower-cased image type the extension, with GetNextFileName choosing
						// the final name. A saved PDF's path is then used for printing.
						if (!string.IsNullOrEmpty(SaveDir) && string.IsNullOrEmpty(sPrintFromFile))
						{
							try
							{
								KeepInServiceFolder(System.IO.Path.Combine(SaveDir, PrintItemID));
								if (!System.IO.Directory.Exists(SaveDir)) System.IO.Directory.CreateDirectory(SaveDir);
								Temp.Str[3] = FileFunctions.GetNextFileName(SaveDir, PrintItemID, imageType.ToString().ToLower(), true, true);
								System.IO.File.WriteAllBytes(Temp.Str[3], btPrintData);
								LGXI.LOG.LogDebug("Document saved to: " + Temp.Str[3]);
								XEResponse.Add(new XElement("RESULT", "Document saved to: " + Temp.Str[3]));
								if (imageType == DocumentFormat.PDF) sPrintFromFile = Temp.Str[3];
							}
							catch (Exception xcp)
							{
								LGXI.LOG.LogError("Document save error: " + xcp.Message);
								XEResponse.Add(CreateXError("Document save error: " + xcp.Message));
							}
						}
						// A named printer prints even when the document was also saved. Raw
						// formats are sent Copies times synchronously and report one RESULT.
						if (sPrinterName != null)
						{
							if (RawFormats.Contains(imageType))
							{
								try
								{
									LGXI.LOG.LogInfo($"Sending raw label data to: {sPrinterName}");
									if (LGXI.LOG.GetLevel() >= Logger.Level.Debug)
									{
										string dataStr = System.Text.Encoding.UTF8.GetString(btPrintData);
										// At debug level, data up to 1024 characters is logged
										// whole; longer data is cut to its first 100 characters
										// with a marker.
										LGXI.LOG.LogDebug($"Label data:\n{(dataStr.Length <= 1024 ? dataStr : dataStr.Substring(0, 100))}{(dataStr.Length <= 1024 ? "" : "<raw data truncated>")}");
									}
									for (int i = 0; i < Copies; i++)
									{
										string docName = $"{nameof(Print)} Document - {PrintItemID}";
										bool result = TalvaTo.RawPrinterHelper.SendBytesToPrinter(sPrinterName, btPrintData, docName);
										LGXI.LOG.LogDebug($"\"{docName}\" sent to \"{sPrinterName}\" ({result}).");
									}
									XEResponse.Add(new XElement("RESULT", "Label printed: " + sPrinterName));
								}
								catch (Exception xcp)
								{
									LGXI.LOG.LogError("Print error: " + xcp.Message);
									XEResponse.Add(CreateXError("Print error: " + xcp.Message));
								}
							}
							else if (ReadFormats.Contains(imageType))
							{
								Temp.Str[1] = xeDocument.GetElementValueOrDefault("PRINT_SIZE", "4X6").ToUpper();
								LGXI.LOG.LogDebug($"Call PrintImage('{sPrinterName}', [{btPrintData.Length} byte(s)], {sPrintSize}, '{Temp.Str[1]}')...");
								// Temp.Str[1] is copied to a local because the print tasks run
								// later while this thread keeps reusing the slot. Each copy runs
								// on its own task and is not awaited, so no result is reported.
								string sImageSize = Temp.Str[1];
								for (int i = 0; i < Copies; i++) System.Threading.Tasks.Task.Run(() => LGXI.PrintImage(sPrinterName, btPrintData, sPrintSize, sImageSize));
							}
							else if (imageType == DocumentFormat.PDF)
							{
								try
								{
									Temp.Str[1] = XPrintRequest.ReadXPath("//PRINT_SETTINGS/PAGES", null);
									LGXI.LOG.LogDebug($"Call PrintPdf('{sPrinterName}', '{sPrintFromFile}', {Temp.Int[1]}, '{(Temp.Str[1] != null ? Temp.Str[1] : "<null>")}')...");

									Action actPdfPrint = null;
									System.Threading.Tasks.Task t = null;
									var printer = new TalvaTo.Pdf.Printer(sPrinterName);
									printer.Copies = (short)Copies;
									printer.Log = LGXI.LOG;
									var printMethod = TalvaTo.Pdf.Printer.PrintMethod.OleEngineDefaultPrinter;
									// PDFPRINTMETHOD is read from the request settings, then from
									// anywhere in the config, and parsed into the printer's
									// method.
									Temp.Str[2] = XPrintRequest.ReadXPath("//PRINT_SETTINGS/PDFPRINTMETHOD", LGXI.Config.ReadXPath("//PDFPRINTMETHOD", ""));
									Enum.TryParse(Temp.Str[2], out printMethod);
									LGXI.LOG.LogDebug($"PrintMethod={printMethod.ToString()}");
									// ConsoleExe prints by running an external program.
									// PDFPRINTEXE gives its path, and PDFPRINTARGS gives an
									// argument template with {{PDFFILE}} and {{PRINTER}}
									// placeholders; both have defaults.
									if (printMethod != TalvaTo.Pdf.Printer.PrintMethod.ConsoleExe)
										printer.SetPrintMethod(printMethod);
									else
									{
										string exeLoc = TalvaTo.XmlLinq.ReadXPath(LGXI.Config, "//PDFPRINTEXE", @"C:\Program Files (x86)\Foxit Software\Foxit PDF Reader\FoxitPDFReader.exe");
										string exeArgs = TalvaTo.XmlLinq.ReadXPath(LGXI.Config, "//PDFPRINTARGS", @"/t ""{{PDFFILE}}"" ""{{PRINTER}}""");
										printer.SetPrintMethod(exeLoc, exeArgs, false);
									}
									// In-memory bytes are printed when there is no file path,
									// otherwise the existing file is. The print runs on a task
									// that is not awaited, so only setup errors reach the ERROR
									// below.
									if (sPrintFromFile == null && btPrintData.Length > 0)
										actPdfPrint = () => printer.Print(btPrintData);
									else if (System.IO.File.Exists(sPrintFromFile))
										actPdfPrint = () => printer.Print(sPrintFromFile);
									t = System.Threading.Tasks.Task.Run(actPdfPrint);
								}
								catch (Exception xcp)
								{
									Temp.Str[1] = $"PDF print error: {xcp.Message}";
									LGXI.LOG.LogError(Temp.Str[1]);
									LGXI.LOG.LogDebug($"{xcp}", false);
									XEResponse.Add(new XElement("ERROR", new XElement("MESSAGE", Temp.Str[1])));
								}
							}
						}
					}
				}
			}
			catch (Exception xcp)
			{
				LGXI.LOG.LogError(xcp.Message);
				LGXI.LOG.LogDebug($"{xcp}", false);
				XEResponse.Add(new XElement("ERROR", new XElement("MESSAGE", "Error printing: " + xcp.Message)));
			}
			LGXI.LOG.LogInfo($"Print() done.");
			return XEResponse;
		}

		/// <summary>
		/// Only writes a fatal-level stop banner and a line of 80 '&gt;' characters. It does not
		/// change Listening, which Stop does.
		/// </summary>
		public void StopListener()
		{
			LGXI.LOG.LogFatal("Service stopped.");
			LGXI.LOG.LogFatal("".PadRight(80, '>'), false);
		}

		/// <summary>
		/// ClassType and Instance are both null when loading failed. ProcessRequest uses ClassType
		/// to find methods and Instance to invoke them and to lock.
		/// </summary>
		private struct Engine
		{
			public Type ClassType;
			public object Instance;
		}
		/// <summary>
		/// Loads the engine DLL from the base directory, its name built from the lower-cased ID,
		/// and creates an exported class with LGXI as the only constructor argument. Any failure is
		/// caught, written as the engine's STATUS in the top-level ENGINES config, and returned as
		/// an empty Engine.
		/// </summary>
		Engine LoadEngine(string EngineID)
		{
			LGXI.LOG.LogInfo($"LoadEngine({EngineID}) start.");
			Engine EngineData = new Engine();
			try
			{
				string EngineFileName = $"lormenia.carrier.{EngineID.ToLower()}.dll";
				EngineFileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, EngineFileName);
				if (!System.IO.File.Exists(EngineFileName))
					throw new Exception($"Error loading {EngineID} engine. File not found: {EngineFileName}");
				Assembly EngineAssembly = Assembly.LoadFile(EngineFileName);
				LGXI.LOG.LogDebug($"Assembly loaded: {EngineAssembly.FullName}");
				var ExportedClasses = EngineAssembly.ExportedTypes.Where(T => T.IsClass);
				if (LGXI.LOG.GetLevel() >= Logger.Level.Debug)
				{
					LGXI.LOG.LogDebug($"Resources in {EngineAssembly.FullName}:");
					foreach (string str in EngineAssembly.GetManifestResourceNames()) LGXI.LOG.LogDebug($"\t{str}", false);
					if (LGXI.LOG.GetLevel() >= Logger.Level.Trace)
					{
						LGXI.LOG.LogTrace($"Classes in {EngineAssembly.FullName}:");
						foreach (Type t in ExportedClasses) LGXI.LOG.LogTrace($"\t{t.FullName}", false);
					}
				}
				// Classes are tried in order: one named like the ID without case, then the ID
				// under two fixed namespaces, then the first class whose direct base is
				// CarrierEngine. If none matches, CreateInstance fails and the catch records it.
				if (EngineData.ClassType == null)
					EngineData.ClassType = ExportedClasses.FirstOrDefault(t => t.Name.Equals(EngineID, StringComparison.OrdinalIgnoreCase));
				if (EngineData.ClassType == null)
					EngineData.ClassType = ExportedClasses.FirstOrDefault(t => t.FullName.Equals($"MIRITIA.{EngineID}", StringComparison.OrdinalIgnoreCase));
				if (EngineData.ClassType == null)
					EngineData.ClassType = ExportedClasses.FirstOrDefault(t => t.FullName.Equals($"LGX.Carriers.{EngineID}", StringComparison.OrdinalIgnoreCase));
				if (EngineData.ClassType == null)
					EngineData.ClassType = ExportedClasses.FirstOrDefault(t => t.BaseType == typeof(CarrierEngine));
				object[] args = new object[] { LGXI };
				LGXI.LOG.LogInfo($"Attempting to load {EngineData.ClassType}...");
				EngineData.Instance = System.Activator.CreateInstance(EngineData.ClassType, args);
				LGXI.LOG.LogInfo($"{EngineID}:{EngineData.ClassType.FullName} loaded.");
				if (LGXI.LOG.GetLevel() >= Logger.Level.Debug)
				{
					LGXI.LOG.LogDebug($"Methods in {EngineData.ClassType}:");
					foreach (MethodInfo mi in EngineData.ClassType.GetMethods()) LGXI.LOG.LogDebug($"{mi.Name}");
				}
				// After construction, LGXI is read back from the argument array.
				LGXI = (LgxInterface)args[0];
			}
			catch (Exception ex)
			{
				// This needs the engine's element under a top-level ENGINES, which both
				// initialization paths create before loading.
				LGXI.Config.Element("ENGINES").Element(EngineID.ToUpper()).SetOrAddElementValue("STATUS", ex.Message);
				LGXI.LOG.LogError(ex.Message);
				LGXI.LOG.LogDebug(ex.ToString());
				EngineData = new Engine();
			}
			LGXI.LOG.LogInfo($"LoadEngine({EngineID}) done.");
			return EngineData;
		}

		/// <summary>
		/// Same reflection call as in ProcessRequest, but a missing method comes back as a one-item
		/// ERROR list rather than only a log entry, and no lock is taken.
		/// </summary>
		List<XElement> EngineCallMethod(Engine Engine, string Method, XElement XERequest)
		{
			MethodInfo mi = Engine.ClassType.GetMethod(Method, new Type[] { typeof(XElement) });
			if (mi == null)
			{
				string ErrorMsg = $"Error calling {Engine.ClassType}.{Method}().";
				LGXI.LOG.LogError(ErrorMsg);
				return new List<XElement>() { new XElement("ERROR", ErrorMsg) };
			}
			return (List<XElement>)mi.Invoke(Engine.Instance, new object[] { XERequest });
		}

		/// <summary>
		/// Static, so all LGX instances share it; Start sets it, and Listen refreshes it on each
		/// connection.
		/// </summary>
		static DateTime LastActivity;
		/// <summary>
		/// Flag shared by the listen loop and the marker timer. Start sets it only when a port
		/// parses, and Stop clears it.
		/// </summary>
		static bool Listening;
		static int ListenPort;
		static System.Net.Sockets.TcpListener tcpListener;
		static System.Timers.Timer dirWatchTimer;
		static System.Timers.Timer listenTimer;
		/// <summary>
		/// Folder named by MONITOR_PATH; Start sets it once, and each folder-watch pass reads it.
		/// </summary>
		static System.IO.DirectoryInfo dirWatch;
		/// <summary>
		/// Per-instance table from engine ID to loaded engine, filled by whichever initialization
		/// path runs.
		/// </summary>
		Dictionary<string, Engine> engine;
		/// <summary>
		/// Set from the executable name in the constructor; modes in ProshipModes skip the
		/// ini-based log settings.
		/// </summary>
		RunningMode runningMode;
		TalvaTo.Forms.IFormSpecialServices FormSpecialServices;
	}
}
