// Starts the carrier stand-in by hand: CarrierStub.exe [--port N] [--token T]...
// Each --token is accepted by every carrier API; the server runs until the process is stopped.
using System;
using System.Threading;

namespace CarrierStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 5780;
            var server = new StubServer(ReadPort(args, port));
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--token") foreach (var handler in server.Handlers) handler.Accept(args[i + 1]);
            server.Start();
            Console.WriteLine($"Carrier stand-in listening on {server.BaseUrl}");
            Thread.Sleep(Timeout.Infinite);
        }

        static int ReadPort(string[] args, int Default)
        {
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--port") return int.Parse(args[i + 1]);
            return Default;
        }
    }
}
