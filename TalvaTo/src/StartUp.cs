using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;


namespace TalvaTo
{
	public class StartUp
	{
		/// <summary>
		/// Both paths get a trailing backslash and are compared case-insensitively. There is no
		/// other normalisation, so relative or ".." forms never match.
		/// </summary>
		public static bool CheckApplicationPath(string sDesiredPath)
		{
			string sCurrPath = AppDomain.CurrentDomain.BaseDirectory;
			if (!sCurrPath.EndsWith("\\")) sCurrPath += "\\";
			if (!sDesiredPath.EndsWith("\\")) sDesiredPath += "\\";
			if (sCurrPath.ToLower() == sDesiredPath.ToLower())
				return true;
			else
				return false;
		}//end CheckApplicationPath(string sDesiredPath)

		///<summary>Starts software from the given path.</summary>
		///<parm name="sDesiredPath">The desired path to start from... if none is given, defaults to "aaa\ProductName" where aaa is value returned from "Environment.SpecialFolder.CommonApplicationData" and ProductName is the entry assembly's product name</parm>
		public static bool StartFrom(string sDesiredPath = null)
		{
			// Returns true when already running from the target folder. Otherwise it copies the
			// executable and the files listed in Dependencies.txt there, starts that copy and
			// returns false, so the caller should exit.
			string sCurrPath, sFilename, sAppName;
			// Check the starting path - if it isn't the desired path, start from desired path
			sCurrPath = AppDomain.CurrentDomain.BaseDirectory;
			// FriendlyName is used as the executable's file name in both folders.
			sFilename = AppDomain.CurrentDomain.FriendlyName;
			sAppName = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;

			if (!sCurrPath.EndsWith("\\")) sCurrPath += "\\";
			if(Debug.Enabled) Log.Write(Debug.SwDebug, "StartFrom() CurrPath: " + sCurrPath, Log.Level.Debug);
			if (sDesiredPath == null)
			{
				// The default target is the common application data folder plus the entry
				// assembly's product name.
				sDesiredPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				if (!sDesiredPath.EndsWith("\\")) sDesiredPath += "\\";
				sDesiredPath += sAppName;
			}//end if there is no desired path given
			if (!sDesiredPath.EndsWith("\\")) sDesiredPath += "\\";
			if (Debug.Enabled) Log.Write(Debug.SwDebug, "StartFrom() DestPath: " + sDesiredPath, Log.Level.Debug);
			if (sCurrPath.ToLower() == sDesiredPath.ToLower())
				return true;
			else
			{
				// Make sure the desired path exists:
				if (!Directory.Exists(sDesiredPath)) Directory.CreateDirectory(sDesiredPath);
				// Make sure the new file is current:
				if (File.Exists(sDesiredPath + sFilename))
				{
					// Copies only when the running file is newer. The old copy is deleted first
					// because File.Copy without overwrite throws on an existing target.
					if (File.GetLastWriteTime(sCurrPath + sFilename).CompareTo(File.GetLastWriteTime(sDesiredPath + sFilename)) > 0)
					{
						File.Delete(sDesiredPath + sFilename);
						File.Copy(sCurrPath + sFilename, sDesiredPath + sFilename);
						if (Debug.Enabled) Log.Write(Debug.SwDebug, "Copy " + sCurrPath + sFilename + " to " + sDesiredPath, Log.Level.Debug);
					}//end if the current version is newer we want to delete the one in the destination path
				}
				else
				{
					File.Copy(sCurrPath + sFilename, sDesiredPath + sFilename);
					if (Debug.Enabled) Log.Write(Debug.SwDebug, "Copy " + sCurrPath + sFilename + " to " + sDesiredPath, Log.Level.Debug);
				}//end if the destination already exists - it's in use and can't be updated
				//check for dependencies - the software hadn't any problem copying the contents
				if (File.Exists(sCurrPath + "Dependencies.txt"))
				{
					string sFilesToCopy;
					//if the dependencies.txt exists, read it... it's the list of files to be copied over
					StreamReader sr = new StreamReader(sCurrPath + "Dependencies.txt");
					while (!sr.EndOfStream)
					{
						sFilesToCopy = sr.ReadLine();
						//if the rec can update the files in the list
						if (File.Exists(sCurrPath + sFilesToCopy))
						{
							//check for the supplied file 
							if (File.Exists((sDesiredPath + sFilesToCopy)))
							{
								DateTime dtCurrentFileDate = File.GetLastWriteTime(sCurrPath + sFilesToCopy);
								DateTime dtDestinationFileDate = File.GetLastWriteTime(sDesiredPath + sFilesToCopy);
								System.Console.WriteLine("Curr: " + dtCurrentFileDate.ToString("yyyy-MM-dd hh:mm:ss.fff"));
								System.Console.WriteLine("Desired: " + dtDestinationFileDate.ToString("yyyy-MM-dd hh:mm:ss.fff"));
								//above code to compare two dates
								if (dtCurrentFileDate.CompareTo(dtDestinationFileDate) > 0)
								 	File.Delete(sDesiredPath + sFilesToCopy);
							}

							if (!File.Exists(sDesiredPath + sFilesToCopy))
							{
								//if the file doesnt exist, copy it overwriting the destination path if it does
								File.Copy(sCurrPath + sFilesToCopy, sDesiredPath + sFilesToCopy, true); //force file copy
								System.Console.WriteLine("Copied");
								if (Debug.Enabled) Log.Write(Debug.SwDebug, "Copy " + sCurrPath + sFilesToCopy + " to " + sDesiredPath, Log.Level.Debug);
							}//end if the destination directory does not contain the file
						}//end if file copy code exists
					}//end for each copy line
					sr.Close();
				}

				Process pStart = new Process();
				pStart.StartInfo.UseShellExecute = true;
				pStart.StartInfo.FileName = sDesiredPath + sFilename;
				// The working directory is the target, so the new instance resolves relative paths
				// there.
				pStart.StartInfo.WorkingDirectory = sDesiredPath;
				pStart.Start();
				return false;
			}//end else the paths do not match
		}//end StartFrom(string sDesiredPath = null)



	}//end class StartUp
}//end namespace
