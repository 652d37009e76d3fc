using UnityEngine;

/// <summary>
/// GetStars returns the star count earned, read from the victory screen.
/// </summary>
interface IVictoryUI {

	//弹出胜利UI
    void ShowVictoryUI();
   
    //关闭胜利界面
    void HideVictoryUI();

    //get stars
    int GetStars();
	
}
