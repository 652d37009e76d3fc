/*
 * Keeps a single persistent frame-rate readout whose toolbar can slide between the local origin
 * and its starting spot. Awake keeps the first instance across scene loads, destroys later copies,
 * and stores the toolbar's start position for Hidden. Update tracks the shortest and longest frame
 * times and refreshes the text every half second, while FixedUpdate writes the physics step rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameToolBar : MonoBehaviour
{
    public static GameToolBar instance;
    public Transform toolBar;

    private float baseX;
    private float baseY;

    public Text frameText;
    public Text fixedText;
    public Text maxText;
    public Text minText;

    private float lastTime;
    private float curTime;

    private float maxValue = -1;
    private float minValue = -1;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            instance.Init();
            DontDestroyOnLoad(transform.gameObject);
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    void start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        // maxValue starts at -1, so the first frame seeds both extremes; after that maxValue keeps
        // the shortest frame time and minValue the longest, so 1/maxValue is the best rate.
        if (maxValue < 0)
            maxValue = minValue = Time.deltaTime;
        float deltaTimeValue = Time.deltaTime;
        if (deltaTimeValue < maxValue)
            maxValue = deltaTimeValue;
        if (deltaTimeValue > minValue)
            minValue = deltaTimeValue;
        if (lastTime == 0)
            lastTime = Time.time;
        if (Time.time - lastTime < 0.5f)
            return;
        lastTime = Time.time;

        frameText.text = string.Empty + (int)(1 / Time.deltaTime);
        maxText.text = string.Empty + (int)(1 / maxValue);
        minText.text = string.Empty + (int)(1 / minValue);

    }

    void FixedUpdate()
    {
        fixedText.text = " " + (int)(1 / Time.deltaTime);
      
    }
    void Init()
    {
        baseX = toolBar.localPosition.x;
        baseY = toolBar.localPosition.y;
    }

    public void Show()
    {
        toolBar.localPosition = new Vector3(0, 0, 0);
    }
    public void Hidden()
    {
        toolBar.localPosition = new Vector3(baseX, baseY, 0);
    }

    public void ShowMsg()
    {

    }
}
