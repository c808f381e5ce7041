using System;
using System.IO;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Plays Unity's part: registers the scenes and prefabs, loads Loader and runs the commands read
	/// from standard input or from the file given as argument. PlayerPrefs are kept in
	/// playerprefs.txt in the working folder, so a second start remembers.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
			StandIn.LogToConsole = Environment.GetEnvironmentVariable("HOST_LOG") == "1";
			Scenes.Register();
			StandIn.PlayerPrefsFile = Path.Combine(Environment.CurrentDirectory, "playerprefs.txt");
			StandIn.LoadScene("Loader");
			string line;
			while ((line = input.ReadLine()) != null)
			{
				try
				{
					if (!Commands.Run(line) || StandIn.QuitRequested)
					{
						break;
					}
				}
				catch (ArgumentException e)
				{
					Console.WriteLine(e.Message);
				}
			}
			StandIn.Quit();
			PlayerPrefs.Save();
			return 0;
		}
	}
}
