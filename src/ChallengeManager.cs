using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

public class ChallengeManager : MonoBehaviour 
{
    public const string challengeStatusPlayerPrefKey        = "ChallengeMgr.challengeStatus";
    
    public const string RESOURCES_FOLDER                 = "Assets/Resources/"; //file location for this version of unity
    public const string XML_PATH            = "Challenges/XML/"; //file location for this version of unity
    public const string XML_EXTENSION       = ".xml";
    public const string CHALLENGES_FILE_NAME = "challenges";    
       
    public enum ChallengeType
    {
        FireShotsWithWeapon = 0, // how many shots?
        KillUnitType,            // how many kills?
        KillsWithWeapon,         // how many kills with weapon?
        TotalKills,              // how many kills?
        SaveHumans,              // how many saved
        SurviveForTime,          // time survived
        DestroyWindows,          // how many windows
        DestroyBuildings,        // how many buildings
        FireShotsWithWeaponSingleLevel, // how many shots (all shots counted for that level only), with argument for which weapon
        KillUnitTypeSingleLevel,        // how many kills (on a single level only), with argument for unit
        KillsWithWeaponSingleLevel,     // how many kills with weapon (on a single level only), with argument for weapon
        TotalKillsSingleLevel,          // how many kills total on  a single level only),with argument for total kills
        SaveHumansSingleLevel,          // how many saves in a single leevle only), with argument for total saves
        NoMoreChallenges,        // default challenge that is returned when there are no more challenges left
        NumChallengeTypes
    }

    
    int highestChallenge;           // index in the list for the highest challenge
    int[] currentChallenges;        // which challenges we're currently doing
    int[] previousChallenges;        // what the last iteration of the challenge's index was
    int numCurrentChallenges = 3;   // how many challenges are we currently able to do
    string highestChallengePlayerPrefsKey = "ChallengeMgr.highestChallenge";
    string[] currChallengePlayerPrefKeys = new string[]{"ChallengeMgr.challengeOne", "ChallengeMgr.challengeTwo", "ChallengeMgr.challengeThree"};
	
    public List<Challenge> challenges;   // the list of every challenge    
    
    public bool bVisual = true; // are we displaying the challenges - only true on the main menu

    SpriteText[] currChallengeText;            // the gameObject of the current challenge text
    UIStateToggleBtn[] currChallengeCheck;            // the gameObject of the current challenge check
    SpriteText[] currChallengeReward;            // the gameObject of the current challenge check
    
    int totalCashAwardedForThisLevel;
    int totalMedalsAwardedForThisLevel;
    ScoreManager scoreManagerScript;
    public bool bDoAddOnScore = false; // do call AddOnScore on Start, might have already been called by calling class
    
    public int NumChallenges
    {
        get { return numCurrentChallenges; }
        set { numCurrentChallenges = value; }
    }
           
	
    public void SaveChallengesXML()
    {     
        // Writes UTF-16 to the project's Resources folder. This path exists only in the editor.
        XmlTextWriter writer = new XmlTextWriter(File.Create( RESOURCES_FOLDER + XML_PATH + CHALLENGES_FILE_NAME + XML_EXTENSION ),Encoding.Unicode);
        writer.WriteStartDocument();
        writer.WriteWhitespace("\n");
        writer.WriteStartElement("Challenges");       
        
        foreach(Challenge ann in challenges)
        {
            ann.WriteChallenge(writer);        
        }
        
        writer.WriteWhitespace("\n");
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Close();
    }
    
    public void LoadChallengesXML()
    {
        // clear out the current challenges!
        challenges.Clear();
        
        // open from the TextAsset. We can't use non-casted values since the editor will complain
        TextAsset asset = Resources.Load(XML_PATH + CHALLENGES_FILE_NAME) as TextAsset;


        // A missing asset creates an empty file and returns early, so GameManager is not told
        // about any challenges.
        if( asset == null )
        {  
            Debug.LogWarning("Challenges text asset is null - creating a new file...");
            FileStream fs = File.Create( RESOURCES_FOLDER + XML_PATH + CHALLENGES_FILE_NAME + XML_EXTENSION );
            fs.Close();
            return;
        }
        
        XmlTextReader xml;
        FileStream stream = null;
        // In play mode the bundled resource text is parsed. In the editor the source file is read
        // from disk, so edits show before reimport.
        if( Application.isPlaying )
            xml = new XmlTextReader( new StringReader( asset.text ) );
        else
        {
            stream = File.OpenRead( RESOURCES_FOLDER + XML_PATH + CHALLENGES_FILE_NAME + XML_EXTENSION );
            xml = new XmlTextReader( stream );
        }
        // No resolver is set, so external DTD or entity references in the file are not fetched.
        xml.XmlResolver = null;
        
        try{
        while (xml.Read())
        {            
            Challenge ann=null;
            if(xml.Name == "Challenges")
            {
                continue;
            }
            else if(xml.Name == "Challenge")
            {
                 ann = new Challenge();
                 ann.LoadChallengeXML(xml);
                 ann.updateDescription();
                 challenges.Add(ann);
            }                
        }
        
        // If Read throws, the reader and file stream are left open and challenges keeps whatever
        // was parsed before the error.
        xml.Close();
        
        } catch (System.Exception ex)
        {
            Debug.LogWarning("Exception caught when trying to read Challenges XML file. Probably empty XML file... Error:\n" + ex.Message);
        }
        
        if( GameManager.Instance != null )
            GameManager.Instance.AllChallengesLoaded(challenges);
    }
    
    /// <summary>
    /// Gets the player prefs or iCloud integer value associated with the key that has the highest value. Whichever one you are currently using as your master. 
    /// This will be used for things like highest score, highest level completed, and others
    /// </summary>
    /// <param name="playerPrefsKey">The PlayerPrefs or iCloud key we are trying to get.</param>
    /// <returns>The highest integer among PlayerPrefs or iCloud key you've given</returns>
    int UpdateBestValueFromiCloudOrPlayerPrefs( string playerPrefsKey )
    {
        // first, get PlayerPrefs value and iCloud value
        int pPrefs = PlayerPrefs.GetInt( playerPrefsKey, 0 );
        int iCloud = iCloudBinding.intForKey( playerPrefsKey );
        int result = Mathf.Max( pPrefs, iCloud );
        
        // now, save back to iCloud and PlayerPrefs
        Util.SetPlayerPrefsAndiCloudValueInt( playerPrefsKey, result );
        
        // return result
        return result;
    }
    
    /// <summary>
    /// Erases all playerprefs associated with our challenges. This includes restarting all challenges and rolling back to challenge 1
    /// </summary>
    public void EraseProgress()
    {
        // Nothing is deleted unless the local highest key exists, so cloud-only data is left in
        // place.
        if( PlayerPrefs.HasKey( highestChallengePlayerPrefsKey ) )
        {
            Util.DeletePlayerPrefsAndiCloudKey( highestChallengePlayerPrefsKey ); 
        
            for(int i = 0; i < numCurrentChallenges; i++)
            {
                Util.DeletePlayerPrefsAndiCloudKey( currChallengePlayerPrefKeys[i] );
            }
            
            for(int i = 0; i < challenges.Count; i++)
            {
                string key = challengeStatusPlayerPrefKey + i.ToString();
                Util.DeletePlayerPrefsAndiCloudKey( key );
            }
        }
    }
    
    /// <summary>
    /// Saves the current challenges (indices in the giant challenges list) using the PlayerPref system. Also uses iCloud binding utilities (If possible)
    /// </summary>
    void saveCurrentChallengesIdxToPlayerPrefs()
    {
        Util.SetPlayerPrefsAndiCloudValueInt( highestChallengePlayerPrefsKey, highestChallenge );
        
        for(int i = 0; i < numCurrentChallenges; i++)
        {
            Util.SetPlayerPrefsAndiCloudValueInt( currChallengePlayerPrefKeys[i], currentChallenges[i] );
        }
        
        for(int i = 0; i < challenges.Count; i++)
        {
            string key = challengeStatusPlayerPrefKey + i.ToString();
            Util.SetPlayerPrefsAndiCloudValueInt( key, challenges[i].GetStatus() );
        }
    }
    
    /// <summary>
    /// Loads the challenges from the playerpref system and, if available, from the iCloud system
    /// </summary>
    void loadCurrentChallenges()
    {
        // def is never read.
        int[] def = new int[2]{100, 0};
        LoadChallengesXML();  // load this list from the XML file
        
        // the last one should always be the NoMoreChallenges challenge, regardless of the list in the XML file. 
        // If this changes, feel free to remove these lines.  
        Challenge c = new Challenge();
        c.type = ChallengeType.NoMoreChallenges;
        c.args = null;
        c.updateDescription();
        challenges.Add( c );
        
        // first, check whether the key exists. If it doesn't, this is the first time
        // this has ever been set. Initialize all challenges not as unlocked/mastered (ie set status to 0)
        // and set the current challenges to start with the first number.
        if( !PlayerPrefs.HasKey( highestChallengePlayerPrefsKey ) )
        {
            // On first run, slots 0..2 hold challenges 0..2, and the highest index handed out is
            // 2.
            highestChallenge = (numCurrentChallenges - 1);
            for(int i = 0; i < numCurrentChallenges; i++)
            {
                // currentChallenges is just going to be an array of the top few
                // examples of the challenges list. This allows next up challenges to be sequential
                currentChallenges[i] = i;
                previousChallenges[i] = i;
            }
            
            for(int i = 0; i < challenges.Count; i++)
            {
                challenges[i].SetStatus(0);
            }
            
            // save this state back to the PlayerPrefs and iCloud
            saveCurrentChallengesIdxToPlayerPrefs();
        }
        // otherwise, assume all keys exist. This will load the values from the 
        // PlayerPrefs system and load the challenges we currently are tracking
        else
        {
            // For each key the larger of the local and cloud values wins and is written back to
            // both, so progress never goes down during a sync.
            highestChallenge = UpdateBestValueFromiCloudOrPlayerPrefs( highestChallengePlayerPrefsKey );
            for(int i = 0; i < numCurrentChallenges; i++)
            {
                // Slot indices are read from PlayerPrefs only, not merged with the cloud copy the
                // way status is.
                currentChallenges[i] = PlayerPrefs.GetInt( currChallengePlayerPrefKeys[i] );
                previousChallenges[i] = currentChallenges[i];
            }
            
            for(int i = 0; i < challenges.Count; i++)
            {
                string key = challengeStatusPlayerPrefKey + i.ToString();
                challenges[i].SetStatus( UpdateBestValueFromiCloudOrPlayerPrefs( key ) );
            }

            // now that we've passed, check each included challenge to see if you should 
            // get the next one
            for( int i = 0; i < numCurrentChallenges; i++ )
            {
                // A current challenge already at or past its target, for instance after a cloud
                // value raised its status, is replaced at once. The i-- recheck repeats until slot
                // i holds an unfinished challenge or the terminal entry. The terminal entry has
                // null args, so it is never treated as finished here.
                if( challenges[currentChallenges[i]].args != null && challenges[currentChallenges[i]].GetStatus() >= challenges[currentChallenges[i]].args[0] )
                {
                    Debug.Log("You have finished this challenge via iCloud - getting the next challenge! i = " + i + ".");
                    SelectNextChallenge( i, false );
                    // Stepping back re-examines the same slot, because the replacement may also be
                    // finished already.
                    i--; // check the next challenge again, in case we skipped some!
                }
            }            
        }
    }    

    /// <summary>
    /// Gets the idx-th challenge
    /// </summary>
    /// <param name="idx">
    /// The index of the challenge to retrieve A <see cref="System.Int32"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.Int32"/>
    /// </returns>
    public int GetChallenge(int idx)
    {
        return currentChallenges[idx];
    }
    
    /// <summary>
    /// Gets the idx-th challenge description
    /// </summary>
    /// <param name="idx">
    /// The index of the challenge to retrieve A <see cref="System.Int32"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.String"/>
    /// </returns>
    public string GetChallengeDescription(int idx)
    {
        return challenges[GetChallenge(idx)].GetChallengeDesc();
    }
    
    void UpdateCurrChallengeDesc(int idx)
    {
        int currChallenge = currentChallenges[idx];
        challenges[currChallenge].updateDescription();
        
        
        if(bVisual)
        {
            // if we haven't updated yet, our new data is challenges[currentChallenges]. When we switch from the new data to the
            // old, we'll set the check to complete and then update it to the new challenge status at the same time
            if(previousChallenges[idx] == currentChallenges[idx])
            {
                currChallengeText[idx].Text = challenges[currChallenge].GetChallengeDesc();
                if(currChallengeCheck[idx] != null)
                {
                    currChallengeCheck[idx].SetState(challenges[currChallenge].IsComplete()?1:0);
                    if(currChallengeReward[idx] != null && challenges[currChallenge].IsComplete())
                    {
                        currChallengeReward[idx].gameObject.SetActiveRecursively(true);
                        currChallengeReward[idx].Text = "+" + challenges[currChallenge].rewardAmount;
                    }
                    else
                    {
                        // This line is reached when the reward label is null but a check exists,
                        // and it assumes the reward object is present.
                        currChallengeReward[idx].gameObject.SetActiveRecursively(false);
                    }
                }
            }
            else
            {
                // update the previous index to reflect the status at this time
                challenges[previousChallenges[idx]].updateDescription();
                
                currChallengeText[idx].Text = challenges[previousChallenges[idx]].GetChallengeDesc();
                if(currChallengeCheck[idx] != null)
                {
                    currChallengeCheck[idx].SetState(challenges[previousChallenges[idx]].IsComplete()?1:0);
                    if(currChallengeReward[idx] != null && challenges[previousChallenges[idx]].IsComplete())
                    {
                        currChallengeReward[idx].gameObject.SetActiveRecursively(true);
                        currChallengeReward[idx].Text = "+" + challenges[previousChallenges[idx]].rewardAmount;
                    }
                    else
                    {
                        currChallengeReward[idx].gameObject.SetActiveRecursively(false);
                    }
                }
            }
        }
    }
        
    void UpdateCurrChallengeTexts ()
    {
        for(int i = 0; i < numCurrentChallenges; i++)
        {
            UpdateCurrChallengeDesc(i);
        }
    }
    
    // Use this for initialization
	void Start () 
    {
        totalCashAwardedForThisLevel = 0;
        totalMedalsAwardedForThisLevel = 0;
        
        // These arrays must be sized before loadCurrentChallenges writes into them. Setting
        // NumChallenges after Start leaves them the wrong size, and more than three slots would
        // overrun the key array.
        currentChallenges = new int[numCurrentChallenges];
        previousChallenges = new int[numCurrentChallenges];
        
        // init the lsit of challenges
        challenges = new List<Challenge>();
        
        loadCurrentChallenges();
        
        if(bVisual)
        {
            currChallengeText = new SpriteText[numCurrentChallenges];
            currChallengeCheck = new UIStateToggleBtn[numCurrentChallenges];
            currChallengeReward = new SpriteText[numCurrentChallenges];

            for(int i = 0; i < numCurrentChallenges; i++)
            {
                int curr = (i+1);
                // Labels are found by scene object names Challenge1Desc, Challenge2Desc and so on.
                // Each needs a ChallengeReward child.
                string name = "Challenge" + curr + "Desc";
                GameObject chalObj = GameObject.Find(name);
                currChallengeText[i] = chalObj.GetComponent<SpriteText>();
                currChallengeCheck[i] = chalObj.GetComponentInChildren<UIStateToggleBtn>();
                currChallengeReward[i] = chalObj.transform.FindChild("ChallengeReward").GetComponent<SpriteText>();
            }
        }
        
        UpdateCurrChallengeTexts();
     
        if(bDoAddOnScore)
            AddOnScore();
	}
    
    int GetNextUniqueChallenge(int ignoreIdx, int challengeIdx)
    {
        int idx;
        // go through all challenges
        for(idx = 0; idx < challenges.Count-1; idx++ )
        {
            bool isBadChallenge = false;
            
            // skip if we're on the idx we're ignoring
            if(currentChallenges[ignoreIdx] == idx)
            {
                isBadChallenge = true;
            }
            // skip if we've already done the challenge!
            else if( challenges[idx].GetStatus() >= challenges[idx].args[0] )
            {
                isBadChallenge = true;
            }
            else
            {
                // all challenges
                for(int j = 0; j < numCurrentChallenges; j++)
                {
                    // we won't check our changing challenge!
                    if(j != ignoreIdx)
                    {
                        // if this is already in our selected
                        // challenge list, don't pick it again
                        if(currentChallenges[j] == idx)
                        {
                            isBadChallenge = true;
                            break;
                        }
                        
                        // also exclude similar challenges!
                        if( challenges[ currentChallenges[j] ].type == challenges[idx].type &&
                            challenges[ currentChallenges[j] ].args[1]== challenges[idx].args[1])
                        {
                            isBadChallenge = true;
                            break;
                        }
                    }
                }
            }
            
            // The challenge is good: we'll use it!
            if(!isBadChallenge)
			{
				break;
			}
        }
        
        // If no candidate passes, the loop runs out at Count-1, which is the NoMoreChallenges
        // entry appended last. That entry is never tested, so it is the fallback result.
        return idx;
    }
	
    /// <summary>
    /// Selects the next challenge which is an unused index of the challenge list. Default visualize. If not playing with main UI, 
    /// must pass updateDescription = false.
    /// </summary>
    /// <param name="idx">
    /// The index of the current challenge we are looking for A <see cref="System.Int32"/>
    /// </param>
    /// <param name="updateDecription">
    /// A <see cref="System.Bool"/>
    /// </param>
    void SelectNextChallenge(int idx, bool updateDecription = true)
    {
        // The second argument is ignored by GetNextUniqueChallenge. highestChallenge only advances
        // when the pick lands exactly one past it.
        int nextUnused = GetNextUniqueChallenge( idx, highestChallenge+1 );
        
        // found a new challenge.
        if( nextUnused == highestChallenge+1 )
        {
            highestChallenge++; 
        }
        
        // don't allow some crazy bug to crash this game. Set it to the highest index if it's 
        // greater than the idx limit
        if( highestChallenge >= challenges.Count )
        {
            highestChallenge = challenges.Count - 1;
        }
        
        // Assign this new challenge
        currentChallenges[idx]   = nextUnused;
        
        // let this challenge know it's not done!
        challenges[ currentChallenges[idx] ].SetStatus(0);
        
        // show the achievement in the At A Glance highscore screen
        challenges[ currentChallenges[idx] ].RevealAchievement();
        
        if( updateDecription )
            UpdateCurrChallengeDesc(idx);    
    }
    
    /// <summary>
    /// Rewards accumulate for this level only. Types other than cash and medals add nothing but
    /// still award the achievement.
    /// </summary>
    void CalcReward(Challenge currChallenge)
    {
        if(currChallenge.reward == Challenge.ChallengeRewardType.razorBucks)
        {
            totalCashAwardedForThisLevel += currChallenge.rewardAmount;
        }
        else if(currChallenge.reward == Challenge.ChallengeRewardType.medals)
        {
            totalMedalsAwardedForThisLevel += currChallenge.rewardAmount;
        }
        
        currChallenge.AwardAchievement();
    }
    
    /// <summary>
    /// Calls addontochallenge on any challenges that we can
    /// </summary>
    void AddOnScore()
    {
        // use the stats manager to do this.
        if( StatsManager.Instance != null  && StatsManager.Instance.PreviousLevelName != null && StatsManager.Instance.m_AllLevelStats.ContainsKey( StatsManager.Instance.PreviousLevelName ) )
        {
            LevelStats stats = StatsManager.Instance.m_AllLevelStats[StatsManager.Instance.PreviousLevelName];
            
            int[] killsByUnit = stats.NumberOfUnitkilled;
            
            for(int i = 0; i < numCurrentChallenges; i++)
            {
                Challenge checkChallenge = challenges[currentChallenges[i]];
                
                switch( checkChallenge.type )
                {
                    case ChallengeType.FireShotsWithWeapon:
                        int shotsStatus = checkChallenge.GetStatus();
                        // args[1] indexes the per-weapon stat array and args[0] is the target
                        // count.
                        shotsStatus += stats.NumberOfShotsPerWeapon[checkChallenge.args[1]];
                        checkChallenge.SetStatus(shotsStatus);
                        if( shotsStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        break;
                    case ChallengeType.KillUnitType:
                        int unitStatus = checkChallenge.GetStatus();
                        unitStatus += killsByUnit[checkChallenge.args[1]];
                        checkChallenge.SetStatus(unitStatus);
                        if( unitStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        break;
                    case ChallengeType.KillsWithWeapon:
                        int weaponStatus = checkChallenge.GetStatus();
                        weaponStatus+=stats.NumberOfKillsPerWeapon[checkChallenge.args[1]];
                        checkChallenge.SetStatus(weaponStatus);
                        if( weaponStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        break;
                    case ChallengeType.TotalKills:
                        int killStatus = checkChallenge.GetStatus();
                        killStatus+=stats.NumberOfKills;
                        checkChallenge.SetStatus(killStatus);
                        if( killStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        break;
                    case ChallengeType.SaveHumans:
                        int saveStatus = checkChallenge.GetStatus();
                        saveStatus+=stats.NumberOfSaves;
                        checkChallenge.SetStatus(saveStatus);
                        if( saveStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        break;
                    case ChallengeType.SurviveForTime:
                        // Survival time is replaced rather than summed. 75.9 seconds becomes 75,
                        // since the cast truncates.
                        int survStatus = (int)stats.TimeTaken; // don't add - this is a one time use stat!
                        checkChallenge.SetStatus(survStatus);
                        if( survStatus >= checkChallenge.args[0] )
                        {
                            #region Award code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                            
                        // just set this to 0. We can't allow the thing to overachieve in one level and skip a lot of challenges.
                        challenges[currentChallenges[i]].SetStatus(0);
                        break;
                    case ChallengeType.DestroyWindows:
                        int windowStatus = checkChallenge.GetStatus();
                        windowStatus+=stats.NumberOfWindowsBroken;
                        checkChallenge.SetStatus(windowStatus);
                        if( windowStatus >= checkChallenge.args[0] )
                        {
                            #region Award code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        break;
                    case ChallengeType.DestroyBuildings:
                        int buildingStatus = checkChallenge.GetStatus();
                        buildingStatus+=stats.NumberOfBuildingDestroyed;
                        checkChallenge.SetStatus(buildingStatus);
                        if( buildingStatus >= checkChallenge.args[0] )
                        {
                            #region Award code
                            CalcReward(checkChallenge);
                            SelectNextChallenge(i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        break;
                    case ChallengeType.FireShotsWithWeaponSingleLevel:
                        // Assignment, not +=: only this level's count is compared against the
                        // target.
                        shotsStatus = stats.NumberOfShotsPerWeapon[checkChallenge.args[1]];
                        checkChallenge.SetStatus(shotsStatus);
                        if( shotsStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        
                        // you must be this high to get the award! - only in one level!
                        challenges[currentChallenges[i]].SetStatus(0);
                        break;
                    case ChallengeType.KillUnitTypeSingleLevel:
                        unitStatus = killsByUnit[checkChallenge.args[1]];
                        checkChallenge.SetStatus(unitStatus);
                        if( unitStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        
                        // you must be this high to get the award! - only in one level!
                        challenges[currentChallenges[i]].SetStatus(0);
                        break;
                    case ChallengeType.KillsWithWeaponSingleLevel:
                        weaponStatus = stats.NumberOfKillsPerWeapon[checkChallenge.args[1]];
                        checkChallenge.SetStatus(weaponStatus);
                        if( weaponStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        
                        // you must be this high to get the award! - only in one level!
                        challenges[currentChallenges[i]].SetStatus(0);
                        break;
                    case ChallengeType.TotalKillsSingleLevel:
                        killStatus = stats.NumberOfKills;
                        checkChallenge.SetStatus(killStatus);
                        if( killStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        
                        // you must be this high to get the award! - only in one level!
                        challenges[currentChallenges[i]].SetStatus(0);
                        break;
                    case ChallengeType.SaveHumansSingleLevel:
                        saveStatus = stats.NumberOfSaves;
                        checkChallenge.SetStatus(saveStatus);
                        if( saveStatus >= checkChallenge.args[0] )
                        {
                            #region Award Code
                            CalcReward(checkChallenge);
                            SelectNextChallenge( i, true ); // visualize
                            #endregion
                        }
                        
                        UpdateCurrChallengeDesc( i );
                        
                        // you must be this high to get the award! - only in one level!
                        challenges[currentChallenges[i]].SetStatus(0);
                        break;
                    case ChallengeType.NoMoreChallenges:
                        // a description of no more challenges - only visual
                        UpdateCurrChallengeDesc( i );
                        break;
                    default:
                        break;
                }
            }
            
            // save this to the player prefs. If using iCloud, this will also determine whether  
            // we get challenges the next time we come around
            saveCurrentChallengesIdxToPlayerPrefs();
        }
	}
    
    /// <summary>
    /// Returns the total cash the player earned for completing a challenge.
    /// </summary>
    /// <returns>
    /// A <see cref="System.Int32"/>
    /// </returns>
    public int GetCashReward()
    {
        return totalCashAwardedForThisLevel;
    }
 
    /// <summary>
    /// Returns the total medals the player earned for completing a challenge.
    /// </summary>
    /// <returns>
    /// A <see cref="System.Int32"/>
    /// </returns>
    public int GetMedalReward()
	{
		return totalMedalsAwardedForThisLevel;
	}
	
	public bool IsCurrent(int idx)
    {
        for(int i = 0; i < currentChallenges.Length; i++)
        {
            if (idx == currentChallenges[i])
                return true;
        }
        
        return false;
    }
	
    // Update is called once per frame
	void Update () 
    {
	}
}
