/*
 * Holds the block sets for three levels and rebuilds every block's blocked-side flags after each
 * layout change. checkMovable first resets each block and applies the board walls. It then tests
 * each pair of active blocks for contact through their child markers named front, back, left and
 * right, and tells both blocks which way they may not move. doOrigin switches level and returns
 * the active blocks to their starting positions; saveScore records a finished level in
 * PlayerPrefs.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Points at whichever levelN array is current; Start and doOrigin choose it.
	/// </summary>
	private GameObject[] blocks ;
	public  GameObject[] level1;
	public  GameObject[] level2;
	public  GameObject[] level3;
	private int level = 1;
	private bool iswin;


	void Start () {

		if (level == 1) {
			blocks = level1;
		} else if (level == 2) {
			blocks = level2;
		} else if (level == 3) {
			blocks = level3;
		}
		checkMovable ();

	}
	
	// Update is called once per frame
	void Update () {
	}

	public void checkMovable(){
		int i;
		int len = blocks.Length;
		GameObject _bA;
		GameObject _bB;
		// All flags are cleared and walls set before any pair is tested, because setMovable only
		// ever sets flags and a later reset would wipe contacts.
		for (i = len-1; i >=0; i--) {
			_bA = blocks[i];
			BlockController _bCA = _bA.transform.FindChild ("block").gameObject.GetComponent<BlockController> ();
			_bCA.resetCheck ();
			_bCA.checkWall ();
		}
		
		for (i = len-1; i >=0; i--) {
			// With j < i each unordered pair is visited once; three blocks give the pairs (2,1),
			// (2,0) and (1,0).
			for (int j = i - 1; j >=0; j--) {
				_bA = blocks[i];
				_bB = blocks[j];
				if (_bA.activeSelf && _bB.activeSelf) {
					checkCollision (_bA, _bB);
				}
			}
		}
	}

	public void saveScore(){
		// MenuController treats the value 2 under keys lv1 to lv3 as a completed level.
		PlayerPrefs.SetInt ("lv" + level, 2);
		setWin (true);
	}

	public int getLevel(){
		return level;
	}

	public bool getWin(){
		return iswin;
	}
	public void setWin(bool ison){
		iswin = ison;
	}

	public void doOrigin(int lv){
		iswin = false;
		level = lv;
		if (lv == 1) {
			blocks = level1;
		} else if (lv == 2) {
			blocks = level2;
		} else if (lv == 3) {
			blocks = level3;
		}
		// A lv outside 1 to 3 keeps the previous array.
		int len = blocks.Length;
		for (int i = 0; i < len; i++) {
			GameObject b = blocks[i];
			if (b.activeSelf) {
				BlockController bc = b.transform.FindChild ("block").gameObject.GetComponent<BlockController> ();
				bc.reorigin ();
			} 
		}

		checkMovable ();
	}

	private void checkCollision(GameObject blockA,GameObject blockB){
		GameObject b1 = blockA;
		GameObject b2 = blockB;
		// Puts the red block in b1 whenever either block is red, so red's larger extents drive
		// isInside.
		if (blockB.transform.name.Equals ("block_red")) {
			b1 = blockB;
			b2 = blockA;
		}

		GameObject b2_front = b2.transform.FindChild ("front").gameObject;
		GameObject b2_back = b2.transform.FindChild ("back").gameObject;
		GameObject b2_left = b2.transform.FindChild ("left").gameObject;
		GameObject b2_right = b2.transform.FindChild ("right").gameObject;
		BlockController b1c = b1.transform.FindChild ("block").gameObject.GetComponent<BlockController> ();
		BlockController b2c = b2.transform.FindChild ("block").gameObject.GetComponent<BlockController> ();
		// Only the first matching side is applied. If b1 sits on b2's front marker, b1 may not
		// move 8 and b2 may not move 2.
		if (isInside(b1,b2_front)) {
			b1c.setMovable (8);
			b2c.setMovable (2);
		} else if (isInside(b1,b2_back)) {
			b1c.setMovable (2);
			b2c.setMovable (8);
		} else if (isInside(b1,b2_right)) {
			b1c.setMovable (6);
			b2c.setMovable (4);
		} else if (isInside(b1,b2_left)) {
			b1c.setMovable (4);
			b2c.setMovable (6);
		} 
	}

	private bool isInside(GameObject b1,GameObject b2){
		bool ison = false;
		float dx = Mathf.Abs (b2.transform.position.x - b1.transform.position.x);
		float dz = Mathf.Abs (b2.transform.position.z - b1.transform.position.z);
		// Each limit is half the footprint Selector uses for b1's colour plus 0.1: yellow matches
		// a marker up to 2 units away in x but only 1 in z. Any other name gives false.
		if (b1.transform.name.Equals ("block_yellow")  && dx < 2.1f && dz < 1.1f) {
			ison = true;
		} else if (b1.transform.name.Equals ("block_blue") && dx < 1.1f && dz < 1.1f) {
			ison = true;
		} else if (b1.transform.name.Equals ("block_green") && dx < 1.1f && dz < 2.1f) {
			ison = true;
		} else if (b1.transform.name.Equals ("block_red") && dx < 2.1f && dz < 2.1f) {
			Debug.Log("INSIDE");
			ison = true;
		}
		return ison;
	}
}
