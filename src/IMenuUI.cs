using UnityEngine;

//Menu UI
interface IMenuUI {

    //显示Menu
    void ShowMenuUI();

    //关闭Menu
    void CloseMenuUI();
    //关闭Tips
	void HideMenuUI();

    //音乐开关
    void ChangeMusicIcon();
	//静音
	void Mute();
  
	
}
