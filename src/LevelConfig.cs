/*
 * Holds star thresholds for the loaded scene and turns a final score into a star count and a
 * stamina reward. Defaults of 500, 1000 and 2000 are replaced in Start by the scene's entries from
 * RateStarsScoresLimit when those entries exist and are not empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level Score.
/// </summary>
public class LevelConfig : MonoBehaviour 
{
	public static LevelConfig Instance;

	int oneStarScore = 500;
	int twoStarScore = 1000;
	int threeStarScore = 2000;
	
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        initRateStarsScores();
    }

    void initRateStarsScores() 
    {
        RateStarsScoresLimit limit = new RateStarsScoresLimit();
        
        List<string> infos = limit.LoadDictionary(Application.loadedLevelName);
        if (infos != null)
        {
            // Entries 0 to 2 are the one, two and three star thresholds; an empty entry keeps its
            // default.
            oneStarScore = (!string.IsNullOrEmpty(infos[0])) ? int.Parse(infos[0]) : oneStarScore;
            twoStarScore = (!string.IsNullOrEmpty(infos[1])) ? int.Parse(infos[1]) : twoStarScore;
            threeStarScore = (!string.IsNullOrEmpty(infos[2])) ? int.Parse(infos[2]) : threeStarScore;
        }
    }

	public int CheckStars(int score)
	{
		// With the defaults, a score of 1500 is at least 1000 but under 2000, so it earns two
		// stars, shows "+2" and adds 2 stamina. Scores under 1000 add none, and 2000 or more earns
		// three stars and 5 stamina.
		int result = 0;

		if (score < oneStarScore) 
        {
            result = 0;
            ResultAccounts.instanse.hpText.text = "+" + 0;
            PlayerData.Instance.AddStamina(0);
		}
		else if (score >= oneStarScore && score < twoStarScore)
		{ 
            result = 1;
            ResultAccounts.instanse.hpText.text = "+" + 0;
			PlayerData.Instance.AddStamina(0);
		}
		else if (score >= twoStarScore && score < threeStarScore)
		{ 
			result = 2;
            ResultAccounts.instanse.hpText.text = "+" + 2;
            PlayerData.Instance.AddStamina(2);
		}
		else if (score >= threeStarScore) 
		{
			result = 3;
            ResultAccounts.instanse.hpText.text = "+" + 5;
            PlayerData.Instance.AddStamina(5);
		}

		return result;
	}
}
