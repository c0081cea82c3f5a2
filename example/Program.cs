// Starts the game here: builds the scene and runs frames on the commands typed, one a line.
using System;
using System.Linq;
using UnityEngine;

GameScene aScene = new GameScene(args.Length > 0 ? args[0] : "data");
// the launch: the first half second, in which the menu's buttons come in and can be tapped
aScene.Run(0.5f);
Console.WriteLine(aScene.Status());
Console.WriteLine("commands: wait S | touch lt rt lb rb pause... S | key q w a s space... S | click Play|Tutorial|Music|SFX|LeaderBoards|Share|Rate|More | follow S | status");
string aLine;
while ((aLine = Console.ReadLine()) != null)
{
	string[] aWords = aLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (aWords.Length == 0)
		continue;
	string[] anArgs = aWords.Skip(1).Take(aWords.Length - 2).ToArray();
	float aSeconds;
	float.TryParse(aWords.Last(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out aSeconds);
	try
	{
		switch (aWords[0])
		{
			case "wait": aScene.Run(aSeconds); break;
			case "touch": aScene.Touch(aSeconds, anArgs); break;
			case "key": aScene.Key(aSeconds, anArgs.Select(aKey => Enum.Parse<KeyCode>(aKey, true)).ToArray()); break;
			case "click":
				if (!aScene.Click(aWords[1]))
					Console.WriteLine(aWords[1] + " is not visible");
				break;
			case "follow": aScene.Follow(aSeconds); break;
			case "status": break;
			default: Console.WriteLine("unknown command: " + aWords[0]); break;
		}
	}
	catch (Exception anError) when (anError is ArgumentException || anError is System.Collections.Generic.KeyNotFoundException || anError is IndexOutOfRangeException)
	{
		Console.WriteLine("not understood: " + aLine);
	}
	Console.WriteLine(aScene.Status());
}
