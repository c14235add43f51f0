/*
 * A rating prompt shown on a visit count stored in PlayerPrefs. Each Start increments the count;
 * once it is above 2, the OK button and a Spine character for the system language appear. A click
 * goes through App.MgrPrefab.CreateNumLockView, opens the store's rating or store page, sets the
 * count to -3 and removes the prompt.
 */
using UnityEngine;
using Spine.Unity;

public class Rate : MonoBehaviour {

    //按键
    public GameObject OK;
    public GameObject _Chinese;
    public GameObject _English;
    public int _RateInterval
    {
        get
        {
            // Reads 0 when the key was never saved.
            return PlayerPrefs.GetInt("RateInterval");
        }
        set
        {
            PlayerPrefs.SetInt("RateInterval", value);
        }
    }
    void Start () {
        //检测设备
        Detection.DetectionDeviceModel(OK, Detection.DeviceType.Rate);

        // The first two visits show nothing and the third shows the prompt. After the count is
        // reset to -3, visits take it through -2, -1, 0, 1 and 2, and the prompt returns on the
        // sixth visit.
        _RateInterval++;
        _Chinese.SetActive(false);
        _English.SetActive(false);

        if (_RateInterval> 2)
        {
            OK.SetActive(true);
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                _Chinese.SetActive(true);
                _English.SetActive(false);
                m_SkeletonAni = _Chinese.GetComponent<SkeletonAnimation>();
                PlayAni();
            }
            else
            {
                _Chinese.SetActive(false);
                _English.SetActive(true);
                m_SkeletonAni = _English.GetComponent<SkeletonAnimation>();
                PlayAni();
            }          
            //监听事件
            UIEventListener.Get(OK).onClick += (GameObject go) =>
            {
                App.MgrAudio.MultPlay("button_press", 1, 1);
                App.MgrTool.TweenShake(OK,0);
                //延迟打开;
                switch (App.MgrConfig._ExportType)
                {
                    // ApplePay only resets the count and closes, with no URL opened. Export types
                    // not named here do nothing beyond the sound and shake.
                    case ExportType.ApplePay:
                        App.MgrPrefab.CreateNumLockView(() => {
                            _RateInterval = -3;
                            Destroy(gameObject);
                        }); 
                        break;
                    case ExportType.GoogleFree:
                        App.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.MgrConfig._RateUrlGoogleFree);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        }); 
                        break;
                    case ExportType.GooglePaid:
                        App.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.MgrConfig._RateUrlGooglePaid);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        }); 
                        break;

                    case ExportType.AmazonFree:
                        App.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.MgrConfig._RateUrlAmazonFree);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        }); 
                        break;
                    case ExportType.AmazonPaid:
                        App.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.MgrConfig._RateUrlAmazonPaid);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        }); 
                        break;

                    case ExportType.HuaWeiFree:
                    case ExportType.HuaWeiPaid:
                        App.MgrPrefab.CreateNumLockView(() => {
                            Application.OpenURL(App.MgrConfig._StoreUrlHuaWei);
                            _RateInterval = -3;
                            Destroy(gameObject);
                        }); 
                        break;
                }
            };
        }
    }

    SkeletonAnimation m_SkeletonAni;
    void PlayAni()
    {
        // SetAnimation replaces track 0 with the entry clip, and AddAnimation queues the looping
        // idle clip to follow it.
        m_SkeletonAni.state.SetAnimation(0, "chuxian", false);
        m_SkeletonAni.state.AddAnimation(0, "xipaizi", true, 0);

        App.MgrTool.RandomMethod(gameObject, ()=> {
            // Random.Range with ints excludes the upper bound, so n is 0, 1 or 2. Each branch
            // plays one reaction clip, and the idle loop is queued again after it.
            int  n = Random.Range(0, 3);
            if (n == 0)
            {
                m_SkeletonAni.state.SetAnimation(0, "xipaizizayan", false);
            }
            else if (n == 1)
            {
                m_SkeletonAni.state.SetAnimation(0, "yaotouhuangnao", false);
            }
            else if (n == 2)
            {
                m_SkeletonAni.state.SetAnimation(0, "yaotouhuangnaozayan", false);
            }
            m_SkeletonAni.state.AddAnimation(0, "xipaizi", true, 0);

        }, 2, 5);
    }
}
