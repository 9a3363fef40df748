// Plays Unity's part: builds the objects that the scripts look up (a Unity scene would hold them),
// runs the frame loop and turns typed commands into touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Everything is placed by world x and z on the ground plane. A board square is 2 units wide; rows
/// run along x and columns along z.
/// </summary>
public class Scene {
	// Rows top to bottom: R red (2x2), Y yellow (2 rows), G green (2 columns), B blue, . empty.
	public static readonly string[] layouts = { "BGGB/BRRB/YRRY/YBBY/B..B", "GGBB/YRRY/YRRY/BBBB/B..B", "YRRY/YRRY/YGGY/YBBY/B..B" };
	static readonly Dictionary<char, string> colours = new Dictionary<char, string> { { 'R', "red" }, { 'Y', "yellow" }, { 'G', "green" }, { 'B', "blue" } };
	/// <summary>
	/// Blocks of all three levels, in layout reading order. State lists only those active in the
	/// hierarchy.
	/// </summary>
	public List<GameObject> blocks = new List<GameObject> ();
	/// <summary>
	/// The two empty squares of the bottom row. Selector and the menu (as cell1 and cell2) get the
	/// same two objects.
	/// </summary>
	public GameObject[] cells;
	/// <summary>
	/// Menu objects that start hidden. State names those whose own active flag is set.
	/// </summary>
	public GameObject[] shown;

	/// <summary>
	/// The order matters: Menu reads cells and finds the level containers by name, so both must
	/// exist first. AddComponent runs Awake and OnEnable at once, before the level fields are set.
	/// Start, the first Update and OnGUI come only with the closing Engine.Frame.
	/// </summary>
	public Scene () {
		Engine.NewScene ();
		GameObject manager = new GameObject ("GameManager");
		GameManager gameManager = manager.AddComponent<GameManager> ();
		Selector selector = manager.AddComponent<Selector> ();
		GameObject[][] levels = layouts.Select (Level).ToArray ();
		gameManager.level1 = levels[0];
		gameManager.level2 = levels[1];
		gameManager.level3 = levels[2];
		cells = new[] { Cell (2, -2), Cell (2, 0) };
		selector.cells = cells;
		Menu ();
		Texture2D logo = new Texture2D (100, 100);
		logo.SetPixels (Enumerable.Repeat (new Color (1, 1, 1, 1), 100 * 100).ToArray ());
		Make ("logo", null, 0, 0).AddComponent<SpriteRenderer> ().sprite = Sprite.Create (logo, new Rect (0, 0, 100, 100), new Vector2 (0.5f, 0.5f));
		Engine.Frame ();
	}

	/// <summary>
	/// Square (r, c) has its centre at x = 2r - 6, z = 2c - 4, and it is skipped when an earlier
	/// block already covers it. So four R make one red, while two adjacent B make two one-square
	/// blues.
	/// </summary>
	GameObject[] Level (string layout, int index) {
		GameObject container = Make ("level" + (index + 1), null, 0, 0);
		string[] rows = layout.Split ('/');
		List<GameObject> level = new List<GameObject> ();
		for (int r = 0; r < 5; r++) {
			for (int c = 0; c < 4; c++) {
				char kind = rows[r][c];
				bool taken = level.Any (b => Mathf.Abs (b.transform.position.x - (2 * r - 6)) < 2 && Mathf.Abs (b.transform.position.z - (2 * c - 4)) < 2);
				if (kind != '.' && !taken) {
					level.Add (Block (container, kind, r, c));
				}
			}
		}
		blocks.AddRange (level);
		return level.ToArray ();
	}

	// A block stands at the centre of its cells; hx, hz are its half sizes.
	GameObject Block (GameObject container, char kind, int row, int column) {
		int hx = kind == 'R' || kind == 'Y' ? 2 : 1;
		int hz = kind == 'R' || kind == 'G' ? 2 : 1;
		// Example: the green at row 0, column 1 has hx 1 and hz 2, so x = 0 - 7 + 1 = -6 and z = 2
		// - 5 + 2 = -1.
		GameObject block = Make ("block_" + colours[kind], container.transform, 2 * row - 7 + hx, 2 * column - 5 + hz);
		Vector3 p = block.transform.position;
		// Only this child carries the collider, tag and BlockController. The four markers sit one
		// unit past each side, which for a blue is the centre of the neighbouring square.
		GameObject hot = Make ("block", block.transform, p.x, p.z, 2 * hx, 2 * hz);
		hot.tag = "Hotblock";
		hot.AddComponent<BlockController> ();
		Make ("front", block.transform, p.x, p.z - hz - 1);
		Make ("back", block.transform, p.x, p.z + hz + 1);
		Make ("right", block.transform, p.x + hx + 1, p.z);
		Make ("left", block.transform, p.x - hx - 1, p.z);
		return block;
	}

	GameObject Cell (float x, float z) {
		GameObject cell = Make ("cell", null, x, z, 2, 2);
		cell.tag = "Cellblock";
		cell.AddComponent<CellController> ();
		return cell;
	}

	/// <summary>
	/// The number and share buttons are children of topmenu and bottommenu, so they stay inactive
	/// while those are hidden.
	/// </summary>
	void Menu () {
		GameObject home = Make ("home", null, 6, 0, 2, 2);
		home.tag = "Home";
		MenuController menu = home.AddComponent<MenuController> ();
		menu.topmenu = Make ("topmenu", null, -9, 0);
		menu.bottommenu = Make ("bottommenu", null, 6, 0);
		for (int i = 0; i < 3; i++) {
			Make ("n" + (i + 1), menu.topmenu.transform, -9, 4 * i - 4, 2, 2);
		}
		Make ("fb", menu.bottommenu.transform, 6, -4, 2, 2);
		Make ("noads", menu.bottommenu.transform, 6, 4, 2, 2);
		menu.level1 = GameObject.Find ("level1");
		menu.level2 = GameObject.Find ("level2");
		menu.level3 = GameObject.Find ("level3");
		menu.cell1 = cells[0];
		menu.cell2 = cells[1];
		menu.c1 = Make ("c1", null, -9, -4);
		menu.c2 = Make ("c2", null, -9, 0);
		menu.c3 = Make ("c3", null, -9, 4);
		shown = new[] { menu.topmenu, menu.bottommenu, menu.c1, menu.c2, menu.c3 };
		foreach (GameObject o in shown) {
			o.SetActive (false);
		}
	}

	/// <summary>
	/// The parent is set before the position, so x and z are world coordinates. A size of 0 adds no
	/// collider.
	/// </summary>
	static GameObject Make (string name, Transform parent, float x, float z, float sizeX = 0, float sizeZ = 0) {
		GameObject o = new GameObject (name);
		o.transform.parent = parent;
		o.transform.position = new Vector3 (x, 0, z);
		if (sizeX > 0) {
			o.AddComponent<BoxCollider> ().size = new Vector3 (sizeX, 1, sizeZ);
		}
		return o;
	}

	// drag X1 Z1 X2 Z2, or tap X Z, in world units, then some frames (by default enough for a slide); false for anything else.
	public bool Run (string line, int frames = 30) {
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// A word that is not an invariant-culture number becomes NaN, which the check below
		// refuses, as in drag 1 a 2 3.
		float[] at = words.Skip (1).Select (w => float.TryParse (w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray ();
		if (at.Any (float.IsNaN) || !(words[0] == "drag" && at.Length == 4 || words[0] == "tap" && at.Length == 2)) {
			return false;
		}
		// A tap is Began then Ended at one point. A drag adds Moved at its end point, and Ended
		// repeats that point. Each phase gets a frame of its own.
		Touch (TouchPhase.Began, at[0], at[1]);
		if (words[0] == "drag") {
			Touch (TouchPhase.Moved, at[2], at[3]);
		}
		Touch (TouchPhase.Ended, at[at.Length - 2], at[at.Length - 1]);
		for (int i = 0; i < frames; i++) {
			Engine.Frame ();
		}
		return true;
	}

	void Touch (TouchPhase phase, float x, float z) {
		// The touch lasts one frame and is then cleared, so the following frames see no touch.
		Input.touches = new[] { new Touch { phase = phase, position = Camera.main.WorldToScreenPoint (new Vector3 (x, 0, z)) } };
		Engine.Frame ();
		Input.touches = new Touch[0];
	}

	public string State () {
		List<string> lines = new List<string> { "label: " + string.Join (" ", GUI.labels) };
		lines.AddRange (blocks.Where (b => b.activeInHierarchy).Select (b => b.name + " " + Place (b)));
		lines.Add ("cells " + string.Join (", ", cells.Select (Place)));
		lines.Add ("shown: " + string.Join (" ", shown.Where (o => o.activeSelf).Select (o => o.name)));
		return string.Join ("\n", lines);
	}

	static string Place (GameObject o) {
		return o.transform.position.x.ToString (CultureInfo.InvariantCulture) + " " + o.transform.position.z.ToString (CultureInfo.InvariantCulture);
	}
}
