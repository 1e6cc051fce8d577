// The console player: starts a scene (default Story) and reads the player's commands, one a line,
// from standard input: wait SECONDS, click PATH, tap PATH, mouse down|move|up X Y,
// type PATH TEXT, focus false|true, call PATH COMPONENT.METHOD [ARG], texts, show PATH.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : "Story");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				Console.Write(Host.Do(line));
			}
			catch (Exception e)
			{
				Console.WriteLine("ERROR: " + (e.InnerException ?? e).Message);
			}
		}
		return 0;
	}
}
