using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>J10, J11: the upgrade shop and buying credits, on the "UpgradeScreen" scene as the menus load it.</summary>
public class ShopTests : World
{
	static readonly string[] sidClips = {
		"adrenalineShotNormal", "adrenalineShot_Crouched_Weak", "adrenalineShot_Standing_Weak", "combatIdle", "crouchIdle_M16", "crouchIdle_Pistol",
		"crouchIdle_Shotgun", "crouchIdle_Uzi", "crouchWalk_M16", "crouchWalk_Pistol", "crouchWalk_Shotgun", "crouchWalk_Uzi", "death", "freakOut",
		"freakOutStart", "hitFromBack", "hitFromFront", "idleM16", "idlePistol_Uzi", "idleShotgun", "jump", "pistolAim", "pistolCrouchShoot",
		"reloadGrenade_Launcher", "reloadM16", "reloadPistol", "reloadShotgun", "reloadShotgun_Cock", "reloadUzi", "rollBackwards", "rollForward",
		"rollLeft", "rollRight", "runBackwards_Hold_Pistol_Uzi", "runBackwards_M16_Shotty", "runBackwards_Shoot_M16", "runBackwards_Shoot_Pistol",
		"runBackwards_Shoot_Shotgun", "runBackwards_Shoot_Uzi", "runM16_Shotgun", "runPistol_Uzi", "runShoot_M16", "runShoot_Pistol", "runShoot_Shotgun",
		"runShoot_Uzi", "standShoot_M16", "standShoot_Pistol", "standShoot_Shotgun", "standShoot_ShotgunUpper", "standShoot_Uzi", "strafeLeft_M16",
		"strafeLeft_and_Right_holdPistol_Uzi", "strafeLeft_and_Right_shootPistol", "strafeLeft_and_Right_shootUzi", "strafeRight_M16", "strafeShotgun",
		"strutWalkRifle", "throwGrenade", "turnFrom_Jump", "turnTo_Jump", "walk", "walkShoot_M16", "weakIdle_Crouched", "weakIdle_Standing" };

	UpgradeScreen shop;

	public ShopTests()
	{
		UpgradeManager.init = false;
		UpgradeManager.museBux = 0;
		UpgradeScreen.goDirectlyToCredits = false;
		GameSaveState.surplusPoints = 0;
		GameSaveState.unlockedShotgun = 1;
		GameSaveState.unlockedUzi = 0;
		GameSaveState.isLiteVersion = false;
		ChievoManager.chievoFirstUpgrade = ChievoManager.chievoFullSkill = ChievoManager.chievoAllUpgrades = 0;
		GameCenterBinding.reportedAchievements.Clear();
		StandIn.RegisterScene("UpgradeScreen", () => shop = Make<UpgradeScreen>("UpgradeScreen", Wire));
	}

	// A row's text sits on its button, whose renderer the screen tints.
	static TextMesh Button(string name, UpgradeScreen screen, string method)
	{
		GameObject button = new GameObject(name);
		button.AddComponent<MeshRenderer>();
		if (method != null)
		{
			UIButton b = button.AddComponent<UIButton>();
			b.methodToInvoke = method;
			b.scriptWithMethodToInvoke = screen;
		}
		return Child(button, name + "Text").AddComponent<TextMesh>();
	}

	static TextMesh[] Pips(string row)
	{
		TextMesh[] pips = new TextMesh[5];
		for (int i = 0; i < 5; i++)
			pips[i] = Button(row + "Pip" + i, null, null);
		return pips;
	}

	static GameObject TapTarget(string name, UpgradeScreen screen, string method, GameObject parent)
	{
		GameObject go = Button(name, screen, method).transform.parent.gameObject;
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	void Wire(UpgradeScreen s)
	{
		s.gameObject.AddComponent<AudioSource>();
		s.gameObject.AddComponent<UIManager>();
		s.gameObject.AddComponent<GUITexture>();
		s.sidCamera = new GameObject("SidCamera").AddComponent<Camera>();
		s.contents = new GameObject("Contents").transform;
		s.pointsBox = new GameObject("PointsBox").transform;
		s.pointsText = s.pointsBox.gameObject.AddComponent<TextMesh>();
		GameObject bux = new GameObject("BuxPanel");
		s.buxBox = Child(bux, "BuxBox").transform;
		s.buxText = s.buxBox.gameObject.AddComponent<TextMesh>();
		s.moreCreditsButton = TapTarget("MoreCredits", s, "GetMoreCredits", null).transform;
		GameObject store = new GameObject("Store");
		for (int tier = 1; tier <= 6; tier++)
			TapTarget("Tier" + tier, s, "BuyTier" + tier, store);
		store.active = false;
		s.buyStuffBackground = store.transform;
		s.creditsBuxBox = Child(new GameObject("CreditsPanel"), "CreditsBux").AddComponent<TextMesh>();
		s.creditsPopup = new GameObject("CreditsPopup");
		s.creditsPopupMessage = Child(s.creditsPopup, "Message").AddComponent<TextMesh>();
		s.creditsPopupButton = TapTarget("PopupOk", s, "PopupBack", null);
		s.creditsPopup.SetActiveRecursively(false);
		s.creditsPopupButton.SetActiveRecursively(false);
		s.statWheel = Make<StatCircle>("StatWheel", c => {
			c.gameObject.AddComponent<MeshFilter>();
			c.sides = 5;
			c.statProgression = new float[5];
		});
		s.bigButton0 = Button("Row0", s, "Row0");
		s.bigButton1 = Button("Row1", s, "Row1");
		s.bigButton2 = Button("Row2", s, "Row2");
		s.bigButton3 = Button("Row3", s, "Row3");
		s.bigButton4 = Button("Row4", s, "Row4");
		s.subButtons0 = Pips("Row0");
		s.subButtons1 = Pips("Row1");
		s.subButtons2 = Pips("Row2");
		s.subButtons3 = Pips("Row3");
		s.subButtons4 = Pips("Row4");
		s.backButton = Button("Back", s, "BackButton");
		s.buyButton = Button("Price", null, null);
		s.upgradeButton = TapTarget("Buy", s, "BuyButton", null);
		s.controllerUpgradeTip = new GameObject("ControllerTip");
		s.skillBox = Button("SkillBox", null, null);
		s.sid = Make<SidAnimation>("Sid", a => {
			Animation anim = a.gameObject.AddComponent<Animation>();
			foreach (string clip in sidClips)
				anim.AddClip(Clip(clip), clip);
		});
		s.pistolMesh = new GameObject("Pistol").AddComponent<MeshRenderer>();
		s.m16Mesh = new GameObject("M16").AddComponent<MeshRenderer>();
		s.m16LauncherMesh = new GameObject("Launcher").AddComponent<MeshRenderer>();
		s.shotgunMesh = new GameObject("Shotgun").AddComponent<MeshRenderer>();
		s.uziMesh = new GameObject("Uzi").AddComponent<MeshRenderer>();
		s.confirm = new AudioClip();
		s.back = new AudioClip();
		s.buySound = new AudioClip();
	}

	// The scene loads as the menus load it; a tap skips the count-down of points into credits.
	void OpenShop()
	{
		Application.LoadLevel("UpgradeScreen");
		StandIn.Frame();
		StandIn.Click(new Vector2(10f, 10f));
		StandIn.Run(0.2f);
	}

	void Tap(string button)
	{
		StandIn.TapButton(button);
		StandIn.Run(0.1f);
	}

	[Fact]
	public void J10_UpgradeShop()
	{
		GameSaveState.surplusPoints = 150050;
		UpgradeScreen.sceneToReturn = "MainMenu";
		OpenShop();
		InBuild("MainMenu");

		Assert.Equal(1500, UpgradeManager.museBux);
		Assert.Equal(50, P31Prefs.GetInt("SurplusPoints", -1));
		Assert.Equal(1500, P31Prefs.GetInt("MuseBux", -1));
		Assert.Equal("Shotgun", shop.bigButton2.text);
		Assert.Equal("???", shop.bigButton3.text);
		Assert.True(shop.isConversionDone);
		Assert.Equal("1,500", shop.buxText.text);

		Tap("Row0");
		Assert.Equal(0, shop.currentCategory);
		Assert.Equal("Max Health", shop.bigButton0.text);
		Tap("Row0");
		Assert.Equal("500 ", shop.buyButton.text);
		Tap("Buy");

		Assert.Equal(1, UpgradeManager.maxHealthLevel);
		Assert.Equal(1000, UpgradeManager.museBux);
		Assert.Equal(1, P31Prefs.GetInt("MaxHealthLevel", 0));
		Assert.Equal(1000, P31Prefs.GetInt("MuseBux", 0));
		Assert.Equal("1000 ", shop.buyButton.text);
		Assert.Contains(GameCenterBinding.reportedAchievements, a => a.Key == "chievoFirstUpgrade");
		Assert.Equal(Color.white, shop.subButtons0[1].transform.parent.renderer.material.GetColor("_Color"));
		StandIn.Run(1f);
		Assert.Equal(0.25f, shop.statWheel.statProgression[0], 3);
		// The wheel is redrawn on the one mesh each frame.
		MeshFilter wheel = shop.statWheel.GetComponent<MeshFilter>();
		Mesh drawn = wheel.mesh;
		StandIn.Frame();
		Assert.Same(drawn, wheel.mesh);
		Assert.Equal(-2f, drawn.vertices[1].y, 3);

		Tap("Back");
		Assert.Equal(-1, shop.currentCategory);
		Tap("Back");
		StandIn.Run(2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LockedRowsAndShortCreditsBuyNothing()
	{
		GameSaveState.surplusPoints = 40000;
		OpenShop();

		Tap("Row3");
		Assert.Equal(-1, shop.currentCategory);
		Tap("Row2");
		Tap("Row0");
		Assert.Equal(2, shop.currentCategory);
		Assert.Equal("500 ", shop.buyButton.text);
		Tap("Buy");

		Assert.Equal(0, UpgradeManager.shotgunDamageLevel);
		Assert.Equal(400, UpgradeManager.museBux);
		Assert.Same(shop.back, shop.audio.played[shop.audio.played.Count - 1]);
		Assert.Empty(GameCenterBinding.reportedAchievements.FindAll(a => a.Key == "chievoFirstUpgrade"));
	}

	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer, 10, 25)]
	[InlineData(RuntimePlatform.Android, 41, 0)]
	public void PointsConvertAtThePlatformsRate(RuntimePlatform platform, int credits, int pointsLeft)
	{
		StandIn.SetPlatform(platform);
		GameSaveState.surplusPoints = 1025;
		OpenShop();

		Assert.Equal(credits, UpgradeManager.museBux);
		Assert.Equal(pointsLeft, GameSaveState.surplusPoints);
	}

	[Fact]
	public void MaxingAStatReportsFullSkillAndUpgradeProgress()
	{
		P31Prefs.SetInt("MaxSpeedLevel", 1);
		P31Prefs.SetInt("M16DamageLevel", 2);
		P31Prefs.SetInt("MuseBux", 2500);
		OpenShop();

		Tap("Row0");
		Tap("Row3");
		Tap("Buy");

		Assert.Equal(2, UpgradeManager.maxSpeedLevel);
		Assert.Equal(1, ChievoManager.chievoFullSkill);
		Assert.Equal(1, P31Prefs.GetInt("ChievoFullSkill", 0));
		Assert.Contains(GameCenterBinding.reportedAchievements, a => a.Key == "chievoMaxLevel");
		Assert.Contains(GameCenterBinding.reportedAchievements, a => a.Key == "chievoMaxSid" && a.Value == 5f);
		Assert.Equal(0, ChievoManager.chievoAllUpgrades);
	}

	[Fact]
	public void LeavingReturnsToTheLevelThroughTheLoadingScene()
	{
		UpgradeScreen.sceneToReturn = "Office_3";
		OpenShop();
		InBuild("betweenscene");

		Tap("Back");
		StandIn.Run(2f);

		Assert.Equal("betweenscene", Application.loadedLevelName);
		Assert.Equal("Office_3", LevelTransition.levelToLoad);
	}

	[Fact]
	public void J11_BuyCredits()
	{
		P31Prefs.SetInt("MuseBux", 300);
		OpenShop();

		Tap("MoreCredits");
		Assert.True(shop.buyStuffBackground.gameObject.active);
		Assert.False(shop.buxBox.gameObject.active);
		Assert.Equal("300", shop.creditsBuxBox.text);

		Tap("Tier1");
		Assert.StartsWith("error:", shop.creditsPopupMessage.text);
		Assert.True(shop.creditsPopupButton.active);
		Assert.Equal(300, UpgradeManager.museBux);

		Tap("PopupOk");
		Assert.True(shop.buyStuffBackground.gameObject.active);
		Tap("Tier2");
		StoreKitManager.ReportPurchaseForTest("credits2500", 1);

		Assert.Equal(2800, UpgradeManager.museBux);
		Assert.Equal(2800, P31Prefs.GetInt("MuseBux", 0));
		Assert.Equal("purchase success!\n2,500 Credits were added.", shop.creditsPopupMessage.text);
	}

	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer, true)]
	[InlineData(RuntimePlatform.Android, false)]
	public void TheMenusCreditsButtonOpensTheStoreOrSaysItIsMissing(RuntimePlatform platform, bool storeOpens)
	{
		StandIn.SetPlatform(platform);
		UpgradeScreen.goDirectlyToCredits = true;
		OpenShop();

		Assert.False(UpgradeScreen.goDirectlyToCredits);
		Assert.Equal(storeOpens, shop.buyStuffBackground.gameObject.active);
		Assert.Equal(!storeOpens, shop.creditsPopup.active);
		if (!storeOpens)
			Assert.Contains("android", shop.creditsPopupMessage.text);
	}

	[Fact]
	public void TheUpgradeTableReadsTheSameWhereTheDecimalMarkIsAComma()
	{
		CultureInfo before = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try {
			UpgradeManager.Initialize();
		} finally {
			CultureInfo.CurrentCulture = before;
		}
		Assert.Equal(1.75f, UpgradeManager.comboWindowValues[1]);
		Assert.Equal(1.3f, UpgradeManager.m16DamageValues[2]);
	}
}
