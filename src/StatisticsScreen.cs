/*
 * Fills the statistics screen's text fields from ChievoManager and UpgradeScreen totals when
 * Initialize is called.
 */
using UnityEngine;

public class StatisticsScreen : MonoBehaviour
{
    public SpriteText goldMedals;
    public SpriteText silverMedals;
    public SpriteText platinumMedals;
    public SpriteText platinumFlavor;

    public SpriteText totalDeaths;
    public SpriteText totalKills;
    public SpriteText totalDestructions;
    public SpriteText totalPoints;
	public SpriteText totalUpgrades;

    public LevelInfoGUI levelInfoGui;
	
	public void Initialize()
	{
        // Medal counts are out of 5, or out of 9 once the oil rig is available, which also shows
        // the platinum line; otherwise its label and count are blanked.
        if (GameSaveState.oilRigAvailable == false)
        {
            goldMedals.Text = ChievoManager.GetGoldMedals(levelInfoGui) + " / 5";
            silverMedals.Text = ChievoManager.GetSilverMedals(levelInfoGui) + " / 5";
            platinumMedals.Text = string.Empty;
            platinumFlavor.Text = string.Empty;
        }
        else
        {
            goldMedals.Text = ChievoManager.GetGoldMedals(levelInfoGui) + " / 9";
            silverMedals.Text = ChievoManager.GetSilverMedals(levelInfoGui) + " / 9";
            platinumMedals.Text = ChievoManager.GetPlatinumMedals(levelInfoGui) + " / 9";
            platinumFlavor.Text = "platinum medals:";
        }

        // The "0,0" format adds group separators and pads to at least two digits, so 1234 shows as
        // 1,234 and 7 as 07.
        totalDeaths.Text = string.Format("{0:0,0}",ChievoManager.statsLifetimePlayerDeaths);
        totalKills.Text = string.Format("{0:0,0}",ChievoManager.GetTotalKills());
        totalDestructions.Text = string.Format("{0:0,0}",ChievoManager.statsLifetimePropsKilled);
        totalPoints.Text = string.Format("{0:0,0}",ChievoManager.statsLifetimePoints);
        totalUpgrades.Text = UpgradeScreen.ChievosProgression() + " / 80";
	}
}
