// The district web services stand-in's entry point: listens on 127.0.0.1:SERVICES_PORT (default
// 18443) until it is stopped (Ctrl+C or SIGTERM). `. stubs/env.sh` points the app at it.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Services
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var server = new Server().Start())
            using (var stopped = new ManualResetEventSlim())
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stopped.Set(); }))
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stopped.Set(); }))
            {
                Console.WriteLine("services stand-in listening on 127.0.0.1:" + server.Port);
                stopped.Wait();
            }
            return 0;
        }
    }
}
