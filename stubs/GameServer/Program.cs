// Stand-in for the game's PHP server: the console program.
//   dotnet run --project stubs/GameServer -- [PORT [DATA_FOLDER]]     (PORT default 8080)
// Runs until Ctrl+C or SIGTERM, or until standard input closes when it is a pipe
// (a terminal or /dev/null is not read, so it runs in the background with "&" as well).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080;
			if (args.Length > 0 && !int.TryParse(args[0], out port)) {
				Console.Error.WriteLine("usage: GameServer [PORT [DATA_FOLDER]]");
				return 2;
			}
			var server = new Server(port, args.Length > 1 ? args[1] : null);
			server.Log = Console.Out;
			server.Start();
			Console.WriteLine("GameServer: " + server.Address + "/ (data " + server.DataFolder + ")");

			var done = new ManualResetEventSlim();
			using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); }))
			using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); })) {
				if (StdinIsPipe()) {
					new Thread(() => {
						using (var input = new StreamReader(Console.OpenStandardInput())) {
							while (input.ReadLine() != null) { }
						}
						done.Set();
					}) { IsBackground = true }.Start();
				}
				done.Wait();
			}
			server.Stop();
			Console.WriteLine("GameServer: stopped");
			return 0;
		}

		// standard input is a pipe (Linux: /proc/self/fd/0 -> "pipe:[...]")
		private static bool StdinIsPipe()
		{
			try {
				string target = new FileInfo("/proc/self/fd/0").LinkTarget;
				return target != null && target.StartsWith("pipe:");
			}
			catch (Exception) {
				return false;
			}
		}
	}
}
