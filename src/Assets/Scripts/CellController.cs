/*
 * Remembers the cell's world position at Start and restores it when Reset is called, undoing
 * shifts Selector makes while blocks slide.
 */
using UnityEngine;

public class CellController : MonoBehaviour {

	private float x;
	private float y;
	private float z;

	void Start () {
		x = gameObject.transform.position.x;
		y = gameObject.transform.position.y;
		z = gameObject.transform.position.z;
	}

	public void Reset(){
		gameObject.transform.position = new Vector3 (x, y, z);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
