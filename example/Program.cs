using System;
using UnityEngine;

/// <summary>
/// The start: loads MainMenu, then plays stdin one line at a time until the input ends or the game
/// quits.
/// </summary>
public static class Program {

	public static void Main() {
		Game.Begin();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			Game.Play(line);
		}
	}
}
