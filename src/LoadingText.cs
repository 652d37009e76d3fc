/*
 * Animates a loading label by cycling zero to three trailing dots every half second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour
{
    [SerializeField]
    private Text loadingText;

	void Start () {
        StartCoroutine(loadingTextIEnumerator());
    }

    private IEnumerator loadingTextIEnumerator()
    {
        int index = 0;
        // The loop never ends by itself; it stops only when the coroutine stops with the object.
        // The first change comes after 0.5 s, and a full cycle of four texts takes 2 s.
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            switch (index)
            {
                case 0:
                    loadingText.text = "loading";
                    break;
                case 1:
                    loadingText.text = "loading.";
                    break;
                case 2:
                    loadingText.text = "loading..";
                    break;
                case 3:
                    loadingText.text = "loading...";
                    break;
            }
            index++;
            if(index>3)
            {
                index = 0;
            }
        }
    }
}
