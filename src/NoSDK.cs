/*
 * Implements SDKBase without any external payment service. Login does nothing. Every purchase
 * records the product type and at once reports success through PaySuccessEvent. Exit quits only
 * when MainUI allows it; otherwise it shows a prompt to press again.
 */
using UnityEngine;

public class NoSDK : SDKBase
{
    private string productId;

    public override void DoLogin()
    {
        
    }


    public override void DoBuyProduct(ProductType productType)
    {
        Debug.LogError("----------");
        CurrentProductType = productType;
        // The data string is not read by onPaySuccess, so empty is enough here.
        onPaySuccess(string.Empty);
    }


    public override void DoExitGame()
    {
        if (MainUI.Instance.IsAllowExit)
        {
            Debug.LogError("退出游戏");
            Application.Quit();
        }
        else
        {
            UIManager.Instance.InformUIInstance.ShowExitUIMessage("再次点击退出游戏");
        }
    }

    public void onPaySuccess(string data)
    {
        if (PaySuccessEvent != null)
        {
            PaySuccessEvent();
            Debug.LogError(CurrentProductType.ToString() + "购买成功");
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
}
