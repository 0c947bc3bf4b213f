using System;
using UnityEngine;

// The start: registers the scenes and prefabs, opens the start scene and plays on the commands
// read from standard input (see README.md).
public static class Program
{
	public static void Main(string[] args)
	{
		Define.DEBUG_MODE = Array.IndexOf(args, "--debug") >= 0;
		Scenes.Register();
		Player.LoadScene("start");
		Player.Run(Console.In);
	}
}
