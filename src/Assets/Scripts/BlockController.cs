/*
 * Moves one puzzle block by moving its parent transform. SetDir accepts a direction code (8 raises
 * z, 2 lowers z, 4 raises x, 6 lowers x) unless that side is flagged as blocked. Update then
 * slides the parent 0.1 units per frame until it has travelled 2 units. The four on* flags record
 * blocked sides: resetCheck clears them, checkWall sets them from colour-specific board limits,
 * and setMovable adds contacts reported by GameManager. Reset stores the new resting position and
 * raises isreset so a polling caller can recheck contacts once a step ends.
 */
using UnityEngine;

public class BlockController : MonoBehaviour {

	private bool onleft;
	private bool onright;
	private bool onback;
	private bool onfront;
	private bool isgo;
	private bool isreset;
	private bool isinitialized;
	
	private int movedir;
	private float dx;
	private float dy;
	private float dz;
	
	private float x;
	private float y;
	private float z;

	/// <summary>
	/// Origin captured in the first OnEnable and restored by reorigin.
	/// </summary>
	private float x0;
	private float y0;
	private float z0;

	void Start () {

		Reset ();

	}
	
	/// <summary>
	/// Records the base position that move and fixBlock add dx and dz to, so it must run after
	/// every step, once the offsets are back to zero.
	/// </summary>
	void Reset(){
		x = gameObject.transform.parent.transform.position.x;
		y = gameObject.transform.parent.transform.position.y;
		z = gameObject.transform.parent.transform.position.z;
		checkWall();
		isreset = true;
	}

	void OnEnable() {

		print ("script was enabled");
		// Only the first enable records the origin, so re-enabling a level root later does not
		// overwrite it with a moved position.
		if (!isinitialized) {
			x0 = gameObject.transform.parent.transform.position.x;
			y0 = gameObject.transform.parent.transform.position.y;
			z0 = gameObject.transform.parent.transform.position.z;
			isinitialized = true;
		}


	}

	public void reorigin(){
		gameObject.transform.parent.transform.position = new Vector3 (x0, y0, z0);
		movedir = 0;
		dx = 0;
		dz = 0;
		Reset ();
	}

	/// <summary>
	/// GameManager calls this before checkWall and setMovable, so contacts from the previous layout
	/// do not linger.
	/// </summary>
	public void resetCheck(){
		onback = false;
		onfront = false;
		onleft = false;
		onright = false;
	}

	public void DB(){
		string tmp = string.Empty;
		if (onback) {
			tmp += "onback,";
		}
		if (onfront) {
			tmp += "onfront,";
		}
		if (onleft) {
			tmp += "onleft,";
		}
		if (onright) {
			tmp += "onright";
		}
		Debug.Log("DB :"+tmp);
	}

	public void setMovable(int type){
		if (type == 2) {//down
			onfront = true;
		} else if (type == 8) {//up
			onback = true;
		} else if (type == 6) {//right
			onright = true;
		} else if (type == 4) {//left
			onleft = true;
		}
	}

	

	// Update is called once per frame
	void Update () {
		if (movedir>0) {
			move(movedir);
			// Repeated 0.1f additions may land slightly off 2, so fixBlock snaps the offset to
			// exactly ±2 before Reset takes the new base.
			if(Mathf.Abs(dx)>=2 || Mathf.Abs(dz)>=2){
				fixBlock();
				movedir =0;
				dx = 0;
				dz = 0;
				Reset();
			}
		}
	
	}

	public bool getReset(){
		return isreset;
	}

	public void setReset(bool ison){
		isreset = ison;
	}

	public bool SetDir(int dir){
		DB ();
		// A refused move leaves movedir and isreset untouched; the caller gets false and nothing
		// animates.
		if (dir == 8 && onback) {
			return false;
		} else if (dir == 2 && onfront) {
			return false;
		} else if (dir == 4 && onleft) {
			return false;
		} else if (dir == 6 && onright) {
			return false;
		}
		movedir = dir;
		isreset = false;
		return true;
	}



	void OnTriggerEnter(Collider other){
	}

	public  void checkWall(){
		GameObject tmp = gameObject.transform.parent.gameObject;
		if (tmp.transform.name.Equals ("block_red")) {
			// Example: a red block whose parent sits at z = -3 gets onfront, so SetDir(2) is
			// refused.
			if (z <= -3) {
				onfront = true;
			} else if (z >= 1) {
				onback = true;
			}
			
			if (x <= -5) {
				onright = true;
			} else if (x >= 1) {
				onleft = true;
			}
		}
		
		if (tmp.transform.name.Equals ("block_green")) {
			if (z <= -3) {
				onfront = true;
			} else if (z >= 1) {
				onback = true;
			}
			
			if (x <= -6) {
				onright = true;
			} else if (x >= 2) {
				onleft = true;
			}
		}
		
		if (tmp.transform.name.Equals ("block_yellow")) {
			if (z <= -4) {
				onfront = true;
			} else if (z >= 2) {
				onback = true;
			}
			
			if (x <= -5) {
				onright = true;
			} else if (x >= 1) {
				onleft = true;
			}
		}
		if (tmp.transform.name.Equals ("block_blue")) {
			if (z <= -4) {
				onfront = true;
			} else if (z >= 2) {
				onback = true;
			}
			
			if (x <= -6) {
				onright = true;
			} else if (x >= 2) {
				onleft = true;
			}
		}
		
	}
	
	void fixBlock(){
		if (movedir == 6) {
			// Moving one way frees the opposite side. Direction 6 lowers x, so it clears onleft,
			// which checkWall sets at the high x limit.
			dx = -2f;
			onleft = false;
		} else if (movedir == 4) {
			dx = 2f;
			onright = false;
		} else if (movedir == 2) {
			dz = -2f;
			onback = false;
		} else if (movedir == 8) {
			dz = 2f;
			onfront = false;
		}
		gameObject.transform.parent.transform.position = new Vector3 (x + dx, y + dy, z + dz);
	}
	
	void move(int dir){
		// Blocked flags are re-tested each frame; for a blocked direction the position is left
		// unchanged.
		if ((dir == 8 && onback) || (dir == 2 && onfront) || (dir == 4 && onleft) || (dir == 6 && onright)) {
			return;
		}
		if (dir == 6) {
			dx -= 0.1f;
		} else if (dir == 4) {
			dx += 0.1f;
		} else if (dir == 2) {
			dz -= 0.1f;
		} else if (dir == 8) {
			dz += 0.1f;
		}
		gameObject.transform.parent.transform.position = new Vector3 (x + dx, y + dy, z + dz);
	}
}
