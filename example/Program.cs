// Starts Tetris Master with the stand-ins: reads drag and tap commands from standard input, prints the state after each.
using System;

public static class Program {
	public static void Main () {
		Scene scene = new Scene ();
		Console.WriteLine (scene.State ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			// Blank lines are skipped silently; any other line Run refuses prints the command
			// help.
			if (line.Trim () != "") {
				Console.WriteLine (scene.Run (line) ? scene.State () : "commands: drag X1 Z1 X2 Z2, tap X Z");
			}
		}
	}
}
