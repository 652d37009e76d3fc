/*
 * Persistent singleton that chooses the payment implementation in Awake. It deactivates both
 * candidate objects, activates the one for CurrentSDKType, keeps that object's SDKBase in SDK, and
 * fills its PayCodeDic from the JsonFiles/ProductCode resource. Other code reaches purchases
 * through Instance.SDK.
 */
using System.Collections.Generic;
using UnityEngine;
using KyleMiniJSON;

/// <summary>
/// SDK管理器
/// </summary>
public class SDKManager : MonoBehaviour
{
    public static SDKManager Instance = null;
    [HideInInspector]
    public SDKBase SDK;
    private ProductType currentProductType;
    [HideInInspector]
    public SDKType CurrentSDKType;

    [SerializeField]
    private GameObject noSDK_Go;
    [SerializeField]
    private GameObject sdk360_Go;

    private void Awake()
    { //最优先加载
        DontDestroyOnLoad(gameObject);
        // Instance is only assigned here, so scripts that read it before this Awake runs see null.
        // A second SDKManager would overwrite it.
        Instance = this;
        // The type is fixed before initSDK, which switches on it.
        CurrentSDKType = SDKType.SDK360;
        initSDK();
    }
    /// <summary>
    ///初始化SDK 
    /// </summary> 
    private void initSDK()
    {
        GameObject go = null;
        noSDK_Go.SetActive(false);
        sdk360_Go.SetActive(false);
        switch (CurrentSDKType)
        {
            case SDKType.NoSDK:
                noSDK_Go.SetActive(true);
                go = noSDK_Go;
                break;

            case SDKType.SDK360:
                sdk360_Go.SetActive(true);
                go = sdk360_Go;
                break;
            default:
                Debug.LogError("---No SDKType---");
                break;
        }
        //挂载base脚本，制定相关SDK脚本
        SDK = go.GetAbstractClass<SDKBase>();
        SDK.PayCodeDic = loadPayCodeDic(CurrentSDKType);
    }

    /// <summary>
    /// Expects a JSON root holding an SDK360 object with a PayCode object that maps product names
    /// to codes. Any other SDK type returns null, which replaces SDKBase's empty dictionary; the
    /// NoSDK code shown never reads PayCodeDic.
    /// </summary>
    private Dictionary<string, object> loadPayCodeDic(SDKType sdkType)
    {
        Dictionary<string, object> payCodeDic = null;
        TextAsset data = Resources.Load<TextAsset>("JsonFiles/ProductCode");
        string json = data.ToString();
        Dictionary<string, object> dic = Json.Deserialize(json) as Dictionary<string, object>;

        switch (sdkType)
        {
            case SDKType.SDK360:
                Dictionary<string, object> sdk360 = dic["SDK360"] as Dictionary<string, object>;
                payCodeDic = sdk360["PayCode"] as Dictionary<string, object>;
                break;

            default:
                Debug.LogError("----");
                break;
        }

        return payCodeDic;
    }
}
