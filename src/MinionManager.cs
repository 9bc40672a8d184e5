using UnityEngine;
using System.Collections;

/// <summary>
/// Pools three enemy kinds with matching corpses, created once in Awake and parked at fixed far-off
/// spots, then reused instead of destroyed.
/// </summary>
public class MinionManager : MonoBehaviour {
	
	private Transform sid;
	
	public enum ObjectType{minion, minionCorpse, rocket, rocketCorpse, chaingunner, chaingunnerCorpse};
	
	public GameObject minionPrefab;
	public GameObject deadMinionPrefab;
	
	public GameObject rocketMinionPrefab;
	public GameObject deadRocketPrefab;

	public GameObject chaingunMinionPrefab;
	public GameObject deadChaingunPrefab;
	
	private GameObject[] minionBuffer, bodyBuffer, rocketMinionBuffer, rocketMinionBodyBuffer, chaingunMinionBuffer, chaingunBodyBuffer;
	private float lastTalkTime;
	private GameObject[] activeMinions;
	public int numberActive;
	bool talkyTime;
	
	public int maxMinionCount = 10;
	public int maxRocketMinionCount = 5;
	public int maxChaingunCount = 2;
	float timeTilTalk = 10;
	public int soundRange = 10000;
	
	void Update () {

		// Talking happens only after timeTilTalk seconds have passed since the last call, and only
		// once at least one unit has been handed out.
		if(Time.time > lastTalkTime + timeTilTalk && numberActive >= 1)
		{
			float distToPlayer = Mathf.Infinity;
			int index = 0;
			//Go through and count all active minions and put them in a array together
			for(int i = 0; i < minionBuffer.Length; i++)
			{
				if(!minionBuffer[i])
				{
					continue;
				}
				
				distToPlayer = Mathf.Infinity;
				if(minionBuffer[i].GetComponent<MinionAI>().isActive)
				{
					distToPlayer = minionBuffer[i].GetComponent<MinionAI>().GetDistToPlayer();
				}
				
				//only put minions that are within reach in the array and not further off
				if(distToPlayer <= soundRange)
				{
					// activeMinions is sized in Start to the basic plus rocket pools, and only
					// those two pools are gathered here, so index stays in bounds.
					activeMinions[index] = minionBuffer[i];
					index++;
				}
			}
			
			distToPlayer = Mathf.Infinity;
			
			for(int i = 0; i < rocketMinionBuffer.Length; i++)
			{
				if(!rocketMinionBuffer[i])
				{
					continue;
				}
				
				distToPlayer = Mathf.Infinity;
				if(rocketMinionBuffer[i].GetComponent<MinionAI>().isActive)
				{
					distToPlayer = rocketMinionBuffer[i].GetComponent<MinionAI>().GetDistToPlayer();
				}
				
				if(distToPlayer <= soundRange)
				{
					activeMinions[index] = rocketMinionBuffer[i];
					index++;
				}
			}
			
			// The integer overload of Random.Range excludes the upper bound, so the next pause is
			// 5 to 19 whole seconds.
			timeTilTalk = Random.Range(5,20);
			lastTalkTime = Time.time;
			// Callouts run in a coroutine so they can be spread over several frames; only the index
			// units gathered this pass can be picked.
			if(index > 0)
				StartCoroutine(ActivateMatingCall(index));
			
		}
	}
	
	
	IEnumerator ActivateMatingCall(int inRange)
	{
		// At most three units talk per call, or fewer when fewer are in range.
		int maxToTalk = 3;
		
		if(inRange < maxToTalk)
		{
			maxToTalk = inRange;
		}
		//generate a number of minions to talk
		int numberToTalk = Random.Range(1,maxToTalk + 1);
		
		//create array to hold minions that have already talked
		int[] talkedAlready = new int[numberToTalk];
		
		int numberTalked = 0;
		
		//pause between minion talks
		float timeBetweenTalks = 0.5f;
		// Setting this to now makes the first speaker wait timeBetweenTalks too.
		float lastSpeaky = Time.time;
		
		while(numberTalked < numberToTalk)
		{
			
			//Wait until talk time
			while(Time.time < lastSpeaky + timeBetweenTalks)
			{
				yield return 0;
			}
			
			//determines whether we already selected this minion
			bool invalidSelection = true;
			
			int minionToTalk = 0;
			//Cycle through until a valid minion is chosen
			while(invalidSelection)
			{
				// The upper bound is excluded, so the pick is always one of the units gathered
				// this pass.
				minionToTalk = Random.Range(0,inRange);
				bool invalid = false;
				
				//cycle through the minions that have already talked in this call
				for(int i = 0; i < numberTalked; i++)
				{	//determine whether this selection is invalid
					if(minionToTalk == talkedAlready[i])
					{
						invalid = true;
					}
				}
				if(!invalid)
				{
					invalidSelection = false;
				}
			}
			//Call that minion
			if(activeMinions[minionToTalk])
			{
				activeMinions[minionToTalk].GetComponent<MinionAI>().MatingCall();
				//here's a list of ones we've talked to!
				talkedAlready[numberTalked] = minionToTalk;
			}
			else
			{
				Muse.Log("broke! " + minionToTalk);
			}
			
			//used for loops
			numberTalked++;
			
			//preps for the next selection
			lastSpeaky = Time.time;
		}
		yield return 0;
	}
	
	/// <summary>
	/// Start runs after Awake, so the buffers already exist when activeMinions is sized here.
	/// </summary>
	void Start () {
		//Control to Sid
		sid = GameObject.Find("Player").transform;
		
		int numberOfMinions = minionBuffer.Length + rocketMinionBuffer.Length;
		activeMinions = new GameObject[numberOfMinions];
		for(int i  = 0; i < activeMinions.Length; i++)
		{
			activeMinions[i] = null;
		}
	}
	
	void Awake () {
		//minion arrays
		minionBuffer = new GameObject[maxMinionCount];
		bodyBuffer = new GameObject[maxMinionCount];
		rocketMinionBodyBuffer = new GameObject[maxRocketMinionCount];
		rocketMinionBuffer = new GameObject[maxRocketMinionCount];
		chaingunMinionBuffer = new GameObject[maxChaingunCount];
		chaingunBodyBuffer = new GameObject[maxChaingunCount];
		
		//Load minions
		for (int i = 0; i < maxMinionCount; i++) {
			//spawns minion and corpses and sets them off into the distance
			minionBuffer[i] = (GameObject)Instantiate(minionPrefab,new Vector3(888+2*i,888+2*i,888+2*i), Quaternion.identity);
			// Parenting to the manager keeps every pooled object under one transform.
			minionBuffer[i].transform.parent = transform;
			// The husk index links a unit to the corpse in the same slot and to its park position
			// in ResetBody.
			minionBuffer[i].GetComponent<MinionAI>().SetHuskIndex(i);
			
			//Adds damage and health depending on the difficulty
			if(ChievoManager.gameDifficulty != ChievoManager.Difficulty.Normal)
			{
				HPCharacter hpCharacter = minionBuffer[i].GetComponent("HPCharacter") as HPCharacter;
				// The difficulty enum value is used as an integer multiplier. For example, a value
				// of 2 turns 100 max health into 200. Health is then refilled to the new maximum.
				// Only basic minions are scaled here.
				hpCharacter.maxHealth *= (int) ChievoManager.gameDifficulty;
				hpCharacter.health = hpCharacter.maxHealth;
				minionBuffer[i].GetComponent<MinionAI>().baseDamage *= (int) ChievoManager.gameDifficulty;
			}
			
			// A corpse parks one unit further along each axis than its minion, and slots step by
			// two. Living and dead positions therefore never coincide: index 3 gives 894 for the
			// minion and 895 for the corpse.
			bodyBuffer[i] = (GameObject)Instantiate(deadMinionPrefab,new Vector3(889+2*i,889+2*i,889+2*i), Quaternion.identity);
			bodyBuffer[i].transform.parent = transform;
			bodyBuffer[i].GetComponent<CharacterHusk>().SetHuskIndex(i);
		}

		//Load rocket minions
		for (int i = 0; i < maxRocketMinionCount; i++) {
			
			// Rocket and chaingun pools start at separate bases, 1212 and 1666, so their slots do
			// not overlap the basic pool's slots.
			rocketMinionBuffer[i] = (GameObject)Instantiate(rocketMinionPrefab,new Vector3(1212+2*i,1212+2*i,1212+2*i), Quaternion.identity);
			rocketMinionBodyBuffer[i] = (GameObject)Instantiate(deadRocketPrefab,new Vector3(1213+2*i,1213+2*i,1213+2*i), Quaternion.identity);
			
			rocketMinionBuffer[i].GetComponent<MinionAI>().SetHuskIndex(i);
			rocketMinionBodyBuffer[i].transform.parent = transform;
			rocketMinionBuffer[i].transform.parent = transform;
			rocketMinionBodyBuffer[i].GetComponent<CharacterHusk>().SetHuskIndex(i);
			
		}
		
		//Do the same for chaingunners
		for (int i = 0; i < maxChaingunCount; i++) {
			
			chaingunMinionBuffer[i] = (GameObject)Instantiate(chaingunMinionPrefab,new Vector3(1666+2*i,1666+2*i,1666+2*i), Quaternion.identity);
			chaingunBodyBuffer[i] = (GameObject)Instantiate(deadChaingunPrefab,new Vector3(1667+2*i,1667+2*i,1667+2*i), Quaternion.identity);
			
			chaingunMinionBuffer[i].GetComponent<MinionAI>().SetHuskIndex(i);
			chaingunBodyBuffer[i].transform.parent = transform;
			chaingunMinionBuffer[i].transform.parent = transform;
			chaingunBodyBuffer[i].GetComponent<CharacterHusk>().SetHuskIndex(i);
			
		}
		
	}

	/// <summary>
	/// Returns the first inactive unit of the requested kind, or null when that pool is exhausted.
	/// Any type other than the basic or rocket prefab is served from the chaingunner pool. Each
	/// hand-out raises numberActive.
	/// </summary>
	public GameObject SpawnMinion( GameObject type, Vector3 startPos , Vector3 startRot) {
		//See if this is the minion prefab we want
		if(type == minionPrefab){
			//returns the first inactive minion in the buffer
			for(int i = 0; i < minionBuffer.Length; i++){
				if( !minionBuffer[i].GetComponent<MinionAI>().isActive ){
					numberActive++;
					return minionBuffer[i];
				}
			}
		}
		else if(type == rocketMinionPrefab){
			for(int i = 0; i < rocketMinionBuffer.Length; i++){
				if( !rocketMinionBuffer[i].GetComponent<MinionAI>().isActive ){
					numberActive++;
					return rocketMinionBuffer[i];
				}
			}
		}
		else{
			for(int i = 0; i < chaingunMinionBuffer.Length; i++){
                if( !chaingunMinionBuffer[i].GetComponent<MinionAI>().isActive ){
					numberActive++;
                    return chaingunMinionBuffer[i];
				}
			}
		}
		
		//didn't find an inactive minion
		return null;
	}
	
	/// <summary>
	/// Places and returns the first unused corpse of the requested kind, or null when all are in
	/// use. Unknown types fall through to the chaingunner corpses.
	/// </summary>
	public GameObject SpawnBody( GameObject type, Vector3 startPos , Quaternion rot) {
		//See if this is the minion prefab we want
		if(type == deadMinionPrefab){
			//returns the first inactive minion in the buffer
			for(int i = 0; i < bodyBuffer.Length; i++){
				
				if( !bodyBuffer[i].GetComponent<CharacterHusk>().isActive ){
					bodyBuffer[i].GetComponent<CharacterHusk>().SpawnBody(startPos, rot);
					return bodyBuffer[i];
				}
			}
		}
		
		else if(type == deadRocketPrefab){
			//returns the first inactive minion in the buffer
			for(int i = 0; i < rocketMinionBodyBuffer.Length; i++){
				
				if( !rocketMinionBodyBuffer[i].GetComponent<CharacterHusk>().isActive ){
					rocketMinionBodyBuffer[i].GetComponent<CharacterHusk>().SpawnBody(startPos, rot);
					return rocketMinionBodyBuffer[i];
				}
			}
		}
		else{
			//returns the first inactive minion in the buffer
			for(int i = 0; i < chaingunBodyBuffer.Length; i++){
                if( !chaingunBodyBuffer[i].GetComponent<CharacterHusk>().isActive ){
                    chaingunBodyBuffer[i].GetComponent<CharacterHusk>().SpawnBody(startPos, rot);
                    return chaingunBodyBuffer[i];
				}
			}
		}
		//didn't find an inactive minion
		return null;
	}
	
	/// <summary>
	/// These positions must match the ones used in Awake so that an object returns to its own
	/// parking slot.
	/// </summary>
	public void ResetBody(Transform trans, ObjectType type, int index)
	{
		//sets the body out into the distance
		if(type == ObjectType.minion)
		{
			trans.position = new Vector3(888+2*index,888+2*index,888+2*index);
		}
		if(type == ObjectType.rocket)
		{
			trans.position = new Vector3(1212+2*index,1212+2*index,1212+2*index);
		}
		if(type == ObjectType.minionCorpse)
		{
			trans.position = new Vector3(889+2*index,889+2*index,889+2*index);
		}
		if(type == ObjectType.rocketCorpse)
		{
			trans.position = new Vector3(1213+2*index,1213+2*index,1213+2*index);
		}
		if(type == ObjectType.chaingunner)
		{
			trans.position = new Vector3(1666+2*index,1666+2*index,1666+2*index);
		}
		if(type == ObjectType.chaingunnerCorpse)
		{
			trans.position = new Vector3(1667+2*index,1667+2*index,1667+2*index);
		}
	}

	//Tell any active minion husks to reset, ideally used for level changes
	void ResetAllActive(){
		foreach(GameObject minion in minionBuffer){
			if(minion.GetComponent<MinionAI>().isActive)
				minion.GetComponent<MinionAI>().ResetMinion();
		}
		foreach(GameObject rocketMinion in rocketMinionBuffer){
			if(rocketMinion.GetComponent<MinionAI>().isActive)
				rocketMinion.GetComponent<MinionAI>().ResetMinion();
		}
		foreach(GameObject chaingunMinion in chaingunMinionBuffer){
			if(chaingunMinion.GetComponent<MinionAI>().isActive)
				chaingunMinion.GetComponent<MinionAI>().ResetMinion();
		}

		// The counter is zeroed here, since ResetMinion does not lower it.
		numberActive = 0;
	}

	//Tell the basic minions to stop shooting if Sid is dead
	public void SidIsDead(){
		foreach(GameObject minion in minionBuffer){
			if(minion.GetComponent<MinionAI>().isActive)
				minion.GetComponent<MinionAI>().StopFuckingShooting();
		}
	}

	/// <summary>
	/// Checks every pooled unit, including parked ones, so a point near the parking area can report
	/// true.
	/// </summary>
	public bool AreMinionsNearPoint(Vector3 point, float distance){
		foreach(GameObject minion in minionBuffer){
            if (Vector3.Distance(point,minion.transform.position) <= distance )
            {
                return true;
            }
        }
		foreach(GameObject minion in rocketMinionBuffer){
            if (Vector3.Distance(point,minion.transform.position) <= distance )
            {
                return true;
            }
        }
		foreach(GameObject minion in chaingunMinionBuffer){
            if (Vector3.Distance(point,minion.transform.position) <= distance )
            {
                return true;
            }
        }
        return false;
    }
}
