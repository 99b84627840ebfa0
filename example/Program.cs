// The start: plays the engine's part. It boots the first level, then runs the typed lines (see Host) until they end.
//   --portal   also runs the portal server stand-in on the portal host (PORTAL_HOST, default 127.0.0.1:8765).
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Portal.PortalServer portal = null;
		if (args.Contains("--portal"))
		{
			portal = Portal.PortalServer.Start(int.Parse(WWW.HostOverride.Split(':')[1]));
			Console.WriteLine("portal stand-in on " + portal.Host);
		}
		Engine.Boot();
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Host.Execute(line)) break;
		portal?.Dispose();
		return 0;
	}
}
