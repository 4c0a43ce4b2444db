// Stand-in for the in-app purchase plugin's store: unpaid, a purchase fails and a restore finds nothing.
using UnityEngine;
using UnityEngine.Events;

public class IAPSystem : MonoBehaviour
{
    // The results; the scene wires them to the screen's methods of the same names.
    public UnityEvent PurchaseSucces = new UnityEvent();
    public UnityEvent PurchaseFaild = new UnityEvent();
    public UnityEvent ReceiptFaild = new UnityEvent();
    public UnityEvent PurchaseNone = new UnityEvent();

    public void Purchase(string productId)
    {
        if (IAPExtention.paid)
        {
            IAPExtention.SetState(productId, IAPConstans.Flug_Success);
            PurchaseSucces.Invoke();
            return;
        }
        IAPExtention.SetState(productId, IAPConstans.Flug_Faild);
        PurchaseFaild.Invoke();
    }

    /// <summary>Restore: looks for a purchase of the ad removal.</summary>
    public void ReceiptCheckRetry()
    {
        if (IAPExtention.paid)
        {
            IAPExtention.SetState(IAPConstans.ItemID_0001, IAPConstans.Flug_Success);
            PurchaseSucces.Invoke();
            return;
        }
        IAPExtention.SetState(IAPConstans.ItemID_0001, null);
        PurchaseNone.Invoke();
    }
}
