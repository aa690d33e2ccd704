/*
 * Holds one challenge's definition and progress, builds its localized progress and summary text,
 * reports progress to Google Play achievements and saves and loads its definition as XML. Progress
 * enters through SetStatus, which stores the value, rebuilds both cached strings through
 * updateDescription (which also clamps progress to the target) and then unlocks or increments the
 * linked achievement. GetChallengeDesc and GetChallengeStandardDesc only return the cached
 * strings, so after LoadChallengeXML or a direct change to type, args or reward, updateDescription
 * must run before the text matches. WriteChallenge and LoadChallengeXML share one element layout,
 * and progress is not part of it.
 */
using System;
using System.Runtime;
using System.Xml;
using UnityEngine;

//Wrap this up in a class for each challenge that has its own specific way of returning its desc based on its type
[System.Serializable]
public class Challenge
{
    int currentStatus = 0; // maximum that currentStatus can get to is equal to either zero, or arg[0]

    /// <summary>
    /// Picks the branch of updateDescription that builds the text and decides how args is read; it
    /// is also the value LoadChallengeXML falls back to when no Type element is present.
    /// </summary>
    public ChallengeManager.ChallengeType type = ChallengeManager.ChallengeType.FireShotsWithWeapon;
    /// <summary>
    /// args[0] is the target that progress is clamped to and compared against in IsComplete and
    /// SetStatus; for weapon and unit types args[1] is the index handed to Util for the weapon or
    /// unit name. The default asks for 100 with item 0.
    /// </summary>
    public int[] args = { 100, 0 };
    public ChallengeRewardType reward = ChallengeRewardType.medals;
    /// <summary>
    /// Shown in the reward text; for medals, exactly 1 selects the singular label.
    /// </summary>
    public int rewardAmount = 100;

    //These two ids correspond to entries on Google Play Leaderboards
    //Leave Google id string empty to disable connection
    public string m_GoogleGamesLeaderboardId; //ID for the Google Games UI
    /// <summary>
    /// When true, SetStatus sends progress gains below the target as increments; when false,
    /// nothing is reported until the target is reached.
    /// </summary>
    public bool m_GoogleGamesIsIncremental; //flag to show whether progress is reported as numeric or complete

    /// <summary>
    /// Progress text built around "current/target", cached and rebuilt only by updateDescription.
    /// </summary>
    string description; // This should be able to change for each specific instance of a challenge depending on its status
	/// <summary>
	/// Target-and-reward text with no progress, ending in ": " plus the GET text and getRewardDesc;
	/// cached the same way.
	/// </summary>
	string standardDescription;

    public enum ChallengeRewardType
    {
        razorBucks,
        medals
    }

    public int GetStatus()
    {
        return currentStatus;
    }

    /// <summary>
    /// Razor bucks get a leading "$"; medals use the singular tag only when rewardAmount is exactly
    /// 1, so 1 gives "1 " plus the singular text and 0 or 5 give the plural.
    /// </summary>
    string getRewardDesc()
    {
        string rewardDesc;

        if(reward == ChallengeRewardType.razorBucks)
        {
            rewardDesc = "$"+rewardAmount.ToString()+" "+I18n.GetI18nStringFromTag("RAZOR_BUCKS");
        }
        else
        {
            if(rewardAmount == 1)
            {
                rewardDesc = "" + rewardAmount.ToString() + " " + I18n.GetI18nStringFromTag("MEDAL_SINGULAR");
            }
            else
            {
                rewardDesc = "" + rewardAmount.ToString() + " " + I18n.GetI18nStringFromTag("MEDAL_PLURAL");
            }
        }
        return rewardDesc;
    }
	
	/// <summary>
	/// Clamps progress to the target, then rebuilds both strings from type, args, progress and
	/// reward. Every branch except NoMoreChallenges and the fallback reads args[0], and the weapon
	/// and unit branches also read args[1], so args must hold enough entries for its type. Example:
	/// FireShotsWithWeapon with args {100, 3} and progress 40 gives the FIRE text, weapon 3's name,
	/// " (40/100) " and the TIMES text.
	/// </summary>
	public void updateDescription()
    {
        //Checking for status max value > arg[0]
        if (args != null)
        {
            // Example: progress 150 against a target of 100 is stored back as 100, so the text
            // reads 100/100 and SetStatus sees exactly the target.
            if (currentStatus > args[0])
            {
                currentStatus = args[0];
            }
        }

        if (type == ChallengeManager.ChallengeType.FireShotsWithWeapon)
        {
            description = I18n.GetI18nStringFromTag("FIRE") + " " + Util.GetWeaponName(args[1]) + " (" + currentStatus + "/" + args[0] + ") " + I18n.GetI18nStringFromTag("TIMES");
            standardDescription = I18n.GetI18nStringFromTag("FIRE") + " " + Util.GetWeaponName(args[1]) + " " + args[0] + " " + I18n.GetI18nStringFromTag("TIMES") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
        }
        else if (type == ChallengeManager.ChallengeType.KillUnitType)
        {
            // Singular or plural is chosen by the target, not by current progress: a target of 1
            // uses GetUnitName, any other target uses GetUnitNamePlural.
            if (args[0] == 1)
            {
                description = I18n.GetI18nStringFromTag("KILL_SINGULAR") + " " + currentStatus + "/" + args[0] + " " + Util.GetUnitName(args[1]);
                standardDescription = I18n.GetI18nStringFromTag("KILL_SINGULAR") + " " + args[0] + " " + Util.GetUnitName(args[1]) + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }
            else
            {
                description = I18n.GetI18nStringFromTag("KILL_SINGULAR") + " " + currentStatus + "/" + args[0] + " " + Util.GetUnitNamePlural(args[1]);
                standardDescription = I18n.GetI18nStringFromTag("KILL_SINGULAR") + " " + args[0] + " " + Util.GetUnitNamePlural(args[1]) + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }
        }
        else if (type == ChallengeManager.ChallengeType.KillsWithWeapon)
        {
            description = currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("KILLS_WITH") + " " + Util.GetWeaponName(args[1]);
            standardDescription = I18n.GetI18nStringFromTag("GET") + " " + args[0] + " " + I18n.GetI18nStringFromTag("KILLS_WITH") + " " + Util.GetWeaponName(args[1]) + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
        }
        else if (type == ChallengeManager.ChallengeType.TotalKills)
        {
            description = currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("TOTAL_KILLS_CHALLENGE");
            standardDescription = I18n.GetI18nStringFromTag("GET") + " " + args[0] + " " + I18n.GetI18nStringFromTag("TOTAL_KILLS_CHALLENGE") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
        }
        else if (type == ChallengeManager.ChallengeType.SaveHumans)
        {
            // The target count chooses between the singular and plural human tags here too.
            if (args[0] == 1)
            {
                description = I18n.GetI18nStringFromTag("SAVE") + " " + currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("HUMAN_SINGULAR");
                standardDescription = I18n.GetI18nStringFromTag("SAVE") + " " + args[0] + " " + I18n.GetI18nStringFromTag("HUMAN_SINGULAR") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }
            else
            {
                description = I18n.GetI18nStringFromTag("SAVE") + " " + currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("HUMAN_PLURAL");
                standardDescription = I18n.GetI18nStringFromTag("SAVE") + " " + args[0] + " " + I18n.GetI18nStringFromTag("HUMAN_PLURAL") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }
        }
        else if (type == ChallengeManager.ChallengeType.SurviveForTime)
        {
            description = I18n.GetI18nStringFromTag("SURVIVE") + " " + currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("SECONDS");
            standardDescription = I18n.GetI18nStringFromTag("SURVIVE_FOR") + " " + args[0] + " " + I18n.GetI18nStringFromTag("SECONDS") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
        }
        else if (type == ChallengeManager.ChallengeType.DestroyWindows)
        {
            description = I18n.GetI18nStringFromTag("DESTROY") + " (" + currentStatus + "/" + args[0] + ") " + I18n.GetI18nStringFromTag("WINDOWS");
            standardDescription = I18n.GetI18nStringFromTag("DESTROY") + " " + args[0] + " " + I18n.GetI18nStringFromTag("WINDOWS") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
        }
        else if (type == ChallengeManager.ChallengeType.DestroyBuildings)
        {
            description = I18n.GetI18nStringFromTag("DESTROY") + " (" + currentStatus + "/" + args[0] + ") " + I18n.GetI18nStringFromTag("BUILDINGS");
            standardDescription = I18n.GetI18nStringFromTag("DESTROY") + " " + args[0] + " " + I18n.GetI18nStringFromTag("BUILDINGS") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
        }




        else if (type == ChallengeManager.ChallengeType.FireShotsWithWeaponSingleLevel)
        {
            // The SingleLevel variants reuse their base type's wording and append the IN_A_LEVEL
            // text to both strings.
            description = I18n.GetI18nStringFromTag("FIRE") + " " + Util.GetWeaponName(args[1]) + " (" + currentStatus + "/" + args[0] + ") " + I18n.GetI18nStringFromTag("TIMES") + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL");
            standardDescription = I18n.GetI18nStringFromTag("FIRE") + " " + Util.GetWeaponName(args[1]) + " " + args[0] + " " + I18n.GetI18nStringFromTag("TIMES") + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
        }
        else if (type == ChallengeManager.ChallengeType.KillUnitTypeSingleLevel)
        {
            if (args[0] == 1)
            {
                description = I18n.GetI18nStringFromTag("KILL_SINGULAR") + " " + currentStatus + "/" + args[0] + " " + Util.GetUnitName(args[1]) + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL");
                standardDescription = I18n.GetI18nStringFromTag("KILL_SINGULAR") + " " + args[0] + " " + Util.GetUnitName(args[1]) + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }
            else
            {
                description = I18n.GetI18nStringFromTag("KILL_SINGULAR") + " " + currentStatus + "/" + args[0] + " " + Util.GetUnitNamePlural(args[1]) + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL");
                standardDescription = I18n.GetI18nStringFromTag("KILL_SINGULAR") + " " + args[0] + " " + Util.GetUnitNamePlural(args[1]) + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }
        }
        else if (type == ChallengeManager.ChallengeType.KillsWithWeaponSingleLevel)
        {
            // Both branches name the same weapon; only the branch for targets other than 1 starts
            // the progress text with the GET text.
            if (args[0] == 1)
            {
                description = currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("KILLS_WITH") + " " + Util.GetWeaponName(args[1]) + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL");
                standardDescription = I18n.GetI18nStringFromTag("GET") + " " + args[0] + " " + I18n.GetI18nStringFromTag("KILLS_WITH") + " " + Util.GetWeaponName(args[1]) + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }
            else
            {
                description = I18n.GetI18nStringFromTag("GET") + " " + currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("KILLS_WITH") + " " + Util.GetWeaponName(args[1]) + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL");
                standardDescription = I18n.GetI18nStringFromTag("GET") + " " + args[0] + " " + I18n.GetI18nStringFromTag("KILLS_WITH") + " " + Util.GetWeaponName(args[1]) + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }

        }
        else if (type == ChallengeManager.ChallengeType.TotalKillsSingleLevel)
        {
            description = currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("TOTAL_KILLS_CHALLENGE") + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL");
            standardDescription = I18n.GetI18nStringFromTag("GET") + " " + args[0] + " " + I18n.GetI18nStringFromTag("TOTAL_KILLS_CHALLENGE") + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
        }
        else if (type == ChallengeManager.ChallengeType.SaveHumansSingleLevel)
        {
            if (args[0] == 1)
            {
                description = I18n.GetI18nStringFromTag("SAVE") + " " + currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("HUMAN_SINGULAR") + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL");
                standardDescription = I18n.GetI18nStringFromTag("SAVE") + " " + args[0] + " " + I18n.GetI18nStringFromTag("HUMAN_SINGULAR") + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }
            else
            {
                description = I18n.GetI18nStringFromTag("SAVE") + " " + currentStatus + "/" + args[0] + " " + I18n.GetI18nStringFromTag("HUMAN_PLURAL") + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL");
                standardDescription = I18n.GetI18nStringFromTag("SAVE") + " " + args[0] + " " + I18n.GetI18nStringFromTag("HUMAN_PLURAL") + " " + I18n.GetI18nStringFromTag("IN_A_LEVEL") + ": " + I18n.GetI18nStringFromTag("GET") + " " + getRewardDesc();
            }
        }
        else if (type == ChallengeManager.ChallengeType.NoMoreChallenges)
        {
            // Neither progress nor reward is shown; both strings get the same localized message.
            description = I18n.GetI18nStringFromTag( "NO_MORE_CHALLENGES" );
            standardDescription = I18n.GetI18nStringFromTag( "NO_MORE_CHALLENGES" );

        }
        else // Just in case we forgot to add a switch for a Challenge Type
        {
            // Any type without its own branch shows this literal, unlocalized text in both
            // strings.
            description = "Undefined Challenge";
			standardDescription = "Undefined Challenge";
        }
    }

    /// <summary>
    /// With args null or empty there is no target, so the challenge never counts as complete;
    /// otherwise progress at or above args[0] does, which clamped progress reaches exactly.
    /// </summary>
    public bool IsComplete()
    {
        if (args == null || args.Length == 0)
        {
            return false;
        }

        if (currentStatus >= args[0])
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the cached progress text, which is null until updateDescription has run once.
    /// </summary>
    public string GetChallengeDesc()
    {
        return description;
    }
	
	public string GetChallengeStandardDesc()
	{
		return standardDescription;
	}

    //Wrapping this function to sync up leaderboards
    public void SetStatus(int status)
    {
        // Kept so an incremental achievement is advanced by the gain alone rather than by the
        // whole new value.
        int previousStatus = currentStatus;

        //Update cache description if challenge status has changed
        if (status != currentStatus)
        {
            // Text is rebuilt only on a change; updateDescription also clamps the stored value to
            // args[0], and the achievement checks below see that clamped value.
            currentStatus = status;
            updateDescription();
        }

        // Nothing is reported without an achievement id. Otherwise reaching the target unlocks it,
        // and this repeats on every later call, even with an unchanged value.
        if (!string.IsNullOrEmpty(m_GoogleGamesLeaderboardId))
        {
            if (currentStatus >= args[0])
            {
                GooglePlayBinding.DoUnlockAchievement(m_GoogleGamesLeaderboardId);
            }
            else if (m_GoogleGamesIsIncremental)
            {
                //Only increment by difference of new and previous status
                int diffStatus = currentStatus - previousStatus;
                // Only gains are sent: moving from 40 to 55 increments by 15, while an unchanged
                // or lower value sends nothing. The step that reaches the target takes the unlock
                // branch instead of incrementing.
                if (diffStatus > 0)
                {
                    GooglePlayBinding.DoIncrementAchievement(m_GoogleGamesLeaderboardId, diffStatus);
                }
            }
        }
    }

    /// <summary>
    /// Unlocks the linked achievement whatever the progress; does nothing when the id is null or
    /// empty.
    /// </summary>
    public void AwardAchievement()
    {
        //One off unlocking of achievements (not incremental)
        if (!string.IsNullOrEmpty(m_GoogleGamesLeaderboardId))
        {
            GooglePlayBinding.DoUnlockAchievement(m_GoogleGamesLeaderboardId);
        }
    }

    /// <summary>
    /// Does nothing when the id is null or empty; otherwise asks Google Play to reveal the
    /// achievement and leaves currentStatus as it is.
    /// </summary>
    public void RevealAchievement()
    {
        //Use this for revealing hidden achievements when a condition is met
        if (!string.IsNullOrEmpty(m_GoogleGamesLeaderboardId))
        {
            GooglePlayBinding.DoRevealAchievement(m_GoogleGamesLeaderboardId);
        }
    }

    /// <summary>
    /// Writes one Challenge element whose children are empty elements each carrying a Value
    /// attribute: enums as integers, the flag as "True" or "False", then one Arg per args entry in
    /// order. The whitespace calls only indent the output. Progress and the cached strings are not
    /// written, and LoadChallengeXML relies on the children having no separate end tags.
    /// </summary>
    public void WriteChallenge(XmlTextWriter challengeWriter)
    {
        challengeWriter.WriteWhitespace("\n\t");
        challengeWriter.WriteStartElement("Challenge");

        challengeWriter.WriteWhitespace("\n\t\t");
        challengeWriter.WriteStartElement("Type");
        challengeWriter.WriteAttributeString("Value", ((int)type).ToString());
        challengeWriter.WriteEndElement();

        challengeWriter.WriteWhitespace("\n\t\t");
        challengeWriter.WriteStartElement("RewardType");
        challengeWriter.WriteAttributeString("Value", ((int)reward).ToString());
        challengeWriter.WriteEndElement();

        challengeWriter.WriteWhitespace("\n\t\t");
        challengeWriter.WriteStartElement("RewardAmount");
        challengeWriter.WriteAttributeString("Value", rewardAmount.ToString());
        challengeWriter.WriteEndElement();

        challengeWriter.WriteWhitespace("\n\t\t");
        challengeWriter.WriteStartElement("GGLeaderboard");
        challengeWriter.WriteAttributeString("Value", m_GoogleGamesLeaderboardId);
        challengeWriter.WriteEndElement();

        challengeWriter.WriteWhitespace("\n\t\t");
        challengeWriter.WriteStartElement("GGLeaderboardIncremental");
        challengeWriter.WriteAttributeString("Value", m_GoogleGamesIsIncremental.ToString());
        challengeWriter.WriteEndElement();

                
        // Keep args to at most ten entries, the most LoadChallengeXML can read back.
        for (int k = 0; k < args.Length; k++)
        {

            challengeWriter.WriteWhitespace("\n\t\t");
            challengeWriter.WriteStartElement("Arg");
            challengeWriter.WriteAttributeString("Value", args[k].ToString());
            challengeWriter.WriteEndElement();
        }
        challengeWriter.WriteWhitespace("\n\t");
        challengeWriter.WriteEndElement(); // end challenge node
    }

    /// <summary>
    /// The reader must already sit on a Challenge element, or nothing changes. type is reset first,
    /// while reward, rewardAmount and the Google fields keep their current values when their
    /// elements are missing; progress and the cached strings are left alone.
    /// </summary>
    public void LoadChallengeXML(XmlTextReader challengeReader)
    {
        type = ChallengeManager.ChallengeType.FireShotsWithWeapon;
        int argK = 0;
        int numArgs = 0;
        // Scratch buffer for up to ten Arg values; an eleventh Arg would index past its end and
        // throw.
        int[] tmpArgs = new int[10];
        if (challengeReader.Name == "Challenge")
        {
            // Steps off the Challenge start tag onto its first child node.
            challengeReader.Read();
                    
            // Stops at the first end tag, which is the Challenge end tag only because every child
            // is an empty element; a child with its own end tag would end the loop early.
            // Whitespace nodes have an empty Name and just move on to the next Read.
            while (challengeReader.NodeType != XmlNodeType.EndElement)
            {
                   
                if (challengeReader.Name == "Type" && challengeReader.HasAttributes)
                {
                    // Moves onto the Value attribute, the only one WriteChallenge writes; text
                    // that is not a number makes int.Parse throw.
                    challengeReader.MoveToFirstAttribute();
                    type = (ChallengeManager.ChallengeType)(int.Parse(challengeReader.Value));
                }
                else if (challengeReader.Name == "RewardType" && challengeReader.HasAttributes)
                {
                    challengeReader.MoveToFirstAttribute();
                    reward = (Challenge.ChallengeRewardType)(int.Parse(challengeReader.Value));
                }
                else if (challengeReader.Name == "RewardAmount" && challengeReader.HasAttributes)
                {
                    challengeReader.MoveToFirstAttribute();
                    rewardAmount = int.Parse(challengeReader.Value);
                }
                else if (challengeReader.Name == "GGLeaderboard" && challengeReader.HasAttributes)
                {
                    //Used to load in link to Google Games UI
                    challengeReader.MoveToFirstAttribute();
                    m_GoogleGamesLeaderboardId = challengeReader.Value;
                }
                else if (challengeReader.Name == "GGLeaderboardIncremental" && challengeReader.HasAttributes)
                {
                    //Used to load in link to Google Games UI
                    challengeReader.MoveToFirstAttribute();
                    // bool.Parse reads back the "True" or "False" text that WriteChallenge
                    // produces with bool.ToString.
                    m_GoogleGamesIsIncremental = bool.Parse(challengeReader.Value);
                }
                else if (challengeReader.Name == "Arg" && challengeReader.HasAttributes)
                {
                    challengeReader.MoveToFirstAttribute();
                    tmpArgs[argK] = int.Parse(challengeReader.Value);
                    argK++;
                        
                    numArgs++;
                }
                // From an attribute, Read continues to the node after that attribute's element.
                challengeReader.Read();
            }
                
            // args is replaced only when at least one Arg was read, sized to the exact count; with
            // none, the previous array stays.
            if (numArgs > 0)
            {
                args = new int[numArgs];
                for (int z = 0;z < numArgs;z++)
                {
                    args [z] = tmpArgs[z];
                }
            }
                
        }
    }
}
