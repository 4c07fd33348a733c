// Stands in for the online high-score server of Saviors: starts the service on this machine.
// Usage: HighScoreServer [address], address defaulting to http://localhost:8733/HighScoreService/
using System;
using System.IO;
using System.Threading;

namespace HighScoreServer
{
    /// <summary>
    /// Starts the high-score service and runs until stopped.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "http://localhost:8733/HighScoreService/";
            string replayFolder = Path.Combine(Path.GetTempPath(), "saviors-highscores-" + Environment.ProcessId);
            using (SoapHost host = new SoapHost(new HighScoreService(replayFolder), address))
            {
                host.Start();
                Console.WriteLine("High-score service at " + address + ", replays in " + replayFolder);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
