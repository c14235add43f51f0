/*
 * Runs one truck loading point as a stack of foods. MatchingFood brings a food in with a tween,
 * and IE_FoodDown then swaps which shown object is active and records its tag. A press pops the
 * top tag from this point's list in App.MgrData, hides that food's shown object and spawns a copy
 * that follows the pointer. It also reveals the food below, and the release either auto-loads the
 * copy or throws it under physics. _CurrentFood, m_LastFood and m_WheelJoint2d carry the shown
 * objects between these calls. The tag lists act as stacks whose last element is the object
 * currently shown.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class LoadingFoodsEvent : MonoBehaviour
{
    public enum LoadingPoint { Left, Center, Right }
    /// <summary>
    /// Indexed 0 to 22 by the tag table in MatchingFood and GetFoodPrefabs; its entries are
    /// activated, hidden and moved in place, so they behave as scene objects rather than only
    /// templates.
    /// </summary>
    public GameObject[] _FoodsPrefabs; //食物预制体
    /// <summary>
    /// LoseFoods instantiates every entry whose tag matches, so duplicate tags give more than one
    /// copy and only the last one is dragged.
    /// </summary>
    public GameObject[] _Objes; //食物物体

    [HideInInspector]
    public GameObject _CurrentFood; //对应的当前预制体

    public LoadingPoint _LoadingPoint = LoadingPoint.Center;

    FoodEvent m_FoodEvent;
    Truck m_Truck;
    GameObject m_LastFood; //用于下落前的食物
    GameObject m_HideCurrentFood; //决定是否需要实例化的物体
    GameObject m_BeforeFoodUp; //上一个ID的食物

    /// <summary>
    /// Set only by LoseFoods and read by FixedUpdate and the release branch of OnPress; both of
    /// those wait for m_IsDrag, which is also set there.
    /// </summary>
    GameObject m_InstanceFood; //实例化的食物
    /// <summary>
    /// Joint of the object being replaced: disabled during the tween and re-enabled by IE_FoodDown
    /// through its local copy.
    /// </summary>
    WheelJoint2D m_WheelJoint2d;
    Transform m_Transform;
    Transform m_NewFoodsParent;

    /// <summary>
    /// True from a spawn in LoseFoods until the press is released; it gates the following in
    /// FixedUpdate and the release branch of OnPress.
    /// </summary>
    bool m_IsDrag;
    /// <summary>
    /// False for 0.5 s after a press, so a press in that window pops nothing.
    /// </summary>
    bool m_Instance = true;

    public float _DownTime = 0.8f; //下落的时间
    public Vector3 _Down; //预制体下落点的位置
    /// <summary>
    /// Drag speed in world units per second; at 30 with a 0.02 s fixed step the copy moves 0.6
    /// units per FixedUpdate.
    /// </summary>
    public float _Speed = 30.0f;
    /// <summary>
    /// Working copy of _Speed, reset at each FixedUpdate and zeroed on snap.
    /// </summary>
    float m_Speed;
    //初始化
    void Start()
    {
        m_Transform = transform;
        // Needs an object tagged Truck that carries a Truck component and an object named
        // NewInstFoods; without them these lines throw.
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
        m_NewFoodsParent = GameObject.Find("NewInstFoods").transform;
    }

    /// <summary>
    /// Gets true on press and false on release; a release with no active drag does nothing.
    /// </summary>
    void OnPress(bool down)
    {
        if (down)
        {
            if (m_Instance)
            {
                // With an empty list for this point nothing spawns, but the truck state, sound and
                // cooldown below still apply.
                GetFoodDataAndDelete();
                m_Truck._TruckState = Truck.TruckState.Intra;
                App.MgrAudio.MultPlay("touch_gem", 1.0f, 1.0f);
                m_Instance = false;
                StartCoroutine(IE_CDtime(0.5f));
            }
        }//实例化出食物
        else if (m_IsDrag)
        {
            m_IsDrag = false;

            //自动瞄点
            if (m_FoodEvent._OpenMove)
            {
                m_FoodEvent.AutomaticSelectLoadPoint(m_InstanceFood.transform);
                m_FoodEvent.StartLoadingFoods();
                m_FoodEvent._State = FoodEvent.FoodState.Throw;
                m_FoodEvent.FoodsStateChange(m_FoodEvent._State);
                m_FoodEvent._OpenMove = false;
            }
            else
            {
                m_FoodEvent._State = FoodEvent.FoodState.Throw;
                m_FoodEvent.FoodsStateChange(m_FoodEvent._State);

                // The copy was kinematic with locked rotation while dragged; making it dynamic
                // with free rotation hands it to physics from the release point.
                m_InstanceFood.GetComponent<Rigidbody2D>().isKinematic = false;
                m_InstanceFood.GetComponent<Rigidbody2D>().fixedAngle = false;

                // _Switch is a mood lock: the Sad reaction runs only while it is true, and
                // IE_SadDelaty sets it back after 2 s.
                if (m_Truck._Switch)
                {
                    m_Truck._PlayerState = Truck.PlayerState.Sad;
                    StartCoroutine(IE_SadDelaty(2.0f));
                    m_Truck._Switch = false;
                }
            }
        }
    }

    //食物放置后才可以重新选择食物
    private IEnumerator IE_CDtime(float time)
    {
        yield return new WaitForSeconds(time);
        m_Instance = true;

    }
    void FixedUpdate()
    {
        if (m_IsDrag)
        {
            m_Speed = _Speed;
            Vector3 mousePos = Input.mousePosition;
            // Input.mousePosition has z = 0, so z becomes the camera's distance to the world z = 0
            // plane when the camera sits at negative z, and ScreenToWorldPoint lands on that
            // plane.
            mousePos.z = mousePos.z - Camera.main.transform.position.z;
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(mousePos);
            // target / dis is a unit vector. With the pointer 3 units away at speed 30, the copy
            // goes 3 → 2.4 → 1.8 → 1.2 → 0.6 → 0, so the snap below fires on the sixth step.
            Vector2 target = worldPos - m_InstanceFood.transform.position;
            float dis = Vector3.Distance(m_InstanceFood.transform.position, worldPos);
            if (dis >= 0.5)
            {
                m_InstanceFood.GetComponent<Rigidbody2D>().MovePosition(m_InstanceFood.GetComponent<Rigidbody2D>().position + (target / dis) * Time.fixedDeltaTime * m_Speed);
            }
            // Within 0.5 units the copy is set exactly on the pointer with zero velocity, so it
            // stops there instead of stepping past it.
            if (dis < 0.5f)
            {
                m_Speed = 0.0f;
                m_InstanceFood.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                m_InstanceFood.transform.position = worldPos;
            }

        }
    }

    //匹配食物
    public void MatchingFood(GameObject food, int angular)
    {
        int j = 0;
        if (food.tag == "Cake") { j = 0; }
        else if (food.tag == "Chocolate") { j = 1; }
        else if (food.tag == "Cookies") { j = 2; }
        else if (food.tag == "Donuts") { j = 3; }
        else if (food.tag == "Lollipop") { j = 4; }
        else if (food.tag == "Pudding") { j = 5; }
        else if (food.tag == "Violin") { j = 6; }
        else if (food.tag == "StopSgin") { j = 7; }
        else if (food.tag == "Rockets") { j = 8; }
        else if (food.tag == "SpiderMan") { j = 9; }
        else if (food.tag == "Q1") { j = 10; }
        else if (food.tag == "Q2") { j = 11; }
        else if (food.tag == "Q3") { j = 12; }
        else if (food.tag == "Q4") { j = 13; }
        else if (food.tag == "Q5") { j = 14; }
        else if (food.tag == "Q6") { j = 15; }
        else if (food.tag == "Q7") { j = 16; }
        else if (food.tag == "Q8") { j = 17; }
        else if (food.tag == "FruitCake") { j = 18; }
        else if (food.tag == "Hamburg") { j = 19; }
        else if (food.tag == "Cheese") { j = 20; }
        else if (food.tag == "HotDog") { j = 21; }
        else if (food.tag == "WheatBread") { j = 22; }

        // With nothing shown yet, the new object just appears after the tween. Otherwise the shown
        // one is made kinematic with its joint off so the tween alone moves it to _Down.
        if (_CurrentFood == null)
        {
            _CurrentFood = _FoodsPrefabs[j];
            // The rotation goes on the shown object now; it is activated only when IE_FoodDown
            // finishes waiting.
            _CurrentFood.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angular);
            // The tween lasts _DownTime, the same delay IE_FoodDown waits, so the swap happens as
            // the incoming food arrives.
            TweenPosition.Begin(food, _DownTime, m_Transform.position, true);
            StartCoroutine(IE_FoodDown(_DownTime, food));
        }
        else
        {
            m_LastFood = _CurrentFood;
            _CurrentFood = _FoodsPrefabs[j];
            _CurrentFood.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angular);

            m_WheelJoint2d = m_LastFood.GetComponent<WheelJoint2D>();
            m_LastFood.GetComponent<Rigidbody2D>().isKinematic = true;
            m_LastFood.GetComponent<Rigidbody2D>().fixedAngle = true;
            m_WheelJoint2d.enabled = false;

            TweenPosition.Begin(m_LastFood, _DownTime, _Down, false);
            TweenPosition.Begin(food, _DownTime, m_Transform.position, true);
            StartCoroutine(IE_FoodDown(_DownTime, food));
        }

    }

    //食物下落
    private IEnumerator IE_FoodDown(float time, GameObject go)
    {

        // Sound and mood react at the start of the drop; Happy uses the same _Switch lock as Sad
        // and is released by IE_HappyDelaty.
        App.MgrAudio.MultPlay("gem_incar", 1.0f, 1.0f);
        if (m_Truck._Switch)
        {
            m_Truck._PlayerState = Truck.PlayerState.Happy;
            StartCoroutine(IE_HappyDelaty(2.0f));
            m_Truck._Switch = false;
        }
        // This drop's own items, kept because a later drop during the wait replaces the fields.
        GameObject lastFood = m_LastFood, currentFood = _CurrentFood;
        WheelJoint2D wheelJoint2d = m_WheelJoint2d;
        yield return new WaitForSeconds(time);

        // No earlier shown object: activate the new one, record its tag and hide the incoming food
        // it stands in for.
        if (lastFood == null)
        {
            currentFood.SetActive(true);
            SaveFoodData(go); //保存数据
            go.SetActive(false);
        }
        else
        {
            // The replaced object gets its physics and joint back and is hidden at _Down, where
            // GetFoodDataAndDelete shows it again when the entry above it is popped.
            lastFood.GetComponent<Rigidbody2D>().isKinematic = false;
            lastFood.GetComponent<Rigidbody2D>().fixedAngle = false;
            wheelJoint2d.enabled = true;

            lastFood.transform.localPosition = _Down;
            lastFood.SetActive(false);
            // The new top object starts at this point's local origin with its rotation unlocked.
            currentFood.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            currentFood.GetComponent<Rigidbody2D>().fixedAngle = false;

            currentFood.SetActive(true);
            SaveFoodData(go);
            go.SetActive(false);
        }
    }

    //保存食物数据
    void SaveFoodData(GameObject food)
    {
        switch (_LoadingPoint)
        {
            case LoadingPoint.Left:
                App.MgrData._TruckLoadingDataLeft.Add(food.tag);
                break;
            case LoadingPoint.Center:
                App.MgrData._TruckLoadingDataCenter.Add(food.tag);
                break;
            case LoadingPoint.Right:
                App.MgrData._TruckLoadingDataRight.Add(food.tag);
                break;
        }
    }

    //取出对应的食物数据并删除
    void GetFoodDataAndDelete()
    {
        switch (_LoadingPoint)
        {
            case LoadingPoint.Left:
                {
                    if (App.MgrData._TruckLoadingDataLeft.Count == 1)
                    {
                        string hidecurrent = App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 1];
                        GetFoodPrefabs(hidecurrent, 1);
                        // With a single entry the hidden object goes back to the local origin.
                        // _CurrentFood still points at it, so the next MatchingFood takes its
                        // replace path.
                        m_HideCurrentFood.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
                        m_HideCurrentFood.SetActive(false);
                        // Left removes before LoseFoods and the other points after; LoseFoods
                        // never reads the list, so the order has no effect.
                        App.MgrData._TruckLoadingDataLeft.RemoveAt(App.MgrData._TruckLoadingDataLeft.Count - 1);
                        LoseFoods(hidecurrent);
                    }
                    else if (App.MgrData._TruckLoadingDataLeft.Count >= 2)
                    {
                        string hidecurrent = App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 1];
                        GetFoodPrefabs(hidecurrent, 1);
                        m_HideCurrentFood.SetActive(false);
                        LoseFoods(hidecurrent);

                        // Read before the removal below, while the entry beneath the top is still
                        // at Count - 2.
                        string foodup = App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 2];
                        GetFoodPrefabs(foodup, 2);
                        m_BeforeFoodUp.transform.localPosition = _Down;
                        _CurrentFood = m_BeforeFoodUp;
                        m_BeforeFoodUp.SetActive(true);
                        App.MgrData._TruckLoadingDataLeft.RemoveAt(App.MgrData._TruckLoadingDataLeft.Count - 1);
                        
                    }
                }
                break;
            case LoadingPoint.Center:
                {
                    if (App.MgrData._TruckLoadingDataCenter.Count == 1)
                    {
                        string hidecurrent = App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 1];
                        GetFoodPrefabs(hidecurrent, 1);
                        m_HideCurrentFood.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
                        m_HideCurrentFood.SetActive(false);
                        LoseFoods(hidecurrent);
                        App.MgrData._TruckLoadingDataCenter.RemoveAt(App.MgrData._TruckLoadingDataCenter.Count - 1);
                    }
                    else if (App.MgrData._TruckLoadingDataCenter.Count >= 2)
                    {
                        string hidecurrent = App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 1];
                        GetFoodPrefabs(hidecurrent, 1);
                        m_HideCurrentFood.SetActive(false);
                        LoseFoods(hidecurrent);

                        string foodup = App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 2];
                        GetFoodPrefabs(foodup, 2);
                        m_BeforeFoodUp.transform.localPosition = _Down;
                        _CurrentFood = m_BeforeFoodUp;
                        m_BeforeFoodUp.SetActive(true);
                        App.MgrData._TruckLoadingDataCenter.RemoveAt(App.MgrData._TruckLoadingDataCenter.Count - 1);
                        
                    }
                }
                break;
            case LoadingPoint.Right:
                {
                    if (App.MgrData._TruckLoadingDataRight.Count == 1)
                    {
                        string hidecurrent = App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 1];
                        GetFoodPrefabs(hidecurrent, 1);
                        m_HideCurrentFood.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
                        m_HideCurrentFood.SetActive(false);
                        LoseFoods(hidecurrent);
                        App.MgrData._TruckLoadingDataRight.RemoveAt(App.MgrData._TruckLoadingDataRight.Count - 1);
                    }
                    else if (App.MgrData._TruckLoadingDataRight.Count >= 2)
                    {
                        string hidecurrent = App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 1];
                        GetFoodPrefabs(hidecurrent, 1);
                        m_HideCurrentFood.SetActive(false);
                        LoseFoods(hidecurrent);

                        string foodup = App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 2];
                        GetFoodPrefabs(foodup, 2);
                        m_BeforeFoodUp.transform.localPosition = _Down;
                        _CurrentFood = m_BeforeFoodUp;
                        m_BeforeFoodUp.SetActive(true);
                        App.MgrData._TruckLoadingDataRight.RemoveAt(App.MgrData._TruckLoadingDataRight.Count - 1);
                    }
                }
                break;
        }

    }

    //获得食物预制体
    void GetFoodPrefabs(string current, int n)
    {
        int i = 0;
        if (current == "Cake") { i = 0; }
        else if (current == "Chocolate") { i = 1; }
        else if (current == "Cookies") { i = 2; }
        else if (current == "Donuts") { i = 3; }
        else if (current == "Lollipop") { i = 4; }
        else if (current == "Pudding") { i = 5; }
        else if (current == "Violin") { i = 6; }
        else if (current == "StopSgin") { i = 7; }
        else if (current == "Rockets") { i = 8; }
        else if (current == "SpiderMan") { i = 9; }
        else if (current == "Q1") { i = 10; }
        else if (current == "Q2") { i = 11; }
        else if (current == "Q3") { i = 12; }
        else if (current == "Q4") { i = 13; }
        else if (current == "Q5") { i = 14; }
        else if (current == "Q6") { i = 15; }
        else if (current == "Q7") { i = 16; }
        else if (current == "Q8") { i = 17; }
        else if (current == "FruitCake") { i = 18; }
        else if (current == "Hamburg") { i = 19; }
        else if (current == "Cheese") { i = 20; }
        else if (current == "HotDog") { i = 21; }
        else if (current == "WheatBread") { i = 22; }

        if (n == 1)
        {
            m_HideCurrentFood = _FoodsPrefabs[i];
        }
        if (n == 2)
        {
            m_BeforeFoodUp = _FoodsPrefabs[i];
        }
    }

    //获取食物
    void LoseFoods(string currentFood)
    {
        // With no matching tag nothing spawns and m_IsDrag keeps its previous value.
        foreach (GameObject obj in _Objes)
        {
            if (obj.tag == currentFood)
            {
                m_InstanceFood = Instantiate(obj);
                m_FoodEvent = m_InstanceFood.GetComponent<FoodEvent>();
                // Only copies with colliders take an ID from the shared counter, join FoodsList
                // and set up collision ignoring; with FoodNum at 4, the copy gets ID 5.
                if (m_FoodEvent._Collider2d.Length > 0)
                {
                    App.MgrData.FoodNum++;
                    m_FoodEvent._ID = App.MgrData.FoodNum;
                    App.MgrData.FoodsList.Add(m_FoodEvent);
                    m_FoodEvent.OpenCollisionIgnore(m_FoodEvent);
                }
                m_InstanceFood.transform.parent = m_NewFoodsParent;
                Vector3 screenPos = Input.mousePosition;
                screenPos.z = screenPos.z - Camera.main.transform.position.z;
                Vector3 pos = Camera.main.ScreenToWorldPoint(screenPos);
                m_InstanceFood.transform.position = new Vector3(pos.x, pos.y, 0.0f);
                // Trigger and kinematic while dragged, so MovePosition in FixedUpdate drives it
                // and it passes through other bodies.
                m_InstanceFood.GetComponent<Collider2D>().isTrigger = true;
                m_InstanceFood.GetComponent<Rigidbody2D>().isKinematic = true;

                m_FoodEvent._State = FoodEvent.FoodState.Drag;
                m_FoodEvent.FoodsStateChange(m_FoodEvent._State);
                m_IsDrag = true;
            }
        }
    }

    IEnumerator IE_SadDelaty(float _time) //难过心情恢复
    {
        // Releasing the lock lets the next mood reaction run.
        yield return new WaitForSeconds(_time);
        m_Truck._Switch = true;
    }
    IEnumerator IE_HappyDelaty(float time) //开心心情恢复
    {
        yield return new WaitForSeconds(time);
        m_Truck._Switch = true;
        // After a Happy reaction under player control, the player state is chosen from the current
        // touch count.
        if (m_Truck._ControllerState == Truck.ControllerState.PlayerController)
        {
            RecognitionFingerDown();
        }
    }

    void RecognitionFingerDown()
    {
        // Exactly one touch sets Driving; zero or several set the truck to Intra and the player to
        // Idle.
        if (FingerGestures.Touches.Count == 1)
        {
            m_Truck._PlayerState = Truck.PlayerState.Driving;
        }
        else
        {
            m_Truck._TruckState = Truck.TruckState.Intra;
            m_Truck._PlayerState = Truck.PlayerState.Idle;
        }
    }
}
