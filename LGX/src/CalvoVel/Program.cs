namespace CalvoVel
{
	static class Program
	{
		/// <summary>
		/// Starts the service and keeps it running until the process is stopped.
		/// </summary>
		static void Main()
		{
			LGX lgx = new LGX();
			lgx.Start();
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
	}
}
