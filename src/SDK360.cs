/*
 * Forwards login, account switch, purchase and exit to the current Android activity by Java method
 * name. Pay results arrive through the string-taking onPaySuccess and onPayFailed methods, which
 * fire the SDKBase events when a handler is set. A purchase records the product type, looks up its
 * pay code in PayCodeDic, and sends that code with notifyUri as the two call arguments.
 */
using UnityEngine;

public class SDK360 : SDKBase
{
    private string productId;

    private string notifyUri = "203.0.113.10:9001/recharge";//发货地址

    public override void DoLogin()
    {
        unityToAndroid(InteractiveType.Login);
    }
    public void DoSwtichAccount()
    {
        unityToAndroid(InteractiveType.SwitchAccount);
    }

    public override void DoBuyProduct(ProductType productType)
    {
        Debug.LogError("222222222");
        CurrentProductType = productType;
        // Looks up by enum name, so ProductType.BonusBall reads the "BonusBall" entry. A missing
        // entry throws before any Android call.
        productId = PayCodeDic[(productType.ToString())].ToString();
        unityToAndroid(InteractiveType.BuyProduct);
    }

    public override void DoExitGame()
    {
        unityToAndroid(InteractiveType.ExitGame);
    }

    public void onLoginSuccess(string data)
    {
    }

    public void onLoginFailed(string data)
    {
    }

    public void onPaySuccess(string data)
    {
        if (PaySuccessEvent != null)
        {
            PaySuccessEvent();
        }
    }

    public void onPayFailed(string data)
    {
        if (PayFailedEvent != null)
        {
            PayFailedEvent();
            Debug.LogError("购买失败");
        }
    }

    public void onExitGame(string data)
    {
    }

    /// <summary>
    /// Only BuyProduct passes arguments; every other type calls the Java method with none. The
    /// using blocks dispose the JNI references after each call.
    /// </summary>
    private void unityToAndroid(InteractiveType type)
    {
        string methodName = string.Empty;
        object[] args = null;

        switch (type)
        {
            case InteractiveType.Login:
                methodName = "unityCallSdkLogin";
                break;
            case InteractiveType.SwitchAccount:
                methodName = "unityCallSdkSwitchAccount";
                break;
            case InteractiveType.BuyProduct:
                methodName = "unityCallSdkFixedPay";
                args = new object[2] { productId, notifyUri };
                break;
            case InteractiveType.ExitGame:
                methodName = "unityCallSdkQuit";
                break;
            default:
                break;
        }

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            if (args == null)
            {
                jo.Call(methodName);
            }
            else
            {
                jo.Call(methodName, args);
            }
        }
    }

    public enum InteractiveType
    {
        Login,
        SwitchAccount,
        BuyProduct,
        ExitGame
    }
}
