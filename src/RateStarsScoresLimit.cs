/*
 * Reads the RateStars text resource as comma-separated rows keyed by the first column. It returns
 * the remaining columns of the row whose key matches, or null. The whole table is rebuilt from the
 * resource on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class RateStarsScoresLimit
{
    Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();



    /// <summary>
    /// 读取txt 1-3星分数限制
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public List<string> LoadDictionary(string key)
    {
        TextAsset binAsset = Resources.Load<TextAsset>("RateStars");
        if (binAsset == null)
        {
            Debug.LogError("RateStars is Null");
        }
        dic.Clear();
        //读取每一行的内容
        string[] lineArray = binAsset.text.Split("\r"[0]);
        //非空集合
        for (int i = 1; i < lineArray.Length - 1; i++)
        {
            // Rows come from splitting on '\r' alone, so every row after the first starts with
            // '\n', which Trim removes from the key. The loop skips element 0 and the last
            // element, and the values are not trimmed.
            string[] row = lineArray[i].Split(',');
            List<string> limitScores = new List<string>();
            for (int j = 1; j < row.Length; j++)
            {
                if (row[j] != null)
                {
                    limitScores.Add(row[j]);
                }
                else
                {
                    limitScores.Add(null);
                }
            }
            // Add throws if two rows share a key after trimming.
            dic.Add(row[0].Trim(), limitScores);
        }
        if (dic.ContainsKey(key))
        {
            return dic[key];
        }
        else
            return null;
    }

}
