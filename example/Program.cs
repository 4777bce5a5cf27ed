/*
 * Builds the game's objects and runs the stub player loop against the console. A reader thread
 * queues typed characters, and the main loop wakes about every 20 ms. Each pass feeds at most one
 * queued character to Input, advances one frame by the real time elapsed, and prints what is
 * visible once the queue is drained and the output has changed. Load is installed as
 * Application.loader, so LoadLevel calls it for the first load and for any later reload.
 */
using UnityEngine;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

// Does the engine's part for the game's one scene: builds it, runs its frames, takes console input
// and prints what is shown.
public static class Program {
	public static void Load (int level) {
		var manuscript = new GameObject ("Manuscript").AddComponent<SpriteRenderer> ();
		var cthulhu = new GameObject ("Cthulhu");
		foreach (var part in new[] { "head_0", "body_0", "wings_0" }) {
			// The parts are parented to the Cthulhu object, which lets GetComponentsInChildren
			// find them; Resources.Load gives null when no matching png exists, so a part may
			// start with no sprite.
			new GameObject (part, cthulhu).AddComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (part);
		}
		var title = new GameObject ("Title").AddComponent<TextMesh> ();
		title.text = "Click to begin the ritual";
		title.gameObject.AddComponent<MeshRenderer> ();
		// The two text objects get Order sort values 1 and 2 and start fully transparent, so Shown
		// skips them until something raises their alpha.
		var game = Text ("Text", 1).gameObject.AddComponent<RandomText> ();
		game.manuscript = manuscript;
		game.cth = cthulhu.AddComponent<Cthulhu> ();
		game.txt2 = Text ("Text2", 2);
		game.title = title;
	}

	static TextMesh Text (string name, int sort) {
		var g = new GameObject (name);
		g.AddComponent<MeshRenderer> ();
		g.AddComponent<Order> ().sort = sort;
		var text = g.AddComponent<TextMesh> ();
		text.color = new Color (1, 1, 1, 0);
		return text;
	}

	static string Shown () {
		// The where clause runs before orderby, so objects without a TextMesh or SpriteRenderer,
		// such as the Cthulhu root, never reach First, which would throw on an object with no
		// Renderer.
		var shown = from g in PlayerLoop.scene
			from c in g.components
			let text = c as TextMesh
			let sprite = c as SpriteRenderer
			where text != null && text.color.a > 0 || sprite != null && sprite.color.a > 0
			orderby g.components.OfType<Renderer> ().First ().sortingOrder
			select g.name + ": " + (text != null ? text.text : sprite.sprite?.name);
		return string.Join ("\n", shown);
	}

	static void Main () {
		Application.loader = Load;
		Application.LoadLevel (0);
		// An empty line is a click.
		var keys = new ConcurrentQueue<char> ();
		var input = new Thread (() => {
			var reader = new StreamReader (Console.OpenStandardInput ());
			string line;
			while ((line = reader.ReadLine ()) != null) {
				// An empty line becomes a single '\n', which Main maps to a click; any other line
				// is queued one character per frame.
				foreach (var c in line.Length == 0 ? "\n" : line) {
					keys.Enqueue (c);
				}
			}
		});
		input.Start ();
		var clock = Stopwatch.StartNew ();
		string last = null;
		// Keeps running after stdin closes until every queued character has been fed to a frame.
		while (input.IsAlive || !keys.IsEmpty) {
			Thread.Sleep (20);
			char c;
			if (keys.TryDequeue (out c)) {
				// A '\n' is a mouse click with an empty inputString and '\x1b' is the Escape key;
				// any other character, for example 'a', sets inputString "a" with no key code.
				Input.Set (true, c == '\n' || c == '\x1b' ? "" : c.ToString (), c == '\x1b' ? KeyCode.Escape : KeyCode.None, c == '\n');
			}
			else {
				Input.Set (false);
			}
			PlayerLoop.Frame ((float)clock.Elapsed.TotalSeconds);
			clock.Restart ();
			// While characters are still queued, the last output is reused, so a pasted line
			// prints only the state after its final character.
			var shown = keys.IsEmpty ? Shown () : last;
			if (shown != last) {
				last = shown;
				Console.WriteLine (last + "\n");
			}
		}
	}
}
