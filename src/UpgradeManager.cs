/*
 * Keeps player upgrade progress in static fields: a level for each stat, a table of stat values, a
 * table of step prices, two one-time purchase flags and a currency count. Initialize first pulls
 * the levels, flags and currency through LoadFromPlayerPrefs. It then parses a comma-separated
 * text resource into the value and price tables, one row per stat in a fixed order. The tables are
 * laid out so that a stat's level selects both its current value and the price of its next step.
 * Every table stays null until Initialize has run. SaveToPlayerPrefs writes the in-memory state
 * back under the same keys, and ResetToDefaults zeros those keys in storage without touching
 * memory.
 */
using UnityEngine;
using System.IO;
using System.Globalization;

/// <summary>
/// All members are static and the class is not a MonoBehaviour, so there is a single shared copy of
/// the upgrade state for the whole process, and it outlives scene loads without any object in the
/// scene.
/// </summary>
public class UpgradeManager
{
	/// <summary>
	/// Read from and written to the MuseBux key along with the rest of the state. No method here
	/// adds to it or spends it, so a change made elsewhere lasts only if SaveToPlayerPrefs runs
	/// afterwards.
	/// </summary>
	public static int museBux = 0;

	/// <summary>
	/// Each Level field starts at 0, and in this class only LoadFromPlayerPrefs assigns it. Nothing
	/// clamps it, so a stored value above the top index of its table makes a later lookup into that
	/// table throw.
	/// </summary>
	public static int maxHealthLevel;
	public static float[] maxHealthValues;
	/// <summary>
	/// Holds four prices, one fewer than the values, so the top level has no entry here.
	/// </summary>
	public static int[] maxHealthPoints;
	
	public static int comboWindowLevel;
	public static float[] comboWindowValues;
	public static int[] comboWindowPoints;
	
	public static int adrenalineTimeLevel;
	public static float[] adrenalineTimeValues;
	public static int[] adrenalineTimePoints;
	
	public static int maxSpeedLevel;
	public static float[] maxSpeedValues;
	public static int[] maxSpeedPoints;
	
	public static int pistolClipLevel;
	/// <summary>
	/// This is an int table, unlike the float tables above, because the clip row is parsed as whole
	/// numbers.
	/// </summary>
	public static int[] pistolClipValues;
	public static int[] pistolClipPoints;

	// M16

	public static int m16DamageLevel;
	public static float[] m16DamageValues;
	public static int[] m16DamagePoints;

	public static int m16ClipSizeLevel;
	public static int[] m16ClipSizeValues;
	public static int[] m16ClipSizePoints;

	public static int m16ReloadTimeLevel;
	public static float[] m16ReloadTimeValues;
	public static int[] m16ReloadTimePoints;

	public static int m16MaxAmmoLevel;
	public static int[] m16MaxAmmoValues;
	public static int[] m16MaxAmmoPoints;

	public static int m16FireConeLevel;
	public static float[] m16FireConeValues;
	public static int[] m16FireConePoints;

	// Shotgun
	
	public static int shotgunDamageLevel;
	public static float[] shotgunDamageValues;
	public static int[] shotgunDamagePoints;
	
	public static int shotgunClipSizeLevel;
	public static int[] shotgunClipSizeValues;
	public static int[] shotgunClipSizePoints;
	
	public static int shotgunReloadTimeLevel;
	public static float[] shotgunReloadTimeValues;
	public static int[] shotgunReloadTimePoints;
	
	public static int shotgunMaxAmmoLevel;
	public static int[] shotgunMaxAmmoValues;
	public static int[] shotgunMaxAmmoPoints;
	
	public static int shotgunSpreadAngleLevel;
	public static float[] shotgunSpreadAngleValues;
	public static int[] shotgunSpreadAnglePoints;
	
	public static int uziDamageLevel;
	public static float[] uziDamageValues;
	public static int[] uziDamagePoints;

	public static int uziClipSizeLevel;
	public static int[] uziClipSizeValues;
	public static int[] uziClipSizePoints;

	public static int uziReloadTimeLevel;
	public static float[] uziReloadTimeValues;
	public static int[] uziReloadTimePoints;

	public static int uziMaxAmmoLevel;
	public static int[] uziMaxAmmoValues;
	public static int[] uziMaxAmmoPoints;

	public static int uziFireConeLevel;
	public static float[] uziFireConeValues;
	public static int[] uziFireConePoints;
		
	public static int maxGrenadesLevel;
	public static int[] maxGrenadesValues;
	public static int[] maxGrenadesPoints;
	
	public static int grenadeDamageLevel;
	public static float[] grenadeDamageValues;
	public static int[] grenadeDamagePoints;
	
	public static int damageRadiusLevel;
	public static float[] damageRadiusValues;
	public static int[] damageRadiusPoints;
	
	public static bool hasGrenadeLauncher;
	public static int grenadeLauncherPoints;
	
	public static bool hasStickyGrenade;
	public static int stickyGrenadePoints;

	/// <summary>
	/// No method in this class reads this flag. A second call to Initialize therefore reloads the
	/// saved levels again and rebuilds every table from scratch.
	/// </summary>
	public static bool init = false;
		
	/// <summary>
	/// Loads saved levels first, then builds every table from the bundled text. Any missing row or
	/// short row throws, and the tables already built stay filled while later ones stay null.
	/// </summary>
	public static void Initialize()
	{	
		// Loading the saved state here overwrites the levels in memory. Calling Initialize again
		// discards any change that was not saved first.
		LoadFromPlayerPrefs();
		// Set before the text is parsed, so it is already true if parsing throws.
		init = true;
		// Resources.Load returns null when no asset has that name, and the as cast also gives null
		// for a non-text asset. Either way, reading textAsset.text below throws.
		TextAsset textAsset;
		// Lite builds read a separate file, which must follow the same row order and layout.
		if(!GameSaveState.isLiteVersion) textAsset = Resources.Load("upgrades", typeof(TextAsset)) as TextAsset;
		else textAsset = Resources.Load("upgradesLite", typeof(TextAsset)) as TextAsset;
		// ReadLine returns null once the text runs out. The text must hold 26 lines (one header
		// and 25 data rows), or the Split on the first missing row throws a
		// NullReferenceException.
		StringReader reader = new StringReader(textAsset.text);
		
		// The first line is skipped, so the file must always begin with one line that is not a
		// data row.
		string[] tokens = reader.ReadLine ().Split (',');
		// Each row is read in a fixed order, so rows cannot be reordered or left out. Token 0 is
		// ignored. Values sit at odd indexes and costs at even indexes, giving one more value than
		// costs. For example, "Health,100,50,120,75,140,90,160,110,180" gives values
		// 100,120,140,160,180 and costs 50,75,90,110. Cost i is the price of moving from level i
		// to level i+1.
		tokens = reader.ReadLine ().Split (',');
		// A level indexes these arrays, so maxHealthLevel must stay between 0 and 4.
		maxHealthValues = new float[5];
		maxHealthPoints = new int[4];
		// Floats parse with the invariant culture, so "1.5" reads the same on any device locale
		// and a comma never acts as a decimal mark. Commas cannot appear inside a value anyway,
		// because they split the tokens.
		maxHealthValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		maxHealthValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		maxHealthValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		maxHealthValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		maxHealthValues[4] = float.Parse (tokens [9], CultureInfo.InvariantCulture);
		// The int parses use the current culture and accept only whole numbers. A price such as
		// "50.0" throws a FormatException.
		maxHealthPoints[0] = int.Parse (tokens [2]);
		maxHealthPoints[1] = int.Parse (tokens [4]);
		maxHealthPoints[2] = int.Parse (tokens [6]);
		maxHealthPoints[3] = int.Parse (tokens [8]);

		tokens = reader.ReadLine ().Split (',');
		comboWindowValues = new float[5];
		comboWindowPoints = new int[4];
		comboWindowValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		comboWindowValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		comboWindowValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		comboWindowValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		comboWindowValues[4] = float.Parse (tokens [9], CultureInfo.InvariantCulture);
		comboWindowPoints[0] = int.Parse (tokens [2]);
		comboWindowPoints[1] = int.Parse (tokens [4]);
		comboWindowPoints[2] = int.Parse (tokens [6]);
		comboWindowPoints[3] = int.Parse (tokens [8]);

		tokens = reader.ReadLine ().Split (',');
		// This stat has four values and three costs, so its level must stay between 0 and 3.
		adrenalineTimeValues = new float[4];
		adrenalineTimePoints = new int[3];
		adrenalineTimeValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		adrenalineTimeValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		adrenalineTimeValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		adrenalineTimeValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		adrenalineTimePoints[0] = int.Parse (tokens [2]);
		adrenalineTimePoints[1] = int.Parse (tokens [4]);
		adrenalineTimePoints[2] = int.Parse (tokens [6]);

		tokens = reader.ReadLine ().Split (',');
		// This stat has only three values and two costs, so its level must stay between 0 and 2.
		maxSpeedValues = new float[3];
		maxSpeedPoints = new int[2];
		maxSpeedValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		maxSpeedValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		maxSpeedValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		maxSpeedPoints[0] = int.Parse (tokens [2]);
		maxSpeedPoints[1] = int.Parse (tokens [4]);

		tokens = reader.ReadLine ().Split (',');
		// Clip sizes are parsed as whole numbers. A decimal in this row throws.
		pistolClipValues = new int[3];
		pistolClipPoints = new int[2];
		pistolClipValues[0] = int.Parse (tokens [1]);
		pistolClipValues[1] = int.Parse (tokens [3]);
		pistolClipValues[2] = int.Parse (tokens [5]);
		pistolClipPoints[0] = int.Parse (tokens [2]);
		pistolClipPoints[1] = int.Parse (tokens [4]);

		// M16

		tokens = reader.ReadLine ().Split (',');
		m16DamageValues = new float[5];
		m16DamagePoints = new int[4];
		m16DamageValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		m16DamageValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		m16DamageValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		m16DamageValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		m16DamageValues[4] = float.Parse (tokens [9], CultureInfo.InvariantCulture);
		m16DamagePoints[0] = int.Parse (tokens [2]);
		m16DamagePoints[1] = int.Parse (tokens [4]);
		m16DamagePoints[2] = int.Parse (tokens [6]);
		m16DamagePoints[3] = int.Parse (tokens [8]);

		tokens = reader.ReadLine ().Split (',');
		m16ClipSizeValues = new int[5];
		m16ClipSizePoints = new int[4];
		m16ClipSizeValues[0] = int.Parse (tokens [1]);
		m16ClipSizeValues[1] = int.Parse (tokens [3]);
		m16ClipSizeValues[2] = int.Parse (tokens [5]);
		m16ClipSizeValues[3] = int.Parse (tokens [7]);
		m16ClipSizeValues[4] = int.Parse (tokens [9]);
		m16ClipSizePoints[0] = int.Parse (tokens [2]);
		m16ClipSizePoints[1] = int.Parse (tokens [4]);
		m16ClipSizePoints[2] = int.Parse (tokens [6]);
		m16ClipSizePoints[3] = int.Parse (tokens [8]);

		tokens = reader.ReadLine ().Split (',');
		m16ReloadTimeValues = new float[5];
		m16ReloadTimePoints = new int[4];
		m16ReloadTimeValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		m16ReloadTimeValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		m16ReloadTimeValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		m16ReloadTimeValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		m16ReloadTimeValues[4] = float.Parse (tokens [9], CultureInfo.InvariantCulture);
		m16ReloadTimePoints[0] = int.Parse (tokens [2]);
		m16ReloadTimePoints[1] = int.Parse (tokens [4]);
		m16ReloadTimePoints[2] = int.Parse (tokens [6]);
		m16ReloadTimePoints[3] = int.Parse (tokens [8]);

		tokens = reader.ReadLine ().Split (',');
		m16MaxAmmoValues = new int[5];
		m16MaxAmmoPoints = new int[4];
		m16MaxAmmoValues[0] = int.Parse (tokens [1]);
		m16MaxAmmoValues[1] = int.Parse (tokens [3]);
		m16MaxAmmoValues[2] = int.Parse (tokens [5]);
		m16MaxAmmoValues[3] = int.Parse (tokens [7]);
		m16MaxAmmoValues[4] = int.Parse (tokens [9]);
		m16MaxAmmoPoints[0] = int.Parse (tokens [2]);
		m16MaxAmmoPoints[1] = int.Parse (tokens [4]);
		m16MaxAmmoPoints[2] = int.Parse (tokens [6]);
		m16MaxAmmoPoints[3] = int.Parse (tokens [8]);

		tokens = reader.ReadLine ().Split (',');
		// This row has four values, unlike the five-value M16 rows above it.
		m16FireConeValues = new float[4];
		m16FireConePoints = new int[3];
		m16FireConeValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		m16FireConeValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		m16FireConeValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		m16FireConeValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		m16FireConePoints[0] = int.Parse (tokens [2]);
		m16FireConePoints[1] = int.Parse (tokens [4]);
		m16FireConePoints[2] = int.Parse (tokens [6]);

		// Shotgun
		
		tokens = reader.ReadLine ().Split (',');
		shotgunDamageValues = new float[5];
		shotgunDamagePoints = new int[4];
		shotgunDamageValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		shotgunDamageValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		shotgunDamageValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		shotgunDamageValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		shotgunDamageValues[4] = float.Parse (tokens [9], CultureInfo.InvariantCulture);
		shotgunDamagePoints[0] = int.Parse (tokens [2]);
		shotgunDamagePoints[1] = int.Parse (tokens [4]);
		shotgunDamagePoints[2] = int.Parse (tokens [6]);
		shotgunDamagePoints[3] = int.Parse (tokens [8]);
		
		tokens = reader.ReadLine ().Split (',');
		shotgunClipSizeValues = new int[5];
		shotgunClipSizePoints = new int[4];
		shotgunClipSizeValues[0] = int.Parse (tokens [1]);
		shotgunClipSizeValues[1] = int.Parse (tokens [3]);
		shotgunClipSizeValues[2] = int.Parse (tokens [5]);
		shotgunClipSizeValues[3] = int.Parse (tokens [7]);
		shotgunClipSizeValues[4] = int.Parse (tokens [9]);
		shotgunClipSizePoints[0] = int.Parse (tokens [2]);
		shotgunClipSizePoints[1] = int.Parse (tokens [4]);
		shotgunClipSizePoints[2] = int.Parse (tokens [6]);
		shotgunClipSizePoints[3] = int.Parse (tokens [8]);
		
		tokens = reader.ReadLine ().Split (',');
		shotgunReloadTimeValues = new float[5];
		shotgunReloadTimePoints = new int[4];
		shotgunReloadTimeValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		shotgunReloadTimeValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		shotgunReloadTimeValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		shotgunReloadTimeValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		shotgunReloadTimeValues[4] = float.Parse (tokens [9], CultureInfo.InvariantCulture);
		shotgunReloadTimePoints[0] = int.Parse (tokens [2]);
		shotgunReloadTimePoints[1] = int.Parse (tokens [4]);
		shotgunReloadTimePoints[2] = int.Parse (tokens [6]);
		shotgunReloadTimePoints[3] = int.Parse (tokens [8]);
		
		tokens = reader.ReadLine ().Split (',');
		shotgunMaxAmmoValues = new int[5];
		shotgunMaxAmmoPoints = new int[4];
		shotgunMaxAmmoValues[0] = int.Parse (tokens [1]);
		shotgunMaxAmmoValues[1] = int.Parse (tokens [3]);
		shotgunMaxAmmoValues[2] = int.Parse (tokens [5]);
		shotgunMaxAmmoValues[3] = int.Parse (tokens [7]);
		shotgunMaxAmmoValues[4] = int.Parse (tokens [9]);
		shotgunMaxAmmoPoints[0] = int.Parse (tokens [2]);
		shotgunMaxAmmoPoints[1] = int.Parse (tokens [4]);
		shotgunMaxAmmoPoints[2] = int.Parse (tokens [6]);
		shotgunMaxAmmoPoints[3] = int.Parse (tokens [8]);
		
		tokens = reader.ReadLine ().Split (',');
		// Four values here, so shotgunSpreadAngleLevel must stay between 0 and 3.
		shotgunSpreadAngleValues = new float[4];
		shotgunSpreadAnglePoints = new int[3];
		shotgunSpreadAngleValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		shotgunSpreadAngleValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		shotgunSpreadAngleValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		shotgunSpreadAngleValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		shotgunSpreadAnglePoints[0] = int.Parse (tokens [2]);
		shotgunSpreadAnglePoints[1] = int.Parse (tokens [4]);
		shotgunSpreadAnglePoints[2] = int.Parse (tokens [6]);
		
		tokens = reader.ReadLine ().Split (',');
		uziDamageValues = new float[5];
		uziDamagePoints = new int[4];
		uziDamageValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		uziDamageValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		uziDamageValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		uziDamageValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		uziDamageValues[4] = float.Parse (tokens [9], CultureInfo.InvariantCulture);
		uziDamagePoints[0] = int.Parse (tokens [2]);
		uziDamagePoints[1] = int.Parse (tokens [4]);
		uziDamagePoints[2] = int.Parse (tokens [6]);
		uziDamagePoints[3] = int.Parse (tokens [8]);
		
		tokens = reader.ReadLine ().Split (',');
		uziClipSizeValues = new int[5];
		uziClipSizePoints = new int[4];
		uziClipSizeValues[0] = int.Parse (tokens [1]);
		uziClipSizeValues[1] = int.Parse (tokens [3]);
		uziClipSizeValues[2] = int.Parse (tokens [5]);
		uziClipSizeValues[3] = int.Parse (tokens [7]);
		uziClipSizeValues[4] = int.Parse (tokens [9]);
		uziClipSizePoints[0] = int.Parse (tokens [2]);
		uziClipSizePoints[1] = int.Parse (tokens [4]);
		uziClipSizePoints[2] = int.Parse (tokens [6]);
		uziClipSizePoints[3] = int.Parse (tokens [8]);
		
		tokens = reader.ReadLine ().Split (',');
		uziReloadTimeValues = new float[5];
		uziReloadTimePoints = new int[4];
		uziReloadTimeValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		uziReloadTimeValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		uziReloadTimeValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		uziReloadTimeValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		uziReloadTimeValues[4] = float.Parse (tokens [9], CultureInfo.InvariantCulture);
		uziReloadTimePoints[0] = int.Parse (tokens [2]);
		uziReloadTimePoints[1] = int.Parse (tokens [4]);
		uziReloadTimePoints[2] = int.Parse (tokens [6]);
		uziReloadTimePoints[3] = int.Parse (tokens [8]);
		
		tokens = reader.ReadLine ().Split (',');
		uziMaxAmmoValues = new int[5];
		uziMaxAmmoPoints = new int[4];
		uziMaxAmmoValues[0] = int.Parse (tokens [1]);
		uziMaxAmmoValues[1] = int.Parse (tokens [3]);
		uziMaxAmmoValues[2] = int.Parse (tokens [5]);
		uziMaxAmmoValues[3] = int.Parse (tokens [7]);
		uziMaxAmmoValues[4] = int.Parse (tokens [9]);
		uziMaxAmmoPoints[0] = int.Parse (tokens [2]);
		uziMaxAmmoPoints[1] = int.Parse (tokens [4]);
		uziMaxAmmoPoints[2] = int.Parse (tokens [6]);
		uziMaxAmmoPoints[3] = int.Parse (tokens [8]);
		
		tokens = reader.ReadLine ().Split (',');
		uziFireConeValues = new float[4];
		uziFireConePoints = new int[3];
		uziFireConeValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		uziFireConeValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		uziFireConeValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		uziFireConeValues[3] = float.Parse (tokens [7], CultureInfo.InvariantCulture);
		uziFireConePoints[0] = int.Parse (tokens [2]);
		uziFireConePoints[1] = int.Parse (tokens [4]);
		uziFireConePoints[2] = int.Parse (tokens [6]);
		
		// The grenade rows have three values each, so their levels must stay between 0 and 2.
		tokens = reader.ReadLine ().Split (',');
		maxGrenadesValues = new int[3];
		maxGrenadesPoints = new int[2];
		maxGrenadesValues[0] = int.Parse (tokens [1]);
		maxGrenadesValues[1] = int.Parse (tokens [3]);
		maxGrenadesValues[2] = int.Parse (tokens [5]);
		maxGrenadesPoints[0] = int.Parse (tokens [2]);
		maxGrenadesPoints[1] = int.Parse (tokens [4]);
		
		tokens = reader.ReadLine ().Split (',');
		grenadeDamageValues = new float[3];
		grenadeDamagePoints = new int[2];
		grenadeDamageValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		grenadeDamageValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		grenadeDamageValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		grenadeDamagePoints[0] = int.Parse (tokens [2]);
		grenadeDamagePoints[1] = int.Parse (tokens [4]);
		
		tokens = reader.ReadLine ().Split (',');
		damageRadiusValues = new float[3];
		damageRadiusPoints = new int[2];
		damageRadiusValues[0] = float.Parse (tokens [1], CultureInfo.InvariantCulture);
		damageRadiusValues[1] = float.Parse (tokens [3], CultureInfo.InvariantCulture);
		damageRadiusValues[2] = float.Parse (tokens [5], CultureInfo.InvariantCulture);
		damageRadiusPoints[0] = int.Parse (tokens [2]);
		damageRadiusPoints[1] = int.Parse (tokens [4]);
		
		// Single-purchase items keep only a cost at token 2, and token 1 is not read. This row
		// must come before the grenade launcher row.
		tokens = reader.ReadLine ().Split (',');
		stickyGrenadePoints = int.Parse (tokens [2]);
		
		tokens = reader.ReadLine ().Split (',');
		grenadeLauncherPoints = int.Parse (tokens [2]);
		
		// Closed only on success. If a parse fails, the reader is left for the collector.
		reader.Close ();
	}

	/// <summary>
	/// Fills only the levels, flags and currency, not the tables. Keys that have never been saved
	/// read as 0.
	/// </summary>
	public static void LoadFromPlayerPrefs()
	{
		// Each level is stored as an int and loaded without any range check, so a stored value
		// larger than its table allows passes through unchanged.
		maxHealthLevel = P31Prefs.GetInt("MaxHealthLevel", 0);
		comboWindowLevel = P31Prefs.GetInt("ComboWindowLevel", 0);
		adrenalineTimeLevel = P31Prefs.GetInt("AdrenalineTimeLevel", 0);
		maxSpeedLevel = P31Prefs.GetInt("MaxSpeedLevel", 0);
		pistolClipLevel = P31Prefs.GetInt("PistolClipLevel", 0);
		// M16
		m16DamageLevel = P31Prefs.GetInt("M16DamageLevel", 0);
		m16ClipSizeLevel = P31Prefs.GetInt("M16ClipSizeLevel", 0);
		m16ReloadTimeLevel = P31Prefs.GetInt("M16ReloadTimeLevel", 0);
		m16MaxAmmoLevel = P31Prefs.GetInt("M16MaxAmmoLevel", 0);
		m16FireConeLevel = P31Prefs.GetInt("M16FireConeLevel", 0);
		// Shotgun
		shotgunDamageLevel = P31Prefs.GetInt("ShotgunDamageLevel", 0);
		shotgunClipSizeLevel = P31Prefs.GetInt("ShotgunClipSizeLevel", 0);
		shotgunReloadTimeLevel = P31Prefs.GetInt("ShotgunReloadTimeLevel", 0);
		shotgunMaxAmmoLevel = P31Prefs.GetInt("ShotgunMaxAmmoLevel", 0);
		// This key has no "Level" suffix. Load, save and reset must all use this exact string, or
		// saved progress for this stat is lost.
		shotgunSpreadAngleLevel = P31Prefs.GetInt("ShotgunSpreadAngle", 0);
		// The Uzi keys follow the same "Level" suffix pattern as the M16 keys, so they must match
		// the strings in SaveToPlayerPrefs exactly.
		uziDamageLevel = P31Prefs.GetInt("UziDamageLevel", 0);
		uziClipSizeLevel = P31Prefs.GetInt("UziClipSizeLevel", 0);
		uziReloadTimeLevel = P31Prefs.GetInt("UziReloadTimeLevel", 0);
		uziMaxAmmoLevel = P31Prefs.GetInt("UziMaxAmmoLevel", 0);
		uziFireConeLevel = P31Prefs.GetInt("UziFireConeLevel", 0);
		// Grenades
		maxGrenadesLevel = P31Prefs.GetInt("MaxGrenadesLevel", 0);
		grenadeDamageLevel = P31Prefs.GetInt("GrenadeDamageLevel", 0);
		damageRadiusLevel = P31Prefs.GetInt("DamageRadiusLevel", 0);
		// Flags are stored as 1 or 0, and any other stored number reads as false.
		hasStickyGrenade = P31Prefs.GetInt("HasStickyGrenade", 0) == 1 ? true : false;
		hasGrenadeLauncher = P31Prefs.GetInt("HasGrenadeLauncher", 0) == 1 ? true : false;
		// A currency count that was never saved starts at 0.
		museBux = P31Prefs.GetInt("MuseBux", 0);
	}
	
	/// <summary>
	/// Writes the current in-memory state back under the same keys LoadFromPlayerPrefs reads.
	/// </summary>
	public static void SaveToPlayerPrefs()
	{
		// Every field that LoadFromPlayerPrefs reads is written here, so a load after a save
		// restores the same state. The value tables are not stored, because Initialize rebuilds
		// them from the text each time.
		P31Prefs.SetInt("MaxHealthLevel", maxHealthLevel);
		P31Prefs.SetInt("ComboWindowLevel", comboWindowLevel);
		P31Prefs.SetInt("AdrenalineTimeLevel", adrenalineTimeLevel);
		P31Prefs.SetInt("MaxSpeedLevel", maxSpeedLevel);
		P31Prefs.SetInt("PistolClipLevel", pistolClipLevel);
		// M16
		P31Prefs.SetInt("M16DamageLevel", m16DamageLevel);
		P31Prefs.SetInt("M16ClipSizeLevel", m16ClipSizeLevel);
		P31Prefs.SetInt("M16ReloadTimeLevel", m16ReloadTimeLevel);
		P31Prefs.SetInt("M16MaxAmmoLevel", m16MaxAmmoLevel);
		P31Prefs.SetInt("M16FireConeLevel", m16FireConeLevel);
		// Shotgun
		P31Prefs.SetInt("ShotgunDamageLevel", shotgunDamageLevel);
		P31Prefs.SetInt("ShotgunClipSizeLevel", shotgunClipSizeLevel);
		P31Prefs.SetInt("ShotgunReloadTimeLevel", shotgunReloadTimeLevel);
		P31Prefs.SetInt("ShotgunMaxAmmoLevel", shotgunMaxAmmoLevel);
		P31Prefs.SetInt("ShotgunSpreadAngle", shotgunSpreadAngleLevel);
		P31Prefs.SetInt("UziDamageLevel", uziDamageLevel);
		P31Prefs.SetInt("UziClipSizeLevel", uziClipSizeLevel);
		P31Prefs.SetInt("UziReloadTimeLevel", uziReloadTimeLevel);
		P31Prefs.SetInt("UziMaxAmmoLevel", uziMaxAmmoLevel);
		P31Prefs.SetInt("UziFireConeLevel", uziFireConeLevel);
		// Grenades
		P31Prefs.SetInt("MaxGrenadesLevel", maxGrenadesLevel);
		P31Prefs.SetInt("GrenadeDamageLevel", grenadeDamageLevel);
		P31Prefs.SetInt("DamageRadiusLevel", damageRadiusLevel);
		// Flags are written as 1 or 0 to match the == 1 test on load.
		P31Prefs.SetInt("HasStickyGrenade", hasStickyGrenade ? 1 : 0);
		P31Prefs.SetInt("HasGrenadeLauncher", hasGrenadeLauncher ? 1 : 0);
		P31Prefs.SetInt("MuseBux", museBux);
	}
	/// <summary>
	/// Writes zeros to storage only, leaving the static fields unchanged. Call LoadFromPlayerPrefs
	/// afterwards, or the next SaveToPlayerPrefs writes the old levels back.
	/// </summary>
	public static void ResetToDefaults(){
		// These keys are the same strings that SaveToPlayerPrefs writes, so a level saved under a
		// different spelling would survive the reset.
		P31Prefs.SetInt("MaxHealthLevel", 0);
		P31Prefs.SetInt("ComboWindowLevel", 0);
		P31Prefs.SetInt("AdrenalineTimeLevel", 0);
		P31Prefs.SetInt("MaxSpeedLevel", 0);
		P31Prefs.SetInt("PistolClipLevel", 0);
		// M16
		P31Prefs.SetInt("M16DamageLevel", 0);
		P31Prefs.SetInt("M16ClipSizeLevel", 0);
		P31Prefs.SetInt("M16ReloadTimeLevel", 0);
		P31Prefs.SetInt("M16MaxAmmoLevel", 0);
		P31Prefs.SetInt("M16FireConeLevel", 0);
		// Shotgun
		P31Prefs.SetInt("ShotgunDamageLevel", 0);
		P31Prefs.SetInt("ShotgunClipSizeLevel", 0);
		P31Prefs.SetInt("ShotgunReloadTimeLevel", 0);
		P31Prefs.SetInt("ShotgunMaxAmmoLevel", 0);
		// This key uses the same string without the suffix as load and save do, so the spread
		// angle level is cleared too.
		P31Prefs.SetInt("ShotgunSpreadAngle", 0);
		P31Prefs.SetInt("UziDamageLevel", 0);
		P31Prefs.SetInt("UziClipSizeLevel", 0);
		P31Prefs.SetInt("UziReloadTimeLevel", 0);
		P31Prefs.SetInt("UziMaxAmmoLevel", 0);
		P31Prefs.SetInt("UziFireConeLevel", 0);
		// Grenades
		P31Prefs.SetInt("MaxGrenadesLevel", 0);
		P31Prefs.SetInt("GrenadeDamageLevel", 0);
		P31Prefs.SetInt("DamageRadiusLevel", 0);
		// Both flags read back as false after a load, because 0 fails the == 1 test.
		P31Prefs.SetInt("HasStickyGrenade", 0);
		P31Prefs.SetInt("HasGrenadeLauncher", 0);
		// The currency is zeroed in storage along with the levels, so a reset also removes any
		// saved balance.
		P31Prefs.SetInt("MuseBux", 0);
	}
}
