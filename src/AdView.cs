/*
 * AdMessage and AdItemMessage are the shapes LitJson fills from the ad server's JSON, so their
 * field names must match the JSON keys. AdView is the full-screen ad list. Its static fields carry
 * state written by AdButton, and Start reads them to tint the background, choose which ids to
 * show, and stack AdItem tiles inside _MoveView. Pressing close destroys the view, unloads
 * unreferenced assets and runs a garbage collection.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AdMessage
{
    /// <summary>
    /// 0 selects the per-store id lists; any other value selects random mode, built from RandomAd
    /// items.
    /// </summary>
    public int Type;
    public Color32  BGColor;
    /// <summary>
    /// Per-store caps on how many random ads are kept; 0 means no cap.
    /// </summary>
    public int AppMaxNum;
    public int GoogleMaxNum;
    public int AmazonMaxNum;
    public int HuaWeiMaxNum;
    public int OthersMaxNum;
    /// <summary>
    /// Ordered app ids for each store. The first entry, or the second if the first is this app,
    /// becomes the button's ad.
    /// </summary>
    public List<int> GoogleList;
    public List<int> AppleList;
    public List<int> AmazonList;
    public List<int> HuaWeiList;
    public List<int> OthersList;
    public List<AdItemMessage> ADItemMessages;
}


[Serializable]
public class AdItemMessage
{
    /// <summary>
    /// Connects the ids in the lists to this item.
    /// </summary>
    public int AppID;
    public string Name;
    public int SortID;
    public bool RandomAd;
  
    public string IcoName;

    /// <summary>
    /// Store links opened on click. In random mode an empty link keeps the item out for that store.
    /// </summary>
    public string AppleAdd;
    public string GoogleAdd;
    public string AmazonAdd;
    public string HuaWeiAdd;
    public string OthersAdd;

    public string TitleButtonTexNameEn;
    public string TitleButtonTexNameCn;

    public string BigAdTexNameEn;
    public string BigAdTexNameCn;

    /// <summary>
    /// Drive the vertical spacing and the placeholder height before the image has loaded.
    /// </summary>
    public int BigAdTexHeightEn;
    public int BigAdTexHeightCn;
}

public class AdView : MonoBehaviour
{

    //广告的资源服务器
    public static string AdUrlRoot = "ht222tp://brinebex.com/AD/";
    /// <summary>
    /// All four statics are written by AdButton before this view is created.
    /// </summary>
    public static int _MaxNum;
    public static AdMessage Message;
    public static List<int> RandomList;
    public GameObject _Root;
    public GameObject _AdItem;
    public GameObject _AdSpace;
    public GameObject _Close;
    public GameObject _MoveView;
    public UITexture _BG;

    /// <summary>
    /// Forces the shared Message's alpha to 255 before tinting, so the background is opaque
    /// whatever alpha the server sent.
    /// </summary>
    void Start()
    {
        //检测设备
        Message.BGColor.a = 255;
        _BG.color = Message.BGColor;

        Detection.DetectionDeviceModel(_Close, Detection.DeviceType.AdClose);
        // Type 0 shows the store's whole id list. Random mode shows RandomList, already trimmed
        // and shuffled by AdButton. An export type not named in the switch shows no tiles.
        if (Message.Type == 0)
        {
            switch (App.MgrConfig._ExportType)
            {
                case ExportType.ApplePay:
                    InitAdItems(Message.AppleList);
                    break;

                case ExportType.GoogleFree:
                case ExportType.GooglePaid:
                    InitAdItems(Message.GoogleList);
                    break;

                case ExportType.AmazonFree:
                case ExportType.AmazonPaid:
                    InitAdItems(Message.AmazonList);
                    break;

                case ExportType.HuaWeiFree:
                case ExportType.HuaWeiPaid:
                    InitAdItems(Message.HuaWeiList);
                    break;
            }
        }
        else
        {
            InitAdItems(RandomList);
        }

        //界面加载;
        UIEventListener.Get(_Close).onPress = (GameObject go, bool isDown) =>
        {
            //查看是否按下去;
            if (isDown)
            {
                //播放按键音效
                App.MgrAudio.MultPlay("button_press", 1, 1);
                // Runs on press-down, not on release.
                Destroy(gameObject);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
        };
    }

    /// <summary>
    /// A list with one id shows that single tile centered, with scrolling turned off, unless the id
    /// is this app's own; then nothing is shown. Longer lists stack tiles downward with a spacer
    /// before each one. Ids that match no item add nothing.
    /// </summary>
    public void InitAdItems(List<int> list)
    {
        //查看列表内容
        if (list.Count == 1)
        {
            //采用特殊化处理
            foreach (var id in list)
            {
                if (id == App.MgrConfig._AppID)
                {
                    continue;
                }


                _MoveView.AddComponent<UIAnchor>().side = UIAnchor.Side.Center;
                _MoveView.GetComponent<UIScrollView>().enabled = false;

                //查找相对应的大广告
                foreach (AdItemMessage message in Message.ADItemMessages)
                {
                    if (id == message.AppID)
                    {
                        var go = NGUITools.AddChild(_MoveView, _AdItem);
                        go.GetComponent<AdItem>().Init(message);
                        go.transform.localPosition = new Vector3(0, 0, 0);
                        break;
                    }
                }
                // Only the first id is handled, since this branch is for a one-entry list.
                break;
            }
            return;
        }

        //初始位置
        int _PosY = 0;

        //添加第一个空
        GameObject sp = NGUITools.AddChild(_MoveView, _AdSpace);
        // The first spacer sits at -10, and each spacer takes 20 units of height.
        sp.transform.localPosition = new Vector3(0, -10, 0);
        _PosY -= 20;
        //根据广告排列去取jia
        foreach (var m_id in list)
        {
            //查找相对应的大广告
            foreach (AdItemMessage message in Message.ADItemMessages)
            {
                // This app's own id is skipped against every message, so its tile is never added.
                if (m_id == App.MgrConfig._AppID)
                {
                    continue;
                }

                //执行计算
                if (m_id == message.AppID)
                {
                    var go = NGUITools.AddChild(_MoveView, _AdItem);
                    go.GetComponent<AdItem>().Init(message);

                    if (Application.systemLanguage == SystemLanguage.Chinese ||
                       Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    {
                        // Each tile is centered on its height below the running position. Example:
                        // _PosY -20 and height 300 place it at -170; _PosY becomes -320, and the
                        // next spacer sits at -330. Integer division turns a height of 301 into a
                        // half of 150.
                        go.transform.localPosition = new Vector3(0, _PosY - message.BigAdTexHeightCn / 2, 0);
                        _PosY -= message.BigAdTexHeightCn;
                    }
                    else
                    {
                        go.transform.localPosition = new Vector3(0, _PosY- message.BigAdTexHeightEn / 2, 0);
                        _PosY -= message.BigAdTexHeightEn;
                    }

                    //进行位置计算;
                    var go2 = NGUITools.AddChild(_MoveView, _AdSpace);
                    go2.transform.localPosition = new Vector3(0, _PosY-10, 0);
                    _PosY -= 20;
                }
            }
        }
    }
}
