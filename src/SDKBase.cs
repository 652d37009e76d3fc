/*
 * Common payment interface that SDKManager chooses at startup. Subclasses implement login,
 * purchase and exit, report results through the two parameterless delegates, and read pay codes
 * from PayCodeDic, which SDKManager fills. The delegates are public fields, so callers may replace
 * them as well as add to them.
 */
using System.Collections.Generic;
using UnityEngine;
using KyleMiniJSON;

/// <summary>
/// SDKManager处理通用逻辑，交由具体的SDK类去处理差异化操作
/// </summary>
public abstract class SDKBase : MonoBehaviour
{
    //购买道具成功委托
    public PaySuccessDel PaySuccessEvent;
    //购买道具失败委托
    public PayFailedDel PayFailedEvent;

    //当前购买的道具类型
    public ProductType CurrentProductType;
    //购物计费点字典 字符串为道具枚举，object为计费点金额
    public Dictionary<string, object> PayCodeDic = new Dictionary<string, object>();
    /// <summary>
    /// 购买道具成功
    /// </summary>
    public delegate void PaySuccessDel();
    /// <summary>
    /// 购买道具失败
    /// </summary>
    public delegate void PayFailedDel();

    public abstract void DoLogin();
    public abstract void DoBuyProduct(ProductType productType);
    public abstract void DoExitGame();
}
