using System;
using System.IO;

/// <summary>
/// The start: does the Unity player's part. Loads Landing, then reads commands from the script file
/// given as the first argument, or from standard input, one a line.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		args = ServicesRegistry.TakeOptions(args);
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Player.Start(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!Player.Execute(line, Console.Out))
			{
				break;
			}
		}
		return 0;
	}
}
