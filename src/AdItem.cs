/*
 * Shows one large ad tile. Init starts a coroutine that downloads the item's big image for the
 * system language, sizes the texture and its 2D collider to the image, and removes the placeholder
 * and loading objects. It then adds a click that, inside the callback of
 * App.MgrPrefab.CreateNumLockView, logs an event and opens the item's link for the current store.
 * If the download fails, the coroutine starts itself again.
 */
using UnityEngine;
using System.Collections;

public class AdItem : MonoBehaviour {

    //大广告;
    public UISprite _Empty;
    public GameObject _Loading;
    AdItemMessage m_Message;
    UITexture m_Tex;

    void Start () {
        // m_Tex is read only after the download's yield, not at the start of IE_Init.
        m_Tex = GetComponent<UITexture>();
    }

    public void Init(AdItemMessage message)
    {
        StartCoroutine(IE_Init(message));
    }

    IEnumerator IE_Init(AdItemMessage message)
    {
        m_Message = message;
        string url;
        //语言切换
        if (Application.systemLanguage == SystemLanguage.Chinese ||
           Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            url = AdView.AdUrlRoot + "Texture/" + message.BigAdTexNameCn + ".jpg";
            // The placeholder takes the height the message gives. AdView spaces the tiles by these
            // same heights before any image arrives.
            _Empty.height= message.BigAdTexHeightCn;
        }
        else
        {
            url = AdView.AdUrlRoot + "Texture/" + message.BigAdTexNameEn + ".jpg";
            _Empty.height = message.BigAdTexHeightEn;
        }

        using (WWW www = new WWW(url))
        {
            www.threadPriority = ThreadPriority.High;
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                //贴上图片;
                var texture = www.texture;
                m_Tex.mainTexture = texture;
                // Unlike the ad button, the tile is shown at the image's full pixel size.
                m_Tex.width = texture.width;
                m_Tex.height = texture.height;

                //设置碰撞感应大小; 进行点击反馈
                GetComponent<BoxCollider2D>().size = new Vector2(m_Tex.width, m_Tex.height);

                // The placeholder and the loading object are removed only on success, so they stay
                // visible through retries.
                Destroy(_Empty.gameObject);
                Destroy(_Loading);

                // Added once, because the coroutine ends with yield break right after. The click
                // logs "Click_" + Name and opens the link for the matching store. Export types not
                // named in the switch only play the click sound.
                UIEventListener.Get(gameObject).onClick += (GameObject go) =>
                {
                    if (m_Message == null)
                        return;

                    //播放按键音效
                    App.MgrAudio.MultPlay("button_press", 1, 1);

                    //跳转网页
                    switch (App.MgrConfig._ExportType)
                    {
                        case ExportType.GoogleFree:
                        case ExportType.GooglePaid:
                           App.MgrPrefab.CreateNumLockView(() => {
                                FireBaseAnalytic.LogEvent("Click_"+ m_Message.Name);
                                Application.OpenURL(m_Message.GoogleAdd);
                            });
                            break;
                        case ExportType.AmazonFree:
                        case ExportType.AmazonPaid:
                            App.MgrPrefab.CreateNumLockView(() => {
                                FireBaseAnalytic.LogEvent("Click_" + m_Message.Name);
                                Application.OpenURL(m_Message.AmazonAdd);
                            });
                            break;
                        case ExportType.ApplePay:
                            App.MgrPrefab.CreateNumLockView(() => {
                                FireBaseAnalytic.LogEvent("Click_" + m_Message.Name);
                                Application.OpenURL(m_Message.AppleAdd);
                            });
                            break;
                        case ExportType.HuaWeiFree:
                        case ExportType.HuaWeiPaid:
                            App.MgrPrefab.CreateNumLockView(() => {
                                FireBaseAnalytic.LogEvent("Click_"+ m_Message.Name);
                                Application.OpenURL(m_Message.HuaWeiAdd);
                            });
                            break;
                    }
                };

                yield break;
            }
        }

        // A new run rebuilds the URL and placeholder height from the same message, then downloads
        // again.
        StartCoroutine(IE_Init(message));
    }
}
