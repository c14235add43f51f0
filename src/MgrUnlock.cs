/*
 * Tracks whether the paid unlock is owned, stores it as the presence of a PlayerPrefs key, and
 * applies it to each loaded scene. The export type from App.MgrConfig chooses the path: paid
 * builds count as unlocked, while free builds read the stored flag and, when locked, open an
 * UnlockView. Google Play results arrive through Prime31 GoogleIABManager events, which are
 * subscribed only for GoogleFree. Huawei results arrive through PaySuccess, CheckPayResultInfo or
 * the form POST in HWCheckRestore. A completed purchase or restore sets the flag, calls
 * App.MgrScene.Unlock, raises _SuccessfulHandle and destroys any open UnlockView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = System.Random;

public class MgrUnlock : MonoBehaviour
{
    /// <summary>
    /// Raised after a completed purchase or restore. The argument is UnlockView.GooglePlayID on the
    /// Google paths and the string "true" from PaySuccess and HWCheckRestore.
    /// </summary>
    public System.Action<string> _SuccessfulHandle;

    /// <summary>
    /// Raised in several cases: an inventory query finds no new matching purchase or fails,
    /// PaySuccess gets anything but "true", or the Huawei restore replies with something other than
    /// "true" or hits its 3-second timeout.
    /// </summary>
    public System.Action _CancelHandle;

    public System.Action _FailedHandle;

    public string _CountryCode = string.Empty;

    /// <summary>
    /// Set by GoogleRestore so that the next matching inventory result runs the full unlock flow
    /// instead of only setting the flag. It is cleared when that match is handled.
    /// </summary>
    private bool m_googleRestore;

    /// <summary>
    /// Stops a second purchase or restore coroutine from starting for 3 seconds after one starts.
    /// It is released by the timer, not by any store reply.
    /// </summary>
    private bool m_PayLock;
    
    /// <summary>
    /// Only the presence of the "Unlock" key counts; its stored value is never read. Setting false
    /// deletes the key, and the state persists across launches through PlayerPrefs.
    /// </summary>
    internal bool m_Unlock
    {
        get { return PlayerPrefs.HasKey("Unlock"); }
        set
        {
            if (value)
            {
                PlayerPrefs.SetString("Unlock", "True");
            }
            else
            {
                PlayerPrefs.DeleteKey("Unlock");
            }
        }
    }

    #region Google Event
    /// <summary>
    /// The store events are added only for GoogleFree, and OnDisable removes them under the same
    /// check, so each subscription has a matching removal. The scene hook is added for every export
    /// type.
    /// </summary>
    private void OnEnable()
    {
        if (App.MgrConfig._ExportType == ExportType.GoogleFree)
        {
            GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailedEvent;
        }
        SceneManager.sceneLoaded += OnLevelLoaded;
    }

    void OnDisable()
    {
        if (App.MgrConfig._ExportType == ExportType.GoogleFree)
        {
            GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailedEvent;
        }
        SceneManager.sceneLoaded -= OnLevelLoaded;
    }
    

    /// <summary>
    /// When billing reports itself supported after InitGoogleData, the configured product is
    /// queried at once. The startup ownership check therefore comes in through
    /// QueryInventorySucceededEvent.
    /// </summary>
    void BillingSupportedEvent()
    {
        GoogleIAB.queryInventory(new string[] { App.MgrConfig._GooglePlayID });
    }

    void BillingNotSupportedEvent(string error)
    {
    }

    /// <summary>
    /// Looks for a purchase of the configured product. Any outcome other than handling a new match
    /// ends in _CancelHandle.
    /// </summary>
    void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Utils.logObject(purchases);
        Utils.logObject(skus);

        // An empty purchase list means nothing is owned, which is reported the same way as a
        // cancel.
        if (purchases.Count < 1)
        {
            if (_CancelHandle != null)
            {
                _CancelHandle();
            }
            return;
        }
        foreach (GooglePurchase purchase in purchases)
        {
            // A match is used only while still locked. If the flag is already set, the loop finds
            // nothing to do and falls through to _CancelHandle below.
            if (purchase.productId == App.MgrConfig._GooglePlayID && !m_Unlock)
            {
                // Without a pending restore, a match only sets the flag quietly. The scene itself
                // changes on the next load, through OnLevelLoaded.
                m_Unlock = true;
                if (m_googleRestore)
                {
                    m_googleRestore = false;
                    App.MgrScene.Unlock();
                    m_Unlock = true;
                    FireBaseAnalytic.LogEvent("Restore_Successful");
                    if (_SuccessfulHandle != null)
                    {
                        _SuccessfulHandle(UnlockView.GooglePlayID);
                    }
                    // The restore path closes both the unlock view and any NumLockView. The
                    // purchase path below closes only the UnlockView.
                    UnlockView unlockView = FindObjectOfType<UnlockView>();
                    if (unlockView)
                    {
                        App.MgrTool.OpenFingerGestures(true);
                        Destroy(unlockView.gameObject);
                    }
                    NumLockView numLockView = FindObjectOfType<NumLockView>();
                    if (numLockView)
                    {
                        Destroy(numLockView.gameObject);
                    }
                }
                return;
            }
        }

        if (_CancelHandle != null)
        {
            _CancelHandle();
        }
    }

    void QueryInventoryFailedEvent(string error)
    {
        if (_CancelHandle != null)
        {
            _CancelHandle();
        }
    }

    void PurchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
    }

    /// <summary>
    /// The purchase's productId is not checked, so any successful purchase event unlocks. Gestures
    /// are turned back on through OpenFingerGestures(true) before the view is destroyed.
    /// </summary>
    void PurchaseSucceededEvent(GooglePurchase purchase)
    {
        App.MgrScene.Unlock();
        m_Unlock = true;
        FireBaseAnalytic.LogEvent("Pay_Successful");
        if (_SuccessfulHandle != null)
        {
            _SuccessfulHandle(UnlockView.GooglePlayID);
        }
        UnlockView unlockView = FindObjectOfType<UnlockView>();
        if (unlockView)
        {
            App.MgrTool.OpenFingerGestures(true);
            Destroy(unlockView.gameObject);
        }
    }

    void PurchaseFailedEvent(string error, int response)
    {
    }

    void ConsumePurchaseSucceededEvent(GooglePurchase purchase)
    {
    }

    void ConsumePurchaseFailedEvent(string error)
    {
    }

    /// <summary>
    /// Starts billing setup with the configured key. The billing events handled above follow from
    /// this call.
    /// </summary>
    public void InitGoogleData()
    {
        GoogleIAB.init(App.MgrConfig.m_key);
    }
    public void QueryInventory(string sku)
    {
        GoogleIAB.queryInventory(new string[] { sku });
    }

    public void QueryInventorys(string[] skus)
    {
        GoogleIAB.queryInventory(skus);
    }

    public void ConsumeProduct(string sku)
    {
        GoogleIAB.consumeProduct(sku);
    }

    public void ConsumeProducts(string[] skus)
    {
        GoogleIAB.consumeProducts(skus);
    }

    /// <summary>
    /// The flag must be set before the query, because the inventory result is handled
    /// asynchronously in QueryInventorySucceededEvent.
    /// </summary>
    public void GoogleRestore()
    {
        m_googleRestore = true;
        QueryInventory(App.MgrConfig._GooglePlayID);
    }

    #endregion

    #region iTunes Event
    public void GetProducts(string[] productsID)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
        }
    }

    public void GetProduct(string productID)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
        }
    }

    /// <summary>
    /// Starts a Google Play purchase for productID, whatever the export type, subject to the
    /// m_PayLock guard.
    /// </summary>
    public void Unlock(string productID)
    {
        StartCoroutine(IE_Unlock(productID));
    }

    public void Restore()
    {
        StartCoroutine(IE_Restore());
    }
    #endregion

    /// <summary>
    /// While locked, the call does nothing and raises no handler. Otherwise it locks, sends the
    /// purchase request with a fixed payload string, waits 3 seconds and unlocks, whether or not
    /// the store has answered.
    /// </summary>
    IEnumerator IE_Unlock(string productID)
    {
        if (!m_PayLock)
        {
            Debug.Log("Begin Unlock!");
            m_PayLock = true;
            GoogleIAB.purchaseProduct(productID, "fenrivex");
            yield return new WaitForSeconds(3);
            m_PayLock = false;
        }
    }

    /// <summary>
    /// Only holds the m_PayLock guard for 3 seconds; no store request is made here.
    /// </summary>
    IEnumerator IE_Restore()
    {
        if (!m_PayLock)
        {
            Debug.Log("Begin Restore!");
            m_PayLock = true;

            yield return new WaitForSeconds(3);
            m_PayLock = false;
        }
    }

    void Start()
    {
        HWRestore();
    }
    /// <summary>
    /// Only for HuaWeiFree, and only when an earlier "RequestId" was saved and the flag is not yet
    /// set, asks the Android side to check that payment again. It runs once from Start.
    /// </summary>
    public void HWRestore()
    {
        if (App.MgrConfig._ExportType == ExportType.HuaWeiFree)
        {
            if (PlayerPrefs.HasKey("RequestId") && !m_Unlock)
            {
                HWCheckPay(PlayerPrefs.GetString("RequestId"));
            }
        }
    }

    /// <summary>
    /// On every scene load, gestures are turned back on and the lock state is re-applied. Free
    /// builds follow m_Unlock and paid builds always unlock. Export types not listed leave the
    /// scene untouched. The default parameter lets this be called with only a scene.
    /// </summary>
    private void OnLevelLoaded(Scene scene, LoadSceneMode mode = default(LoadSceneMode))
    {
        App.MgrTool.OpenFingerGestures(true);
        switch (App.MgrConfig._ExportType)
        {
            case ExportType.GoogleFree:
            case ExportType.AmazonFree:
            case ExportType.HuaWeiFree:
            case ExportType.ApplePay:
                if (m_Unlock)
                {
                    App.MgrScene.Unlock();
                }
                else
                {
                    App.MgrScene.Lock();
                }
                break;
            case ExportType.GooglePaid:
            case ExportType.AmazonPaid:
            case ExportType.HuaWeiPaid:
                App.MgrScene.Unlock();
                break;
        }
    }

    /// <summary>
    /// Checks the unlock.
    /// </summary>
    /// <returns><c>true</c>, if unlock was checked, <c>false</c> otherwise.</returns>
    /// <param name="unlockHandle">Unlock handle.</param>
    /// <param name="cancleHandle">Cancle handle.</param>
    public bool CheckUnlock(System.Action unlockHandle, System.Action cancleHandle)
    {
        // An owned unlock short-circuits every export type without opening any view.
        if (m_Unlock)
        {
            return true;
        }

        switch (App.MgrConfig._ExportType)
        {
            case ExportType.GoogleFree:
            case ExportType.AmazonFree:
            case ExportType.HuaWeiFree:
            case ExportType.ApplePay:
                // The view receives a callback that sets the flag. It calls unlockHandle only if
                // an UnlockView still exists when the callback runs; if the view is already gone,
                // the flag is set but unlockHandle is skipped.
                App.MgrPrefab.CreateUnlockView((string id) =>
                    {
                        m_Unlock = true;
                        if (unlockHandle != null)
                        {
                            if (FindObjectOfType<UnlockView>())
                            {
                                unlockHandle();
                            }
                        }
                    }, UnlockView.CloseMode.CloseView, cancleHandle);
                // False tells the caller to wait: success comes later through the callback, and a
                // cancel through cancleHandle.
                return false;
            case ExportType.GooglePaid:
            case ExportType.AmazonPaid:
            case ExportType.HuaWeiPaid:
                return true;
        }
        // Export types not listed in the switch count as unlocked.
        return true;
    }
    /// <summary>
    /// 检查解锁状态
    /// </summary>
    /// <returns><c>true</c>, if unlock was checked, <c>false</c> otherwise.</returns>
    /// <param name="unlockHandle">Unlock handle.</param>
    public bool CheckUnlock(System.Action unlockHandle)
    {
        // Behaves like the overload above, except that it passes CloseMode.ReturnTitle and no
        // cancel handler to the view.
        if (m_Unlock)
        {
            return true;
        }

        switch (App.MgrConfig._ExportType)
        {
            case ExportType.GoogleFree:
            case ExportType.AmazonFree:
            case ExportType.HuaWeiFree:
            case ExportType.ApplePay:
                App.MgrPrefab.CreateUnlockView((string id) =>
                    {
                        m_Unlock = true;
                        if (unlockHandle != null)
                        {
                            if (FindObjectOfType<UnlockView>())
                            {
                                unlockHandle();
                            }
                        }
                    }, UnlockView.CloseMode.ReturnTitle, null);
                return false;
            case ExportType.GooglePaid:
            case ExportType.AmazonPaid:
            case ExportType.HuaWeiPaid:
                return true;
        }
        return true;
    }
    /// <summary>
    /// Only reports the state and opens no view. AmazonFree returns false even when the flag is
    /// set, and unlisted export types return true.
    /// </summary>
    public bool CheckUnlock()
    {
        switch (App.MgrConfig._ExportType)
        {
            case ExportType.GoogleFree:
            case ExportType.HuaWeiFree:
            case ExportType.ApplePay:
                return m_Unlock;
            case ExportType.AmazonFree:
                return false;
            case ExportType.GooglePaid:
            case ExportType.AmazonPaid:
            case ExportType.HuaWeiPaid:
                return true;
        }

        return true;
    }
    /// <summary>
    /// The comparison is exact and case-sensitive: "True", "" or null all take the cancel branch.
    /// The flag is set before MgrScene.Unlock and before handlers run, so code they trigger already
    /// sees the unlocked state.
    /// </summary>
    public void PaySuccess(string isSuccess)
    {
        if (isSuccess == "true")
        {
            FireBaseAnalytic.LogEvent("Pay_Successful");
            m_Unlock = true;
            App.MgrScene.Unlock();
            if (_SuccessfulHandle != null)
            {
                _SuccessfulHandle(isSuccess);
            }
            UnlockView unlockView = FindObjectOfType<UnlockView>();
            if (unlockView)
            {
                App.MgrTool.OpenFingerGestures(true);
                Destroy(unlockView.gameObject);
            }
        }
        else
        {
            if (_CancelHandle != null)
            {
                _CancelHandle();
            }
        }
    }
    /// <summary>
    /// Calls a method named HWCheckPay on the current Unity Android activity, passing requestId.
    /// Nothing comes back from the call itself.
    /// </summary>
    public void HWCheckPay(string requestId)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("HWCheckPay", requestId);
    }
    /// <summary>
    /// Only sets the flag; no scene unlock or handler runs here. The scene follows on the next load
    /// through OnLevelLoaded, and anything other than "true" is ignored.
    /// </summary>
    public void CheckPayResultInfo(string isSuccess)
    {
        if (isSuccess == "true")
        {
            m_Unlock = true;
        }
    }
    /// <summary>
    /// Reloads the saved user name into App.MgrData._HWMessage, then posts it with
    /// _HWMessage.ProductName to the restore endpoint. Success or cancel is decided by the reply or
    /// by a 3-second timeout.
    /// </summary>
    public void HWCheckRestore()
    {
        App.MgrData._HWMessage.UserName = PlayerPrefs.GetString("HWUserName");
        WWWForm newForm = new WWWForm();
        newForm.AddField("buyUser", App.MgrData._HWMessage.UserName);
        newForm.AddField("productName", App.MgrData._HWMessage.ProductName);
        // Both locals are captured by the reply callback and the timeout callback. That shared
        // state is how each callback learns whether the other has already run.
        string ServerBackInfo = string.Empty;
        bool _outTime = false;
        string url = "http://hwrestore.example/recoveryBuy";
        StartCoroutine(SendPost(url, newForm, (string msg) =>
            {
                // A reply that arrives after the timeout has fired is dropped, so the timeout's
                // cancel is not followed by a late unlock.
                if (_outTime)
                {
                    return;
                }

                ServerBackInfo = msg;

                if (ServerBackInfo == "true")
                {
                    FireBaseAnalytic.LogEvent("Pay_Successful");
                    m_Unlock = true;
                    App.MgrScene.Unlock();
                    if (_SuccessfulHandle != null)
                    {
                        _SuccessfulHandle("true");
                    }
                    UnlockView unlockView = FindObjectOfType<UnlockView>();
                    if (unlockView)
                    {
                        App.MgrTool.OpenFingerGestures(true);
                        Destroy(unlockView.gameObject);
                    }
                }
                else
                {
                    if (_CancelHandle != null)
                    {
                        _CancelHandle();
                    }
                }
            }));
        // If ServerBackInfo is still empty after 3 seconds, this counts as a timeout. That
        // includes a failed request, because SendPost never calls back on error.
        App.MgrTool.YieldMethod(3, () =>
            {
                if (ServerBackInfo == string.Empty)
                {
                    _outTime = true;
                    if (_CancelHandle != null)
                    {
                        _CancelHandle();
                    }
                }
            });
    }
    /// <summary>
    /// Sends a GET request and only logs the error or the response text; nothing uses the result.
    /// </summary>
    IEnumerator SendGet(string _url)
    {
        WWW getData = new WWW(_url);
        yield return getData;

        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            Debug.Log(getData.text);
        }
    }

    /// <summary>
    /// The callback runs only when the request succeeds. On an error the message is just logged, so
    /// callers must handle silence themselves.
    /// </summary>
    IEnumerator SendPost(string _url, WWWForm _wForm, System.Action<string> backinfo)
    {
        WWW postData = new WWW(_url, _wForm);
        yield return postData;

        if (postData.error != null)
        {
            Debug.Log(postData.error);
        }
        else
        {
            if (backinfo != null)
            {
                backinfo(postData.text);
            }
        }
    }










    public void GetAppPrice()
    {
    }
    /// <summary>
    /// Prices the specified mPrice and mCountrycode.
    /// </summary>
    /// <returns>The specified mPrice and mCountrycode.</returns>
    /// <param name="mPrice">M price.</param>
    /// <param name="mCountrycode">M countrycode.</param>
    private string Price(string mPrice, string mCountrycode)
    {
        // Formats a price with the currency mark for a two-letter country code. For example,
        // Price("0.99","DE") gives "0.99 €" and Price("0.99","US") gives "$ 0.99". An unknown or
        // null code reaches default and returns "".
        string realPrice = string.Empty;
        switch (mCountrycode)
        {
            case "AL"://阿尔巴尼亚
                realPrice = "$ " + mPrice;
                break;
            case "AE"://阿联酋
                realPrice = "AED " + mPrice;
                break;
            case "AM"://亚美尼亚
                realPrice = "$ " + mPrice;
                break;
            case "AU"://澳大利亚
                realPrice = "$ " + mPrice;
                break;
            case "AT"://奥地利
                realPrice = mPrice + " €";
                break;
            case "AR"://阿根廷
                realPrice = "$ " + mPrice;
                break;
            case "BE"://比利时
                realPrice = mPrice + " €";
                break;
            case "BG"://保加利亚
                realPrice = mPrice + " лв";
                break;
            case "BH"://巴林
                realPrice = "$ " + mPrice;
                break;
            case "BO"://玻利维亚
                realPrice = "$ " + mPrice;
                break;
            case "BR"://巴西
                realPrice = "R$" + mPrice;
                break;
            case "BY"://白俄罗斯
                realPrice = "$ " + mPrice;
                break;
            case "CL"://智利
                realPrice = "$ " + mPrice;
                break;
            case "CO"://哥伦比亚
                realPrice = "$ " + mPrice;
                break;
            case "CA"://加拿大
                realPrice = "$ " + mPrice;
                break;
            case "CH"://瑞士
                realPrice = "CHF " + mPrice;
                break;
            case "CN"://中国
                realPrice = "¥ " + mPrice;
                break;
            case "CR"://哥斯达黎加
                realPrice = "$ " + mPrice;
                break;
            case "CY"://塞浦路斯
                realPrice = mPrice + " €";
                break;
            case "CZ"://捷克
                realPrice = mPrice + " Kč";
                break;
            case "DK"://丹麦
                realPrice = mPrice + " kr";
                break;
            case "DE"://德国
                realPrice = mPrice + " €";
                break;
            case "DM"://多米尼加
                realPrice = "$ " + mPrice;
                break;
            case "EC"://厄瓜多尔
                realPrice = "$ " + mPrice;
                break;
            case "EE"://爱沙尼亚
                realPrice = mPrice + " €";
                break;
            case "EG"://埃及
                realPrice = "EGP " + mPrice;
                break;
            case "ES"://西班牙
                realPrice = mPrice + " €";
                break;
            case "FI"://芬兰
                realPrice = mPrice + " €";
                break;
            case "FR"://法国
                realPrice = mPrice + " €";
                break;
            case "GB"://英国
                realPrice = "£ " + mPrice;
                break;
            case "GT"://危地马拉
                realPrice = "$ " + mPrice;
                break;
            case "GR"://希腊
                realPrice = mPrice + " €";
                break;
            case "HK"://香港
                realPrice = "HK$ " + mPrice;
                break;
            case "HR"://克罗地亚
                realPrice = mPrice + "kn";
                break;
            case "HN"://洪都拉斯
                realPrice = "$ "+mPrice;
                break;
            case "HU"://匈牙利
                realPrice = mPrice + " Ft";
                break;
            case "IS"://冰岛
                realPrice = "$ " + mPrice;
                break;
            case "IN"://印度
                realPrice = "Rs " + mPrice;
                break;
            case "ID"://印尼
                realPrice = "Rp " + mPrice + "ribu";
                break;
            case "IE"://爱尔兰
                realPrice = mPrice + " €";
                break;
            case "IL"://以色列
                realPrice = "NIS " + mPrice;
                break;
            case "IT"://意大利
                realPrice = mPrice + " €";
                break;
            case "JP"://日本
                realPrice = "¥ " + mPrice;
                break;
            case "KR"://韩国
                realPrice = "$ " + mPrice;
                break;
            case "KZ":
                realPrice = mPrice + "₸";
                break;
            case "LV"://拉脱维亚
                realPrice = mPrice + " €";
                break;
            case "LT"://立陶宛
                realPrice = mPrice + " €";
                break;
            case "LU"://卢森堡
                realPrice = mPrice + " €";
                break;
            case "MT"://马耳他
                realPrice = mPrice + " €";
                break;
            case "MX"://墨西哥
                realPrice = "$ " + mPrice;
                break;
            case "MY"://马来西亚
                realPrice = "RM " + mPrice;
                break;
            case "NG"://尼日利亚
                realPrice = "₦" + System.Text.RegularExpressions.Regex.Unescape(@"\u00A0") + mPrice;
                break;
            case "NL"://荷兰
                realPrice = mPrice + " €";
                break;
            case "NI"://尼加拉瓜
                realPrice = "$ " + mPrice;
                break;
            case "NZ"://新西兰
                realPrice = "$ " + mPrice;
                break;
            case "NO"://挪威
                realPrice = mPrice + " kr";
                break;
            case "PA"://巴拿马
                realPrice = "$ " + mPrice;
                break;
            case "PE"://秘鲁
                realPrice = "S/ " + mPrice;
                break;
            case "PH"://菲律宾
                realPrice = "₱" + System.Text.RegularExpressions.Regex.Unescape(@"\u00A0") + mPrice;
                break;
            case "PK"://巴基斯坦
                realPrice = "Rs" + System.Text.RegularExpressions.Regex.Unescape(@"\u00A0") + mPrice;
                break;
            case "PL"://波兰
                realPrice = mPrice + " zł";
                break;
            case "PT"://葡萄牙
                realPrice = mPrice + " €";
                break;
            case "PY"://巴拉圭
                realPrice = "$ " + mPrice;
                break;
            case "QA"://卡塔尔
                realPrice = mPrice + " QAR";
                break;
            case "RO"://罗马尼亚
                realPrice = mPrice + " lei";
                break;
            case "RU"://俄罗斯
                realPrice = mPrice + " р.";
                break;
            case "SA"://沙特阿拉伯
                realPrice = "SR " + mPrice;
                break;
            case "SE"://瑞典
                realPrice = mPrice + " kr";
                break;
            case "SG"://新加坡
                realPrice = "S$ " + mPrice;
                break;
            case "SK"://斯洛伐克
                realPrice = mPrice + " €";
                break;
            case "SV"://萨尔瓦多
                realPrice = "$ " + mPrice;
                break;
            case "SI"://斯洛文尼亚
                realPrice = mPrice + " €";
                break;
            case "TW"://台湾
                realPrice = "NT$ " + mPrice;
                break;
            case "TH"://泰国
                realPrice = "฿ " + mPrice;
                break;
            case "TR"://土耳其
                realPrice = mPrice + " TL";
                break;
            case "TZ"://坦桑尼亚
                realPrice = mPrice + " TZS";
                break;
            case "UA"://乌克兰
                realPrice = "$ " + mPrice;
                break;
            case "US"://美国
                realPrice = "$ " + mPrice;
                break;
            case "VN"://越南
                realPrice = mPrice + "đ";
                break;
            case "ZA"://南非
                realPrice = "R " + mPrice;
                break;
            default:
                realPrice = string.Empty;
                break;
        }
        // Only a recognised code overwrites "PayPrice", so an unknown code leaves the last saved
        // price in place.
        if (realPrice != string.Empty)
        {
            PlayerPrefs.SetString("PayPrice", realPrice);
        }
        return realPrice;
    }
}
