/*
 * Checks the example game from outside: commands go through Scene.Run, and results are read from
 * Scene.State, PlayerPrefs, the PNG that sharing writes and the lines the stubs print. Parallel
 * runs are turned off, and a fresh Scene clears the engine's objects, coroutines and touches
 * before each test. The last two tests call MenuController's texture helpers directly on small
 * hand-made textures.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using StbImageSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test plays through the example's scene with touches, in a data folder of its own: the engine's state is static.
public class GameTests : IDisposable {
	/// <summary>
	/// World points of the buttons set up in Scene.Menu. n1 to n3, fb and noads sit under menus
	/// that start hidden.
	/// </summary>
	const string home = "tap 6 0", n1 = "tap -9 -4", n2 = "tap -9 0", n3 = "tap -9 4", fb = "tap 6 -4", noads = "tap 6 4";
	/// <summary>
	/// Twelve swipes that Run accepts on level 1. The last one starts on the red's centre (-1, -1)
	/// and leaves it at (1, -1).
	/// </summary>
	static readonly string[] winLevel1 = {
		"drag 0 -2 2 -2", "drag 0 0 2 0", "drag -3 -1 0 -2", "drag -4 -4 -4 -2", "drag -4 2 -4 0", "drag -1 -4 -4 -4",
		"drag -1 2 -4 2", "drag 2 -4 0 -4", "drag 2 -2 2 -4", "drag 2 2 0 2", "drag 2 0 2 2", "drag -1 -1 2 -2" };
	/// <summary>
	/// PlayerPrefs and the shots are written under persistentDataPath, so a new folder per test
	/// starts with nothing saved.
	/// </summary>
	readonly string folder = Directory.CreateTempSubdirectory ().FullName;
	/// <summary>
	/// Debug.Log writes to the console, so this collects what RevMob, the Android bridge and
	/// OpenURL print.
	/// </summary>
	readonly StringWriter output = new StringWriter ();
	readonly TextWriter console = Console.Out;
	Scene scene;

	/// <summary>
	/// Both must be set before the Scene, because its constructor already runs a frame.
	/// </summary>
	public GameTests () {
		Application.persistentDataPath = folder;
		Console.SetOut (output);
		scene = new Scene ();
	}

	public void Dispose () {
		Console.SetOut (console);
		Directory.Delete (folder, true);
	}

	void Play (params string[] commands) {
		foreach (string command in commands) {
			Assert.True (scene.Run (command));
		}
	}

	[Fact]
	public void StartShowsLevelOneItsLabelAndTheBanner () {
		// The red covers rows 1 and 2 and columns 1 and 2, so its centre is (-3, -1). The label
		// comes from that first frame's OnGUI.
		Assert.Equal ("label: level 1\nblock_blue -6 -4\nblock_green -6 -1\nblock_blue -6 2\nblock_blue -4 -4\nblock_red -3 -1\nblock_blue -4 2\n"
			+ "block_yellow -1 -4\nblock_yellow -1 2\nblock_blue 0 -2\nblock_blue 0 0\nblock_blue 2 -4\nblock_blue 2 2\ncells 2 -2, 2 0\nshown: ", scene.State ());
		Assert.Contains ("RevMob: banner shown", output.ToString ());
	}

	[Fact]
	public void EachKindSlidesTwoUnitsAndTheCellsTakeThePlaceItLeft () {
		// Each step is a command, then the block line and cells line expected after it. For
		// example, the red moves from x -3 to -1 and frees the squares at x -4.
		string[][] steps = {
			new[] { "drag 0 -2 2 -2", "block_blue 2 -2", "cells 0 -2, 2 0" },
			new[] { "drag 0 0 2 0", "block_blue 2 0", "cells 0 -2, 0 0" },
			new[] { "drag -3 -1 0 -2", "block_red -1 -1", "cells -4 -2, -4 0" },
			new[] { "drag -6 -1 -4 -2", "block_green -4 -1", "cells -6 -2, -6 0" },
			new[] { home, "label: level 1", "cells -6 -2, -6 0" },
			new[] { n3, "label: level 3", "cells 2 -2, 2 0" },
			new[] { "drag 0 -2 2 -2", "block_blue 2 -2", "cells 0 -2, 2 0" },
			new[] { "drag 2 2 2 0", "block_blue 2 0", "cells 0 -2, 2 2" },
			new[] { "drag -1 2 2 2", "block_yellow 1 2", "cells 0 -2, -2 2" },
			new[] { "drag -2 -1 -2 2", "block_green -2 1", "cells 0 -2, -2 -2" },
			new[] { "drag -1 -4 -2 -2", "block_yellow -1 -2", "cells 0 -4, -2 -4" } };
		foreach (string[] step in steps) {
			Play (step[0]);
			// The added line break stops a prefix of a longer line from matching.
			Assert.Contains (step[1] + "\n", scene.State ());
			Assert.Contains (step[2] + "\n", scene.State ());
		}
	}

	[Fact]
	public void RefusedSwipesLeaveTheBoardAsItWas () {
		Play ("drag 0 -2 2 -2");
		string before = scene.State ();
		// the red's other half meets a blue; a cell that does not fit the yellow; a cell too far from the blue
		foreach (string refused in new[] { "drag -3 -1 0 -2", "drag -1 2 2 0", "drag -4 -4 0 -2" }) {
			Play (refused);
			Assert.Equal (before, scene.State ());
		}
	}

	[Fact]
	public void OnlyTheRedAtTheExitWinsAndSavesTheLevel () {
		// All swipes but the last: nothing is saved yet.
		Play (winLevel1[..^1]);
		Assert.Equal (0, PlayerPrefs.GetInt ("lv1", 0));
		Assert.EndsWith ("shown: ", scene.State ());
		// the last slide, and a touch on another block before it ends
		Assert.True (scene.Run ("drag -1 -1 2 -2", 0));
		Play ("tap -6 -4");
		Assert.Equal (2, PlayerPrefs.GetInt ("lv1", 0));
		Assert.Contains ("block_red 1 -1\n", scene.State ());
		Assert.EndsWith ("shown: topmenu bottommenu c1", scene.State ());
	}

	[Fact]
	public void HomeOpensAndClosesTheMenusAfterASlideWithProgressKeptOverARestart () {
		Play (winLevel1);
		// A new Scene clears the objects but not the prefs file in the folder.
		scene = new Scene ();
		Assert.EndsWith ("shown: ", scene.State ());
		Play ("drag 0 -2 2 -2", home);
		Assert.EndsWith ("shown: topmenu bottommenu c1", scene.State ());
		Play (home);
		Assert.EndsWith ("shown: c1", scene.State ());
	}

	[Fact]
	public void ChoosingALevelShowsItAtItsStart () {
		string start = scene.State ();
		Play ("drag 0 -2 2 -2", home, n2);
		// Level 2's first row GGBB puts its green at x = -6, z = 2 * 0 - 5 + 2 = -3.
		Assert.StartsWith ("label: level 2\nblock_green -6 -3\n", scene.State ());
		Assert.Contains ("block_blue 0 -2\n", scene.State ());
		Assert.Contains ("cells 2 -2, 2 0\n", scene.State ());
		Play ("drag 0 -2 2 -2", home, n1);
		Assert.Equal (start, scene.State ());
		// the walls stand after a restart: the top-left blue may not slide off the board
		Assert.False (scene.blocks[0].transform.FindChild ("block").gameObject.GetComponent<BlockController> ().SetDir (6));
		// a level chosen while a block still slides
		Play (home);
		Assert.True (scene.Run ("drag 0 -2 2 -2", 0));
		Play (n1);
		Assert.Equal (start, scene.State ());
	}

	[Fact]
	public void ShareWritesTheShotWithTheLogoInItsMiddleAndSendsIt () {
		Play (home, fb);
		string[] shots = Directory.GetFiles (folder, "*.png");
		Assert.Matches (new Regex (@"^\d{4}-\d\d-\d\d-\d{6}\.png$"), Path.GetFileName (Assert.Single (shots)));
		ImageResult shot = ImageResult.FromMemory (File.ReadAllBytes (shots[0]), ColorComponents.RedGreenBlueAlpha);
		Assert.Equal ((400, 400), (shot.Width, shot.Height));
		// Byte (row * 400 + column) * 4 is a pixel's red value. A centred 100-pixel logo covers
		// 150 to 249, so (200, 200) is white and (140, 140) is the black that ReadPixels leaves.
		Assert.Equal (255, shot.Data[(200 * 400 + 200) * 4]);
		Assert.Equal (0, shot.Data[(140 * 400 + 140) * 4]);
		Assert.Contains ("startActivity(android.content.Intent.createChooser(", output.ToString ());
		File.Delete (shots[0]);
		// After the deletion, a second share must write exactly one new file.
		Play (home, fb);
		Assert.Single (Directory.GetFiles (folder, "*.png"));
	}

	[Fact]
	public void NoAdsOpensTheGamesPage () {
		Play (home, noads);
		Assert.Contains ("Application.OpenURL http://games.example/", output.ToString ());
	}

	[Fact]
	public void TextureFromSpriteCutsTheSpritesRectangle () {
		Texture2D texture = new Texture2D (4, 4);
		for (int i = 0; i < 16; i++) {
			// Pixel i gets red i / 16, so every pixel differs and a wrong offset would show.
			texture.SetPixel (i % 4, i / 4, new Color (i / 16f, 0, 0, 1));
		}
		Texture2D cut = MenuController.textureFromSprite (Sprite.Create (texture, new Rect (1, 2, 2, 2), new Vector2 (0, 0)));
		Assert.Equal ((2, 2), (cut.width, cut.height));
		// Rect (1, 2, 2, 2) maps cut (0, 0) to (1, 2) and cut (1, 1) to (2, 3). A rect over the
		// whole texture gives back the same object.
		Assert.Equal (texture.GetPixel (1, 2), cut.GetPixel (0, 0));
		Assert.Equal (texture.GetPixel (2, 3), cut.GetPixel (1, 1));
		Assert.Same (texture, MenuController.textureFromSprite (Sprite.Create (texture, new Rect (0, 0, 4, 4), new Vector2 (0, 0))));
	}

	[Fact]
	public void MergeTexture2DLaysTheLogoOverTheMiddle () {
		Color grey = new Color (0.5f, 0.5f, 0.5f, 1), red = new Color (1, 0, 0, 1);
		Texture2D shot = new Texture2D (4, 4), logo = new Texture2D (2, 2);
		shot.SetPixels (new[] { grey, grey, grey, grey, grey, grey, grey, grey, grey, grey, grey, grey, grey, grey, grey, grey });
		// The other logo pixels keep the default colour with alpha 0. The 2x2 logo covers 1 to 2
		// of the 4x4 shot, so the grey still shows at (2, 2).
		logo.SetPixel (0, 0, red);
		Texture2D merged = MenuController.mergeTexture2D (shot, logo);
		Assert.Equal (red, merged.GetPixel (1, 1));
		Assert.Equal (grey, merged.GetPixel (2, 2));
		Assert.Equal (grey, merged.GetPixel (0, 0));
	}
}
