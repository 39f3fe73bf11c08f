/*
 * Sends a byte array to a named Windows printer as one raw print job through the winspool API. The
 * imported functions are called in nested order (open printer, start document, start page, write)
 * and each matching end or close call runs only when its opening call succeeded. The bytes are
 * copied into unmanaged memory first because WritePrinter takes a pointer, and that block is freed
 * after the printer handle is closed.
 */
using System;
using System.Runtime.InteropServices;

namespace TalvaTo
{
	// Name: RawPrinterHelper Reference: http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dnwui/html/netpcga2.asp
	// This class provides the ability to send raw data to a printer.
	public class RawPrinterHelper
	{
		// Structure and API declarions:
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
		public class DOCINFOA
		{
			[MarshalAsAttribute(UnmanagedType.LPStr)]
			public string pDocName;
			[MarshalAsAttribute(UnmanagedType.LPStr)]
			public string pOutputFile;
			/// <summary>
			/// Set to "RAW" by SendBytesToPrinter so the job carries the bytes as given.
			/// </summary>
			[MarshalAsAttribute(UnmanagedType.LPStr)]
			public string pDataType;
		}
		#region Local member functions that are imported from external libraries
		/// <summary>
		/// The ANSI entry point is used so the LPStr-marshalled printer name matches the
		/// CharSet.Ansi declaration.
		/// </summary>
		[DllImport("winspool.Drv", EntryPoint="OpenPrinterA", SetLastError=true, CharSet=CharSet.Ansi, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);

		[DllImport("winspool.Drv", EntryPoint="ClosePrinter", SetLastError=true, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool ClosePrinter(IntPtr hPrinter);

		/// <summary>
		/// Level 1 selects the DOC_INFO_1 layout, which DOCINFOA mirrors with its three string
		/// pointers in sequence.
		/// </summary>
		[DllImport("winspool.Drv", EntryPoint="StartDocPrinterA", SetLastError=true, CharSet=CharSet.Ansi, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);

		[DllImport("winspool.Drv", EntryPoint="EndDocPrinter", SetLastError=true, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool EndDocPrinter(IntPtr hPrinter);

		[DllImport("winspool.Drv", EntryPoint="StartPagePrinter", SetLastError=true, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool StartPagePrinter(IntPtr hPrinter);

		[DllImport("winspool.Drv", EntryPoint="EndPagePrinter", SetLastError=true, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool EndPagePrinter(IntPtr hPrinter);

		/// <summary>
		/// dwWritten receives the number of bytes the spooler accepted.
		/// </summary>
		[DllImport("winspool.Drv", EntryPoint="WritePrinter", SetLastError=true, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);

		#endregion
		public static bool SendBytesToPrinter(string PrinterName, byte[] Bytes, string PrintJobName = "PrintRawData")
		{
			Int32 dwError = 0, dwWritten = 0;
			IntPtr hPrinter = new IntPtr(0);
			DOCINFOA di = new DOCINFOA();
			// Only the WritePrinter result sets this, so a failed open or start leaves it false.
			bool Success = false; // Assume failure unless you specifically succeed.
			di.pDocName = PrintJobName;
			di.pDataType = "RAW";


			// Allocate some memory we can copy into:
			IntPtr ptrUnManagedBytes = new IntPtr(0);
			// The copy must stay allocated until WritePrinter returns, which is why it is freed
			// only after the printer is closed.
			ptrUnManagedBytes = Marshal.AllocCoTaskMem(Bytes.Length);
			Marshal.Copy(Bytes, 0, ptrUnManagedBytes , Bytes.Length);
			// Now that we've got the memory, we can send it to the printer for printing:
			if(OpenPrinter(PrinterName.Normalize(), out hPrinter, IntPtr.Zero))
			{
				if(StartDocPrinter(hPrinter, 1, di))
				{
					if(StartPagePrinter(hPrinter))
					{
						Success = WritePrinter(hPrinter, ptrUnManagedBytes, Bytes.Length, out dwWritten);
						// The page and document are ended even when the write fails, so the job is
						// not left open.
						EndPagePrinter(hPrinter);
					}
					EndDocPrinter(hPrinter);
				}
				ClosePrinter(hPrinter);
			}
			// Done printing, so make sure we're not leaking memory:
			Marshal.FreeCoTaskMem(ptrUnManagedBytes);
			if (!Success)
				dwError = Marshal.GetLastWin32Error();
			return Success;
		}
	}
}
