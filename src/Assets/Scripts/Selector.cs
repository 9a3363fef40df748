/*
 * Turns a drag from a block onto an empty cell into a one-step slide, then reruns the contact
 * checks and the win test. doTouch records the block touched at Began and the first cell crossed
 * during Moved. On Ended, doSwap turns the block-to-cell offset into a direction code from the
 * block's colour and footprint, asks its BlockController to move, and shifts the empty cell or
 * cells to the other side. Update polls that controller's reset flag, which rises when the slide
 * ends, then calls GameManager.checkMovable and tests whether the red block has reached its goal.
 */
using UnityEngine;

public class Selector : MonoBehaviour {

	private bool IsTargeted = false;
	private bool IsDestroyed = false;
	private bool ismovechecked = false;
	private GameManager gm;
	private MenuController mnu;
	public Ray ray;
	public RaycastHit hit = new RaycastHit();
	public int number;
	private int count=0;
	public Vector2 startPos;
	public Vector2 direction;
	public bool directionChosen;
	private GameObject selected;
	private BlockController blcontroller;
	private GameObject target;
	public GameObject[] cells;
	private int dir;

	void Start () {
		// GameManager must sit on this object or a parent; MenuController is looked up on the
		// object named home.
		gm = gameObject.GetComponentInParent<GameManager>();
		mnu = GameObject.Find ("home").GetComponent<MenuController> ();
	}
	
	// Update is called once per frame
	void Update () {
		doTouch ();

		if (blcontroller != null) {
			// True once the block finishes a slide; it is cleared here so this work runs once per
			// slide.
			if (blcontroller.getReset ()) {
				gm.checkMovable ();
				blcontroller.checkWall();
				blcontroller.DB();
				blcontroller.setReset (false);
				// blcontroller sits on the child named block, so its parent's name gives the
				// colour. The win test compares the child's position exactly with x 1, z -1.
				if (blcontroller.transform.parent.name.Equals ("block_red")) {
					float _x = blcontroller.transform.position.x;
					float _z = blcontroller.transform.position.z;

					if(_x==1 && _z == -1){
						gm.saveScore();
					}else{
						gm.setWin(false);
					}
					


					// On every red slide the menus are shown or hidden to match the stored win
					// state.
					mnu.doShowWin(gm.getWin());
				}
			}
		}

	}

	private void doTouch(){
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			switch (touch.phase) {
			case TouchPhase.Began: {
				startPos = touch.position;
				directionChosen = false;
				selected = null;
				target = null;
				dir =0;
				ray = Camera.main.ScreenPointToRay (startPos);
				if (Physics.Raycast (ray, out hit, 100.0f) ){
					if(hit.transform.tag == "Hotblock" ){
						selected = hit.transform.gameObject;
						print ("touching object name=" + selected.transform.name);
					}
				}
				break;
			}
			case TouchPhase.Moved: {
				ray = Camera.main.ScreenPointToRay(touch.position);
				if(Physics.Raycast(ray, out hit, 100.0f)){
					// directionChosen locks in the first cell crossed during a drag, so sweeping
					// over further cells does not change the target.
					if(hit.transform.tag == "Cellblock"  && !directionChosen){
						directionChosen = true;
						target = hit.transform.gameObject;
					}
				}
				break;
			}
			case TouchPhase.Ended: {
				if(selected != null && target != null){
					doSwap(selected,target);
				}
				break;
			}
			}
		}
	}

	private void doSwap(GameObject selected,GameObject target){
		float dx = target.transform.position.x - selected.transform.parent.transform.position.x;
		float dz = target.transform.position.z - selected.transform.parent.transform.position.z;
		bool isout = false;
		// Offsets run from the block's parent to the cell; a cell farther than 3 units on either
		// axis is ignored.
		if (Mathf.Abs (dz) > 3 || Mathf.Abs (dx) > 3) {
			return;
		}
		Debug.Log ("name = "+selected.transform.name);
		if (selected.transform.parent.name.Equals ("block_blue")) {
			Debug.Log("target = "+target.transform.name);
			Debug.Log ("dx ="+dx+",dz ="+dz);
			// Blue needs the target straight ahead by 2 units. Example: dx 0, dz 2 gives 8, the
			// code BlockController moves toward +z.
			if (Mathf.Abs(dx)<0.1f && dz == 2) {
				Debug.Log("XXXX");
				dir = 8;
			} else if (Mathf.Abs(dx)<0.1f &&  dz == -2) {
				dir = 2;
			} else if (Mathf.Abs(dz)<0.1f &&  dx == 2) {
				dir = 4;
			} else if (Mathf.Abs(dz)<0.1f &&  dx == -2) {
				dir = 6;
			}else{
				Debug.Log("vao day ah");
			}
			Debug.Log("DO SWAP dx ="+dx+",dz ="+dz);
			
		}else if(selected.transform.parent.name.Equals ("block_yellow")){
			Debug.Log("target = "+target.transform.name);
			Debug.Log("DO SWAP dx ="+dx+",dz ="+dz);
			// A target 2 ahead and 1 to the side lies beside the 4-wide block's long edge. isout
			// then moves both entries of cells instead of just the target.
			if(dz == 2 && dx == 1 || dz == 2 && dx == -1){
				dir = 8;
				isout = true;
			}else if(dz == -2 && dx == 1 || dz == -2 && dx == -1){
				dir = 2;
				isout = true;
			}else if(Mathf.Abs(dz)<0.1f && dx == 3){
				dir = 4;
			}else if(Mathf.Abs(dz)<0.1f && dx == -3){
				dir = 6;
			}else{
				return;
			}
		}else if(selected.transform.parent.name.Equals ("block_green")){
			Debug.Log("target = "+target.transform.name);
			Debug.Log ("dx ="+dx+",dz ="+dz);
			if(dx == 2 && dz == 1 || dx == 2 && dz == -1){
				dir = 4;
				isout = true;
			}else if(dx == -2 && dz == 1 || dx == -2 && dz == -1){
				dir = 6;
				isout = true;
			}else if(Mathf.Abs(dx)<0.1f && dz==3){
				dir = 8;
			}else if(Mathf.Abs(dx)<0.1f && dz==-3){
				dir = 2;
			}else{
				Debug.Log("GREEN vao day ah?");
				return;
			}
		}else if(selected.transform.parent.name.Equals ("block_red")){
			Debug.Log("target = "+target.transform.name);
			Debug.Log ("dx ="+dx+",dz ="+dz);
			if(dz == 3 && dx == 1 || dz == 3 && dx == -1){
				dir = 8;
				isout = true;
			}else if(dz == -3 && dx == 1 || dz == -3 && dx == -1){
				dir = 2;
				isout = true;
			}else if(dx == -3 && dz == 1 || dx == -3 && dz == -1){
				dir = 6;
				isout = true;
			}else if(dx == 3 && dz == 1 || dx == 3 && dz == -1){
				dir = 4;
				isout = true;
			}else{
				return;
			}
		}
		Debug.Log ("DO SWAP dir ="+dir);
		// Footprint lengths per colour, 2x2 by default for blue; a moved empty cell travels the
		// block's full length in the opposite direction.
		float Lx =2;
		float Lz =2;
		if (selected.transform.parent.name.Equals ("block_red")) {
			Lx = 4;
			Lz = 4;
		} else if (selected.transform.parent.name.Equals ("block_green")) {
			Lx = 2;
			Lz = 4;
		} else if(selected.transform.parent.name.Equals ("block_yellow")){
			Lx = 4;
			Lz = 2;
		}

		
		// Cells move only if SetDir accepts, but blcontroller is set either way, so Update polls
		// this block next.
		if (selected.GetComponent<BlockController> ().SetDir(dir)) {
			Debug.Log(">>>>>");
			if(isout){
				for (int i=0; i<2; i++) {
					// Assumes cells holds at least two entries.
					GameObject cell = cells[i];
					float x = cell.transform.position.x;
					float y = cell.transform.position.y;
					float z = cell.transform.position.z;
					float l_dx =0;
					float l_dz =0;
					// Example: yellow (Lx 4) with the target at dx 3 takes direction 4. The block
					// moves +2 in x and the cell moves -4, ending 3 units behind the block's new
					// centre.
					if (dir == 4) {
						l_dx =-Lx;
					} else if (dir == 6) {
						l_dx =Lx;
					} else if (dir == 2) {
						l_dz =Lz;
					} else if (dir == 8) {
						l_dz =-Lz;
					}
					cell.transform.position = new Vector3 (x+l_dx, y, z+l_dz);
					
				}
			}else{
				float x = target.transform.position.x;
				float y = target.transform.position.y;
				float z = target.transform.position.z;
				float l_dx =0;
				float l_dz =0;
				if (dir == 4) {
					l_dx =-Lx;
				} else if (dir == 6) {
					l_dx =Lx;
				} else if (dir == 2) {
					l_dz =Lz;
				} else if (dir == 8) {
					l_dz =-Lz;
				}
				target.transform.position = new Vector3 (x+l_dx, y, z+l_dz);
			}
			
		}
		blcontroller = selected.GetComponent<BlockController> ();
		count = 5;
		ismovechecked = true;
	}
}
