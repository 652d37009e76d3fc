using UnityEngine;
using DG.Tweening;

public class UpDown : MonoBehaviour
{
    public float Duration = 3f;
    public bool Loop = true;
    public Transform[] posList;
    Transform m_transform;
    int count = 0;
    bool change = true;

    void Start()
    {
        m_transform = GetComponent<Transform>();
        // posList needs at least one entry; indexing [0] throws on an empty array.
        if (posList[0] != null)
        {
            m_transform.position = posList[0].position;
        }

        // A single point has nowhere to move to.
        if (posList.Length > 1)
        {
            Move();
        }
    }

    /// <summary>
    /// Ping-pongs through posList: forward to the last point, then back to the first, chaining each
    /// tween from the previous one's completion.
    /// </summary>
    void Move()
    {
        if(count == 0)
        {
            change = true;
        }

        // Checked after the count == 0 test; Start moves only a list of two or more points.
        if(count == posList.Length - 1)
        {
            change = false;
        }

        if (change)
        {
            Tween tween = m_transform.DOMove(posList[++count].position, Duration);
            tween.SetEase(Ease.Linear);
            tween.OnComplete(Move);
        }
        else
        {
            // With Loop false the platform stops at the last point instead of returning.
            if (!Loop) return;
            Tween tween = m_transform.DOMove(posList[--count].position, Duration);
            tween.SetEase(Ease.Linear);
            tween.OnComplete(Move);
        }

    }
}
