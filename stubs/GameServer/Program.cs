// Stand-in for the game's server: a console program that listens on the address and port of its
// command line (`GameServer 127.0.0.1 <port>`) and speaks the game's wire format (Network.Protocol).
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.WriteLine("usage: GameServer <address> <port>");
			return 1;
		}

		GameServer clsServer = new GameServer();
		clsServer.Start(args[0], int.Parse(args[1]));
		Console.WriteLine("GameServer listening on " + args[0] + ":" + clsServer.Port);

		// Runs until Ctrl+C (SIGINT) or SIGTERM.
		ManualResetEvent evtQuit = new ManualResetEvent(false);
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; evtQuit.Set(); };
		using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; evtQuit.Set(); }))
		{
			evtQuit.WaitOne();
		}

		clsServer.Stop();
		return 0;
	}
}
