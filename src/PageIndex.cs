/*
 * Drives a slide-in page indicator whose selected dot fades in, and routes its buttons to MainUI
 * panel switches. Awake captures the first selected image's color and a fully transparent copy
 * that is used as the fade start. Arrow keys step the shared index and call ShowPageIndex, which
 * also accepts outside calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
public partial class PageIndex : MonoBehaviour,IPageIndex
{

	[SerializeField] private GameObject root;
	[SerializeField] private List<PageIndexItem> pageIndexList; 
	private Color originalColor, targetColor;
	private int index = 0;
	private float fadeTime = 0.4f;

	[System.Serializable]
	public class PageIndexItem
	{
		public Image SelectedImg;
		public Image NoSelectedImg;
	}

	void Awake () {
		originalColor = pageIndexList[0].SelectedImg.color;
		targetColor = originalColor;
		targetColor.a = 0f;
	}


	void Start () {
		HidePage();
	}

	void Update () {

		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			index--;
			// Wraps across three pages, 0 to 2, fixed here regardless of how many items
			// pageIndexList holds.
			if (index < 0)
			{
				index = 2;
			}
			ShowPageIndex (index);
		}

		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			index++;
			if (index > 2)
			{
				index = 0;
			}
			ShowPageIndex(index);

		}
	}
		

	public void ShowPage()
	{
		root.SetActive(true);
		root.transform.localPosition = new Vector3(-12f,-656f,0f);
		// The root starts at y -656 and slides up to y 50 over 0.3 seconds; SetUpdate(true) runs
		// the tween on unscaled time, so it still moves when Time.timeScale is 0.
		root.transform.DOLocalMoveY(50f, 0.3f).SetUpdate(true);
	}

	public void HidePage()
	{
		root.SetActive(false);
	}

	public void ShowPageIndex(int index)
	{
		this.index = index;
		// 选中页的SelectedImg渐显，其余页显示NoSelectedImg
		for (int i = 0; i < pageIndexList.Count; i++)
		{
			bool selected = i == index;
			pageIndexList[i].SelectedImg.gameObject.SetActive(selected);
			pageIndexList[i].NoSelectedImg.gameObject.SetActive(!selected);
			if (selected)
			{
				pageIndexList[i].SelectedImg.color = targetColor;
				pageIndexList[i].SelectedImg.DOColor(originalColor, fadeTime).SetUpdate(true);
			}
		}
	}
		
	public void HomeUI()
	{
		MusicManager.Instance.ButtonClickAudio (0);
		MainUI.Instance.CurrentPanelType = UIPanelType.HomeUI;
	}

	public void SectionCardPanel1()
	{
		MusicManager.Instance.ButtonClickAudio (0);
		MainUI.Instance.CurrentPanelType = UIPanelType.StageOne;
	}

	public void SectionCardPanel2()
	{
		MusicManager.Instance.ButtonClickAudio (0);
		MainUI.Instance.CurrentPanelType = UIPanelType.StageTwo;
	}

	public void SectionCardPanel3()
	{
		MusicManager.Instance.ButtonClickAudio (0);
		MainUI.Instance.CurrentPanelType = UIPanelType.StageThree;
	}
	 
}
