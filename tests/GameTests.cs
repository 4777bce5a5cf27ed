/*
 * Drives the game through the stub loop without a console. Each test reloads level 0 through
 * Program.Load, steps 0.02 s frames with Input set before each frame, and checks the RandomText
 * component and the objects linked to it. Parallel runs are disabled because PlayerLoop, Input and
 * Application hold static state that all tests share.
 */
using UnityEngine;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// The tests expect every character of the hidden copy to be wrapped in this tag; the tests
	/// never spell out what the colour means.
	/// </summary>
	const string Hidden = "<color=#FDCC9EFF>";
	RandomText game;
	TextMesh text;

	public GameTests () {
		Application.loader = Program.Load;
		Application.LoadLevel (0);
		game = Find<RandomText> ();
		text = game.GetComponent<TextMesh> ();
	}

	static T Find<T> () {
		return PlayerLoop.scene.SelectMany (g => g.components).OfType<T> ().First ();
	}

	/// <summary>
	/// Clears input first, so a key from an earlier Press is not seen again in these frames.
	/// </summary>
	static void Frames (int count) {
		Input.Set (false);
		for (int i = 0; i < count; i++) {
			PlayerLoop.Frame (0.02f);
		}
	}

	static void Press (string keys = "", KeyCode key = KeyCode.None, bool mouse = false) {
		Input.Set (true, keys, key, mouse);
		PlayerLoop.Frame (0.02f);
	}

	/// <summary>
	/// Nulling the sprites lets a test tell which parts were given new sprites when the round ends.
	/// </summary>
	SpriteRenderer[] StartRoundWithoutParts () {
		Press (mouse: true);
		var parts = game.cth.GetComponentsInChildren<SpriteRenderer> ();
		foreach (var p in parts) {
			p.sprite = null;
		}
		return parts;
	}

	[Fact]
	public void ClickOnTitleStartsRound () {
		Frames (1);
		Press (mouse: true);
		// Fifty frames of 0.02 s give the round one second of game time.
		Frames (50);
		Assert.Equal (0f, game.title.color.a);
		Assert.Equal (1f, text.color.a);
		Assert.Equal (1f, game.txt2.color.a);
		var lines = text.text.Split ('\n');
		Assert.Equal (3, lines.Length);
		Assert.All (lines, l => Assert.True (l.Length >= 35));
		Assert.Equal (text.text.ToLower (), text.text);
		var hidden = string.Concat (text.text.Select (c => c == '\n' ? "\n" : Hidden + c + "</color>"));
		Assert.Equal (hidden, game.txt2.text);
	}

	[Fact]
	public void KeyRevealsFirstHiddenCopyOnly () {
		Press (mouse: true);
		var before = game.txt2.text;
		var space = before.IndexOf (Hidden + " ");
		Press (" ");
		// Only the first hidden space is expected to change tag; the later '7' press and the empty
		// press must leave the text as it was.
		Assert.Equal (before.Remove (space, Hidden.Length).Insert (space, "<color=#1C1A17FF>"), game.txt2.text);
		before = game.txt2.text;
		Press ("7");
		Press ();
		Assert.Equal (before, game.txt2.text);
	}

	[Fact]
	public void EscapeEndsRoundWithScore () {
		var parts = StartRoundWithoutParts ();
		foreach (var c in text.text.Replace ("\n", "")) {
			Press (c.ToString ());
		}
		Press (key: KeyCode.Escape);
		Frames (200);
		Assert.All (parts, p => Assert.Equal (p.name, p.sprite.name));
		Assert.Equal ("Cthulhu", game.cth.name);
		Assert.Equal (0f, game.manuscript.color.a);
		Assert.Equal (0f, text.color.a);
	}

	[Fact]
	public void RoundEndsAfterFifteenSeconds () {
		var parts = StartRoundWithoutParts ();
		// 740 frames come to about 14.8 s, just short of fifteen; the 20 more frames bring it to
		// about 15.2 s.
		Frames (740);
		Assert.All (parts, p => Assert.Null (p.sprite));
		Frames (20);
		// For a part named "head_0", the pattern becomes "^head_[012]$".
		Assert.All (parts, p => Assert.Matches ("^" + p.name.Remove (p.name.Length - 1) + "[012]$", p.sprite.name));
	}

	[Fact]
	public void ClickAfterRoundReloadsLevel () {
		Press (mouse: true);
		Press (key: KeyCode.Escape);
		// The old list is kept so the test can check that the click built a new scene.
		var scene = PlayerLoop.scene;
		Press (mouse: true);
		Assert.NotSame (scene, PlayerLoop.scene);
		game = Find<RandomText> ();
		Frames (1);
		Assert.Equal (1f, game.title.color.a);
		Assert.Null (game.Spell);
		Press (mouse: true);
		Assert.NotNull (game.Spell);
	}

	[Fact]
	public void OrderSetsSortingOrder () {
		Frames (1);
		var orders = PlayerLoop.scene.SelectMany (g => g.components).OfType<Order> ().ToList ();
		Assert.Equal (2, orders.Count);
		Assert.All (orders, o => Assert.Equal (o.sort, o.GetComponent<MeshRenderer> ().sortingOrder));
	}

	[Theory]
	[InlineData ("cat", "cut", 2f / 3)]
	[InlineData ("cat", "cart", 2f / 3)]
	[InlineData ("cat", "", 0f)]
	public void CompareScoresByEditDistance (string s1, string s2, float score) {
		Assert.Equal (score, game.Compare (s1, s2));
	}

	[Fact]
	public void TextReachesLengthAndEndsInSpace () {
		for (int i = 0; i < 20; i++) {
			// Twenty random draws check that each result reaches the requested length and ends in
			// a space.
			var t = game.Text (10);
			Assert.True (t.Length >= 10);
			Assert.EndsWith (" ", t);
		}
	}
}
