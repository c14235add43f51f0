/*
 * Controls the button that ends a loading stage and moves on to a factory scene. Except for
 * CarFactory, Update grows the button when the three loading lists hold one item in total and
 * shrinks it when they are empty. Pressing the button plays a press animation, blocks further
 * input and lowers the truck and tray. One second later, LoadScene stops every LoadingFoodsEvent's
 * coroutines, logs an analytics event and loads the scene named for _Type.
 */
using UnityEngine;
using System.Collections;

public class LoadFoodFinish : MonoBehaviour {
    public enum FactoryType
    {
        FoodFactory,
        FruitFactory,
        ToyFactory,
        CarFactory,
    }
    public FactoryType _Type;
    public GameObject _Button;
    private GameObject _Truck;
    public GameObject _Tray;
    public float _TruckOffestY = 1.65f;
    public float _TrayOffestY = 1.7f;
    /// <summary>
    /// Fully hidden and fully shown scales; Update compares the button against them, so a tween
    /// starts only from a finished end state.
    /// </summary>
    private Vector3 m_ScaleMin, m_ScaleMax;
    private int m_Count;
    private GameObject m_Parent;

    void Start()
    {
        m_Parent = transform.parent.gameObject;
        m_ScaleMax = new Vector3(1, 1, 1);
        m_ScaleMin = new Vector3(0, 0, 0);
        // The button starts hidden.
        _Button.transform.localScale = m_ScaleMin;
        _Truck = GameObject.FindGameObjectWithTag("Truck");
        UIEventListener.Get(_Button).onPress += delegate(GameObject go, bool down)
        {
            // Acts only on press-down, not on release; disabling the parent UICamera and the
            // button collider stops a second press from starting the sequence again.
            if (down)
            {
                if (_Type == FactoryType.CarFactory)
                {
                    StartCoroutine(IE_TruckDown());
                    StartCoroutine(IE_OnClickButtonAni());
                    transform.parent.GetComponent<UICamera>().enabled = false;
                    _Button.GetComponent<Collider2D>().enabled = false;
                    // CarFactory also slides the parent to a fixed position.
                    TweenPosition.Begin(m_Parent, 0.5f, new Vector3(2.5f, 6.44f, -14));
                }
                else
                {
                    StartCoroutine(IE_TruckDown());
                    StartCoroutine(IE_OnClickButtonAni());
                    transform.parent.GetComponent<UICamera>().enabled = false;
                    _Button.GetComponent<Collider2D>().enabled = false;
                }
                App.MgrAudio.Play("play_press", false, 1, 1);
            }
        };
    }

    void Update()
    {
        if (_Type != FactoryType.CarFactory)
        {
            m_Count = App.MgrData._TruckLoadingDataCenter.Count + App.MgrData._TruckLoadingDataLeft.Count + App.MgrData._TruckLoadingDataRight.Count;
            // The count sums the center, left and right lists: 1 + 0 + 0 shows the button, while a
            // sum of 2 or more leaves it as it is.
            if (m_Count == 1 && _Button.transform.localScale == m_ScaleMin)
            {
                TweenScale.Begin(_Button, 0.5f, m_ScaleMax);
            }
            else if (m_Count == 0 && _Button.transform.localScale == m_ScaleMax)
            {
                TweenScale.Begin(_Button, 0.5f, m_ScaleMin);
            }
        }
    }

    IEnumerator IE_TruckDown()
    {
        // Both tweens run for 2 seconds with z forced to 0; with the default offset, a truck at y
        // 3 ends at 1.35.
        TweenPosition.Begin(_Truck, 2, new Vector3(_Truck.transform.localPosition.x, _Truck.transform.localPosition.y - _TruckOffestY, 0));
        TweenPosition.Begin(_Tray, 2, new Vector3(_Tray.transform.localPosition.x, _Tray.transform.localPosition.y - _TrayOffestY, 0));
        // The scene load starts halfway through those tweens.
        yield return new WaitForSeconds(1);
        LoadScene();
    }
    /// <summary>
    /// 显示退出按钮
    /// </summary>
    public void ShowExitButton()
    {
        // Tweens directly, without the count and scale checks that Update uses.
        TweenScale.Begin(_Button, 0.5f, m_ScaleMax);
    }
    /// <summary>
    /// 隐藏退出按钮
    /// </summary>
    public void HideExitButton()
    {
        TweenScale.Begin(_Button, 0.5f, m_ScaleMin);
    }
    /// <summary>
    /// 加载场景
    /// </summary>
    void LoadScene()
    {

        // Stopped before loading, so no loading coroutine keeps acting while the new scene loads.
        LoadingFoodsEvent[] load = GameObject.FindObjectsOfType<LoadingFoodsEvent>();
        foreach (LoadingFoodsEvent item in load)
        {
            item.StopAllCoroutines();
        }
        switch (_Type)
        {
            case FactoryType.FoodFactory:
                FireBaseAnalytic.LogEvent("End_FoodLoadUp");
                App.MgrLevel.Load("foodfactory", 0.3f, LoadType.LoadingCacheStreamFadeAsync);
                break;
            case FactoryType.FruitFactory:
                FireBaseAnalytic.LogEvent("End_FruitLoadUp");
                App.MgrLevel.Load("fruitfactory", 0.3f, LoadType.LoadingCacheStreamFadeAsync);
                break;
            case FactoryType.ToyFactory:
                FireBaseAnalytic.LogEvent("End_ToyLoadUp");
                App.MgrLevel.Load("toyfactory", 0.3f, LoadType.LoadingCacheStreamFadeAsync);
                break;
            case FactoryType.CarFactory:
                FireBaseAnalytic.LogEvent("End_CarLoadUp");
                App.MgrLevel.Load("carfactory", 0.3f, LoadType.LoadingCacheStreamFadeAsync);
                break;
            default:
                break;
        }
    }
    IEnumerator IE_OnClickButtonAni()
    {
        // Squeezes the button to 0.8 in 0.1 seconds, then springs it back to full size in 0.2;
        // this runs alongside IE_TruckDown.
        TweenScale.Begin(_Button, 0.1f, new Vector3(0.8f, 0.8f, 0.8f));
        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(_Button, 0.2f, new Vector3(1f, 1f, 1f));
    }
}
