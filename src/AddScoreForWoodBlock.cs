/*
 * Gives every active object tagged Stone or Destructible a score component and the score popup
 * prefab, so those blocks award points when hit. Start and OnEnable both run the pass, and because
 * of ExecuteInEditMode they also run in the editor. The popup prefab is loaded from Resources only
 * when none was assigned in the Inspector.
 */
using UnityEngine;
using System.Collections.Generic;

//砖块打击加分
[ExecuteInEditMode]
public class AddScoreForWoodBlock : MonoBehaviour {

    public GameObject ScorePopup;

    /// <summary>
    /// Fixed score for each named boss brick, shared by all instances of this component.
    /// </summary>
    static Dictionary<string,int> BossScoreTable=new Dictionary<string, int>(){
        {"BrickFury",15000},
        {"BrickLu",10000},
        {"BrickScarlet",12500},
        {"BrickValkyrie",15000}
    };

    void Start () {
        woodBrickAddScore();
	}

    void OnEnable()
    {
        woodBrickAddScore();
    }

    void woodBrickAddScore()
    {
        if (ScorePopup == null)
        {
            GameObject scorePopupResources = Resources.Load("Prefabs/GamePlayUI/ScorePopup") as GameObject;
            ScorePopup = scorePopupResources;
        }
        setScore("Stone");
        setScore("Destructible");
    }

    void setScore(string tag)
    {
        // FindGameObjectsWithTag returns only active objects, so blocks activated later get no
        // score until this component is enabled again.
        GameObject[] objs = GameObject.FindGameObjectsWithTag(tag);
        if (null != objs && objs.Length > 0)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (tag == "Stone")
                {
                    PropSolid drop = objs[i].GetComponent<PropSolid>();
                    // Reusing an existing component means running the pass again only overwrites
                    // BaseScore and scorePopup.
                    if (drop == null)
                    {
                        drop = objs[i].AddComponent<PropSolid>();
                    }
                    // Stone blocks are worth 75 base points, against 40 for Destructible ones.
                    drop.BaseScore = 75;
                    if(ScorePopup){
                        drop.scorePopup = ScorePopup;
                    }else
                    {
                        Debug.LogError("ScorePopup Is Null");
                    }
                }
                else if (tag == "Destructible")
                {
                    Destructible drop = objs[i].GetComponent<Destructible>();
                    if (drop == null)
                    {
                        drop = objs[i].AddComponent<Destructible>();
                    }
                    drop.BaseScore = 40;
                    if(ScorePopup){
                        drop.scorePopup = ScorePopup;
                    }else
                    {
                        Debug.LogError("ScorePopup Is Null");
                    }
                }
                else
                {
                    Debug.LogError("isError!!!");
                }
            }
        }
    }
}
