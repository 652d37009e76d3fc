/*
 * Regenerates stamina at one point per RewardTimeLen seconds and shows the countdown to the next
 * point, including time spent away from the game. FixedUpdate measures live time from startTime
 * against recordTime. TimeCheck runs on enable and resume; it reads the start time and remaining
 * seconds that SaveStartTime stored in PlayerPrefs and grants the points earned meanwhile. Each
 * grant goes through addStamina, which also refreshes the health panel.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Timer : MonoBehaviour
{
    [SerializeField]
    private Text timerText;
    // 时间管理
    private DateTime startTime;
    private DateTime CurrentTime;
    /// <summary>
    /// Seconds left in the current interval, counted from startTime; FixedUpdate grants a point
    /// when the elapsed time reaches it.
    /// </summary>
    private int recordTime;

    [SerializeField]
    private int RewardTimeLen = 60;
    /// <summary>
    /// The last countdown shown, as minutes:seconds. SaveStartTime parses it back to seconds, e.g.
    /// "01:05" gives 65, and the initial "0:0" gives 0.
    /// </summary>
    private string countDownStr = "0:0";

    private void OnEnable() {
        if(UIManager.Instance && UIManager.Instance.HealthPanelInstance) {
             UIManager.Instance.HealthPanelInstance.Show();
        }
        TimeCheck();
    }

    

    private void Start() {
        UIManager.Instance.HealthPanelInstance.Show();
    }

    // Pausing saves the countdown; resuming counts the time away from it, as a start does.
    private void OnApplicationPause(bool pause) {
        if(pause) {
            SaveStartTime();
        }
        else {
            TimeCheck();
        }
    }

    private void FixedUpdate() {
        // At or above the limit the countdown is hidden and held at a full interval from now.
        if(PlayerData.Instance.Stamina >= PlayerData.Instance.StaminaUpLimit) {
            if(timerText.gameObject.activeSelf) {
                timerText.gameObject.SetActive(false);
            }
            // Holding startTime at the present while stamina is full means the first point after
            // it drops comes a full interval later.
            startTime = DateTime.Now;
            this.recordTime = this.RewardTimeLen;
            return;
        }
        else if(!timerText.gameObject.activeSelf) {
            timerText.gameObject.SetActive(true);
        }
        // 时间推算函数：检查间隔时间是否大于恢复一点能量的时间
        CurrentTime = DateTime.Now;         // 获取当前时间
        int countDownTime;
        int deltaTime = calculateDeltaTime(startTime, CurrentTime);
        // recordTime holds the seconds remaining when the current startTime was set; once
        // reached, one point is granted and the cycle restarts.
        if(deltaTime >= this.recordTime) {
            this.recordTime = this.RewardTimeLen;
            addStamina();
            // 更新开始时间
            startTime = DateTime.Now;
            // Takes the remainder past whole intervals, e.g. deltaTime 60 with a 60 s interval
            // leaves 0, which is shown as a full "01:00".
            countDownTime = deltaTime - deltaTime / this.RewardTimeLen * this.RewardTimeLen;
            countDownTime = countDownTime > 0 ? countDownTime : this.RewardTimeLen;

            // Formats seconds as minutes:seconds, e.g. 125 gives "02:05".
            countDownStr = (countDownTime / 60).ToString("00") + ':' + (countDownTime % 60).ToString("00");
            timerText.text = countDownStr;
        }
        else {
            // Here deltaTime is below recordTime, so some time is always left.
            countDownTime = this.recordTime - deltaTime;
            countDownStr = (countDownTime / 60).ToString("00") + ':' + (countDownTime % 60).ToString("00");
            timerText.text = countDownStr;
        }
    }

    /// <summary>
    /// Saving on disable, destroy and quit lets the next TimeCheck count the time spent away.
    /// </summary>
    private void OnDisable() {
        SaveStartTime();
    }

    private void OnDestroy() {
        SaveStartTime();

    }

    private void OnApplicationQuit() {
        SaveStartTime();

    }

    // 检查退出前的时间间隔，推算运行时间体力的计算公式
    private void TimeCheck() {
        if(PlayerData.Instance.Stamina >= PlayerData.Instance.StaminaUpLimit) {
            if(timerText.gameObject.activeSelf) {
                timerText.gameObject.SetActive(false);
            }
            return;
        }
        else if(!timerText.gameObject.activeSelf) {
            timerText.gameObject.SetActive(true);
        }
        // The saved string is written by DateTime.ToString and read back with DateTime.Parse, both
        // under the current culture.
        this.startTime = DateTime.Parse(PlayerPrefs.GetString("startTime", DateTime.Now.ToString())); // 如果读不到开始时间，则将当前时间作为开始时间
        this.CurrentTime = DateTime.Now;                                                            // 读到开始时间，保存的时间就不用减去正常的时间，使用正常时间参与计算
        int countDownTime;
        int deltaTime = calculateDeltaTime(this.startTime, this.CurrentTime);
        this.startTime = DateTime.Now;                                  // 更新开始时间
        // PauseTime is the countdown left at the last save; the first point is earned only once
        // the time away covers it. For example, 20 s left and 150 s away leaves 130 s past that
        // point.
        if(deltaTime >= PlayerPrefs.GetInt("PauseTime", RewardTimeLen)) {
            deltaTime -= PlayerPrefs.GetInt("PauseTime");
            addStamina();
            // Continuing the example, 130 s buys 2 more points at 60 s each, stopping early at the
            // limit, and leaves 60 - 10 = 50 s, shown as "00:50".
            if(deltaTime >= this.RewardTimeLen) {
                // 考虑到运行时间超过48小时，故此代码当间隔时间过长时进行循环实现，把体力加满
                for(int i = deltaTime / this.RewardTimeLen; i > 0 && PlayerData.Instance.Stamina < PlayerData.Instance.StaminaUpLimit; i--) {
                    addStamina();
                }
                // What is left of the interval already under way.
                countDownTime = this.RewardTimeLen - (deltaTime - deltaTime / this.RewardTimeLen * this.RewardTimeLen);
                countDownTime = countDownTime > 0 ? countDownTime : this.RewardTimeLen;
                countDownStr = (countDownTime / 60).ToString("00") + ':' + (countDownTime % 60).ToString("00");
                timerText.text = countDownStr;
            }
            else {
                // For example, 20 s left and 30 s away is 10 s past the grant, so 50 s remain.
                countDownTime = this.RewardTimeLen - deltaTime;
                countDownStr = (countDownTime / 60).ToString("00") + ':' + (countDownTime % 60).ToString("00");
                timerText.text = countDownStr;
            }
        }
        else {
            // No point is earned yet: 45 s left and 10 s away leaves 35 s.
            countDownTime = PlayerPrefs.GetInt("PauseTime", RewardTimeLen) - deltaTime;
            countDownStr = (countDownTime / 60).ToString("00") + ':' + (countDownTime % 60).ToString("00");
            timerText.text = countDownStr;
        }
        string[] minutesSeconds = timerText.text.Split(':');
        // recordTime is rebuilt from the shown text, so FixedUpdate continues the same countdown.
        this.recordTime = Int32.Parse(minutesSeconds[0]) * 60 + Int32.Parse(minutesSeconds[1]);
        // Saved, so a later check (a resume) counts only the time since this one.
        SaveStartTime();
    }

    // 计算时间差，以秒为单位
    private int calculateDeltaTime(DateTime lastTime, DateTime currentTime) {
        // Returns whole seconds, truncated toward zero; a clock set backwards gives a negative
        // value.
        int deltaTime = (int)(new TimeSpan(currentTime.Ticks).Subtract(new TimeSpan(lastTime.Ticks)).TotalSeconds);
        return deltaTime;
    }

    private void SaveStartTime() {
        // Skips saving only when stamina equals the limit exactly.
        if(PlayerData.Instance.Stamina == PlayerData.Instance.StaminaUpLimit) return;
        startTime = DateTime.Now;
        PlayerPrefs.SetString("startTime", startTime.ToString());
        string[] minutesSeconds = countDownStr.Split(':');
        PlayerPrefs.SetInt("PauseTime", Int32.Parse(minutesSeconds[0]) * 60 + Int32.Parse(minutesSeconds[1]));
    }

    /// <summary>
    /// Each grant adds one point; the panel refresh is skipped when UIManager or its panel is
    /// missing.
    /// </summary>
    private void addStamina() {
        PlayerData.Instance.AddStamina(1);
        if (UIManager.Instance && UIManager.Instance.HealthPanelInstance)
        {
            UIManager.Instance.HealthPanelInstance.Show();
        }
    }
}
