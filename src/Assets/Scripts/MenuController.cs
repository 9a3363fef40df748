/*
 * Runs the menu. Touches on menu objects switch levels, toggle the top and bottom menus, open a
 * link, or capture and share a screenshot, and OnGUI draws the current level number. A level
 * button activates one level root, calls GameManager.doOrigin to restore its blocks, and resets
 * the two empty cells. After every handled tap, the completion ticks c1 to c3 are shown from
 * PlayerPrefs. Sharing is a coroutine that grabs a 400x400 square at screen centre after
 * rendering, overlays the logo texture, writes a PNG to persistent storage and passes it to an
 * Android share chooser. A RevMob session started in Awake supplies a top banner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class MenuController : MonoBehaviour {
	private GameManager gameManager;
	public Ray ray;
	public RaycastHit hit = new RaycastHit ();
	public Vector2 startPos;
	private GameObject selected;
	public GameObject topmenu;
	public GameObject bottommenu;
	private int level = 1;
	public GameObject level1;
	public GameObject level2;
	public GameObject level3; 


	private bool ison;
	private int menuId;
	private GUIStyle guiStyle = new GUIStyle (); 
	private Texture2D logo;
	private Texture2D newtex;
	private string photopath = string.Empty;
	private Texture2D screenTexture;
	private bool isProcessing;
	private bool isphotosaved;
	public GameObject shareMenu;
	public GameObject cell1;
	public GameObject cell2;
	public GameObject c1;
	public GameObject c2;
	public GameObject c3;


	/// <summary>
	/// Keys are platform names passed to RevMob.Start.
	/// </summary>
	private static readonly Dictionary<string, string> REVMOB_APP_IDS =new Dictionary<string, string> {
		{ "Android", "YOUR_REVMOB_APP_ID" },
		{ "IOS", "YOUR_REVMOB_APP_ID" }
	};
	private RevMob revmob;
	private RevMobBanner banner;

	/// <summary>
	/// Awake runs before any Start, so revmob exists when Start creates the banner.
	/// </summary>
	void Awake () {
		revmob = RevMob.Start (REVMOB_APP_IDS, "Tetris Master");
	}
	void Start () {
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager>();
		// menuId is still 0 on the first Start, so the game opens on level 1.
		if (menuId == 0) {
			level1.SetActive (true);
			level2.SetActive (false);
			level3.SetActive (false);
		}
		SpriteRenderer sr =GameObject.Find ("logo").GetComponent<SpriteRenderer>();
		// Uses the whole texture, which equals the sprite only when it is not packed into a sheet;
		// textureFromSprite covers the packed case.
		logo = sr.sprite.texture;

		// The banner spans half the screen width and is 80 pixels high.
		banner = revmob.CreateBanner (RevMob.Position.TOP ,0,0,Screen.width/2,80);
		banner.Show ();
	}

	// Update is called once per frame
	void Update () {
		doTouch ();
	}

	void OnGUI () {
		guiStyle.fontSize = 30; //change the font size
		GUI.Label (new Rect (Screen.width/2 -50 ,10, 100, 20), "level "+level, guiStyle);
	}
	
	void doTouch() {

		// Only the first touch is handled. Began picks a target by raycast and Ended acts on it,
		// so a touch that starts off every menu object does nothing when lifted.
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			print ("menu");
			switch (touch.phase) {
			case TouchPhase.Began: {
				startPos = touch.position;	
				selected = null;
				ray = Camera.main.ScreenPointToRay (startPos);
				if (Physics.Raycast (ray, out hit, 100.0f)) {
					if (hit.transform.tag == "Home") {
						selected = hit.transform.gameObject;				
						print ("touching object name=" + selected.transform.name);
						// menuId persists between touches; on a miss selected stays null, and that
						// is what keeps a stale id from firing on Ended.
						menuId = 0;
					}else if(hit.transform.name=="n1"){
						selected = hit.transform.gameObject;				
						print ("touching object name=" + selected.transform.name);
						menuId = 1;
					}else if(hit.transform.name=="n2"){
						selected = hit.transform.gameObject;				
						print ("touching object name=" + selected.transform.name);
						menuId = 2;
					}else if(hit.transform.name=="n3"){
						selected = hit.transform.gameObject;				
						print ("touching object name=" + selected.transform.name);
						menuId = 3;
					}else if(hit.transform.name=="fb"){
						selected = hit.transform.gameObject;				
						print ("touching object name=" + selected.transform.name);
						menuId = 4;
					}else if(hit.transform.name=="noads"){
						selected = hit.transform.gameObject;				
						print ("touching object name=" + selected.transform.name);
						menuId = 5;
					}
				}
				break;
			}
			case TouchPhase.Moved: {
				break;
			}
			case TouchPhase.Ended: {

				if (selected != null) {
					// Each handled tap flips both menus; the Home button does only this.
					ison = !ison;
					topmenu.SetActive(ison);
					bottommenu.SetActive(ison);
					if (menuId == 0) {

					}else if (menuId == 1) {
						level1.SetActive (true);
						level2.SetActive (false);
						level3.SetActive (false);
						gameManager.doOrigin (1);
						level = 1;
					}else if (menuId == 2) {
						level1.SetActive (false);
						level2.SetActive (true);
						level3.SetActive (false);
						gameManager.doOrigin (2);
						level = 2;
					}else if (menuId == 3) {
						level1.SetActive (false);
						level2.SetActive (false);
						level3.SetActive (true);
						gameManager.doOrigin (3);
						level = 3;
					}else if (menuId == 4) {
						DoCapture();
					}else if (menuId == 5) {
						Application.OpenURL ("http://games.example/");
					}
					// Starting a level also puts the two empty cells back in place, to match the
					// restored blocks.
					if(menuId==1 || menuId == 2 || menuId == 3){
						cell1.GetComponent<CellController>().Reset();
						cell2.GetComponent<CellController>().Reset();
					}
					// Ticks are only ever switched on here, so a completed level stays marked.
					int l_score = PlayerPrefs.GetInt ("lv1" , 0);
					if(l_score==2){
						c1.SetActive(true);
					}
					l_score = PlayerPrefs.GetInt ("lv2" , 0);
					if(l_score==2){
						c2.SetActive(true);
					}
					l_score = PlayerPrefs.GetInt ("lv3" , 0);
					if(l_score==2){
						c3.SetActive(true);
					}
				}
				break;
			}
			}
		}


	}

	public void doShowWin(bool on){
		// Sets the menus to the given state, e.g. shown after a win, and keeps ison in step so the
		// next tap toggles from there.
		ison = on;
		topmenu.SetActive(on);
		bottommenu.SetActive(on);
		int l_score = PlayerPrefs.GetInt ("lv1" , 0);
		if(l_score==2){
			c1.SetActive(true);
		}
		l_score = PlayerPrefs.GetInt ("lv2" , 0);
		if(l_score==2){
			c2.SetActive(true);
		}
		l_score = PlayerPrefs.GetInt ("lv3" , 0);
		if(l_score==2){
			c3.SetActive(true);
		}
	}

	private void selection(){
		ray = Camera.main.ScreenPointToRay (Input.mousePosition);

		// Acts on every frame while the left mouse button is held, not only on the press.
		if (Input.GetKey (KeyCode.Mouse0) && Physics.Raycast (ray, out hit, 100.0f)) {
			if (hit.transform.tag == "Home") {
				level1.SetActive (false);
				level2.SetActive (false);
				level3.SetActive (true);
				gameManager.doOrigin (3);
			}
		}
		
	}

	public IEnumerator TakeScreenShot()
	{

		isProcessing = true;
		// ReadPixels must run after rendering finishes, or it reads an incomplete frame.
		yield return new WaitForEndOfFrame();

		screenTexture = new Texture2D(400, 400, TextureFormat.RGB24, true);
		// Example: on a 1080x1920 screen the square starts at (340, 760), which centres the
		// 400x400 region.
		screenTexture.ReadPixels(new Rect(Screen.width/2-200, Screen.height/2-200, 400, 400), 0, 0);
		// Apply uploads the pixels. Clearing isphotosaved makes SavePhoto write this new capture
		// rather than skip it.
		screenTexture.Apply();
		isphotosaved = false;

		DoShare ();
		// isProcessing stays set until DoShare returns, and DoCapture ignores taps until then.
		isProcessing = false;
	}

	//You can create a function to save the pictures.
	public void SavePhoto(){
		if (isphotosaved) {
			return;
		}
		newtex = mergeTexture2D (screenTexture, logo);
		byte[] bytes = newtex.EncodeToPNG();
		// The name is a timestamp to the second, so two saves in the same second share one path.
		photopath = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss")+".png");
		File.WriteAllBytes (photopath, bytes);
		Debug.Log ("IMAGE = " + photopath);

		isphotosaved = true;

	}

	public void DoShare(){
		SavePhoto ();

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse","file://"+photopath);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
		intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");

		// Unity Activity
		AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share using");
		currentActivity.Call ("startActivity", jChooser);
		
	}

	public void DoCapture(){
		if (!isProcessing) {
			StartCoroutine (TakeScreenShot ());
		}
	}

	public static Texture2D textureFromSprite(Sprite sprite)
	{
		// A sprite narrower than its texture is a region of a larger sheet, so only that region is
		// copied into a new texture; otherwise the texture itself is returned. GetPixels needs a
		// readable texture.
		if(sprite.rect.width != sprite.texture.width){
			Texture2D newTex = new Texture2D((int)sprite.rect.width,(int)sprite.rect.height);
			Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x, 
			                                             (int)sprite.textureRect.y, 
			                                             (int)sprite.textureRect.width, 
			                                             (int)sprite.textureRect.height );
			newTex.SetPixels( newColors );
			newTex.Apply();
			return newTex;
		} else
			return sprite.texture;
	}



	public static Texture2D mergeTexture2D(Texture2D tex1 , Texture2D tex2 ){
	
		Texture2D newTex = new Texture2D (tex1.width, tex1.height);
		newTex.SetPixels (tex1.GetPixels ());
		// Centres tex2: a 400-wide tex1 and a 200-wide tex2 give an offset of 100.
		int offset_x = (tex1.width - tex2.width) / 2;
		int offset_y = (tex1.height - tex2.height) / 2;
		
		for (int x=0; x<tex2.width; ++x)
		{
			for (int y=0; y<tex2.height; ++y)
			{
				
				// Color*float also scales alpha, so tmp.a is alpha squared. At alpha 0.5 the
				// background keeps 0.75 of its colour and the logo adds half of its own.
				Color tmp = tex2.GetPixel(x,y)  * tex2.GetPixel(x,y).a;
				Color bgColor = newTex.GetPixel(x+offset_x,y+offset_y) * (1.0f-tmp.a);
				
				newTex.SetPixel(x+offset_x,y+offset_y,bgColor + tmp);
			}
		}
		
		return newTex;
	}



}
