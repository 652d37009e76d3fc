using UnityEngine;

//顶部Tips UI
interface ITipsUI {

    //显示顶部Tips
    void ShowTipsUI();
    //关闭顶部Tips
    void CloseTipsUI();
    //打开重生界面
    void OpenResurgenceUI();
    //关闭重生界面
    void CloseResurgenceUI();
	
}
