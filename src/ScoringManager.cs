/*
 * Tracks the level score and kill combos, animates the on-screen counter and runs a pool of
 * ScorePopup labels. RegisterPoints multiplies each kill by its chain length and spawns a popup.
 * Points go to totalScore, or during adrenaline mode to a separate pool scaled by a growing
 * multiplier. Returning popups call IncrementDisplay, raising the target that Update rolls the
 * counter toward. EndAdrenalineMode folds the pool into totalScore and animates a bonus label.
 * Static fields carry checkpoint totals and combo stats across scene loads, and SavePoints and
 * LoadPoints store them in P31Prefs.
 */
using System.Collections;
using UnityEngine;

public class ScoringManager : MonoBehaviour
{
    public Scoreboard scoreboard;
    public bool badWordMode;
    public string[] badWords;
    public ScorePopup[] scorePopups;
    public ScorePopup scorePopupPrefab;
    public int maxScorePopups = 40;
    public TextMesh scoreDisplay;
    public TextMesh scoreDisplayAdrenaline;
    public int totalScore;
    /// <summary>
    /// A float so the counter can grow by fractional per-frame amounts while it chases
    /// displayTarget.
    /// </summary>
    private float currentDisplayCount;
    private int displayTarget;
    public float pointsPerSecond = 25f;
    
    private AdrenalineManager adrenalineManager;
    private bool adrenalineMode;
    private float adrenalineMultiplier;
    private float adrenalinePoints;
    /// <summary>
    /// Rate at which the adrenaline multiplier grows: 0.1 per second of adrenaline mode.
    /// </summary>
    private float multiplierBySeconds = 0.1f;
    private float lastKillTime;
    private int chainLength;
    /// <summary>
    /// Maximum gap between kills that still extends a chain; Start replaces this default from the
    /// upgrade table.
    /// </summary>
    private float chainKillInterval = 1.5f;
    private float adrenalineTime;
    private float adrenalineEnteredTime;
    
    private bool levelEnded;
    
    public static int lifetimeAccumulatedScore = 0;
    public static int accumulatedToCheckpoint;
    public static int deathsThisLevel;
    public static int totalLevelKills;
    public static int checkpointLevelKills;
    public static float longestComboStreak;
    public static float checkpointComboStreak;
    /// <summary>
    /// With lastComboKillTime, marks the time span of the current chain, used for
    /// longestComboStreak.
    /// </summary>
    private static float firstComboKillTime;
    private static float lastComboKillTime;

    private bool levelUsesScoring;

    private void Start()
    {
        this.levelUsesScoring = GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().usesScoring;
        firstComboKillTime = 0f;
        lastComboKillTime = 0f;
        this.scoreboard.scoringManager = this;
        this.adrenalineManager = GameObject.Find("Player").GetComponent<AdrenalineManager>();
        // Builds the popup pool once; SpawnScorePopup only reuses these instances.
        this.scorePopups = new ScorePopup[this.maxScorePopups];
        for (int i = 0; i < this.maxScorePopups; i++)
        {
            this.scorePopups[i] = (ScorePopup)UnityEngine.Object.Instantiate(this.scorePopupPrefab, Vector3.zero, Quaternion.identity);
            this.scorePopups[i].name = "ScorePopup" + i;
            this.scorePopups[i].transform.parent = base.transform;
        }
        Destroy(this.scorePopupPrefab);
        ScorePopup.scoringManager = this;
        this.displayTarget = 0;
        this.currentDisplayCount = 0f;
        
        // Checkpoint 0 means a fresh start, so the checkpoint score is cleared. Otherwise the
        // score, target and counter all start at the saved value, so the counter does not roll up
        // from zero.
        if (CheckpointManager.currentCheckpoint == 0)
        {
            accumulatedToCheckpoint = 0;
        }
        else
        {
            totalScore = accumulatedToCheckpoint;
            this.displayTarget = accumulatedToCheckpoint;
            this.currentDisplayCount = accumulatedToCheckpoint;
            this.scoreDisplay.text = accumulatedToCheckpoint.ToString();
            Muse.Log(accumulatedToCheckpoint);
        }
        
        // comboWindowValues is indexed by the purchased upgrade level, so comboWindowLevel must be
        // within its bounds.
        chainKillInterval = UpgradeManager.comboWindowValues[UpgradeManager.comboWindowLevel];
        if (!GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().usesScoring)
        {
            this.scoreDisplay.renderer.enabled = false;
        }
    }
    
    private void Update()
    {
        if (!this.levelEnded)
        {
            foreach (ScorePopup popup in this.scorePopups)
            {
                if (popup.inPlay)
                {
                    popup.CalledUpdate();
                }
            }
            // The roll-up speed depends on the gap to the target: above 4000 it is
            // 1000×pointsPerSecond, above 750 it is 100×, above 50 it is 10×, otherwise 1×. With
            // the default 25, a gap of 5000 climbs 25000 per second (about 417 per frame at 60
            // fps), while a gap of 30 climbs 25 per second.
            if ((this.displayTarget - this.currentDisplayCount) > 4000f)
            {
                this.currentDisplayCount += Time.deltaTime * (this.pointsPerSecond * 1000f);
            }
            else if ((this.displayTarget - this.currentDisplayCount) > 750f)
            {
                this.currentDisplayCount += Time.deltaTime * (this.pointsPerSecond * 100f);
            }
            else if ((this.displayTarget - this.currentDisplayCount) > 50f)
            {
                this.currentDisplayCount += Time.deltaTime * (this.pointsPerSecond * 10f);
            }
            else
            {
                this.currentDisplayCount += Time.deltaTime * this.pointsPerSecond;
            }
            // The clamp stops the counter overshooting the target and keeps it from going below
            // zero.
            this.currentDisplayCount = Mathf.Clamp(this.currentDisplayCount, 0f, this.displayTarget);
            if (!this.adrenalineMode)
            {
                // The text is reassigned only when the whole-number value changes.
                if (((int)currentDisplayCount).ToString() != scoreDisplay.text)
                {
                    scoreDisplay.text = ((int)currentDisplayCount).ToString();
                }
            }
            else
            {
                // In adrenaline mode the display shows totalScore, then the multiplier rounded to
                // one decimal and the pool. A multiplier below 1 is shown as 1.0; starting from 1,
                // after 12 s it reads "2.2x".
                this.adrenalineMultiplier += Time.deltaTime * this.multiplierBySeconds;
                float adrenalineMultiplierValue;
                if (adrenalineMultiplier >= 1f)
                {
                    adrenalineMultiplierValue = Mathf.RoundToInt(adrenalineMultiplier * 10f) * 0.1f;
                }
                else
                {
                    adrenalineMultiplierValue = 1;
                }
                this.scoreDisplay.text = totalScore.ToString()+"\n"+ string.Format("{0:0.0}",adrenalineMultiplierValue) + "x "+adrenalinePoints;
            }
        }
        else
        {
            this.scoreboard.Tick();
        }
    }
    
    public void RegisterPoints(int points, Transform location)
    {
        totalLevelKills++;
        // A kill more than chainKillInterval after the previous one starts a new chain. With a 1.5
        // s window, kills at 10.0 and 11.2 chain (length 2), and a kill at 13.0 resets the length
        // to 1. On a reset, the finished chain's span is compared with longestComboStreak before
        // the new chain's start time is taken.
        if ((Time.time - chainKillInterval) > lastKillTime)
        {
            chainLength = 1;
            if (lastComboKillTime > firstComboKillTime)
            {
                if ((lastComboKillTime - firstComboKillTime) > longestComboStreak)
                {
                    longestComboStreak = (lastComboKillTime - firstComboKillTime);
                }
                firstComboKillTime = Time.time;
            }
            else
            {
                firstComboKillTime = Time.time;
            }
        }
        else
        {
            chainLength++;
            lastComboKillTime = Time.time;
        }
        lastKillTime = Time.time;
        
        // Chain length is capped at 9, so a 100-point kill that is third in a chain scores 300.
        points *= Mathf.Clamp(chainLength, 1, 9);
        
        if (adrenalineMode)
        {
            int displayPoints;
            // The multiplier applies only above 1 and the product is truncated. The result goes to
            // the adrenaline pool rather than totalScore, and is also what the popup shows.
            if (adrenalineMultiplier > 1f)
            {
                displayPoints = (int)(points * adrenalineMultiplier);
            }
            else
            {
                displayPoints = points;
            }
            points = displayPoints;
            adrenalinePoints += points;
        }
        else
        {
            totalScore += points;
        }
        if (levelUsesScoring)
        {
            SpawnScorePopup(location, points);
        }
    }
    
    /// <summary>
    /// Ignored during adrenaline mode, because EndAdrenalineMode sets displayTarget directly to
    /// totalScore.
    /// </summary>
    public void IncrementDisplay(int increment)
    {
        if (!this.adrenalineMode)
        {
            this.displayTarget += increment;
        }
    }
    
    /// <summary>
    /// Uses the first idle popup in the pool; if all maxScorePopups are in play, no popup is shown.
    /// </summary>
    public void SpawnScorePopup(Transform location, int points)
    {
        for (int i = 0; i < this.maxScorePopups; i++)
        {
            if (!this.scorePopups[i].inPlay)
            {
                int popupChainLength = Mathf.Clamp(chainLength, 1, 9);
                popupChainLength--;
                // Scale grows with the chain: chain 1 gives 1.0, chain 5 gives 1 + 0.5×0.5 = 1.25,
                // and chain 9 or more gives 1.5.
                float scale = Mathf.Lerp(1f, 1.5f, (popupChainLength * 0.125f));
                if (this.badWordMode)
                {
                    this.scorePopups[i].Initialize(this.badWords[Random.Range(0, this.badWords.Length)], Color.white, location, 1, points, scale);
                }
                else
                {
                    this.scorePopups[i].Initialize(this.GeneratePointPopup(points), Color.white, location, 1, points, scale);
                }
                break;
            }
        }
    }
    
    /// <summary>
    /// Chain 1 gives "+100"; a longer chain gives "Nx COMBO" with one "!" at chain 2 and "!!" from
    /// chain 3, then the points on a new line, e.g. "4x COMBO!!" over "+400".
    /// </summary>
    private string GeneratePointPopup(int points)
    {
        string endingString = string.Empty;
        if (this.chainLength == 1)
        {
            endingString = endingString + "+";
        }
        else
        {
            endingString = endingString + Mathf.Clamp(this.chainLength, 1, 9).ToString() + "x COMBO";
            for (int i = 2; i <= Mathf.Clamp(chainLength, 1, 3); i++)
            {
                endingString = endingString + "!";
            }
            endingString = endingString + "\n+";
        }
        endingString = endingString + points.ToString();
        return endingString;
    }
    
    public void StartAdrenalineMode()
    {
        this.adrenalineMode = true;
        this.adrenalinePoints = 0;
        this.adrenalineMultiplier = 1;
    }
    
    public void EndAdrenalineMode()
    {
        adrenalineMode = false;
        // The multiplier is rounded to one decimal for the label, the truncated pool is banked
        // into totalScore, and the counter's target jumps to the new total.
        adrenalineMultiplier = Mathf.RoundToInt(adrenalineMultiplier * 10f) * 0.1f;
        totalScore += (int)adrenalinePoints;
        displayTarget = totalScore;
        // Produces a label such as "2.2x for 1500".
        scoreDisplayAdrenaline.text = string.Format("{0:0.0}", adrenalineMultiplier) + "x for " + adrenalinePoints;
        DisplayAdrenalineBonus();
    }
    
    /// <summary>
    /// Places the bonus label at a device-dependent spot. After a 2 s delay, it tweens a value from
    /// 0 to 1 over 2 s, which UpdateAdrenalineBonus uses to move and shrink the label;
    /// FinishAdrenalineBonus then hides it.
    /// </summary>
    public void DisplayAdrenalineBonus()
    {
        if (MultiResUIHandler.screenType == MultiResUIHandler.DEVICE_TYPE.IPAD)
        {
            scoreDisplayAdrenaline.transform.localPosition = new Vector3(496f, -97f, 1f);
            scoreDisplayAdrenaline.characterSize = 25f;
        }
        else
        {
            scoreDisplayAdrenaline.transform.localPosition = new Vector3(376f, -65f, 1f);
            scoreDisplayAdrenaline.characterSize = 15f;
        }
        scoreDisplayAdrenaline.renderer.enabled = true;
        Hashtable table = new Hashtable();
        table.Add("time", 2);
        table.Add("delay", 2);
        table.Add("easetype", iTween.EaseType.easeInQuad);
        table.Add("from", 0f);
        table.Add("to", 1f);
        table.Add("onupdatetarget", base.gameObject);
        table.Add("onupdate", "UpdateAdrenalineBonus");
        table.Add("oncompletetarget", base.gameObject);
        table.Add("oncomplete", "FinishAdrenalineBonus");
        iTween.ValueTo(base.gameObject, table);
    }
    
    /// <summary>
    /// val runs from 0 to 1, moving the label toward (512,275,1) and shrinking its character size
    /// toward 5; at val 0.5 on iPad the size is 15.
    /// </summary>
    public void UpdateAdrenalineBonus(float val)
    {
        if (MultiResUIHandler.screenType == MultiResUIHandler.DEVICE_TYPE.IPAD)
        {
            scoreDisplayAdrenaline.transform.localPosition = Vector3.Lerp(new Vector3(496f, -97f, 1f), new Vector3(512f, 275f, 1f), val);
            scoreDisplayAdrenaline.characterSize = Mathf.Lerp(25f, 5f, val);
        }
        else
        {
            scoreDisplayAdrenaline.transform.localPosition = Vector3.Lerp(new Vector3(376f, -65f, 1f), new Vector3(512f, 275f, 1f), val);
            scoreDisplayAdrenaline.characterSize = Mathf.Lerp(15f, 5f, val);
        }
    }
    
    public void FinishAdrenalineBonus()
    {
        scoreDisplayAdrenaline.renderer.enabled = false;
    }
    
    /// <summary>
    /// The checkpoint snapshot includes adrenaline points not yet banked, so a reload keeps them.
    /// </summary>
    public void HitCheckpoint()
    {
        accumulatedToCheckpoint = totalScore;
        if (adrenalineMode)
        {
            accumulatedToCheckpoint += (int)adrenalinePoints;
        }
        checkpointLevelKills = totalLevelKills;
        checkpointComboStreak = longestComboStreak;
        SavePoints();
    }
    
    /// <summary>
    /// These keys must match the ones LoadPoints reads.
    /// </summary>
    public static void SavePoints()
    {
        P31Prefs.SetInt("AccumulatedToCheckpoint", accumulatedToCheckpoint);
        P31Prefs.SetInt("CheckpointLevelKills", checkpointLevelKills);
        P31Prefs.SetFloat("CheckpointComboStreak", checkpointComboStreak);
    }
    
    /// <summary>
    /// Any missing key falls back to zero.
    /// </summary>
    public static void LoadPoints()
    {
        accumulatedToCheckpoint = P31Prefs.GetInt("AccumulatedToCheckpoint", 0);
        checkpointLevelKills = P31Prefs.GetInt("CheckpointLevelKills", 0);
        checkpointComboStreak = P31Prefs.GetFloat("CheckpointComboStreak", 0f);
    }
    
    /// <summary>
    /// Only in scoring levels: this freezes popups and the counter, so that Update ticks the
    /// scoreboard instead. A chain still running is closed out here, because RegisterPoints only
    /// records a chain's span when a new chain starts.
    /// </summary>
    public void EndOfLevel()
    {
        if (GameObject.Find("00LevelInfo").GetComponent<LevelInfo>().usesScoring)
        {
            this.levelEnded = true;
            this.scoreboard.camera.enabled = true;
            this.scoreboard.startTime = Time.time;
            if (((this.chainLength > 1) && (lastComboKillTime > firstComboKillTime)) && ((lastComboKillTime - firstComboKillTime) > longestComboStreak))
            {
                longestComboStreak = lastComboKillTime - firstComboKillTime;
            }
        }
    }
}
