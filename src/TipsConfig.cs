/*
 * Keeps one shared table of tip keys and their shown flags; the private constructor and
 * double-checked lock make Instance the only way to reach it.
 */
using System.Collections.Generic;

public class TipsConfig
{
    private static TipsConfig instance;
    private TipsConfig() { }

    private static readonly object lockObj = new object();
    public static TipsConfig Instance {
        get
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new TipsConfig();
                    }
                }
            }
            return instance;
        }
    }

    public void Reset(){
        // Keys are copied first so the dictionary is not written to while it is being enumerated;
        // all keys stay, only their flags become false, and an empty table is left as is.
        List<string> keys = new List<string>();
        foreach(KeyValuePair<string,bool> kv in TipsDic){
            keys.Add(kv.Key);
        }
        for(int i = 0 ; i < keys.Count ; ++i){
            if(TipsDic.ContainsKey(keys[i])){
                TipsDic[keys[i]] = false;
            }
        }
    }

    public Dictionary<string, bool> TipsDic = new Dictionary<string, bool>();
}
