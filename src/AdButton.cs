/*
 * Downloads the ad description, picks one app id for the ad button, loads that app's title image
 * onto the button, and only then lets a click open the ad view prefab. Start runs as a coroutine
 * and writes shared static state on AdView: AdUrlRoot and Message, and in random mode also
 * RandomList and _MaxNum. AdView reads that state when it is created, so the view relies on this
 * coroutine having finished. Each click detaches the handler, and IE_UnlockClick adds it back 0.3
 * s later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LitJson;

/// <summary>
/// This Script is used to download a Ad button from the
/// url <see cref="AdView.AdUrlRoot"/> , when player pressed the button 
/// , Instantiate  <see cref="AdView"/>. 
/// </summary>
public class AdButton : MonoBehaviour {


    #region UI

    public GameObject _Button;
    public GameObject _Ad;

    public TweenPosition _Tween;

    /// <summary>
    /// Kept in PlayerPrefs under its own key, so every get and set goes straight to stored prefs;
    /// it reads 0 until something has been saved.
    /// </summary>
    public int _InAppRateOpenNum
    {
        get
        {
            return PlayerPrefs.GetInt("InAppRateOpenNum", 0);
        }
        set
        {
            PlayerPrefs.SetInt("InAppRateOpenNum", value);
        }
    }

    IEnumerator Start()
    {
        //检测设备
        Detection.DetectionDeviceModel(_Ad, Detection.DeviceType.Ad);

        // With no network the button object is destroyed and no ad request is made.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Destroy(gameObject);
            UIEventListener.Get(_Button).onClick += OnClick;
            yield break;
        }

        // Id of the app shown on the button; it stays 0 when nothing is picked.
        int tAdid = 0;

        //拉去推广地址
        SwithAdress();

        yield return new WaitForSeconds(0.1f);

        //拉取广告相关信息
        string _Url = AdView.AdUrlRoot + "A" + Random.value;
        // Appending Random.value makes every request URL different, so a cached earlier response
        // keyed on the URL is not served again.
        using (WWW www = new WWW(_Url))
        {
            yield return www;
            // Message is static and is only assigned on success, so a failed request keeps
            // whatever an earlier run stored. It is null only if nothing was ever loaded.
            if (string.IsNullOrEmpty(www.error))
            {
                AdView.Message = JsonMapper.ToObject<AdMessage>(www.text);
            }
        }

        // Without an ad message the button goes, as it does offline.
        if (AdView.Message == null)
        {
            Destroy(gameObject);
            yield break;
        }

        // Type 0 uses the fixed list for the store. Its first id is picked unless it is this app's
        // own id; then the second id is picked, or 0 if the list has one entry. Example:
        // GoogleList [12, 7] with _AppID 12 picks 7, and with _AppID 5 picks 12. Export types not
        // named here leave tAdid at 0.
        if (AdView.Message.Type == 0)
        {
            switch (App.MgrConfig._ExportType)
            {
                case ExportType.GoogleFree:
                case ExportType.GooglePaid:
                    if (App.MgrConfig._AppID == AdView.Message.GoogleList[0])
                    {
                        tAdid = AdView.Message.GoogleList.Count > 1 ? AdView.Message.GoogleList[1] : 0;
                    }
                    else
                    {
                        tAdid = AdView.Message.GoogleList[0];
                    }
                    break;

                case ExportType.AmazonFree:
                case ExportType.AmazonPaid:
                    if (App.MgrConfig._AppID == AdView.Message.AmazonList[0])
                    {
                        tAdid = AdView.Message.AmazonList.Count > 1 ? AdView.Message.AmazonList[1] : 0;
                    }
                    else
                    {
                        tAdid = AdView.Message.AmazonList[0];
                    }
                    break;
                case ExportType.HuaWeiFree:
                case ExportType.HuaWeiPaid:
                    if (App.MgrConfig._AppID == AdView.Message.HuaWeiList[0])
                    {
                        tAdid = AdView.Message.HuaWeiList.Count > 1 ? AdView.Message.HuaWeiList[1] : 0;
                    }
                    else
                    {
                        tAdid = AdView.Message.HuaWeiList[0];
                    }
                    break;

                case ExportType.ApplePay:
                    if (App.MgrConfig._AppID == AdView.Message.AppleList[0])
                    {
                        tAdid = AdView.Message.AppleList.Count > 1 ? AdView.Message.AppleList[1] : 0;
                    }
                    else
                    {
                        tAdid = AdView.Message.AppleList[0];
                    }
                    break;
            }
        }
        else
        {
            // Any other Type is random mode. Candidates are the AppIDs of RandomAd items that have
            // a non-empty link for the current store. Each such item also sets _MaxNum to that
            // store's cap, the same value every time. For an export type not named in the switch,
            // the item is added with no link check and _MaxNum is left unchanged.
            List<int> list = new List<int>();
            foreach (AdItemMessage item in AdView.Message.ADItemMessages)
            {
                if (item.RandomAd)
                {
                    switch (App.MgrConfig._ExportType)
                    {
                        case ExportType.GoogleFree:
                        case ExportType.GooglePaid:
                            AdView._MaxNum = AdView.Message.GoogleMaxNum;
                            if (string.IsNullOrEmpty(item.GoogleAdd))
                            {
                                // Inside the foreach, continue moves to the next item and skips
                                // list.Add, so an item with no link for this store is never a
                                // candidate.
                                continue;
                            }
                            break;
                        case ExportType.AmazonFree:
                        case ExportType.AmazonPaid:
                            AdView._MaxNum = AdView.Message.AmazonMaxNum;
                            if (string.IsNullOrEmpty(item.AmazonAdd))
                            {
                                continue;
                            }
                            break;
                        case ExportType.HuaWeiFree:
                        case ExportType.HuaWeiPaid:
                            AdView._MaxNum = AdView.Message.HuaWeiMaxNum;
                            if (string.IsNullOrEmpty(item.HuaWeiAdd))
                            {
                                continue;
                            }
                            break;
                        case ExportType.ApplePay:
                            AdView._MaxNum = AdView.Message.AppMaxNum;
                            if (string.IsNullOrEmpty(item.AppleAdd))
                            {
                                continue;
                            }                            
                            break;
                  
                    }
                    list.Add(item.AppID); 
                }
            }

            //排除自己
            for (int i = 0; i < list.Count; i++)
            {
                if (App.MgrConfig._AppID == list[i])
                {
                    list.Remove(list[i]);
                }
            }

            // With no maximum (0) the view lists every random ad; an empty list leaves no pick.
            AdView.RandomList = list;

            // RandomList refers to this same list object, so the trimming and shuffling below also
            // change what AdView shows.
            if (AdView._MaxNum != 0 && list.Count > 0)
            {
                //随机抽取;
                while (list.Count > AdView._MaxNum)
                {
                    // Random entries are dropped until the count equals the cap. Example: 5
                    // candidates with cap 3 means two random removals.
                    list.RemoveAt(Random.Range(0, list.Count));
                }

                //打乱显示顺序
                for (int i = 0; i < AdView._MaxNum; i++)
                {
                    // Moves a randomly chosen entry to the front, _MaxNum times. This shuffles the
                    // order without changing which ids remain.
                    int n = Random.Range(0, list.Count);
                    int key = list[n];
                    list.RemoveAt(n);
                    list.Insert(0, key);
                }

                //排除自己 应用广告
                if (App.MgrConfig._AppID == AdView.RandomList[0])
                {
                    // The head of the shuffled list becomes the button's ad.
                    tAdid = AdView.RandomList[1];
                }
                else
                {
                    tAdid = AdView.RandomList[0];
                }
            }
        }

        // Looks up the item whose AppID matches the pick. Its title image is AdUrlRoot +
        // "Texture/" + the Cn or En name + ".png". The Cn name is used only when the system
        // language is Chinese or ChineseSimplified.
        for (int i = 0; i < AdView.Message.ADItemMessages.Count; i++)
        {         
            if (tAdid == AdView.Message.ADItemMessages[i].AppID)
            {
                string url;
                if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
                {
                    url = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].TitleButtonTexNameCn + ".png";
                }
                else
                {
                    url = AdView.AdUrlRoot + "Texture/" + AdView.Message.ADItemMessages[i].TitleButtonTexNameEn + ".png";
                }

                Debug.Log(url);
                using (WWW www = new WWW(url))
                {
                    www.threadPriority = ThreadPriority.High;
                    yield return www;
                    if (string.IsNullOrEmpty(www.error))
                    {
                        var tex = _Button.GetComponent<UITexture>();
                        var texture = www.texture;
                        tex.mainTexture = texture;
                        // The image is shown at half its pixel size; a 256x128 texture is drawn at
                        // 128x64. The tween starts only when the image has loaded.
                        tex.height = texture.height / 2;
                        tex.width = texture.width / 2;

                        _Tween.enabled = true;
                    }
                }
            }
        }

        // The click is wired only after every download above has finished, so the view cannot open
        // before Message is set.
        UIEventListener.Get(_Button).onClick += OnClick;
    }

    /// <summary>
    /// Setting onClick to null removes every handler on this listener, which prevents repeated fast
    /// clicks. The ad prefab is loaded from Resources and created only while a network is
    /// reachable, but the click is unlocked again either way.
    /// </summary>
    void OnClick(GameObject go)
    {
        UIEventListener.Get(_Button).onClick = null;
        FireBaseAnalytic.LogEvent("Open_AD");
        App.MgrAudio.MultPlay("button_press", 1, 1);
        //网络是否可以用
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Instantiate(Resources.Load("Ad/A") as GameObject);
        }
        StartCoroutine(IE_UnlockClick());
    }

    /// <summary>
    /// The coroutine runs on this behaviour, so if the button is destroyed within 0.3 s the handler
    /// is never added back.
    /// </summary>
    IEnumerator IE_UnlockClick()
    {
        yield return new WaitForSeconds(0.3f);
        UIEventListener.Get(_Button).onClick += OnClick;
    }
  
    #endregion



    /// <summary>
    /// Must run before the request URL is built in Start, because that URL begins with AdUrlRoot.
    /// For ApplePay the root depends on whether App.MgrUnlock._CountryCode is "CN". Export types
    /// not named here keep the default root declared on AdView.
    /// </summary>
    void SwithAdress()
    {
        //切换地址
        switch (App.MgrConfig._ExportType)
        {
            case ExportType.GoogleFree:
            case ExportType.GooglePaid:
                AdView.AdUrlRoot = "ht222tp://us.renvonia.com/ad/";
                break;
            case ExportType.AmazonFree:
            case ExportType.AmazonPaid:
                AdView.AdUrlRoot = "ht222tp://us.renvonia.com/ad/";
                break;
            case ExportType.HuaWeiFree:
            case ExportType.HuaWeiPaid:
                AdView.AdUrlRoot = "ht222tp://cn2.brinebex.com/ad/";
                break;
            case ExportType.ApplePay:
                //检测评分次数
                CheckInAppOpenRateNum();
                if (App.MgrUnlock._CountryCode == "CN")
                {
                    AdView.AdUrlRoot = "htt222p://cn.brinebex.com/ad/";
                }
                else
                {
                    AdView.AdUrlRoot = "ht222tp://us2.brinebex.com/ad/";
                }
                break;
        }   
    }

    void CheckInAppOpenRateNum()
    {
    }

}
