/*
 * Checks weapon cycling, firing, reloading, pickups, unlocking, grenades and adrenaline on the
 * level built by the inherited LoadLevel, reading the player, weapons, hp and adrenaline members
 * it provides. Each test loads the level, runs a short warm-up, then drives input through Press,
 * Axis or direct calls and asserts on weapon slots, ammo counts and static manager state.
 */
using UnityEngine;
using Xunit;

/// <summary>J17 weapons, J18 grenades, J20 adrenaline.</summary>
public class WeaponTests : PlayerRig
{
	/// <summary>
	/// Builds a trigger pickup of type T at the player's position and sets its public field amount
	/// by reflection, so T must declare an int field with that exact name; 0.1 s then runs so the
	/// trigger can fire.
	/// </summary>
	T Pickup<T>(int amount) where T : MonoBehaviour
	{
		T pickup = Make<T>("Pickup", p => {
			p.gameObject.AddComponent<AudioSource>();
			p.gameObject.AddComponent<MeshRenderer>();
			p.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			p.GetType().GetField("amount").SetValue(p, amount);
		});
		pickup.transform.position = player.transform.position;
		StandIn.Run(0.1f);
		return pickup;
	}

	[Fact]
	public void J17_Weapons()
	{
		LoadLevel();
		HPCharacter target = Baddude(new Vector3(0.6f, 1.6f, 10f));
		StandIn.Run(0.2f);

		// Y cycles to the machine gun; R held fires it into the soldier ahead; X reloads the clip from the reserve.
		Press("joystick button 3");
		Assert.Equal(1, weapons.currentWeapon);
		M16 m16 = (M16)weapons.weapons[1];
		Press("joystick button 5", 0.5f);
		Assert.True(target.dead);
		Assert.NotNull(GameObject.Find("Tracer0"));
		// The test expects a 30-round clip, so fired is the rounds spent, e.g. 30 - 26 = 4.
		int fired = 30 - m16.leftInClip;
		Assert.True(fired >= 3);
		Press("joystick button 2");
		Assert.Equal("RELoAD", weapons.ammoCount.text);
		StandIn.Run(1.1f);
		Assert.Equal(30, m16.leftInClip);
		// The reload draws the spent rounds from the 210 reserve, so after 4 shots the label reads
		// 30/206.
		Assert.Equal("30/" + (210 - fired), weapons.ammoCount.text);

		// The launcher is locked, so the next press goes to the shotgun, cancelling a reload under way: one shell of
		// pellets; then the Uzi.
		Press("joystick button 5");
		// A fire press then a reload press leave a reload under way for the next weapon switch to
		// cancel.
		Press("joystick button 2");
		target = Baddude(new Vector3(0.6f, 1.6f, 6f));
		Press("joystick button 3");
		Assert.Equal(3, weapons.currentWeapon);
		Assert.False(m16.reloading || weapons.reloading);
		Press("joystick button 5");
		// One shell from the shotgun leaves 7 in its clip.
		Assert.Equal(7, weapons.weapons[3].leftInClip);
		Assert.True(target.dead);
		target = Baddude(new Vector3(0.6f, 1.6f, 6f));
		Press("joystick button 3");
		Press("joystick button 5", 0.5f);
		Assert.True(weapons.weapons[4].leftInClip < 50);
		Assert.True(target.dead);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void CyclingSkipsLockedWeaponsAndTheOlderManagerSwaps()
	{
		LoadLevel();
		// With the Uzi locked, DPad left wraps backward past it to the shotgun in slot 3; a manual
		// reload on an unfired clip is expected not to start.
		GameSaveState.unlockedUzi = 0;
		StandIn.Run(0.2f);
		StandIn.Axis("DPad Horizontal", -1f);
		StandIn.Run(0.1f);
		Assert.Equal(3, weapons.currentWeapon);
		weapons.ManualReload();
		Assert.False(weapons.weapons[3].reloading);

		WeaponManager old = Make<WeaponManager>("OldWeapons", w => {
			w.m16Mesh = w.gameObject.AddComponent<MeshRenderer>();
			w.pistolMesh = Child(w.gameObject, "Pistol").AddComponent<MeshRenderer>();
			w.m16Icon = Child(w.gameObject, "M16Icon").AddComponent<MeshRenderer>();
			w.pistolIcon = Child(w.gameObject, "PistolIcon").AddComponent<MeshRenderer>();
		});
		StandIn.Frame();
		old.SwapWeapon();
		Assert.Equal(1, old.currentWeapon);
		Assert.True(old.pistolMesh.enabled && !old.m16Mesh.enabled);
		// While inCutscene is set the swap is refused, so the index stays at 1.
		MultiResUIHandler.inCutscene = true;
		old.SwapWeapon();
		Assert.Equal(1, old.currentWeapon);
	}

	[Fact]
	public void AmmoPickupsFillTheReserveToItsMaximumOnce()
	{
		LoadLevel();
		StandIn.Run(0.2f);
		MachineGunAmmo full = Pickup<MachineGunAmmo>(30);
		// The pickup is refused while the machine-gun reserve is still at its starting value, so
		// it stays visible.
		Assert.True(full.renderer.enabled);

		// Reserves are set below their caps: 200 + 30 is held to 210 and 30 + 8 to 32, while 100 +
		// 50 = 150 fits.
		weapons.weapons[1].currentAmmo = 200;
		weapons.weapons[3].currentAmmo = 30;
		weapons.weapons[4].currentAmmo = 100;
		// Moving the pickup away for a frame and back makes the player enter its trigger again.
		full.transform.position = new Vector3(0f, 1f, 30f);
		Pickup<ShotgunAmmo>(8);
		Pickup<UziAmmo>(50);
		StandIn.Frame();
		full.transform.position = player.transform.position;
		StandIn.Run(0.1f);
		Assert.Equal(210, weapons.weapons[1].currentAmmo);
		Assert.Equal(32, weapons.weapons[3].currentAmmo);
		Assert.Equal(150, weapons.weapons[4].currentAmmo);
		Assert.False(full.renderer.enabled);
		full.ResetToCheckpoint();
		Assert.True(full.renderer.enabled);
	}

	[Fact]
	public void UnlockWeaponUnlocksOnlyOnce()
	{
		LoadLevel();
		// The shotgun starts locked, so the first UnlockWeapon unlocks it, saves the flag and
		// sends UNLOCK; the second finds it unlocked and sends SKIP.
		GameSaveState.unlockedShotgun = 0;
		StandIn.Run(0.2f);
		Assert.False(weapons.weapons[3].isAvailable);
		UnlockWeapon first = Make<UnlockWeapon>("Unlock", u => u.gameObject.AddComponent<PlayMakerFSM>());
		StandIn.Run(0.2f);
		Assert.True(weapons.weapons[3].isAvailable);
		Assert.Equal(1, P31Prefs.GetInt("UnlockedShotgun", 0));
		Assert.Contains("UNLOCK", first.GetComponent<PlayMakerFSM>().Fsm.SentEvents);
		UnlockWeapon second = Make<UnlockWeapon>("Unlock2", u => u.gameObject.AddComponent<PlayMakerFSM>());
		StandIn.Run(0.2f);
		Assert.Contains("SKIP", second.GetComponent<PlayMakerFSM>().Fsm.SentEvents);
	}

	[Fact]
	public void J18_Grenades()
	{
		LoadLevel();
		// Static flag set so cycling reaches the launcher in slot 2.
		UpgradeManager.hasGrenadeLauncher = true;
		HPCharacter near = Baddude(new Vector3(-1.5f, 1f, 5f));
		HPCharacter far = Baddude(new Vector3(30f, 1f, 6f));
		StandIn.Run(0.2f);

		// L throws: the count drops at once, the grenade leaves the hand half a second later and blows up on its fuse.
		Press("joystick button 4");
		// A throw takes one grenade from the 6 the player starts with.
		Assert.Equal(5, weapons.grenadeCount);
		StandIn.Run(0.5f);
		Assert.NotNull(GameObject.Find("Grenade(Clone)"));
		StandIn.Run(3.3f);
		Assert.Null(GameObject.Find("Grenade(Clone)"));
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.True(near.dead);
		// The near soldier stands within the blast; the far one, 30 units aside, survives.
		Assert.False(far.dead);

		// The launcher (an upgrade) fires a shell that bursts once on the first thing it hits, here two soldiers
		// shoulder to shoulder.
		HPCharacter target = Baddude(new Vector3(0.6f, 1.6f, 15f));
		Baddude(new Vector3(1f, 1.6f, 15f));
		Press("joystick button 3");
		Press("joystick button 3");
		Assert.Equal(2, weapons.currentWeapon);
		Press("joystick button 5");
		StandIn.Run(0.5f);
		// The launcher spends a grenade from the same count, and only one explosion appears
		// although two soldiers stand in its path.
		Assert.Equal(4, weapons.grenadeCount);
		Assert.Single(System.Array.FindAll(Object.FindObjectsOfType(typeof(GameObject)) as GameObject[], g => g.name == "LauncherExplosion(Clone)"));
		Assert.True(target.dead);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void GrenadePickupIsRefusedWhenFull()
	{
		LoadLevel();
		StandIn.Run(0.2f);
		GrenadeAmmo pickup = Pickup<GrenadeAmmo>(2);
		Assert.True(pickup.renderer.enabled);
		// After the throw 5 + 2 would exceed 6, so re-entering the pickup fills the count to 6 and
		// uses the pickup up.
		weapons.ThrowGrenade();
		pickup.transform.position = new Vector3(0f, 1f, 30f);
		StandIn.Frame();
		pickup.transform.position = player.transform.position;
		StandIn.Run(0.1f);
		Assert.Equal(6, weapons.grenadeCount);
		Assert.False(pickup.renderer.enabled);
	}

	[Fact]
	public void J20_Adrenaline()
	{
		LoadLevel();
		StandIn.Run(0.2f);
		HPCharacter[] dudes = new HPCharacter[11];
		for (int i = 0; i < 11; i++)
			dudes[i] = Baddude(new Vector3(20f + 2f * i, 1f, -20f));
		StandIn.Frame();
		// Ten kills are expected to fill the charge to 100; the eleventh soldier is kept for a
		// kill during adrenaline mode.
		for (int i = 0; i < 10; i++)
			dudes[i].ApplyDamage(100f);
		StandIn.Run(0.2f);
		Assert.Equal(100f, AdrenalineManager.adrenalineCharge);
		Assert.Equal("READY!", adrenaline.adrenalineMeter.text);

		// B pops the pill: a second of animation, then the meter drains, heals and a kill slows time.
		hp.ApplyDamage(40f);
		Press("joystick button 1");
		// godMode is on from the moment B is pressed, before the mode's effects begin.
		Assert.True(AdrenalineManager.inAdrenalineMode && hp.godMode);
		StandIn.Run(1.5f);
		Assert.Equal(1, AdrenalineManager.timesAdrenalineUsed);
		Assert.True(AdrenalineManager.bloom.enabled);
		Assert.True(AdrenalineManager.adrenalineCount < 100f);
		Assert.True(hp.health > 59.5f);
		// A kill in adrenaline mode is expected to slow time below half speed until the mode ends.
		dudes[10].ApplyDamage(100f);
		StandIn.Run(0.1f);
		Assert.True(Time.timeScale < 0.5f);
		StandIn.RunUntil(() => !AdrenalineManager.inAdrenalineMode, 20f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(string.Empty, adrenaline.adrenalineMeter.text);

		// A checkpoint's SaveGame stores the level's adrenaline stats.
		player.BroadcastMessage("SaveGame");
		Assert.Equal(1, P31Prefs.GetInt("LastTimesAdrenalineUsed", 0));
		Assert.True(P31Prefs.GetFloat("LastCheckpointAdrenalineTime", 0f) > 9f);
		Assert.False(Logged("Exception"));
	}

	[Fact]
	public void AdrenalineNeedsAFullMeterAndNoFiring()
	{
		LoadLevel();
		StandIn.Run(0.2f);
		// 90 is below the full 100 the button needs.
		AdrenalineManager.adrenalineCharge = 90f;
		player.AdrenalineButton();
		Assert.False(AdrenalineManager.inAdrenalineMode);

		AdrenalineManager.adrenalineCharge = 100f;
		// A full meter is still refused while the weapon is firing.
		weapons.firing = true;
		player.AdrenalineButton();
		Assert.False(AdrenalineManager.inAdrenalineMode);
	}
}
