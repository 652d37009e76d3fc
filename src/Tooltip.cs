/*
 * Shows one short text notice at a time, fades it out over a given number of seconds, then hides
 * it. Each new message stops the running fade and starts its own. Exit notices also keep MainUI's
 * exit flag set for their 2 seconds. InitColor must run first, because every fade starts from the
 * colour it records.
 */
using System.Collections;
using QFramework;
using UnityEngine;
using UnityEngine.UI;


public class Tooltip : MonoBehaviour
{
    [SerializeField]
    private GameObject infoHintPanel;
    [SerializeField]
    private Image infoHintImg;
    [SerializeField]
    private Text infoText;
    private Color originalColor;
    private Color targetColor;
    private Coroutine showMessageCoroutine;

    public string TooltipStr {
        set {
            infoText.text = value;
            // Widens the background by 39 units per character plus 50, so 4 characters give 206.
            infoHintImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (value.Length * 39) + 50);
        }
    }

    public void InitColor() {
        this.originalColor = infoHintImg.color;
        this.targetColor = originalColor;
        targetColor.a = 0;
    }

    public void ShowTooltip(string tooltipStr) {
        infoHintImg.gameObject.SetActive(true);
        TooltipStr = tooltipStr;
    }

    public void ShowInformUIMessage(string text, int showTime) {
        TooltipStr = text;
        infoHintPanel.SetActive(true);
        if(showMessageCoroutine != null) {
            StopCoroutine(showMessageCoroutine);
            // A cancelled exit notice no longer allows exit.
            if(MainUI.Instance) {
                MainUI.Instance.IsAllowExit = false;
            }
        }
        showMessageCoroutine = StartCoroutine(showMessageIEnumerator(showTime, new System.Action(()=>{
            infoHintPanel.SetActive(false);
        })));
    }

    private IEnumerator showMessageIEnumerator(float showTime, System.Action action) {
        // The colour is reset to full so that a message cutting off an earlier fade starts opaque
        // again.
        this.infoHintImg.color = originalColor;
        this.infoText.color = originalColor;
        float elapsed = 0;
        Color fadeColor = originalColor;
        while(elapsed < showTime) {
            elapsed += Time.unscaledDeltaTime;
            // Unscaled time, so a message fades and hides while the game is paused too; alpha
            // falls evenly to zero at showTime.
            fadeColor.a -= Time.unscaledDeltaTime / showTime;
            this.infoHintImg.color = fadeColor;
            this.infoText.color = fadeColor;
            yield return 0;
        }
        // This runs only if the coroutine finishes on its own; a stopped one never hides the panel
        // or resets the flag.
        action();
    }

    public void ShowExitUIMessage(string text) {
        // Exit is allowed only during the 2-second notice; its callback resets the flag, as does a
        // later message that cancels it.
        MainUI.Instance.IsAllowExit = true;
        TooltipStr = text;
        infoHintPanel.SetActive(true);
        if(showMessageCoroutine != null) {
            StopCoroutine(showMessageCoroutine);
        }
        showMessageCoroutine = StartCoroutine(showMessageIEnumerator(2f, new System.Action(()=>{
            infoHintPanel.SetActive(false);
            MainUI.Instance.IsAllowExit = false;
        })));   
    }
}
