using UnityEngine;

//Endless Mode
interface IEndlessUI
{
    //显示当前分数UI
    void ShowCurScoreUI();
    //显示胜利UI
    void ShowEndlessVictoryUI();
    //失败UI
    void ShowEndlessFailUI();

    //set current score
    void SetCurScore();
    //update current score
    void UpdateCurScore();
}
