using UnityEngine;

//Fail UI
interface IFailUI{

	/// <summary>
	/// Shows the fail screen; HideFailUI removes it again.
	/// </summary>
	void ShowFailUI();

    void HideFailUI();
}
