/*
 * Runs one bus level. Start resets the static flags, hides every canvas, civilian, parking and
 * drop-off group, then enables only the bus, camera and map at index inappurchase.count. Each
 * frame, Update counts the timer down, shows the fail canvas on timeout or when levelFail is set,
 * and walks a per-level stage machine driven by the static count, which Parking raises each time
 * the bus fills a parking bar. The last stage sets levelComplete, which starts successwind to show
 * the success canvas and add a time-based score award to PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using MadLevelManager;

public class Gameplay : MonoBehaviour {

	public float myTimer;              //declaration variables
	 private float newTimer = 1.0f;
	public static bool levelComplete = false;
	private int totalscore;
	public Text txtscore;
	public Text successScore;
	public Canvas success;       
	public Canvas failed;
	public Canvas paused;
	public Text TxtTimer;
	public Text FailTotalScore;
	private bool stoptimer;
	public  bool completed = false;
	public static int count;
	public GameObject[] civilians;
	public GameObject[] parkings;
	public static bool park;
	public GameObject[] playerBus;
	public GameObject[] DropPassengers;
	public bool ValueAssign;
	private Parking parkObj;
	public GameObject[] Cameras;
	public static bool levelFail;
	public GameObject[] maps;
	public AudioClip sound_touch;
	private AudioSource audio;
	private AudioClip defaultClip;
	public bool adsOff;
	public allAds allAdsObj;
	public bool AdsTrig; 



	// Use this for initialization
	void Start () {
		AdsTrig = false;
		// When the boost purchase flag is set, adsOff stays true and allAdsObj is never called,
		// both here and in Update.
		adsOff = GameDataExample.IsBoostPurchased;
		
		allAdsObj = FindObjectOfType(typeof(allAds)) as allAds;
		
		if(!adsOff)
		{
			allAdsObj.showAllAds("loading");
		}
		// Static fields keep their values across scene loads, so levelFail, count and park are
		// reset here on every load or restart.
		levelFail = false;
		count =0;
		audio = GetComponent<AudioSource>();
		audio.volume = 1;
		defaultClip = audio.clip;
		Screen.orientation = ScreenOrientation.Landscape;
		// Time.timeScale also persists across scene loads, and the fail and pause paths leave it
		// at 0, so a restarted or newly loaded level would stay frozen without this reset.
		Time.timeScale =1;

		totalscore = PlayerPrefs.GetInt ("Totalscore");
		success = success.GetComponent<Canvas>();
		success.enabled = false;
		
		paused = paused.GetComponent<Canvas>();
		paused.enabled = false;

		failed = failed.GetComponent<Canvas>();
		failed.enabled = false;
		parkObj = FindObjectOfType(typeof(Parking)) as Parking;
		park = false;
		for(int a = 0;a<civilians.Length;a++)
		{
			civilians[a].SetActive(false);
		}
		for(int b =0;b< parkings.Length;b++)
		{
		parkings[b].SetActive(false);
		}
		for(int c =0;c< DropPassengers.Length;c++)
		{
			DropPassengers[c].SetActive(false);
		}
		// Cameras and maps are indexed with the playerBus loop bound, so they need at least as
		// many entries as playerBus.
		for(int d = 0; d< playerBus.Length;d++)
		{
			playerBus[d].SetActive(false);
			Cameras[d].SetActive(false);
			maps[d].SetActive(false);
		}
		// Only the chosen bus, camera and map are active. UnFreezeBus later uses the same index to
		// find the Rigidbody to release.
		playerBus[inappurchase.count].SetActive(true);
		Cameras[inappurchase.count].SetActive(true);
		maps[inappurchase.count].SetActive(true);
	
	}
	/// <summary>
	/// The two-second delay lets the fail canvas show while the scene still moves, then the game
	/// freezes.
	/// </summary>
	IEnumerator LevelFailWind()
	{

		yield return new WaitForSeconds(2);
		Time.timeScale =0;
		
	}
	//if it is win trig time manage and on updrate show time ui and if time is zero show level failed
	//create valueAssigned when 0-1 from start to parking 2-3 from parking to destination
	void Update () {
		// Enemy and WalkCivilian collisions set levelFail. It is cleared right after the coroutine
		// starts, so the freeze runs once, while the fail canvas stays enabled.
		if(levelFail)
		{
			failed.enabled = true;
			StartCoroutine(LevelFailWind());
			levelFail = false;
		}
		// AdsTrig allows one ad per scene: whichever of the fail or success canvas is enabled
		// first triggers it, and the other check is skipped after that.
		if(failed.enabled==true && AdsTrig == false)
		{
			if(!adsOff)
			{
				allAdsObj.showAllAds("fail");
			}
			AdsTrig = true;
		}
		if(success.enabled==true && AdsTrig == false)
		{	
			if(!adsOff)
			{
				allAdsObj.showAllAds("success");
			}
			AdsTrig = true;
		}
		// Score text is re-read from PlayerPrefs every frame, so the award written by successwind
		// shows up without another call.
		totalscore = PlayerPrefs.GetInt("Totalscore");
		txtscore.text = totalscore.ToString();
		successScore.text = totalscore.ToString();
		FailTotalScore.text = totalscore.ToString();
		if(stoptimer ==false)
		{
			// stoptimer is set when the level completes, so the remaining time stays frozen for
			// the score tiers in successwind.
			myTimer -= Time.deltaTime;
		}

		// For example, a timer of 45.7 shows as "45".
		int floatToint = Mathf.FloorToInt (myTimer);
		TxtTimer.text = floatToint.ToString();
		// This branch cannot fire after completion unless the timer was already below zero,
		// because the timer no longer decreases. It freezes at once, without LevelFailWind's
		// delay.
		if(myTimer<0 && success.enabled == false)
		{
			failed.enabled = true;																												
			Time.timeScale = 0;
		}
		// The stage blocks run in source order within one frame. ValueAssign flips at each stage,
		// so each block runs once per count value. In L1, count 0 with false shows civilian and
		// parking 0, then sets true. Parking raises count to 1, and with true the bus unfreezes,
		// parking 1 replaces parking 0, and the flag goes false. At count 2 with false the
		// drop-off passengers appear and levelComplete is set.
		if(MadLevelManager.MadLevel.arguments =="L1")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[0].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
				
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
		
				DropPassengers[0].SetActive(true);
				parkings[1].SetActive(false);
				levelComplete = true;
				ValueAssign = true;
			}
			
		}
		// L2 follows the L1 stages, but civilians 0 and 3 are shown at the start.
		if(MadLevelManager.MadLevel.arguments =="L2")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[0].SetActive(true);
				civilians[3].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
				
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
				
				DropPassengers[0].SetActive(true);
				parkings[1].SetActive(false);
				levelComplete = true;
				ValueAssign = true;
			}
		
		}
		if(MadLevelManager.MadLevel.arguments =="L3")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[0].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
				
				DropPassengers[0].SetActive(true);
				parkings[1].SetActive(false);
				levelComplete = true;
				ValueAssign = true;
			}
		}
		if(MadLevelManager.MadLevel.arguments =="L4")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[0].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
				
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
				
				DropPassengers[0].SetActive(true);
				parkings[1].SetActive(false);
				levelComplete = true;
				ValueAssign = true;
			}
		}
		// Levels with a third stop add a stage. At count 2 parking 2 replaces parking 1, and at
		// count 3 three drop-off groups appear and the level completes.
		if(MadLevelManager.MadLevel.arguments =="L5")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[0].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
				StartCoroutine(UnFreezeBus());
			
				parkings[1].SetActive(false);
				parkings[2].SetActive(true);
				ValueAssign = true;
			}
			if(count == 3 && ValueAssign == true)
			{
				DropPassengers[0].SetActive(true);
				DropPassengers[1].SetActive(true);
				DropPassengers[3].SetActive(true);
				
				parkings[2].SetActive(false);
				levelComplete = true;
				ValueAssign =false;
			}
		}
		// L6 and L10 start with civilian 2 instead of civilian 0. UnFreezeBus shows civilian 3 for
		// them at count 1.
		if(MadLevelManager.MadLevel.arguments =="L6")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[2].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
				
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
				StartCoroutine(UnFreezeBus());
				
				parkings[1].SetActive(false);
				parkings[2].SetActive(true);
				ValueAssign = true;
			}
			if(count == 3 && ValueAssign == true)
			{
				DropPassengers[0].SetActive(true);
				DropPassengers[1].SetActive(true);
				DropPassengers[3].SetActive(true);
				
				parkings[2].SetActive(false);
				levelComplete = true;
				ValueAssign =false;
			}
		}
		if(MadLevelManager.MadLevel.arguments =="L7")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[0].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
				
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
				
				DropPassengers[0].SetActive(true);
				parkings[1].SetActive(false);
				levelComplete = true;
				ValueAssign = true;
			}
		}
		if(MadLevelManager.MadLevel.arguments =="L8")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[0].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
				
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
				StartCoroutine(UnFreezeBus());
				
				parkings[1].SetActive(false);
				parkings[2].SetActive(true);
				ValueAssign = true;
			}
			if(count == 3 && ValueAssign == true)
			{
				DropPassengers[0].SetActive(true);
				DropPassengers[1].SetActive(true);
				DropPassengers[3].SetActive(true);
				
				parkings[2].SetActive(false);
				levelComplete = true;
				ValueAssign =false;
			}
		}
		// L9 starts with two civilians, and UnFreezeBus adds civilian 2 at count 1.
		if(MadLevelManager.MadLevel.arguments =="L9")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[0].SetActive(true);
				civilians[1].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
				StartCoroutine(UnFreezeBus());
				
				parkings[1].SetActive(false);
				parkings[2].SetActive(true);
				ValueAssign = true;
			}
			if(count == 3 && ValueAssign == true)
			{
				DropPassengers[0].SetActive(true);
				DropPassengers[1].SetActive(true);
				DropPassengers[3].SetActive(true);
				
				parkings[2].SetActive(false);
				levelComplete = true;
				ValueAssign =false;
			}
		}
		if(MadLevelManager.MadLevel.arguments =="L10")
		{
			if (count == 0 && ValueAssign == false)
			{
				civilians[2].SetActive(true);
				parkings[0].SetActive(true);
				ValueAssign = true;
				
			}
			if(count == 1 && ValueAssign == true)
			{
				StartCoroutine(UnFreezeBus());
				parkings[1].SetActive(true);
				parkings[0].SetActive(false);
				ValueAssign = false;
			}
			if (count == 2 && ValueAssign == false)
			{
				StartCoroutine(UnFreezeBus());
				
				parkings[1].SetActive(false);
				parkings[2].SetActive(true);
				ValueAssign = true;
			}
			if(count == 3 && ValueAssign == true)
			{
				DropPassengers[0].SetActive(true);
				DropPassengers[1].SetActive(true);
				DropPassengers[3].SetActive(true);
				
				parkings[2].SetActive(false);
				levelComplete = true;
				ValueAssign =false;
			}
		}
		// The flag is cleared at the end of this block, so successwind is started once per completion.
		if(levelComplete == true)
		{
			stoptimer = true;

			// levelComplete is static, so a true value left by a stage block is acted on once here
			// and then cleared.
			StartCoroutine(successwind());
			
			levelComplete = false;
		}
		
		
			
	}
	
	/// <summary>
	/// This waits six seconds after a parking stop so the civilians can board. For L5, L6, L8, L9
	/// and L10 at count 1, it clears park, which sets WalkCivilian back to Idle, and shows the next
	/// stop's civilian. It then removes the FreezeAll constraint that Parking put on the bus.
	/// </summary>
	IEnumerator UnFreezeBus()
	{
		yield return new WaitForSeconds (6);
		
		
		if(MadLevelManager.MadLevel.arguments =="L5")
		{
			if(count == 1)
			{
				park = false;
				civilians[2].SetActive(true);
			}
		}
		if(MadLevelManager.MadLevel.arguments =="L6" || MadLevelManager.MadLevel.arguments =="L10")
		{
			if(count == 1)
			{
				park = false;
				civilians[3].SetActive(true);
			}
		}
		if(MadLevelManager.MadLevel.arguments =="L8")
		{
			if(count == 1)
			{
				park = false;
				civilians[2].SetActive(true);
			}
		}
		if(MadLevelManager.MadLevel.arguments=="L9")
		{
			if(count == 1)
			{
				park = false;
				civilians[2].SetActive(true);
			}
		}
		playerBus[inappurchase.count].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		}
	IEnumerator successWindow()
	{
		yield return new WaitForSeconds (3);
		success.enabled = true;

		}   //wait for success wind

	/// <summary>
	/// The scene loads before the canvas is hidden, because LoadLevel takes effect at the end of
	/// the frame.
	/// </summary>
	public void nextlevel()
	{
		Application.LoadLevel("MadLevel");		//next level
		success.enabled = false;
		
		}

	public void Restart()
	{
		// The current scene reloads, and Start resets the statics and the time scale.
		Application.LoadLevel(Application.loadedLevel);    //restarts level
		failed.enabled = false;
		
		
	}
	
	
	public void Resume()
	{
		Time.timeScale = 1;
		paused.enabled = false;       //resumes to game from pasused state
		}

		
	public void pause()
	{
		paused.enabled = true;
		Time.timeScale = 0;              //game enters in puased state
		}
	public void mainmenu()
	{
		Application.LoadLevel("mainmenu");  //loads mainmenu
	}
	public void ChangeCamera()
	{
		// The camera script reads this static flag to switch views.
		VehicleCamera.camSwitchTrig= true;
	}
	public void rateus()
	{
		// Opens the platform store page for this app, built from its bundle identifier.
		Application.OpenURL("market://details?id=" + Application.bundleIdentifier);   //opens the store page
		}




	

	/// <summary>
	/// Stops the countdown, then after two seconds, unless the fail canvas is already up, shows
	/// success, records the completion and adds the award.
	/// </summary>
	IEnumerator successwind()
	{
		stoptimer = true;
		yield return new WaitForSeconds(2);
		// The fail canvas may appear during the two-second wait, from a collision or a timeout,
		// and then no success or award is given.
		if(failed.enabled==false)
		{
			success.enabled = true;
			MarkLevelCompleted();
			
			// The award goes by seconds left, with strict bounds. For example, 120 seconds gives
			// +1300, and exactly 70 falls to the last branch for +800. Update re-reads PlayerPrefs
			// every frame, so the new total appears without another call.
			if(myTimer>130)
			{
				totalscore = PlayerPrefs.GetInt ("Totalscore");
				PlayerPrefs.SetInt ("Totalscore", totalscore + 1500);
			}
			else if(myTimer>110)
			{
			
				int totalscore = PlayerPrefs.GetInt ("Totalscore");
				PlayerPrefs.SetInt ("Totalscore", totalscore + 1300);
			}
			else if(myTimer >90)
			{
				int totalscore = PlayerPrefs.GetInt ("Totalscore");
				PlayerPrefs.SetInt ("Totalscore", totalscore + 1200);
			}
			else if(myTimer>70)
			{
				int totalscore = PlayerPrefs.GetInt ("Totalscore");
				PlayerPrefs.SetInt ("Totalscore", totalscore + 1000);
			}
			else
			{
				int totalscore = PlayerPrefs.GetInt ("Totalscore");
				PlayerPrefs.SetInt ("Totalscore", totalscore + 800);
			}
			}
		}							//level compleated after success window





	/// <summary>
	/// Records completion in the MadLevel profile and sets completed, which WaitForAnimation reads
	/// to choose where to go next.
	/// </summary>
	private void MarkLevelCompleted() {
		MadLevelProfile.SetCompleted(MadLevel.currentLevelName, true);   //mark level compleated
		completed = true;
	}

	/// <summary>
	/// After two seconds, a completed level goes to the extension continuation if MadLevel allows
	/// it, otherwise to the next level in the group. If neither is possible, or the level is not
	/// completed, it goes to the level select screen.
	/// </summary>
	IEnumerator WaitForAnimation() {
		yield return new WaitForSeconds(2);
		if (completed) {
			if (MadLevel.hasExtension && MadLevel.CanContinue()) {			//extension continue 
				MadLevel.Continue();
			}
			else if (MadLevel.HasNextInGroup(MadLevel.Type.Level)) {              //go to next level
				MadLevel.LoadNextInGroup(MadLevel.Type.Level);
			}
			else {
				LoadLevelSelectScreen();
			}
		}
		else {
			LoadLevelSelectScreen();
		}
	}

	/// <summary>
	/// A level named "MainLevel" takes priority. Otherwise the lowest-order level of type Other in
	/// the current group is loaded.
	/// </summary>
	public void LoadLevelSelectScreen() {										//only enable for levellist
		if (MadLevel.activeConfiguration.FindLevelByName("MainLevel") != null) {
			MadLevel.LoadLevelByName("MainLevel");
		}
		else {
			string name = MadLevel.currentGroupName;
			MadLevelConfiguration.Group group = MadLevel.activeConfiguration.FindGroupByName(name);
			var levels = from level in MadLevel.activeConfiguration.levels
				where level.groupId == @group.id && level.type == MadLevel.Type.Other
					orderby level.order
				select level;
			// If the group has no level of type Other, FirstOrDefault gives null and only an error
			// is logged, so no scene is loaded.
			MadLevelConfiguration.Level to = levels.FirstOrDefault();
			if (to != null) {
				MadLevel.LoadLevelByName(to.name);
			}
			else {
				Debug.LogError("Cannot found level to get back to :-(");
			}
		}
	} //level list enables
}
