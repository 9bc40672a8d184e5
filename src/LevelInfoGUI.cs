/*
 * Shows the details of one level: its name, scrolling postcard banner, medal goals, best score
 * with the medal it earned, and up to three leaderboard entries. Initialize fills every field from
 * levelInfos for the chosen level. Update then keeps a back-and-forth banner scroll going through
 * iTween, using a flag that DoneScrolling sets when each tween ends. CleanUp stops the scroll and
 * releases the postcard. LevelInfoSelect fades the camera and loads the level one second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelInfoGUI : MonoBehaviour
{
	/// <summary>
	/// Per-level data edited in the inspector; levels with usesScoring off show no goals, medals or
	/// leaderboard.
	/// </summary>
	[System.Serializable]
	public class LevelInfoMeta
	{
		public int silverGoal;
		public int goldGoal;
		public int platinumGoal;
		public string properName;
		public string fileName;
		public string gameCenterId;
		public string openFeintId;
		public bool usesScoring = true;
	}
	
	/// <summary>
	/// Indexed directly by currentLevel, so entry N describes level N.
	/// </summary>
	public LevelInfoMeta[] levelInfos;
	
	public Transform medalBox;
	public Transform leaderboardBox;
	public Renderer levelBanner;
	public SpriteText levelNameText, playersText, playersScores, currentMedalText, goalS, goalG, goalP, highScore;
	
	public Renderer bronzeMedal, silverMedal, goldMedal, platinumMedal;
	public Material postcardDummy;
	
	/// <summary>
	/// Update starts a new tween only while this is true; DoneScrolling sets it back when the tween
	/// ends.
	/// </summary>
	bool iTweenOperationFinished = true;
	bool isScrollingRight = true;
	
	string scoreAttemptCategory = string.Empty;
	
	public int currentLevel = 0;
	
	public void Initialize( int level )
	{
		currentLevel = level;
		bronzeMedal.enabled = false;
		silverMedal.enabled = false;
		goldMedal.enabled = false;
		platinumMedal.enabled = false;
		levelNameText.Text = levelInfos[currentLevel].properName;
		// The postcard material is found by level number, so level 3 loads "levelpostcard3".
		levelBanner.material = Resources.Load( "LevelPostcards/Materials/levelpostcard" + currentLevel.ToString(), typeof( Material ) ) as Material;
		if( levelInfos[currentLevel].usesScoring )
		{
			// The "0,0" format adds group separators, so 12500 shows as "12,500".
			goalS.Text = string.Format( "{0:0,0}", levelInfos[currentLevel].silverGoal );
			goalG.Text = string.Format( "{0:0,0}", levelInfos[currentLevel].goldGoal );
			if( GameSaveState.oilRigAvailable )
				goalP.Text = string.Format( "{0:0,0}", levelInfos[currentLevel].platinumGoal );
			else
				goalP.Text = string.Empty;
			int highscore = ChievoManager.topLevelScore[currentLevel];
			highScore.Text = string.Format( "{0:0,0}", highscore );
			// Goals are checked from highest to lowest, so the best medal reached wins. Platinum
			// counts only when the oil rig is available. With goals 1000/2000/3000, a score of
			// 2500 gives gold, and 500 gives bronze.
			if( highscore >= levelInfos[currentLevel].platinumGoal && GameSaveState.oilRigAvailable )
			{
				currentMedalText.Text = "platinum";
				platinumMedal.enabled = true;
			}
			else if( highscore >= levelInfos[currentLevel].goldGoal )
			{
				currentMedalText.Text = "gold";
				goldMedal.enabled = true;
			}
			else if( highscore >= levelInfos[currentLevel].silverGoal )
			{
				currentMedalText.Text = "silver";
				silverMedal.enabled = true;
			}
			else
			{
				currentMedalText.Text = "bronze";
				bronzeMedal.enabled = true;
			}
		}
		else
		{
			currentMedalText.Text = string.Empty;
			goalS.Text = string.Empty;
			goalG.Text = string.Empty;
			goalP.Text = string.Empty;
			highScore.Text = "n/a";
		}
		
		if( levelInfos[currentLevel].usesScoring )
		{
			playersText.Text = "\n              ...loading...";
			playersScores.Text = string.Empty;
			
			// A null result means there is no leaderboard data; otherwise the list is shown right
			// away.
			List<GameCenterScore> ofScores = OpenFeintController.RetrieveLeaderboardScores( levelInfos[currentLevel].openFeintId );
			if( ofScores != null )
				GameCenterManager_scoresLoaded( ofScores );
			else
				playersText.Text = "\n           no leaderboard data found!";
		}
		else
		{
			playersText.Text = string.Empty;
			playersScores.Text = string.Empty;
		}
	}
	
	void GameCenterManager_scoresLoaded( List<GameCenterScore> scores )
	{
		if( scores.Count > 0 )
		{
			Muse.Log( "score count: " + scores.Count );
			foreach( GameCenterScore score in scores )
				Muse.Log( score.alias + " " + score.date );
			
			// Sorts from highest to lowest value, so the first entries are the top players.
			scores.Sort( ( s1, s2 ) => s2.value.CompareTo( s1.value ) );
			
			foreach( GameCenterScore score in scores )
				Muse.Log( score.alias + " " + score.value );
			
			// Shows at most the top three scores.
			int count = scores.Count > 2 ? 3 : scores.Count;
			if( count == 0 )
			{
				playersText.Text = "\n           no leaderboard data found!";
				return;
			}
			string namesText = string.Empty;
			string scoresText = string.Empty;
			for( int i = 0; i < count; i++ )
			{
				// Names and scores build two matching columns, one line per rank.
				namesText += ( "#" + (i+1).ToString() + " " + scores[i].alias + ":\n" );
				scoresText += ( string.Format( "{0:0,0}", scores[i].value ) + "\n" );
			}
			
			playersText.Text = namesText;
			playersScores.Text = scoresText;
		}
		else
		{
			playersText.Text = "\n           no scores registered!";
		}
	}
	
	public void CleanUp()
	{
		// Stops any running tween and puts the dummy material back before unloading, so the loaded
		// postcard is no longer in use and can be freed. The flags are reset so the next Update
		// starts a fresh scroll to the right.
		iTween.Stop( gameObject );
		levelBanner.material = postcardDummy;
		Resources.UnloadUnusedAssets();
		iTweenOperationFinished = true;
		isScrollingRight = true;
	}
	
	/// <summary>
	/// Each tween waits 1.5 s, then runs for 18 s between offsets 0 and 0.5. The direction
	/// alternates each time, so the banner ping-pongs.
	/// </summary>
	void Update()
	{
		if( iTweenOperationFinished )
		{
			Hashtable args = new Hashtable();
			args.Add( "time", 18 );
			args.Add( "delay", 1.5f );
			args.Add( "easetype", iTween.EaseType.easeInOutQuad );
			args.Add( "onupdate", "UpdateScrolling" );
			args.Add( "onupdatetarget", gameObject );
			args.Add( "oncomplete", "DoneScrolling" );
			args.Add( "oncompletetarget", gameObject );
			if( isScrollingRight )
			{
				args.Add( "from", 0 );
				args.Add( "to", 0.5f );
			}
			else
			{
				args.Add( "from", 0.5f );
				args.Add( "to", 0 );
			}
			
			// The direction is flipped after the range is chosen, so the next tween reverses this
			// one.
			isScrollingRight = !isScrollingRight;
			
			iTween.ValueTo( gameObject, args );
			iTweenOperationFinished = false;
		}
	}
	
	public void UpdateScrolling( float val )
	{
		// Moves the banner texture sideways by the tweened amount.
		levelBanner.material.SetTextureOffset( "_MainTex", new Vector2( val, 0 ) );
	}
	
	public void DoneScrolling()
	{
		iTweenOperationFinished = true;
	}
	
	public void ViewGlobalButton()
	{
		if( levelInfos[currentLevel].usesScoring )
		{
			//need a different leaderboard for global scores!
			GameCenterBinding.showLeaderboardWithTimeScopeAndCategory( GameCenterLeaderboardTimeScope.AllTime, levelInfos[currentLevel].gameCenterId + "2" );
			
			//open feint
			OpenFeintController.ViewLeaderboard( levelInfos[currentLevel].openFeintId );
		}
	}
	
	public void LevelInfoSelect()
	{
		//this avoids the interference betwen tweening post cards and camera
		((JalvazoGUI)transform.parent.GetComponent(typeof(JalvazoGUI))).uiManager.enabled = false;
		
		// The one-second fade matches the one-second Invoke delay, so the level loads once the
		// screen is fully faded.
		iTween.CameraFadeTo( 1f, 1f );
		Invoke( "ActuallyLoadLevel", 1f );
	}
	
	void ActuallyLoadLevel()
	{
		// Stops the banner tween before the level changes.
		iTweenOperationFinished = true;
		iTween.Stop( gameObject );
		
		GameSaveState.inStoryMode = false;
		GameSaveState.lastCheckpoint = -1;
		LevelTransition.LoadLevel( levelInfos[currentLevel].fileName );
	}
}
