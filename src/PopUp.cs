/*
 * Pops a panel open at the local origin and returns it to its scene position on close. Start
 * records that position so Close's completion can restore it. Open scales from 0 to 1 over a fixed
 * 0.2 seconds, and a time of 0 makes both directions snap instead of tweening.
 */
using UnityEngine;
using DG.Tweening;

public class PopUp : MonoBehaviour {
    private float baseX;
    private float baseY;
    public float time = 0.2f;
	// Use this for initialization
	void Start () {
        baseX = transform.localPosition.x;
        baseY = transform.localPosition.y;
    }

    public void Open()
    {
        transform.localPosition = new Vector3(0, 0, 0);
        if(time!= 0)
        {
            transform.localScale = new Vector3(0, 0, 0);
            transform.DOScale(new Vector3(1, 1, 1), 0.2f).OnComplete(OnPopCompleteCallback);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }

    private void OnPopCompleteCallback()
    {

    }
    public void Close()
    {
        if(time!= 0)
        {
            transform.DOScale(new Vector3(0, 0, 0), time).OnComplete(OnCloseComplete);
        }
        else
        {
            transform.localScale = Vector3.zero;
            OnCloseComplete();
        }
    }
    private void OnCloseComplete()
    {
        transform.localPosition = new Vector3(baseX, baseY, 0);
    }

}
