// Runs the board server stand-in until killed.
using System;
using System.Globalization;

namespace OtakuServerStandIn
{
	static class Program
	{
		static void Main(string[] args)
		{
			var options = new ServerOptions();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--port":
						options.Port = int.Parse(args[++i]);
						break;
					case "--min-version":
						options.MinimumClientVersion = args[++i];
						break;
					case "--notice":
						options.Notice = args[++i];
						break;
					case "--server-down":
						options.ServerDown = true;
						break;
					case "--write-gap":
						options.MinSecondsBetweenWrites = double.Parse(args[++i], CultureInfo.InvariantCulture);
						break;
				}
			}
			var server = new OtakuServer(options);
			server.Start();
			Console.WriteLine("listening on 127.0.0.1:" + server.Port);
			server.WaitForShutdown();
		}
	}
}
