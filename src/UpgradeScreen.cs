/*
 * Converts leftover surplus points into the bux currency when the upgrade screen opens, then lets
 * the player spend bux on upgrades held as static levels in UpgradeManager. Start performs the
 * conversion and saves it at once, while Update only animates the on-screen counters down to the
 * converted totals; when the count-down ends, Animate slides the menus into view and Update
 * switches to menu input. The menu has two levels kept in currentCategory and currentSkill:
 * SetCategory lays out five rows and their level pips for one upgrade group, SetSkill describes
 * the chosen row and its price, and BuyButton spends bux, saves, and redraws both. Touch buttons
 * call the Row, Back and Buy methods directly, and controller input in Update is mapped onto the
 * same calls. A separate credits panel sells bux through StoreKit events that Start subscribes to
 * and BackButton removes before the scene changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpgradeScreen : MonoBehaviour
{
	/// <summary>
	/// Start tilts this camera to a pitch of -60 degrees; Animate later turns it back to pitch 0
	/// and keeps the same yaw.
	/// </summary>
	public Camera sidCamera;
	/// <summary>
	/// Animate tweens this root to its local origin, which brings the whole menu into view after
	/// the conversion count-down.
	/// </summary>
	public Transform contents;
	public Transform pointsBox;
	public TextMesh pointsText;
	
	public Transform buxBox;
	public TextMesh buxText;
	/// <summary>
	/// Stays false while Update runs the points-to-bux count-down; once it is true, Update stops
	/// counting and handles menu input instead.
	/// </summary>
	private bool doneConverting;
	
	/// <summary>
	/// Start shifts this button sideways to match the screen aspect, and the credits flows hide and
	/// show it.
	/// </summary>
	public Transform moreCreditsButton;
	
	public Transform buyStuffBackground;
	/// <summary>
	/// Balance label on the credits panel; after conversion Update writes the same text into it as
	/// into buxText, so both always show the same number.
	/// </summary>
	public TextMesh creditsBuxBox;
	
	
	/// <summary>
	/// Display values only, kept as floats because Update changes them by a rate times
	/// Time.deltaTime each frame; the real totals live in GameSaveState and UpgradeManager.
	/// </summary>
	float pointsCounter;
	float buxCounter;
	/// <summary>
	/// Totals after conversion, set at the end of Start; the count-down stops when pointsCounter
	/// reaches pointsTarget.
	/// </summary>
	int pointsTarget;
	int buxTarget;

	/// <summary>
	/// Gray tint that SetCategory uses to reset pips and row buttons before it tints owned levels
	/// white.
	/// </summary>
	private Color neutral = new Color(.5f,.5f,.5f,1);
	
	public GameObject creditsPopup;
	public GameObject creditsPopupButton;
	public TextMesh creditsPopupMessage;
	
	/// <summary>
	/// Receives five fractions between 0 and 1 from one of the Progression methods whenever
	/// SetCategory runs.
	/// </summary>
	public StatCircle statWheel;
	
	/// <summary>
	/// bigButtonN is the label of row N; its parent object carries the UIButton and the renderer
	/// whose tint marks selection or a locked row, and subButtonsN holds that row's level pips,
	/// indexed by level.
	/// </summary>
	public TextMesh bigButton0;
	public TextMesh[] subButtons0;
	
	public TextMesh bigButton1;
	public TextMesh[] subButtons1;
	
	public TextMesh bigButton2;
	public TextMesh[] subButtons2;
	
	public TextMesh bigButton3;
	public TextMesh[] subButtons3;
	
	public TextMesh bigButton4;
	public TextMesh[] subButtons4;
	
	/// <summary>
	/// Its label reads "Exit" on the top menu and "Back" inside a category; its parent's UIButton
	/// is controller slot 5.
	/// </summary>
	public TextMesh backButton;
	public TextMesh buyButton;
	
	public GameObject upgradeButton;
	public GameObject controllerUpgradeTip;
	
	/// <summary>
	/// Description box for the selected skill; SetSkill fills it and SetCategory(-1) clears and
	/// hides it.
	/// </summary>
	public TextMesh skillBox;
	
	/// <summary>
	/// -1 means the top menu; 0 to 4 are the groups whose rows SetCategory labels (Sid, M16,
	/// Shotgun, Uzi, Explosives). currentSkill is -1 when no row is chosen, otherwise the row 0 to
	/// 4.
	/// </summary>
	public int currentCategory = -1;
	public int currentSkill = -1;
	
	public SidAnimation sid;
	public MeshRenderer pistolMesh;
	public GameObject pistolMuzzle;
	
	public MeshRenderer m16Mesh;
	public MeshRenderer m16LauncherMesh;	
	public GameObject m16Muzzle;
	
	public MeshRenderer shotgunMesh;	
	public GameObject shotgunMuzzle;
	
	public MeshRenderer uziMesh;	
	public GameObject uziMuzzle;
	
	/// <summary>
	/// Static, so the scene that opens this screen sets it beforehand; BackToGame reads it to
	/// decide which scene to load.
	/// </summary>
	public static string sceneToReturn;
	
	public AudioClip confirm;
	public AudioClip back;
	public AudioClip buySound;
	
	public AudioClip conversionSound;
	public AudioClip doneConversion;
	
	/// <summary>
	/// Makes sure the looping conversion sound is stopped and the finishing sound is played only
	/// once, on the first frame after the count-down.
	/// </summary>
	public bool isConversionDone;
	
	/// <summary>
	/// Static flag that Start reads and clears, so only the next opening of the screen jumps
	/// straight to the credits panel.
	/// </summary>
	public static bool goDirectlyToCredits = false;
	
	/// <summary>
	/// Decides whether the credits button opens the purchase panel or the error popup; Start sets
	/// it, and a received product list turns it back on.
	/// </summary>
	bool storeAvailable;
	
	/// <summary>
	/// Static, so the product list is requested only once per run of the app, however many times
	/// this screen is loaded.
	/// </summary>
	static bool requestedData;
	
	/// <summary>
	/// Set in Start when a controller is connected, or always in the editor; only then does Update
	/// drive the highlight cursor.
	/// </summary>
	bool controllerMode;
	
	/// <summary>
	/// Indices 0 to 4 are the five rows and 5 is the back button; currentButton indexes this array
	/// and Update wraps it within 0 to 5.
	/// </summary>
	private UIButton[] controllerButtons;
	private int currentButton;
	
	/// <summary>
	/// Parallel arrays indexed by purchaseTier, which the BuyTier methods set from 1 to 6, so entry
	/// 0 is never read; the label at each index names the same amount that is credited, for example
	/// tier 3 shows "7,500 Credits" and adds 7500.
	/// </summary>
	private string[] products = new string[]{"0", "1,000 Credits", "2,500 Credits", "7,500 Credits", "17,500 Credits", "40,000 Credits", "100,000 Credits"};
	private int[] productAmounts = new int[]{0, 1000, 2500, 7500, 17500, 40000, 100000};
	/// <summary>
	/// Written by the BuyTier method that started the purchase and read by
	/// StoreKitManager_purchaseSuccessful to choose the amount credited.
	/// </summary>
	int purchaseTier;

	void Start()
	{
		
		// Init runs before IsMogaConnected is read, so the connection check sees a set-up
		// controller layer.
		Controller.Init();
		
		if(Controller.IsMogaConnected || Application.isEditor)
		{
			controllerMode = true;
			// With a controller, SetSkill's show/hide calls act on the tip object instead of the
			// touch upgrade button, because they go through this field.
			upgradeButton = controllerUpgradeTip;
			
		}
		
		// The order here defines what currentButton means in Update: rows 0 to 4 first, then the
		// back button at index 5.
		controllerButtons = new UIButton[6];
		controllerButtons[0] = bigButton0.transform.parent.GetComponent<UIButton>();
		controllerButtons[1] = bigButton1.transform.parent.GetComponent<UIButton>();
		controllerButtons[2] = bigButton2.transform.parent.GetComponent<UIButton>();
		controllerButtons[3] = bigButton3.transform.parent.GetComponent<UIButton>();
		controllerButtons[4] = bigButton4.transform.parent.GetComponent<UIButton>();
		controllerButtons[5] = backButton.transform.parent.GetComponent<UIButton>();
		
		// Handlers are attached only when the device can make payments; otherwise storeAvailable
		// stays false and the credits button leads to the error popup.
		if(StoreKitBinding.canMakePayments())
		{
			StoreKitManager.purchaseSuccessful += StoreKitManager_purchaseSuccessful;
			StoreKitManager.productListReceived += StoreKitManager_productListReceived;
			StoreKitManager.productListRequestFailed += StoreKitManager_productListRequestFailed;
			
			StoreKitManager.purchaseFailed += StoreKitManager_purchaseFailed;
			StoreKitManager.purchaseCancelled += StoreKitManager_purchaseCancelled;
		
			StoreKitManager.receiptValidationFailed += StoreKitManager_receiptValidationFailed;
			StoreKitManager.receiptValidationSuccessful += StoreKitManager_receiptValidationSuccessful;
			
			storeAvailable = true;
			
			// The product identifiers requested here match the ones the BuyTier methods pass to
			// purchaseProduct.
			if(!requestedData)
			{
				requestedData = true;
				StoreKitBinding.requestProductData("credits1000,credits100000,credits17500,credits2500,credits40000,credits7500");
			}
			
		}
		
		// On Android the store is switched off after the subscriptions above, so the handlers stay
		// attached but the credits flow shows the error popup instead.
		if(Application.platform == RuntimePlatform.Android)
		{
			storeAvailable = false;
		}
		
		
		// Update starts this looping clip while the count-down runs and stops it when the
		// count-down ends.
		audio.clip = conversionSound;
		audio.loop = true;
		
		// The levels must be loaded before SetCategory reads them to tint pips and fill the stat
		// wheel.
		if (!UpgradeManager.init)
		{
			UpgradeManager.Initialize();
		}
		
		
		// Draws the top menu and shows the overall progress on the stat wheel.
		SetCategory(-1);
				
		// The counters are captured before the conversion below, so the count-down starts from the
		// totals the player had on arrival.
		pointsCounter = GameSaveState.surplusPoints;
		buxCounter = UpgradeManager.museBux;
		
		// The "0,0" format groups thousands and pads to at least two digits, for example 1234567
		// becomes "1,234,567" and 5 becomes "05".
		pointsText.text = string.Format("{0:0,0}",GameSaveState.surplusPoints);
		
		buxText.text = "" + string.Format("{0:0,0}",UpgradeManager.museBux);
			

		
		Muse.Log("surplus points " + GameSaveState.surplusPoints);
		
		// The camera starts tilted down; Animate rotates it to pitch 0 with the same yaw once the
		// count-down is over.
		sidCamera.transform.localEulerAngles = new Vector3(-60, 166.287f, 0);
		
		// Width the screen would have at a height of 576; at 16:9 this is 1024, so the button does
		// not move, and at 4:3 it is 768, which shifts the button left by 128 units.
		int scaledWidth = Mathf.RoundToInt(((float)(Screen.width) / Screen.height)*576);

		
		moreCreditsButton.Translate((scaledWidth - 1024) / 2, 0, 0);
		
		// With fewer than 100 points there is nothing to count down, so the menus animate in at
		// once. This check uses 100 on every platform, so on Android 25 to 99 points still convert
		// below but without a count-down.
		if(GameSaveState.surplusPoints < 100)
		{
			doneConverting = true;
			Animate();
		}
		
		// Converts whole blocks of points and leaves the remainder for a later visit: at 100
		// points per bux, 1,234 points give 12 bux with 34 left; on Android, at 25 per bux, the
		// same points give 49 bux with 9 left.
		if(Application.platform != RuntimePlatform.Android)
		{
			while(GameSaveState.surplusPoints >= 100)
			{
				GameSaveState.surplusPoints -= 100;
				UpgradeManager.museBux++;
			}
		}
		else
		{
			while(GameSaveState.surplusPoints >= 25)
			{
				GameSaveState.surplusPoints -= 25;
				UpgradeManager.museBux++;
			}
		}
		
		// The converted totals are saved before any animation, so leaving the screen mid-count
		// keeps the conversion.
		P31Prefs.SetInt("SurplusPoints", GameSaveState.surplusPoints);
		P31Prefs.SetInt("MuseBux", UpgradeManager.museBux);
		
		pointsTarget = GameSaveState.surplusPoints;
		buxTarget = UpgradeManager.museBux;
		
		// A pending request to open the credits panel goes to the panel when the store works;
		// otherwise the error popup is shown, the credits button is hidden, and the counter jumps
		// to its target so Update ends the count-down on its first frame.
		if(goDirectlyToCredits && storeAvailable)
		{
			goDirectlyToCredits = false;
			GetMoreCredits();
		}
		else if(goDirectlyToCredits)
		{
			goDirectlyToCredits = false;
			ConnectErrorPopup();
			moreCreditsButton.gameObject.SetActiveRecursively(false);
			pointsCounter = pointsTarget;
		}
	}
	
	void Update()
	{
		// Conversion phase: the display counts points down and bux up until the points reach
		// pointsTarget.
		if(!doneConverting)
		{
			
			// Restarts the looping clip if it is not playing.
			if(!audio.isPlaying)
			{
				audio.Play();
			}
			
			// A tap or any controller button skips the animation by moving the counter to its
			// target, which the check below then treats as finished.
			if(Input.GetMouseButtonDown(0) || (Controller.IsMogaConnected && Controller.GetAnyButtonDown()))
			{
				pointsCounter = pointsTarget;
			}
			
			// Every tier drains 100 points per bux, which matches the non-Android rate, but larger
			// totals drain faster. The tier is chosen from the current counter, so the count-down
			// slows as it falls: 50,000 points take 2.25 s to reach 5,000 at 20,000 per second,
			// then 10 s more at 500 per second.
			if(pointsCounter > 1000000)
			{
				pointsCounter -= 1000000*Time.deltaTime;
				buxCounter += 10000*Time.deltaTime;
			}
			else if(pointsCounter > 100000)
			{
				pointsCounter -= 500000*Time.deltaTime;
				buxCounter += 5000*Time.deltaTime;
			}
			else if(pointsCounter > 5000)
			{
				pointsCounter -= 20000*Time.deltaTime;
				buxCounter += 200*Time.deltaTime;
			}
			else
			{
				pointsCounter -= 500*Time.deltaTime;
				buxCounter += 5*Time.deltaTime;
			}
			
			// The counter usually overshoots in one frame, so the texts are set to the exact
			// targets rather than the rounded counter, and buxCounter is set to the real total
			// before the second phase starts.
			if(pointsCounter <= pointsTarget)
			{
				doneConverting = true;	
				
				pointsText.text = string.Format("{0:0,0}", pointsTarget);
				
				buxText.text = "" + string.Format("{0:0,0}", buxTarget);
				
				buxCounter = UpgradeManager.museBux;
				
				Animate();
				
				
			}
			else
			{
				// While counting, the labels show the rounded float counters.
				pointsText.text = string.Format("{0:0,0}", Mathf.RoundToInt(pointsCounter));
				buxText.text = "" + string.Format("{0:0,0}", Mathf.RoundToInt(buxCounter));
			}
		}
		else 
		{
			
			// After conversion the bux display jumps up at once when the total rises, for example
			// after buying credits.
			if(buxCounter < UpgradeManager.museBux)
			{
				buxCounter = UpgradeManager.museBux;
			}
			
			// When the total falls after a purchase, the display counts down at 1000 per second
			// and is clamped at the real total; spending 2,500 takes about 2.5 s to show.
			if(buxCounter >= UpgradeManager.museBux)
			{
				buxCounter -= 1000*Time.deltaTime;
				if(buxCounter < UpgradeManager.museBux)
				{
					buxCounter = UpgradeManager.museBux;
				}
				
			}
			
			// Both bux labels get the same text so the main box and the credits panel agree.
			creditsBuxBox.text = buxText.text = "" + string.Format("{0:0,0}",Mathf.RoundToInt(buxCounter));
			
			// Runs on the first frame after the count-down: the loop is stopped and the finishing
			// sound is played once.
			if(!isConversionDone)
			{
				audio.loop = false;
				audio.Stop();
				audio.PlayOneShot(this.doneConversion);
				isConversionDone = true;
			}
			
			// BackButton disables the UIManager before the exit fade, so this return stops all
			// input while the screen fades out.
			if (!this.GetComponent<UIManager>().enabled) return;
			
			
			// Controller navigation moves a cursor over the six controllerButtons entries.
			if (controllerMode)
			{
				Controller.Tick();
				
				if (Controller.GetButtonDown("dirDown"))
				{
					currentButton++;
				}
				else if (Controller.GetButtonDown("dirUp"))
				{
					currentButton--;
				}
				
				// The cursor wraps at both ends: up from the first row lands on the back button,
				// and down from the back button lands on the first row.
				if (currentButton == -1) currentButton = 5;
				if (currentButton == 6) currentButton = 0;
				
				SetControllerOverButton();
				
				// Inside a category the highlighted row is selected at once, so the description
				// follows the cursor. The back button is excluded, and comparing with currentSkill
				// keeps SetSkill, which restarts Sid's animations, from running every frame.
				if(currentCategory != -1 && currentButton < 5 && currentButton != currentSkill)
				{
					SetSkill(currentButton);
				}
			}
			
			
			// Backs out of a category in the same order as BackButton: SetCategory(-1) first, then
			// SetSkill(-1).
			if(Controller.GetButtonDown("backAdren"))
			{					
				if(currentCategory != -1)
				{
					SetCategory(-1);
					SetSkill(-1);
				}
			}
			
			// On the top menu, select either exits or opens the highlighted row's category; inside
			// a category it acts only on the back button.
			if(Controller.GetButtonDown("selectDodge"))
			{
				if(currentCategory == -1)
				{
					if(currentButton == 5)
					{
						BackButton();
					}
					else
					{				
						// The cursor goes back to row 0 so the new category starts at its first
						// row. This happens before the Row call, so it also happens when Row2 or
						// Row3 ignores a locked weapon.
						int oldButton = currentButton; 
						currentButton = 0;
						
						if(oldButton == 0)
							Row0();
						else if(oldButton == 1)
							Row1();
						else if(oldButton == 2)
							Row2();
						else if(oldButton == 3)
							Row3();
						else if(oldButton == 4)
							Row4();
					}
				}
				else
				{
					// Inside a category, select reacts only on slot 5; rows are chosen by moving
					// the cursor, and cycleRight buys.
					if(currentButton == 5)
					{
						currentButton = 0;
						BackButton();
					}
				}
			}
			
			// Buys the highlighted skill; slot 5 is excluded so nothing is bought while the back
			// button is highlighted.
			if(Controller.GetButtonDown("cycleRight"))
			{
				if(currentCategory != -1 && currentButton != 5)
				{
					BuyButton();
				}
			}
		}
	}
	
	/// <summary>
	/// Puts exactly one button in the OVER state and all the others in NORMAL. It runs every frame
	/// in controller mode, so it overrides any hover state left by touch.
	/// </summary>
	void SetControllerOverButton()
	{
		for(int i = 0; i < 6; i ++)
		{
			if(i == currentButton)
			{
				controllerButtons[i].SetControlState(UIButton.CONTROL_STATE.OVER);
			}
			else
			{
				controllerButtons[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
		}
	}
	
	/// <summary>
	/// Starts four tweens that share a 0.5 s delay and a 0.5 s linear duration: the menu contents
	/// move to their local origin, the bux and points boxes move to fixed local positions, and the
	/// camera turns back to pitch 0 with the yaw set in Start. It is called once, from Start when
	/// there is nothing to convert or from Update when the count-down ends.
	/// </summary>
	void Animate()
	{
		
		
		Hashtable otweenArgs = new Hashtable();
		otweenArgs.Add("time",.5f);
		otweenArgs.Add("position",Vector3.zero);
		otweenArgs.Add("delay",.5f);
		otweenArgs.Add("easetype",iTween.EaseType.linear);
		otweenArgs.Add("islocal",true);
		
		iTween.MoveTo(contents.gameObject,otweenArgs);
		
		
		otweenArgs.Clear();
		otweenArgs.Add("time",.5f);
		otweenArgs.Add("position",new Vector3(360, 160, 1));
		otweenArgs.Add("delay",.5f);
		otweenArgs.Add("easetype",iTween.EaseType.linear);
		otweenArgs.Add("islocal",true);
		
		iTween.MoveTo(buxBox.gameObject,otweenArgs);
		
		
		otweenArgs.Clear();
		otweenArgs.Add("time",.5f);
		otweenArgs.Add("position",new Vector3(-200, 666f, 1));
		otweenArgs.Add("delay",.5f);
		otweenArgs.Add("easetype",iTween.EaseType.linear);
		otweenArgs.Add("islocal",true);
		
		iTween.MoveTo(pointsBox.gameObject,otweenArgs);	
		
		otweenArgs.Clear();
		otweenArgs.Add("time",.5f);
		otweenArgs.Add("rotation",new Vector3(0, 166.287f, 0));
		otweenArgs.Add("delay",.5f);
		otweenArgs.Add("easetype",iTween.EaseType.linear);
		otweenArgs.Add("islocal",true);
		
		iTween.RotateTo(sidCamera.gameObject, otweenArgs);
		
	}
	
	
	/// <summary>
	/// Redraws the five rows for a category: it first resets every pip and the two lockable rows to
	/// neutral, then shows the pips for that category, tints the owned levels white, and writes the
	/// row labels. Each row shows as many pips as its highest level plus one, matching the caps
	/// SetSkill checks. Every loop of the form x &lt;= level tints level + 1 pips, so level 0
	/// lights the first pip and level 4 lights all five; a level past the last pip would index
	/// beyond the subButtons array.
	/// </summary>
	public void SetCategory(int cat)
	{
		
		currentCategory = cat;
		
		
		// Only the colours are reset here; whether a pip is shown is decided per category below.
		for (int x=0; x<5; x++)
		{	
			subButtons0[x].transform.parent.renderer.material.SetColor("_Color", neutral);
			subButtons1[x].transform.parent.renderer.material.SetColor("_Color", neutral);
			subButtons2[x].transform.parent.renderer.material.SetColor("_Color", neutral);
			subButtons3[x].transform.parent.renderer.material.SetColor("_Color", neutral);
			subButtons4[x].transform.parent.renderer.material.SetColor("_Color", neutral);
		}
		
		// Rows 2 and 3 are the only rows darkened when locked, so they are the only row buttons
		// reset here.
		bigButton2.transform.parent.renderer.material.SetColor("_Color", neutral);
		bigButton3.transform.parent.renderer.material.SetColor("_Color", neutral);
		
		
		// Top menu: weapon meshes are hidden, the wheel shows the weighted overall progress, and
		// all pips are hidden and blanked.
		if (cat == -1)
		{
			pistolMesh.enabled = false;
			m16Mesh.enabled = false;
			m16LauncherMesh.enabled = false;
			shotgunMesh.enabled = false;
			uziMesh.enabled = false;
			
			statWheel.SetGoalValues(OverallProgression());
			
			foreach(TextMesh text in subButtons0)
			{
				text.text = "";
				text.transform.parent.renderer.enabled = false;
				
			}
			
			foreach(TextMesh text in subButtons1)
			{
				text.text = "";
				text.transform.parent.renderer.enabled = false;
				
			}
			
			foreach(TextMesh text in subButtons2)
			{
				text.text = "";
				text.transform.parent.renderer.enabled = false;
				
			}
			
			foreach(TextMesh text in subButtons3)
			{
				text.text = "";
				text.transform.parent.renderer.enabled = false;
				
			}

			foreach(TextMesh text in subButtons4)
			{
				text.text = "";
				text.transform.parent.renderer.enabled = false;
				
			}
			
			bigButton0.text = "Sid Tripp";
			
			bigButton1.text = "M16";
			
			// A locked weapon row is darkened and labelled "???"; Row2 and Row3 ignore taps on it
			// while on the top menu.
			if(GameSaveState.unlockedShotgun == 1)
			{
				bigButton2.text = "Shotgun";
			}
			else
			{
				bigButton2.transform.parent.renderer.material.SetColor("_Color", new Color(.2f,.2f,.2f));
				bigButton2.text = "???";
			}
			
			if(GameSaveState.unlockedUzi == 1)
			{
				bigButton3.text = "Uzi";
			}
			else
			{
				bigButton3.transform.parent.renderer.material.SetColor("_Color", new Color(.2f,.2f,.2f));
				bigButton3.text = "???";
			}
			
			bigButton4.text = "Explosives";
			
			skillBox.text = "";
			
			backButton.text = "Exit";
			// The description box is hidden on the top menu; SetSkill shows it again when a row is
			// chosen.
			skillBox.transform.parent.renderer.enabled = false;
		}
			
		
		// Sid's rows: the pistol is shown, and the pip counts are 5, 5, 4, 3 and 3, matching level
		// caps of 4, 4, 3, 2 and 2 in SetSkill.
		if(cat == 0)
		{
			pistolMesh.enabled = true;
			m16Mesh.enabled = false;
			m16LauncherMesh.enabled = false;
			shotgunMesh.enabled = false;
			uziMesh.enabled = false;
			
			statWheel.SetGoalValues(SidProgression());
			
			for(int i=0; i<5; i++)
			{
				subButtons0[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons1[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<4; i++)
			{
				subButtons2[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<3; i++)
			{
				subButtons3[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<3; i++)
			{
				subButtons4[i].transform.parent.renderer.enabled = true;
			}
			
			// Lights pips 0 through the current level; for example, maxHealthLevel 2 lights three
			// pips.
			for (int x=0; x<=UpgradeManager.maxHealthLevel; x++)
			{	
				subButtons0[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}
			for (int x=0; x<=UpgradeManager.comboWindowLevel; x++)
			{	
				subButtons1[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.adrenalineTimeLevel; x++)
			{	
				subButtons2[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.maxSpeedLevel; x++)
			{	
				subButtons3[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.pistolClipLevel; x++)
			{	
				subButtons4[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			
			bigButton0.text = "Max Health";
			
			bigButton1.text = "Combo Window";

			bigButton2.text = "Adrenaline Time";
		
			bigButton3.text = "Max Speed";
		
			bigButton4.text = "Pistol\nClip Size";
			
			backButton.text = "Back";
			
			
		}
		// M16 rows: both the rifle and its launcher mesh are shown, and the fire cone row has four
		// pips to match its cap of 3.
		if(cat == 1)
		{
			pistolMesh.enabled = false;
			m16Mesh.enabled = true;
			m16LauncherMesh.enabled = true;
			shotgunMesh.enabled = false;
			uziMesh.enabled = false;
			
			statWheel.SetGoalValues(M16Progression());
			
			for(int i=0; i<5; i++)
			{
				subButtons0[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons1[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons2[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons3[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<4; i++)
			{
				subButtons4[i].transform.parent.renderer.enabled = true;
			}
			
			for (int x=0; x<=UpgradeManager.m16DamageLevel; x++)
			{	
				subButtons0[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}
			for (int x=0; x<=UpgradeManager.m16ClipSizeLevel; x++)
			{	
				subButtons1[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.m16ReloadTimeLevel; x++)
			{	
				subButtons2[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.m16MaxAmmoLevel; x++)
			{	
				subButtons3[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.m16FireConeLevel; x++)
			{	
				subButtons4[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			
			bigButton0.text = "Damage";
			
			bigButton1.text = "Clip Size";

			bigButton2.text = "Reload Time";
		
			bigButton3.text = "Max Ammo";
		
			bigButton4.text = "Fire Cone";
			
			backButton.text = "Back";	
			
		}
		
		// Shotgun rows use the same layout as the M16, with four pips for the spread row.
		if(cat == 2)
		{
			pistolMesh.enabled = false;
			m16Mesh.enabled = false;
			m16LauncherMesh.enabled = false;
			shotgunMesh.enabled = true;
			uziMesh.enabled = false;
			
			statWheel.SetGoalValues( ShotgunProgression() );	
			
			for(int i=0; i<5; i++)
			{
				subButtons0[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons1[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons2[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons3[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<4; i++)
			{
				subButtons4[i].transform.parent.renderer.enabled = true;
			}
			
			for (int x=0; x<=UpgradeManager.shotgunDamageLevel; x++)
			{	
				subButtons0[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}
			for (int x=0; x<=UpgradeManager.shotgunClipSizeLevel; x++)
			{	
				subButtons1[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.shotgunReloadTimeLevel; x++)
			{	
				subButtons2[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.shotgunMaxAmmoLevel; x++)
			{	
				subButtons3[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.shotgunSpreadAngleLevel; x++)
			{	
				subButtons4[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			
			bigButton0.text = "Damage";
			
			bigButton1.text = "Clip Size";

			bigButton2.text = "Reload Time";
		
			bigButton3.text = "Max Ammo";
		
			bigButton4.text = "Spread Cone";
			
			backButton.text = "Back";	
			
		}
		// Uzi rows use the same layout as the M16.
		if(cat == 3)
		{
			pistolMesh.enabled = false;
			m16Mesh.enabled = false;
			m16LauncherMesh.enabled = false;
			shotgunMesh.enabled = false;
			uziMesh.enabled = true;
			
			statWheel.SetGoalValues(UziProgression());		
			
			for(int i=0; i<5; i++)
			{
				subButtons0[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons1[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons2[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<5; i++)
			{
				subButtons3[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<4; i++)
			{
				subButtons4[i].transform.parent.renderer.enabled = true;
			}
			
			for (int x=0; x<=UpgradeManager.uziDamageLevel; x++)
			{	
				subButtons0[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}
			for (int x=0; x<=UpgradeManager.uziClipSizeLevel; x++)
			{	
				subButtons1[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.uziReloadTimeLevel; x++)
			{	
				subButtons2[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.uziMaxAmmoLevel; x++)
			{	
				subButtons3[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.uziFireConeLevel; x++)
			{	
				subButtons4[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			
			bigButton0.text = "Damage";
			
			bigButton1.text = "Clip Size";

			bigButton2.text = "Reload Time";
		
			bigButton3.text = "Max Ammo";
		
			bigButton4.text = "Fire Cone";
			
			backButton.text = "Back";	
			
		}
		// Explosives: the rifle and launcher meshes are shown only when the launcher is owned, so
		// the model reflects the purchase.
		if(cat == 4)
		{
			pistolMesh.enabled = false;	
			m16Mesh.enabled = UpgradeManager.hasGrenadeLauncher;
			m16LauncherMesh.enabled = UpgradeManager.hasGrenadeLauncher;
			shotgunMesh.enabled = false;
			uziMesh.enabled = false;
			
			statWheel.SetGoalValues(ExplosiveProgression());
			
			// Pip counts are 3, 3, 3, 2 and 2: three-level rows for grenades, damage and radius,
			// and two-pip rows for the two one-off unlocks.
			for(int i=0; i<3; i++)
			{
				subButtons0[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<3; i++)
			{
				subButtons1[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<3; i++)
			{
				subButtons2[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<2; i++)
			{
				subButtons3[i].transform.parent.renderer.enabled = true;
			}
			
			for(int i=0; i<2; i++)
			{
				subButtons4[i].transform.parent.renderer.enabled = true;
			}
			
			for (int x=0; x<=UpgradeManager.maxGrenadesLevel; x++)
			{	
				subButtons0[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}
			for (int x=0; x<=UpgradeManager.grenadeDamageLevel; x++)
			{	
				subButtons1[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			for (int x=0; x<=UpgradeManager.damageRadiusLevel; x++)
			{	
				subButtons2[x].transform.parent.renderer.material.SetColor("_Color", Color.white);
			}

			// For the one-off unlocks the first pip is always white and the second turns white
			// once the item is owned, so the pair reads as not owned or owned.
			subButtons3[0].transform.parent.renderer.material.SetColor("_Color", Color.white);
		
			if(UpgradeManager.hasStickyGrenade)
				subButtons3[1].transform.parent.renderer.material.SetColor("_Color", Color.white);
			
			subButtons4[0].transform.parent.renderer.material.SetColor("_Color", Color.white);
			
			if(UpgradeManager.hasGrenadeLauncher)
				subButtons4[1].transform.parent.renderer.material.SetColor("_Color", Color.white);
			
			
			bigButton0.text = "Max Grenades";
			
			bigButton1.text = "Grenade Damage";

			bigButton2.text = "Damage Radius";
		
			bigButton3.text = "Grenade Trail\nColor";
		
			bigButton4.text = "Grenade\nLauncher";
			
			backButton.text = "Back";
			
			
		}
		
		
	}
	
	/// <summary>
	/// Selects a row inside the current category. It cancels Sid's top animations, highlights the
	/// row in magenta, plays a matching pose, and writes the description, price and upgrade button
	/// state. Each branch compares the level with a hard-coded cap (4 for five-level rows, 2 or 3
	/// for shorter rows): below the cap it shows Values[level] and Values[level+1] and the price
	/// Points[level]; at the cap it shows only the final value and hides the buy controls. These
	/// caps must stay in step with the arrays in UpgradeManager and the pip counts in SetCategory.
	/// </summary>
	public void SetSkill(int skill)
	{
		
		sid.CancelTopAnims();
		
		currentSkill = skill;
		
		// Clears the selection. Only rows 0, 1 and 4 are reset here, so the dark lock tint that
		// SetCategory(-1) gave rows 2 and 3 survives; that is why callers run SetCategory(-1)
		// before SetSkill(-1).
		if(skill == -1)
		{
			sid.AnimIdle();
			
			skillBox.text = "";
			skillBox.transform.parent.renderer.enabled = false;
			buyButton.text = "";
			buyButton.transform.parent.renderer.enabled = false;
			bigButton0.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton1.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton4.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			upgradeButton.SetActiveRecursively(false);			
			
		}
		
		// Row 0 is highlighted and the other four are grayed; rows 1 to 4 repeat this pattern with
		// their own index.
		if(skill == 0)
		{
			
			bigButton0.transform.parent.renderer.material.SetColor("_Color", Color.magenta);
			bigButton1.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton2.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton3.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton4.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			
			skillBox.transform.parent.renderer.enabled = true;
			
			if(currentCategory == 0)
			{
			
				sid.AnimIdle();
				
				// For example, at maxHealthLevel 1 the box shows maxHealthValues[1] as current and
				// maxHealthValues[2] as next, and the price label shows maxHealthPoints[1].
				if(UpgradeManager.maxHealthLevel != 4)
				{
					skillBox.text = "Sid's maximum health.\nCurrent health is " + UpgradeManager.maxHealthValues[UpgradeManager.maxHealthLevel] + ",\nand the next level is " + UpgradeManager.maxHealthValues[UpgradeManager.maxHealthLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.maxHealthPoints[UpgradeManager.maxHealthLevel]+" ";
					// The upgrade button appears only while a next level exists; at the cap it is
					// hidden along with the price.
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "Sid's maximum health.\nYou have reached the\nmaximum of " + UpgradeManager.maxHealthValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 1)
			{
				
				sid.AnimStandShoot();
				
				if(UpgradeManager.m16DamageLevel != 4)
				{
					skillBox.text = "The M16's base damage.\nCurrent damage is " + UpgradeManager.m16DamageValues[UpgradeManager.m16DamageLevel] + ",\nand the next level is " + UpgradeManager.m16DamageValues[UpgradeManager.m16DamageLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.m16DamagePoints[UpgradeManager.m16DamageLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The M16's base damage.\nYou have reached the\nmaximum of " + UpgradeManager.m16DamageValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 2)
			{
				
				sid.AnimShotgunStandShoot();
				
				if(UpgradeManager.shotgunDamageLevel != 4)
				{
					skillBox.text = "The Shotgun's base damage.\nCurrent damage is " + UpgradeManager.shotgunDamageValues[UpgradeManager.shotgunDamageLevel] + ",\nand the next level is " + UpgradeManager.shotgunDamageValues[UpgradeManager.shotgunDamageLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.shotgunDamagePoints[UpgradeManager.shotgunDamageLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Shotgun's base damage.\nYou have reached the\nmaximum of " + UpgradeManager.shotgunDamageValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 3)
			{
				
				sid.AnimUziStandShoot();
				
				if(UpgradeManager.uziDamageLevel != 4)
				{
					skillBox.text = "The Uzi's base damage.\nCurrent damage is " + UpgradeManager.uziDamageValues[UpgradeManager.uziDamageLevel] + ",\nand the next level is " + UpgradeManager.uziDamageValues[UpgradeManager.uziDamageLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.uziDamagePoints[UpgradeManager.uziDamageLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Uzi's base damage.\nYou have reached the\nmaximum of " + UpgradeManager.uziDamageValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			// The grenade rows hide the rifle meshes that SetCategory(4) may have shown for an
			// owned launcher.
			if(currentCategory == 4)
			{
				
				m16Mesh.enabled = false;	
				m16LauncherMesh.enabled = false;
				
				sid.AnimIdle();
				
				// Explosive rows have three levels, so the cap is 2 and the maximum shown is
				// Values[2].
				if(UpgradeManager.maxGrenadesLevel != 2)
				{
					skillBox.text = "The maximum grenades\nSid can carry.\nCurrent max is " + UpgradeManager.maxGrenadesValues[UpgradeManager.maxGrenadesLevel] + ",\nand the next level is " + UpgradeManager.maxGrenadesValues[UpgradeManager.maxGrenadesLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.maxGrenadesPoints[UpgradeManager.maxGrenadesLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The maximum grenades Sid \ncan carry.\nYou have reached the\nmaximum of " + UpgradeManager.maxGrenadesValues[2] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			
		}
		
		// Row 1 uses the same layout; the combo and clip-size descriptions read the next value
		// from Values[level+1].
		if(skill == 1)
		{
			
			bigButton0.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton1.transform.parent.renderer.material.SetColor("_Color", Color.magenta);
			bigButton2.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton3.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton4.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			
			skillBox.transform.parent.renderer.enabled = true;
			
			if(currentCategory == 0)
			{
				
				sid.AnimIdle();
				
				if(UpgradeManager.comboWindowLevel != 4)
				{
					skillBox.text = "The time allotted\nbetween combo points.\nCurrent time is " + UpgradeManager.comboWindowValues[UpgradeManager.comboWindowLevel] + ",\nand the next level is\n" + UpgradeManager.comboWindowValues[UpgradeManager.comboWindowLevel+1] + " seconds.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.comboWindowPoints[UpgradeManager.comboWindowLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The time allotted\nbetween combo points.\nYou have reached the\nmaximum of " + UpgradeManager.comboWindowValues[4] + " seconds.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 1)
			{
				
				sid.AnimIdle();
				
				if(UpgradeManager.m16ClipSizeLevel != 4)
				{
					skillBox.text = "The M16's clip size.\nCurrent size is " + UpgradeManager.m16ClipSizeValues[UpgradeManager.m16ClipSizeLevel] + ",\nand the next level is " + UpgradeManager.m16ClipSizeValues[UpgradeManager.m16ClipSizeLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.m16ClipSizePoints[UpgradeManager.m16ClipSizeLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The M16's clip size.\nYou have reached the\nmaximum of " + UpgradeManager.m16ClipSizeValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 2)
			{
				
				sid.AnimIdle();
				
				if(UpgradeManager.shotgunClipSizeLevel != 4)
				{
					skillBox.text = "The Shotgun's clip size.\nCurrent damage is " + UpgradeManager.shotgunClipSizeValues[UpgradeManager.shotgunClipSizeLevel] + ",\nand the next level is " + UpgradeManager.shotgunClipSizeValues[UpgradeManager.shotgunClipSizeLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.shotgunClipSizePoints[UpgradeManager.shotgunClipSizeLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Shotgun's clip size.\nYou have reached the\nmaximum of " + UpgradeManager.shotgunClipSizeValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 3)
			{
				
				sid.AnimIdle();
				
				if(UpgradeManager.uziClipSizeLevel != 4)
				{
					skillBox.text = "The Uzi's clip size.\nCurrent damage is " + UpgradeManager.uziClipSizeValues[UpgradeManager.uziClipSizeLevel] + ",\nand the next level is " + UpgradeManager.uziClipSizeValues[UpgradeManager.uziClipSizeLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.uziClipSizePoints[UpgradeManager.uziClipSizeLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Uzi's clip size.\nYou have reached the\nmaximum of " + UpgradeManager.uziClipSizeValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 4)
			{
				
				sid.AnimIdle();
				
				
				if(UpgradeManager.grenadeDamageLevel != 2)
				{
					skillBox.text = "The damage caused by \ngrenades.\nCurrent damage is " + UpgradeManager.grenadeDamageValues[UpgradeManager.grenadeDamageLevel] + ",\nand the next level is " + UpgradeManager.grenadeDamageValues[UpgradeManager.grenadeDamageLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.grenadeDamagePoints[UpgradeManager.grenadeDamageLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The damage caused by \ngrenades.\nYou have reached the\nmaximum of " + UpgradeManager.grenadeDamageValues[2] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			
		}
		
		// Row 2; the weapon categories play a crouched reload to illustrate reload time.
		if(skill == 2)
		{
			
			
			bigButton0.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton1.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton2.transform.parent.renderer.material.SetColor("_Color", Color.magenta);
			bigButton3.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton4.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			
			skillBox.transform.parent.renderer.enabled = true;
		
			
			if(currentCategory == 0)
			{
				
				// Adrenaline time has four levels, so its cap is 3.
				if(UpgradeManager.adrenalineTimeLevel != 3)
				{
					skillBox.text = "The time Sid maintains\nadrenaline mode.\nCurrent time is " + UpgradeManager.adrenalineTimeValues[UpgradeManager.adrenalineTimeLevel] + ",\nand the next level is\n" + UpgradeManager.adrenalineTimeValues[UpgradeManager.adrenalineTimeLevel+1] + " seconds.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.adrenalineTimePoints[UpgradeManager.adrenalineTimeLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The time Sid maintains\nadrenaline mode.\nYou have reached the\nmaximum time of " + UpgradeManager.adrenalineTimeValues[3] + " seconds.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 1)
			{
				
				// The crouch pose is set before the reload animation so the reload plays from a
				// crouch.
				sid.CrouchIdleRifle();
				sid.AnimReloadRifle();
				
				if(UpgradeManager.m16ReloadTimeLevel != 4)
				{
					skillBox.text = "The M16's reload time.\nCurrent time is " + UpgradeManager.m16ReloadTimeValues[UpgradeManager.m16ReloadTimeLevel] + ",\nand the next level is\n" + UpgradeManager.m16ReloadTimeValues[UpgradeManager.m16ReloadTimeLevel+1] + " seconds.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.m16ReloadTimePoints[UpgradeManager.m16ReloadTimeLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The M16's reload time.\nYou have reached the\nminimum of " + UpgradeManager.m16ReloadTimeValues[4] + " seconds.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 2)
			{
				
				sid.CrouchIdleShotgun();
				sid.AnimReloadShotgun();
				
				if(UpgradeManager.shotgunReloadTimeLevel != 4)
				{
					skillBox.text = "The Shotgun's reload time.\nCurrent time is " + UpgradeManager.shotgunReloadTimeValues[UpgradeManager.shotgunReloadTimeLevel] + ",\nand the next level is\n" + UpgradeManager.shotgunReloadTimeValues[UpgradeManager.shotgunReloadTimeLevel+1] + " seconds.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.shotgunReloadTimePoints[UpgradeManager.shotgunReloadTimeLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Shotgun's reload time.\nYou have reached the\nminimum of " + UpgradeManager.shotgunReloadTimeValues[4] + " seconds.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 3)
			{
				
				sid.CrouchIdleUzi();
				sid.AnimReloadUzi();
				
				if(UpgradeManager.uziReloadTimeLevel != 4)
				{
					skillBox.text = "The Uzi's reload time.\nCurrent time is " + UpgradeManager.uziReloadTimeValues[UpgradeManager.uziReloadTimeLevel] + ",\nand the next level is\n" + UpgradeManager.uziReloadTimeValues[UpgradeManager.uziReloadTimeLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.uziReloadTimePoints[UpgradeManager.uziReloadTimeLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Uzi's reload time.\nYou have reached the\nminimum of " + UpgradeManager.uziReloadTimeValues[4] + " seconds.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 4)
			{
				
				if(UpgradeManager.damageRadiusLevel != 2)
				{
					skillBox.text = "The damage radius of \ngrenades.\nCurrent damage is " + UpgradeManager.damageRadiusValues[UpgradeManager.damageRadiusLevel] + ",\nand the next level is\n" + UpgradeManager.damageRadiusValues[UpgradeManager.damageRadiusLevel+1] + " meters.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.damageRadiusPoints[UpgradeManager.damageRadiusLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The damage radius \ngrenades.\nYou have reached the\nmaximum of " + UpgradeManager.damageRadiusValues[2] + " meters.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			
		}
		
		// Row 3; for Sid this row is run speed, with a three-level cap of 2.
		if(skill == 3)
		{
			
			bigButton0.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton1.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton2.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton3.transform.parent.renderer.material.SetColor("_Color", Color.magenta);
			bigButton4.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			
			skillBox.transform.parent.renderer.enabled = true;
			
			if(currentCategory == 0)
			{
				
				sid.RunPistol();
				
				// Max speed stops at level 2, matching the three pips SetCategory shows for this
				// row.
				if(UpgradeManager.maxSpeedLevel != 2)
				{
					skillBox.text = "Sid's maximum run speed.\nCurrent speed is " + UpgradeManager.maxSpeedValues[UpgradeManager.maxSpeedLevel] + ",\nand the next level is\n" + UpgradeManager.maxSpeedValues[UpgradeManager.maxSpeedLevel+1] + " meters per second.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.maxSpeedPoints[UpgradeManager.maxSpeedLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "Sid's maximum run speed.\nYou have reached the\nmaximum speed of " + UpgradeManager.maxSpeedValues[2] + " \nmeters per second.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 1)
			{
				
				sid.AnimIdle();
				
				if(UpgradeManager.m16MaxAmmoLevel != 4)
				{
					skillBox.text = "The M16's max ammo.\nCurrent size is " + UpgradeManager.m16MaxAmmoValues[UpgradeManager.m16MaxAmmoLevel] + ",\nand the next level is " + UpgradeManager.m16MaxAmmoValues[UpgradeManager.m16MaxAmmoLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.m16MaxAmmoPoints[UpgradeManager.m16MaxAmmoLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The M16's max ammo.\nYou have reached the\nmaximum of " + UpgradeManager.m16MaxAmmoValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 2)
			{
				
				sid.AnimIdle();
				
				if(UpgradeManager.shotgunMaxAmmoLevel != 4)
				{
					skillBox.text = "The Shotgun's max ammo.\nCurrent damage is " + UpgradeManager.shotgunMaxAmmoValues[UpgradeManager.shotgunMaxAmmoLevel] + ",\nand the next level is " + UpgradeManager.shotgunMaxAmmoValues[UpgradeManager.shotgunMaxAmmoLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.shotgunMaxAmmoPoints[UpgradeManager.shotgunMaxAmmoLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Shotgun's max ammo.\nYou have reached the\nmaximum of " + UpgradeManager.shotgunMaxAmmoValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 3)
			{
				
				sid.AnimIdle();
				
				if(UpgradeManager.uziMaxAmmoLevel != 4)
				{
					skillBox.text = "The Uzi's max ammo.\nCurrent damage is " + UpgradeManager.uziMaxAmmoValues[UpgradeManager.uziMaxAmmoLevel] + ",\nand the next level is " + UpgradeManager.uziMaxAmmoValues[UpgradeManager.uziMaxAmmoLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.uziMaxAmmoPoints[UpgradeManager.uziMaxAmmoLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Uzi's max ammo.\nYou have reached the\nmaximum of " + UpgradeManager.uziMaxAmmoValues[4] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 4)
			{
				
				// A one-off unlock without levels: the price comes from stickyGrenadePoints, and
				// owning it hides the buy controls.
				if(!UpgradeManager.hasStickyGrenade)
				{
					skillBox.text = "Choose a custom\ngrenade trail color\nin the options menu.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.stickyGrenadePoints + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "Choose a custom\ngrenade trail color\nin the options menu.\nYou have this already.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			
		}
		
		// Row 4; the pistol branch plays a crouched reload, and the weapon branches show firing
		// poses.
		if(skill == 4)
		{
			
			bigButton0.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton1.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton2.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton3.transform.parent.renderer.material.SetColor("_Color", new Color(.5f, .5f, .5f, 1));
			bigButton4.transform.parent.renderer.material.SetColor("_Color", Color.magenta);
			
			skillBox.transform.parent.renderer.enabled = true;
			
			if(currentCategory == 0)
			{
				
				sid.CrouchIdlePistol();
				sid.AnimReloadPistol();
				
				// Pistol clip has three levels, so its cap is 2.
				if(UpgradeManager.pistolClipLevel != 2)
				{
					skillBox.text = "The pistol's max clip size.\nCurrent max is " + UpgradeManager.pistolClipValues[UpgradeManager.pistolClipLevel] + ",\nand the next level is\n" + UpgradeManager.pistolClipValues[UpgradeManager.pistolClipLevel+1] + ".";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.pistolClipPoints[UpgradeManager.pistolClipLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The pistol's max clip size.\nYou have reached the\nminimum time of " + UpgradeManager.pistolClipValues[2] + ".";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 1)
			{
				
				sid.AnimStandShoot();
				
				// Fire cone and spread rows have four levels, so their cap is 3.
				if(UpgradeManager.m16FireConeLevel != 3)
				{
					skillBox.text = "The M16's fire cone.\nCurrent size is " + UpgradeManager.m16FireConeValues[UpgradeManager.m16FireConeLevel] + ",\nand the next level is \n" + UpgradeManager.m16FireConeValues[UpgradeManager.m16FireConeLevel+1] + " degrees.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.m16FireConePoints[UpgradeManager.m16FireConeLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The M16's fire cone.\nYou have reached the\nminimum of " + UpgradeManager.m16FireConeValues[3] + " degrees.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 2)
			{
				
				sid.AnimShotgunStandShoot();
				
				if(UpgradeManager.shotgunSpreadAngleLevel != 3)
				{
					skillBox.text = "The Shotgun's spread cone.\nCurrent size is " + UpgradeManager.shotgunSpreadAngleValues[UpgradeManager.shotgunSpreadAngleLevel] + ",\nand the next level is \n" + UpgradeManager.shotgunSpreadAngleValues[UpgradeManager.shotgunSpreadAngleLevel+1] + " degrees.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.shotgunSpreadAnglePoints[UpgradeManager.shotgunSpreadAngleLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Shotgun's spread cone.\nYou have reached the\nminimum of " + UpgradeManager.shotgunSpreadAngleValues[3] + " degrees.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 3)
			{
				
				sid.AnimUziStandShoot();
				
				if(UpgradeManager.uziFireConeLevel != 3)
				{
					skillBox.text = "The Uzi's fire cone.\nCurrent size is " + UpgradeManager.uziFireConeValues[UpgradeManager.uziFireConeLevel] + ",\nand the next level is \n" + UpgradeManager.uziFireConeValues[UpgradeManager.uziFireConeLevel+1] + " degrees.";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.uziFireConePoints[UpgradeManager.uziFireConeLevel] + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "The Uzi's fire cone.\nYou have reached the\nmaximum of " + UpgradeManager.uziFireConeValues[3] + " degrees.";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			if(currentCategory == 4)
			{
				
				sid.AnimIdle();
				
				// The launcher is a one-off unlock priced by grenadeLauncherPoints; once owned the
				// text changes and the buy controls are hidden.
				if(!UpgradeManager.hasGrenadeLauncher)
				{
					skillBox.text = "Adds a grenade launcher\nattachment to your M16.\nWreak havoc from a \ndistance!";
					buyButton.transform.parent.renderer.enabled = true;
					buyButton.text = "" + UpgradeManager.grenadeLauncherPoints + " ";
					upgradeButton.SetActiveRecursively(true);			
				}
				else
				{
					skillBox.text = "Grenade launcher\nattachment for your M16.\nWreak havoc from a \ndistance!";
					buyButton.transform.parent.renderer.enabled = false;
					buyButton.text = "";
					upgradeButton.SetActiveRecursively(false);			
				}
			}
			
			
		}
	}
	
	
	/// <summary>
	/// Shared by the touch button and the controller: on the top menu it opens category 0; inside a
	/// category it selects skill 0.
	/// </summary>
	public void Row0()
	{
		audio.PlayOneShot(confirm);
		
		if(currentCategory == -1)
			SetCategory(0);
		else
			SetSkill(0);
	}
	
	/// <summary>
	/// Same as Row0 for row 1.
	/// </summary>
	public void Row1()
	{
		audio.PlayOneShot(confirm);
		
		if(currentCategory == -1)
			SetCategory(1);
		else
			SetSkill(1);
	}
	
	/// <summary>
	/// On the top menu a locked shotgun row does nothing and plays no sound; inside a category, row
	/// 2 is an ordinary skill row.
	/// </summary>
	public void Row2()
	{
		if(GameSaveState.unlockedShotgun == 0 && currentCategory == -1)
		{
			return;
		}
		
		audio.PlayOneShot(confirm);
		if(currentCategory == -1)
			SetCategory(2);
		else
			SetSkill(2);
	}

	/// <summary>
	/// Same lock rule as Row2, applied to the Uzi.
	/// </summary>
	public void Row3()
	{
		if(GameSaveState.unlockedUzi == 0 && currentCategory == -1)
		{
			return;
		}
		
		audio.PlayOneShot(confirm);
		
		if(currentCategory == -1)
			SetCategory(3);
		else
			SetSkill(3);
	}

	/// <summary>
	/// Row 4 has no lock, so it always opens Explosives or selects skill 4.
	/// </summary>
	public void Row4()
	{
		audio.PlayOneShot(confirm);	
		if(currentCategory == -1)
			SetCategory(4);
		else
			SetSkill(4);
	}
	
	/// <summary>
	/// Inside a category this returns to the top menu. On the top menu it leaves the screen: the
	/// StoreKit events are static and would keep calling this component after the scene changes, so
	/// they are removed first; bux is saved; the UIManager is disabled so Update ignores input; and
	/// the camera fades to black over 1.5 s before BackToGame runs.
	/// </summary>
	public void BackButton()
	{
		audio.PlayOneShot(back);
		
		if(currentCategory != -1)
		{
			SetCategory(-1);
			SetSkill(-1);
		}
		else
		{
			StoreKitManager.purchaseSuccessful -= StoreKitManager_purchaseSuccessful;
			StoreKitManager.productListReceived -= StoreKitManager_productListReceived;
			StoreKitManager.productListRequestFailed -= StoreKitManager_productListRequestFailed;
			
			StoreKitManager.purchaseFailed -= StoreKitManager_purchaseFailed;
			StoreKitManager.purchaseCancelled -= StoreKitManager_purchaseCancelled;
		
			StoreKitManager.receiptValidationFailed -= StoreKitManager_receiptValidationFailed;
			StoreKitManager.receiptValidationSuccessful -= StoreKitManager_receiptValidationSuccessful;
			
			
			P31Prefs.SetInt("MuseBux", UpgradeManager.museBux);
			
			this.GetComponent<UIManager>().enabled = false;
			
			Hashtable ht = new Hashtable();
			// The fade uses this object's GUI texture as the overlay.
			iTween.CameraFadeAdd(guiTexture.texture as Texture2D);					
			ht.Add("time", 1.5f);
			ht.Add("amount", 1);
			ht.Add("oncompletetarget", this.gameObject);
			// iTween calls BackToGame by name on this object, so renaming that method breaks the
			// exit.
			ht.Add("oncomplete","BackToGame");
			
			iTween.CameraFadeTo(ht);
			
		}
	}
	
	/// <summary>
	/// Menu scenes are loaded directly; any other scene goes through LevelTransition after its
	/// static values are cleared.
	/// </summary>
	public void BackToGame()
	{
		LevelTransition.ClearStaticValues();
		if(sceneToReturn == "NewMenu" || sceneToReturn == "MainMenu")
		{
			Application.LoadLevel(sceneToReturn);
		}
		else
		{
			LevelTransition.LoadLevel(sceneToReturn);
		}
	}
	
	/// <summary>
	/// Buys the next level of the selected skill. Each guard checks the skill, that the level is
	/// below the length of its Points array, and that there is enough bux; it then takes
	/// Points[level] and raises the level. For example, with 3,000 bux, level 1 and a price of
	/// 1,200, the player ends with 1,800 bux at level 2. Success is judged only by whether bux
	/// fell.
	/// </summary>
	public void BuyButton()
	{
		// The balance before the purchase, compared afterwards to tell a purchase from a refused
		// press.
		int oldBux = UpgradeManager.museBux;
		
		if(currentCategory == 0)
		{	
			// The length check keeps the Points lookup inside the array; this allows one more
			// level than SetSkill's cap displays.
			if(currentSkill == 0 && UpgradeManager.maxHealthLevel != UpgradeManager.maxHealthPoints.Length && UpgradeManager.museBux  >= UpgradeManager.maxHealthPoints[UpgradeManager.maxHealthLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.maxHealthPoints[UpgradeManager.maxHealthLevel];
				UpgradeManager.maxHealthLevel ++;			
			}
			
			if(currentSkill == 1 && UpgradeManager.comboWindowLevel != UpgradeManager.comboWindowPoints.Length && UpgradeManager.museBux >= UpgradeManager.comboWindowPoints[UpgradeManager.comboWindowLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.comboWindowPoints[UpgradeManager.comboWindowLevel];
				UpgradeManager.comboWindowLevel ++;
			}
			
			if(currentSkill == 2 && UpgradeManager.adrenalineTimeLevel != UpgradeManager.adrenalineTimePoints.Length && UpgradeManager.museBux >= UpgradeManager.adrenalineTimePoints[UpgradeManager.adrenalineTimeLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.adrenalineTimePoints[UpgradeManager.adrenalineTimeLevel];
				UpgradeManager.adrenalineTimeLevel ++;
			}
			
			if(currentSkill == 3 && UpgradeManager.maxSpeedLevel != UpgradeManager.maxSpeedPoints.Length && UpgradeManager.museBux >= UpgradeManager.maxSpeedPoints[UpgradeManager.maxSpeedLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.maxSpeedPoints[UpgradeManager.maxSpeedLevel];
				UpgradeManager.maxSpeedLevel ++;
			}
			
			if(currentSkill == 4 && UpgradeManager.pistolClipLevel != UpgradeManager.pistolClipPoints.Length && UpgradeManager.museBux >= UpgradeManager.pistolClipPoints[UpgradeManager.pistolClipLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.pistolClipPoints[UpgradeManager.pistolClipLevel];
				UpgradeManager.pistolClipLevel ++;
			}
			
		}
		
		if(currentCategory == 1)
		{	
			if(currentSkill == 0 && UpgradeManager.m16DamageLevel != UpgradeManager.m16DamagePoints.Length && UpgradeManager.museBux  >= UpgradeManager.m16DamagePoints[UpgradeManager.m16DamageLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.m16DamagePoints[UpgradeManager.m16DamageLevel];
				UpgradeManager.m16DamageLevel ++;			
			}
			
			if(currentSkill == 1 && UpgradeManager.m16ClipSizeLevel != UpgradeManager.m16ClipSizePoints.Length && UpgradeManager.museBux >= UpgradeManager.m16ClipSizePoints[UpgradeManager.m16ClipSizeLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.m16ClipSizePoints[UpgradeManager.m16ClipSizeLevel];
				UpgradeManager.m16ClipSizeLevel ++;
			}
			
			if(currentSkill == 2 && UpgradeManager.m16ReloadTimeLevel != UpgradeManager.m16ReloadTimePoints.Length && UpgradeManager.museBux >= UpgradeManager.m16ReloadTimePoints[UpgradeManager.m16ReloadTimeLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.m16ReloadTimePoints[UpgradeManager.m16ReloadTimeLevel];
				UpgradeManager.m16ReloadTimeLevel ++;
			}
			
			if(currentSkill == 3 && UpgradeManager.m16MaxAmmoLevel != UpgradeManager.m16MaxAmmoPoints.Length && UpgradeManager.museBux >= UpgradeManager.m16MaxAmmoPoints[UpgradeManager.m16MaxAmmoLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.m16MaxAmmoPoints[UpgradeManager.m16MaxAmmoLevel];
				UpgradeManager.m16MaxAmmoLevel ++;
			}
			
			if(currentSkill == 4 && UpgradeManager.m16FireConeLevel != UpgradeManager.m16FireConePoints.Length && UpgradeManager.museBux >= UpgradeManager.m16FireConePoints[UpgradeManager.m16FireConeLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.m16FireConePoints[UpgradeManager.m16FireConeLevel];
				UpgradeManager.m16FireConeLevel ++;
			}
			
		}
		
		if(currentCategory == 2)
		{	
			if(currentSkill == 0 && UpgradeManager.shotgunDamageLevel != UpgradeManager.shotgunDamagePoints.Length && UpgradeManager.museBux  >= UpgradeManager.shotgunDamagePoints[UpgradeManager.shotgunDamageLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.shotgunDamagePoints[UpgradeManager.shotgunDamageLevel];
				UpgradeManager.shotgunDamageLevel ++;			
			}
			
			if(currentSkill == 1 && UpgradeManager.shotgunClipSizeLevel != UpgradeManager.shotgunClipSizePoints.Length && UpgradeManager.museBux >= UpgradeManager.shotgunClipSizePoints[UpgradeManager.shotgunClipSizeLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.shotgunClipSizePoints[UpgradeManager.shotgunClipSizeLevel];
				UpgradeManager.shotgunClipSizeLevel ++;
			}
			
			if(currentSkill == 2 && UpgradeManager.shotgunReloadTimeLevel != UpgradeManager.shotgunReloadTimePoints.Length && UpgradeManager.museBux >= UpgradeManager.shotgunReloadTimePoints[UpgradeManager.shotgunReloadTimeLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.shotgunReloadTimePoints[UpgradeManager.shotgunReloadTimeLevel];
				UpgradeManager.shotgunReloadTimeLevel ++;
			}
			
			if(currentSkill == 3 && UpgradeManager.shotgunMaxAmmoLevel != UpgradeManager.shotgunMaxAmmoPoints.Length && UpgradeManager.museBux >= UpgradeManager.shotgunMaxAmmoPoints[UpgradeManager.shotgunMaxAmmoLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.shotgunMaxAmmoPoints[UpgradeManager.shotgunMaxAmmoLevel];
				UpgradeManager.shotgunMaxAmmoLevel ++;
			}
			
			if(currentSkill == 4 && UpgradeManager.shotgunSpreadAngleLevel != UpgradeManager.shotgunSpreadAnglePoints.Length && UpgradeManager.museBux >= UpgradeManager.shotgunSpreadAnglePoints[UpgradeManager.shotgunSpreadAngleLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.shotgunSpreadAnglePoints[UpgradeManager.shotgunSpreadAngleLevel];
				UpgradeManager.shotgunSpreadAngleLevel ++;
			}
			
		}
		
		if(currentCategory == 3)
		{	
			if(currentSkill == 0 && UpgradeManager.uziDamageLevel != UpgradeManager.uziDamagePoints.Length && UpgradeManager.museBux  >= UpgradeManager.uziDamagePoints[UpgradeManager.uziDamageLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.uziDamagePoints[UpgradeManager.uziDamageLevel];
				UpgradeManager.uziDamageLevel ++;			
			}
			
			if(currentSkill == 1 && UpgradeManager.uziClipSizeLevel != UpgradeManager.uziClipSizePoints.Length && UpgradeManager.museBux >= UpgradeManager.uziClipSizePoints[UpgradeManager.uziClipSizeLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.uziClipSizePoints[UpgradeManager.uziClipSizeLevel];
				UpgradeManager.uziClipSizeLevel ++;
			}
			
			if(currentSkill == 2 && UpgradeManager.uziReloadTimeLevel != UpgradeManager.uziReloadTimePoints.Length && UpgradeManager.museBux >= UpgradeManager.uziReloadTimePoints[UpgradeManager.uziReloadTimeLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.uziReloadTimePoints[UpgradeManager.uziReloadTimeLevel];
				UpgradeManager.uziReloadTimeLevel ++;
			}
			
			if(currentSkill == 3 && UpgradeManager.uziMaxAmmoLevel != UpgradeManager.uziMaxAmmoPoints.Length && UpgradeManager.museBux >= UpgradeManager.uziMaxAmmoPoints[UpgradeManager.uziMaxAmmoLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.uziMaxAmmoPoints[UpgradeManager.uziMaxAmmoLevel];
				UpgradeManager.uziMaxAmmoLevel ++;
			}
			
			if(currentSkill == 4 && UpgradeManager.uziFireConeLevel != UpgradeManager.uziFireConePoints.Length && UpgradeManager.museBux >= UpgradeManager.uziFireConePoints[UpgradeManager.uziFireConeLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.uziFireConePoints[UpgradeManager.uziFireConeLevel];
				UpgradeManager.uziFireConeLevel ++;
			}
			
		}
		
		if(currentCategory == 4)
		{	
			if(currentSkill == 0 && UpgradeManager.maxGrenadesLevel != UpgradeManager.maxGrenadesPoints.Length && UpgradeManager.museBux  >= UpgradeManager.maxGrenadesPoints[UpgradeManager.maxGrenadesLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.maxGrenadesPoints[UpgradeManager.maxGrenadesLevel];
				UpgradeManager.maxGrenadesLevel ++;			
			}
			
			if(currentSkill == 1 && UpgradeManager.grenadeDamageLevel != UpgradeManager.grenadeDamagePoints.Length && UpgradeManager.museBux >= UpgradeManager.grenadeDamagePoints[UpgradeManager.grenadeDamageLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.grenadeDamagePoints[UpgradeManager.grenadeDamageLevel];
				UpgradeManager.grenadeDamageLevel ++;
			}
			
			if(currentSkill == 2 && UpgradeManager.damageRadiusLevel != UpgradeManager.damageRadiusPoints.Length && UpgradeManager.museBux >= UpgradeManager.damageRadiusPoints[UpgradeManager.damageRadiusLevel])
			{
				UpgradeManager.museBux -= UpgradeManager.damageRadiusPoints[UpgradeManager.damageRadiusLevel];
				UpgradeManager.damageRadiusLevel ++;
			}
			
			// One-off unlock: the flag is set both in UpgradeManager and in GameSaveState, and
			// also written to prefs directly so the trail colour option is unlocked elsewhere.
			if(currentSkill == 3 && !UpgradeManager.hasStickyGrenade && UpgradeManager.museBux >= UpgradeManager.stickyGrenadePoints)
			{
				UpgradeManager.museBux -= UpgradeManager.stickyGrenadePoints;
				UpgradeManager.hasStickyGrenade = true;
				
				P31Prefs.SetInt("UnlockedGrenadeTrail", 1);
				GameSaveState.unlockedGrenadeTrail = 1;
			}
			
			// The launcher flag is saved through SaveToPlayerPrefs below; SetCategory(4) then
			// shows the launcher mesh.
			if(currentSkill == 4 && !UpgradeManager.hasGrenadeLauncher && UpgradeManager.museBux >= UpgradeManager.grenadeLauncherPoints)
			{
				UpgradeManager.museBux -= UpgradeManager.grenadeLauncherPoints;
				UpgradeManager.hasGrenadeLauncher = true;
			}
			
		}
		
		// A drop in bux means some branch made a purchase: the buy sound plays and the
		// first-upgrade achievement is reported. A wrong skill or too little bux plays the back
		// sound instead.
		if(oldBux > UpgradeManager.museBux)
		{
			audio.PlayOneShot(this.buySound);
			ChievoManager.FirstUpgrade();
		}
		else
		{
			audio.PlayOneShot(this.back);
		}
		
		
		
		// Levels are saved before the redraw, so a new level is stored even if the player leaves
		// immediately.
		UpgradeManager.SaveToPlayerPrefs();
		
		// Redraws the pips and the description so the new level, next value and price are shown at
		// once.
		SetCategory(currentCategory);
		SetSkill(currentSkill);
		
		// Reports achievement progress after every press; the returned total is not needed here.
		ChievosProgression();	
	}
	
	/// <summary>
	/// Builds the top-menu wheel: one weighted score per group, divided by the sum of that group's
	/// weights (5+5+5+3+3 = 21, 5+5+5+5+4 = 24, 3+3+3+1+1 = 11). Each term is integer arithmetic
	/// and is truncated before the float division; for example, level 3 of a four-entry array
	/// weighted 5 gives 15 / 4 = 3.
	/// </summary>
	private float[] OverallProgression()
	{
		float[] progress = new float[5];
		progress[0] = ( (UpgradeManager.maxHealthLevel)*5 / UpgradeManager.maxHealthPoints.Length + (UpgradeManager.comboWindowLevel)*5 / UpgradeManager.comboWindowPoints.Length + (UpgradeManager.adrenalineTimeLevel)*5 / UpgradeManager.adrenalineTimePoints.Length + (UpgradeManager.maxSpeedLevel)*3 / UpgradeManager.maxSpeedPoints.Length + (UpgradeManager.pistolClipLevel)*3 / UpgradeManager.pistolClipPoints.Length);
		// The division is done in float here, so the result lies between 0 and 1 when every level
		// stays within its array length.
		progress[0] /= 21;
		
		progress[1] = ( (UpgradeManager.m16DamageLevel)*5 / UpgradeManager.m16DamagePoints.Length + (UpgradeManager.m16ClipSizeLevel)*5 / UpgradeManager.m16ClipSizePoints.Length + (UpgradeManager.m16ReloadTimeLevel)*5 / UpgradeManager.m16ReloadTimePoints.Length + (UpgradeManager.m16MaxAmmoLevel)*5 / UpgradeManager.m16MaxAmmoPoints.Length + (UpgradeManager.m16FireConeLevel)*4 / UpgradeManager.m16FireConePoints.Length);
		progress[1] /= 24;
		
		progress[2] = ( (UpgradeManager.shotgunDamageLevel)*5 / UpgradeManager.shotgunDamagePoints.Length + (UpgradeManager.shotgunClipSizeLevel)*5 / UpgradeManager.shotgunReloadTimePoints.Length + (UpgradeManager.shotgunReloadTimeLevel)*5 / UpgradeManager.shotgunReloadTimePoints.Length + (UpgradeManager.shotgunMaxAmmoLevel)*5 / UpgradeManager.shotgunMaxAmmoPoints.Length + (UpgradeManager.shotgunSpreadAngleLevel)*4 / UpgradeManager.shotgunSpreadAnglePoints.Length);
		progress[2] /= 24;

		progress[3] = ( (UpgradeManager.uziDamageLevel)*5 / UpgradeManager.uziDamagePoints.Length + (UpgradeManager.uziClipSizeLevel)*5 / UpgradeManager.uziClipSizePoints.Length + (UpgradeManager.uziReloadTimeLevel)*5 / UpgradeManager.uziReloadTimePoints.Length + (UpgradeManager.uziMaxAmmoLevel)*5 / UpgradeManager.uziMaxAmmoPoints.Length + (UpgradeManager.uziFireConeLevel)*4 / UpgradeManager.uziFireConePoints.Length);
		progress[3] /= 24;
		
		// The two one-off unlocks each count 1, while the three-level rows count up to 3 each.
		progress[4] = ( (UpgradeManager.maxGrenadesLevel)*3 / UpgradeManager.maxGrenadesPoints.Length + (UpgradeManager.grenadeDamageLevel)*3 / UpgradeManager.grenadeDamagePoints.Length + (UpgradeManager.damageRadiusLevel)*3 / UpgradeManager.damageRadiusPoints.Length + (UpgradeManager.hasStickyGrenade ? 1 : 0) + (UpgradeManager.hasGrenadeLauncher ? 1 : 0));
		progress[4] /= 11;
		
		// Logs the five fractions.
		foreach(float a in progress)
		{
			Muse.Log(a);
		}
		return progress;		
	}

	/// <summary>
	/// Plain fractions level / Length in float, for example 2 / 5 = 0.4; a row reads 1 only when
	/// its level equals the array length.
	/// </summary>
	private static float[] SidProgression()
	{
		float[] progress = new float[5];
		progress[0] = (float) (UpgradeManager.maxHealthLevel) / UpgradeManager.maxHealthPoints.Length;
		progress[1] = (float) UpgradeManager.comboWindowLevel / UpgradeManager.comboWindowPoints.Length;
		progress[2] = (float) UpgradeManager.adrenalineTimeLevel / UpgradeManager.adrenalineTimePoints.Length;
		progress[3] = (float) UpgradeManager.maxSpeedLevel / UpgradeManager.maxSpeedPoints.Length;
		progress[4] = (float) UpgradeManager.pistolClipLevel / UpgradeManager.pistolClipPoints.Length;
		return progress;		
	}

	private static float[] M16Progression()
	{
		float[] progress = new float[5];
		progress[0] = (float) (UpgradeManager.m16DamageLevel) / UpgradeManager.m16DamagePoints.Length;
		progress[1] = (float) UpgradeManager.m16ClipSizeLevel / UpgradeManager.m16ClipSizePoints.Length;
		progress[2] = (float) UpgradeManager.m16ReloadTimeLevel / UpgradeManager.m16ReloadTimePoints.Length;
		progress[3] = (float) UpgradeManager.m16MaxAmmoLevel / UpgradeManager.m16MaxAmmoPoints.Length;
		progress[4] = (float) UpgradeManager.m16FireConeLevel / UpgradeManager.m16FireConePoints.Length;
		return progress;		
	}

	private static float[] ShotgunProgression()
	{
		float[] progress = new float[5];
		progress[0] = (float) (UpgradeManager.shotgunDamageLevel) / UpgradeManager.shotgunDamagePoints.Length;
		progress[1] = (float) UpgradeManager.shotgunClipSizeLevel / UpgradeManager.shotgunReloadTimePoints.Length;
		progress[2] = (float) UpgradeManager.shotgunReloadTimeLevel / UpgradeManager.shotgunReloadTimePoints.Length;
		progress[3] = (float) UpgradeManager.shotgunMaxAmmoLevel / UpgradeManager.shotgunMaxAmmoPoints.Length;
		progress[4] = (float) UpgradeManager.shotgunSpreadAngleLevel / UpgradeManager.shotgunSpreadAnglePoints.Length;
		return progress;
	}

	private static float[] UziProgression()
	{
		float[] progress = new float[5];
		progress[0] = (float) (UpgradeManager.uziDamageLevel) / UpgradeManager.uziDamagePoints.Length;
		progress[1] = (float) UpgradeManager.uziClipSizeLevel / UpgradeManager.uziClipSizePoints.Length;
		progress[2] = (float) UpgradeManager.uziReloadTimeLevel / UpgradeManager.uziReloadTimePoints.Length;
		progress[3] = (float) UpgradeManager.uziMaxAmmoLevel / UpgradeManager.uziMaxAmmoPoints.Length;
		progress[4] = (float) UpgradeManager.uziFireConeLevel / UpgradeManager.uziFireConePoints.Length;
		return progress;
	}

	/// <summary>
	/// Three level fractions followed by the two unlocks as 0 or 1.
	/// </summary>
	private static float[] ExplosiveProgression()
	{
		float[] progress = new float[5];
		progress[0] = (float) (UpgradeManager.maxGrenadesLevel) / UpgradeManager.maxGrenadesPoints.Length;
		progress[1] = (float) UpgradeManager.grenadeDamageLevel / UpgradeManager.grenadeDamagePoints.Length;
		progress[2] = (float) UpgradeManager.damageRadiusLevel / UpgradeManager.damageRadiusPoints.Length;
		progress[3] = UpgradeManager.hasStickyGrenade ? 1 : 0;
		progress[4] = UpgradeManager.hasGrenadeLauncher ? 1 : 0;
		return progress;
	}
	
	/// <summary>
	/// Static, so it can be called without the screen. It adds up every level plus the two unlocks,
	/// reports FullSkill if any single row fraction is exactly 1, and reports AllUpgrades as a
	/// percentage of 80 levels.
	/// </summary>
	public static int ChievosProgression()
	{
		// The sum of all levels across the five groups, with each owned unlock counting 1.
		int total = 0;
		total += UpgradeManager.maxHealthLevel;
		total += UpgradeManager.comboWindowLevel;
		total += UpgradeManager.adrenalineTimeLevel;
		total += UpgradeManager.maxSpeedLevel;
		total += UpgradeManager.pistolClipLevel;
		
		total += UpgradeManager.m16DamageLevel;
		total += UpgradeManager.m16ClipSizeLevel;
		total += UpgradeManager.m16ReloadTimeLevel;
		total += UpgradeManager.m16MaxAmmoLevel;
		total += UpgradeManager.m16FireConeLevel;

		total += UpgradeManager.shotgunDamageLevel;
		total += UpgradeManager.shotgunClipSizeLevel;
		total += UpgradeManager.shotgunReloadTimeLevel;
		total += UpgradeManager.shotgunMaxAmmoLevel;
		total += UpgradeManager.shotgunSpreadAngleLevel;

		total += UpgradeManager.uziDamageLevel;
		total += UpgradeManager.uziClipSizeLevel;
		total += UpgradeManager.uziReloadTimeLevel;
		total += UpgradeManager.uziMaxAmmoLevel;
		total += UpgradeManager.uziFireConeLevel;
		
		total += UpgradeManager.maxGrenadesLevel;
		total += UpgradeManager.grenadeDamageLevel;
		total += UpgradeManager.damageRadiusLevel;
		total += UpgradeManager.hasStickyGrenade ? 1 : 0;
		total += UpgradeManager.hasGrenadeLauncher ? 1 : 0;
		
		// Set when at least one row in any group has reached a fraction of exactly 1.
		bool fullChievo = false;
		
		float[] progress = ExplosiveProgression();
		
		foreach(float fraction in progress)
		{
			if(fraction == 1)
			{
				fullChievo = true;
			}
		}
		
		progress = SidProgression();
		
		foreach(float fraction in progress)
		{
			if(fraction == 1)
			{
				fullChievo = true;
			}
		}
		
		progress = M16Progression();
		
		foreach(float fraction in progress)
		{
			if(fraction == 1)
			{
				fullChievo = true;
			}
		}
		
		progress = ShotgunProgression();
		
		foreach(float fraction in progress)
		{
			if(fraction == 1)
			{
				fullChievo = true;
			}
		}
		
		progress = UziProgression();
		
		foreach(float fraction in progress)
		{
			if(fraction == 1)
			{
				fullChievo = true;
			}
		}
		
		
		Muse.Log(fullChievo + " " + total);
		
		if(fullChievo)
			ChievoManager.FullSkill();
		
		// The total as a percentage of 80, for example 40 gives 50 and 80 gives 100.
		int rounded = Mathf.RoundToInt(total*100f/80f);
		
		ChievoManager.AllUpgrades(rounded);
		
		return total;
	}
	
	/// <summary>
	/// With a working store, hides the bux box and the credits button, shows the tier buttons, and
	/// fills in the balance; otherwise it opens the error popup.
	/// </summary>
	public void GetMoreCredits()
	{
		if(storeAvailable)
		{
			audio.PlayOneShot(confirm);
	
			buxBox.parent.gameObject.SetActiveRecursively(false);
			
			moreCreditsButton.gameObject.SetActiveRecursively(false);
			
			buyStuffBackground.gameObject.SetActiveRecursively(true);
			
			creditsBuxBox.text = string.Format("{0:0,0}",UpgradeManager.museBux);			
		}
		else
		{
			ConnectErrorPopup();
		}
	}
	
	/// <summary>
	/// Closes the credits panel, restores the bux box and the credits button, hides the upgrade
	/// button, and returns the menu to the top level.
	/// </summary>
	public void CreditsBack()
	{
		audio.PlayOneShot(back);
		
		buxBox.parent.gameObject.SetActiveRecursively(true);
	
		moreCreditsButton.gameObject.SetActiveRecursively(true);
		
		buyStuffBackground.gameObject.SetActiveRecursively(false);
		
		// Hidden explicitly because SetSkill(-1) below only changes the field's active state
		// through SetActiveRecursively.
		upgradeButton.active = false;
		
		SetCategory(-1);
		SetSkill(-1);
		
	}
	
	/// <summary>
	/// Swaps the tier buttons for the message popup with its dismiss button hidden; the StoreKit
	/// callbacks for cancel, failure and success show it again, so the popup cannot be dismissed
	/// while a purchase is pending.
	/// </summary>
	public void LaunchCreditsPopup()
	{
		
		buyStuffBackground.gameObject.SetActiveRecursively(false);
	
		creditsBuxBox.transform.parent.gameObject.SetActiveRecursively(true);
		
		creditsPopup.SetActiveRecursively(true);
		
		creditsPopupButton.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Shows the same popup with a dismiss button and a connection error; on Android the text is
	/// replaced with a not-available message.
	/// </summary>
	public void ConnectErrorPopup()
	{
		audio.PlayOneShot(confirm);
	
		buxBox.parent.gameObject.SetActiveRecursively(false);
		
		moreCreditsButton.gameObject.SetActiveRecursively(false);
		
		buyStuffBackground.gameObject.SetActiveRecursively(false);
	
		creditsBuxBox.transform.parent.gameObject.SetActiveRecursively(true);
		
		creditsPopup.SetActiveRecursively(true);
		
		creditsPopupButton.SetActiveRecursively(true);
		
		creditsPopupMessage.text = "error:\ncould not connect to itunes store\nor have invalid permissions.\ncheck your internet connection and\npermissions settings.";
		
		
		if(Application.platform == RuntimePlatform.Android)
		{
			creditsPopupMessage.text = "error:\nfeature not currently available on\nandroid devices. check back soon.";
		}
	}
	
	/// <summary>
	/// Returns from the popup to the tier buttons. When the store is unavailable, the popup came
	/// from the error path, so CreditsBack closes the whole credits panel instead.
	/// </summary>
	public void PopupBack()
	{
		buyStuffBackground.gameObject.SetActiveRecursively(true);

		creditsBuxBox.transform.parent.gameObject.SetActiveRecursively(true);
		
		creditsPopup.SetActiveRecursively(false);
		
		creditsPopupButton.SetActiveRecursively(false);
		
		if(storeAvailable)
		{
			audio.PlayOneShot(back);
		}
		else
		{
			CreditsBack();
		}
	}
	
	/// <summary>
	/// purchaseTier is set before the purchase call so the success handler credits the amount for
	/// this tier; the popup shows "processing..." until a callback answers.
	/// </summary>
	public void BuyTier1()
	{
		purchaseTier = 1;
		audio.PlayOneShot(confirm);
		
		creditsPopupMessage.text = "processing...";
		
		LaunchCreditsPopup();
		
		StoreKitBinding.purchaseProduct( "credits1000", 1 );
	}
	
	/// <summary>
	/// Tier 2: 2,500 credits.
	/// </summary>
	public void BuyTier2()
	{
		purchaseTier = 2;
		audio.PlayOneShot(confirm);
		
		creditsPopupMessage.text = "processing...";
		
		LaunchCreditsPopup();
		
		StoreKitBinding.purchaseProduct( "credits2500", 1 );
	}
	
	/// <summary>
	/// Tier 3: 7,500 credits.
	/// </summary>
	public void BuyTier3()
	{
		purchaseTier = 3;
		audio.PlayOneShot(confirm);
		
		creditsPopupMessage.text = "processing...";
		
		LaunchCreditsPopup();
		
		StoreKitBinding.purchaseProduct( "credits7500", 1 );
	}
	
	/// <summary>
	/// Tier 4: 17,500 credits.
	/// </summary>
	public void BuyTier4()
	{
		purchaseTier = 4;
		audio.PlayOneShot(confirm);
		
		creditsPopupMessage.text = "processing...";
		
		LaunchCreditsPopup();
		
		StoreKitBinding.purchaseProduct( "credits17500", 1 );
	}
	
	/// <summary>
	/// Tier 5: 40,000 credits.
	/// </summary>
	public void BuyTier5()
	{
		purchaseTier = 5;
		audio.PlayOneShot(confirm);
		
		creditsPopupMessage.text = "processing...";
		
		LaunchCreditsPopup();
		
		StoreKitBinding.purchaseProduct( "credits40000", 1 );
	}
	
	/// <summary>
	/// Tier 6: 100,000 credits.
	/// </summary>
	public void BuyTier6()
	{
		purchaseTier = 6;
		audio.PlayOneShot(confirm);
		
		creditsPopupMessage.text = "processing...";
		
		LaunchCreditsPopup();
		
		StoreKitBinding.purchaseProduct( "credits100000", 1 );
	}
	
	

	
	/// <summary>
	/// Receipt validation results are only logged; crediting happens in
	/// StoreKitManager_purchaseSuccessful.
	/// </summary>
	private void StoreKitManager_receiptValidationSuccessful()
    {
        Muse.Log("you got some bux dawg");
    }


    private void StoreKitManager_receiptValidationFailed( string error )
    {
        Muse.Log( "receipt validation fail: " + error );
    }


    /// <summary>
    /// Shows the cancellation and re-enables the dismiss button hidden by LaunchCreditsPopup.
    /// </summary>
    private void StoreKitManager_purchaseCancelled( string error )
    {
        Muse.Log( "purchase cancelled fail: " + error );
	
		creditsPopupMessage.text = "purchase cancelled.";
		

		creditsPopupButton.SetActiveRecursively(true);
    }


    /// <summary>
    /// Shows the store's error text in the popup and re-enables the dismiss button.
    /// </summary>
    private void StoreKitManager_purchaseFailed( string error )
    {
        Muse.Log( "purchase failed: " + error );
		
		creditsPopupMessage.text = "error:\n" + error;
		
		
		creditsPopupButton.SetActiveRecursively(true);
    }


    /// <summary>
    /// A failed product list request is only logged and leaves storeAvailable unchanged.
    /// </summary>
    private void StoreKitManager_productListRequestFailed( string error )
    {
        Muse.Log( "product list recieve fail: " + error );
    }


    /// <summary>
    /// A product list arriving turns the store on for this screen, even where Start switched it
    /// off. Because requestedData is static, this arrives at most once per run.
    /// </summary>
    private void StoreKitManager_productListReceived( List<StoreKitProduct> productList )
    {
		storeAvailable = true;
		
		Muse.Log("product list time!!");
		
        foreach( StoreKitProduct product in productList )
        {
			Muse.Log( product.title + " " + product.price + " " + product.description );
        }
    }

	
	/// <summary>
	/// Credits productAmounts[purchaseTier], chosen by the tier the last BuyTier call set rather
	/// than by productIdentifier; for example, tier 3 adds 7,500. The new balance is saved at once,
	/// and Update raises the bux display on the next frame.
	/// </summary>
	private void StoreKitManager_purchaseSuccessful( string productIdentifier, string receipt, int quantity )
    {
        Debug.Log( "purchase success for: " + productIdentifier );
		
		creditsPopupMessage.text = "purchase success!\n" + products[purchaseTier] + " were added.";
		
		UpgradeManager.museBux += productAmounts[purchaseTier];
		
		P31Prefs.SetInt("MuseBux", UpgradeManager.museBux);
		
		// Re-enables the dismiss button so the player can return to the tier buttons.
		creditsPopupButton.SetActiveRecursively(true);
		
    }
}
