using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// LButton：用在按钮上，实现点击效果按钮切换
/// </summary>
[RequireComponent(typeof(Button))]
public class LButton : MonoBehaviour
{
    public UIPanelType type;
    private bool isMove = false;

    private Vector3 startVec;
    private Vector3 laterVec;
    public float Range = 40;
    public List<EventDelegate> edList = new List<EventDelegate>();

    void Start()
    {
        // Get returns the same listener each time. Plain assignment replaces any earlier handler.
        EventTriggerListener.Get(gameObject).onClick = OnButtonClick;
        EventTriggerListener.Get(gameObject).onDown = OnButtonDown;
        EventTriggerListener.Get(gameObject).onDrag = OnButtonDrag;
    }

    /// <summary>
    /// 选中转到下一个界面
    /// </summary>
    public void GotoPanel()
    {

        MusicManager.Instance.ButtonClickAudio(0, null, 1f);
        MainUI.Instance.GotoUIPanel(type);
    }

    private void OnButtonClick(GameObject go)
    {
        if (go == gameObject && !isMove)
        {
            // 循环方法
            for (int i = 0; i < edList.Count; i++)
            {
                edList[i].Execute();
            }
        }
        else
        {
            // A click that follows a drag clears the flag so the next tap works.
            isMove = false;
        }
    }

    // 当鼠标按下按钮区域时
    private void OnButtonDown(GameObject go)
    {

        startVec = Input.mousePosition;
        // Each press starts as a tap, even after a drag released outside the button.
        isMove = false;

    }

    // 拖动按钮的时候调用
    private void OnButtonDrag(GameObject go)
    {

        if (!isMove)
        {
            laterVec = Input.mousePosition;

            float distance = Vector3.Distance(laterVec, startVec);

            // Once the drag has passed Range, it stays a drag until the next click or press.
            if (distance >= Range)
            {

                isMove = true;
            }
        }

    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // The gizmo radius is half of Range.
        Gizmos.DrawWireSphere(transform.position, Range / 2);
    }
}
