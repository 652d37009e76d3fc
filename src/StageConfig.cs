/*
 * Holds data shared across stages behind a lazily created singleton; the double-checked lock keeps
 * it to one instance even when it is first read from several threads.
 */
using UnityEngine;

// 公共数据类，各关卡相近数据集合
public class StageConfig
{
    private static readonly object lockObj = new object();
    private static StageConfig instance;
    private StageConfig() {
        
    }

    public static StageConfig Instance { 
        get {
            if (instance == null) {
            lock (lockObj) {
                    if (instance == null) {
                        instance = new StageConfig();
                    }
                }
            }

            return instance;
        }
    }

    public int[] PassStarsArray = {0, 50, 110, 500};
}
