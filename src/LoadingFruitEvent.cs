/*
 * Manages one of three loading points on the truck and keeps its stack of item tags in App.MgrData
 * in step with the objects that show them. A press pops the top tag, hides its shown object,
 * spawns a draggable copy from _Props at the pointer and shows the item below. FixedUpdate pulls
 * the copy toward the pointer, and release throws it. MatchingFruit works the other way: it tweens
 * an arriving item in, pushes the shown one to _Down, and IE_FruitDown records the tag after the
 * tween time.
 */
using System.Collections;
using UnityEngine;

public class LoadingFruitEvent : MonoBehaviour {
    // 加载水果点
    public enum LoadingPoint
    {
        Left,
        Center,
        Right
    }
    // 加载水果变量 水果 加载点
    [HideInInspector] public GameObject _CurrentFruit;
    /// <summary>
    /// Objects that stand for the loaded items, indexed 0..9 by tag in the order Apple, Banana,
    /// Carrots, Grapes, Oranges, Tomato, Phone, Octopus, Puppet, Stop_Sgin. They are shown, hidden
    /// and moved in place, never instantiated.
    /// </summary>
    public GameObject[] _FruitsPrefabs;
    /// <summary>
    /// Prefabs for the draggable copies, matched to a tag by object name in LoseFruits.
    /// </summary>
    public GameObject[] _Props;
    /// <summary>
    /// Local position that the previously shown item is moved to when a new one arrives, and where
    /// the item below the top reappears after a pop.
    /// </summary>
    public Vector3 _Down;
    public LoadingPoint _LoadingPoint = LoadingPoint.Center;

    // 私有变量
    private FruitEvent m_FruitEvent;
    private Truck m_Truck;
    /// <summary>
    /// Shown item pushed down by the latest MatchingFruit; IE_FruitDown restores its physics and
    /// hides it.
    /// </summary>
    private GameObject m_LastFruit;
    /// <summary>
    /// Set by GetFruitPrefabs: n = 1 fills m_HideCurrentFruit with the top item, and n = 2 fills
    /// m_BeforeFruitUp with the one below it.
    /// </summary>
    private GameObject m_HideCurrentFruit;
    private GameObject m_BeforeFruitUp;
    /// <summary>
    /// Draggable copy made by LoseFruits; FixedUpdate and the release branch of OnPress act on it.
    /// </summary>
    private GameObject m_InstanceFruit;
    private WheelJoint2D m_WheelJoint2d;
    private Transform m_Transform;
    private Transform m_NewFruitsParent;
    /// <summary>
    /// True from the spawn of a copy until release. It gates both the drag in FixedUpdate and the
    /// release logic.
    /// </summary>
    private bool m_IsDrag;
    private float m_Speed;
    // 时间延迟
    public float _DownTime = 0.8f;
    // 移动速度
    public float _Speed = 30f;

    // 冷却机制
    bool m_Instance = true;
    bool m_CanPress = true;

    private void Start()
    {
        m_Transform = transform;
        // An object named NewInstFoods must exist at start, because Find's result is dereferenced
        // at once. Spawned copies are parented under it.
        m_NewFruitsParent = GameObject.Find("NewInstFoods").transform;
        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
    }

    /// <summary>
    /// Handles press (down true) and release (false). A press pops the top item unless the cooldown
    /// is running, and always puts the truck in Intra. A release does something only while a copy
    /// is being dragged.
    /// </summary>
    void OnPress(bool down)
    {
        if (down)
        {
            // 冷却机制
            if (m_Instance)
            {
                // 获取数据 & 发放
                GetFruitDataAndDelete();
                App.MgrAudio.MultPlay("touch_gem", 1f, 1f);
                m_Instance = false;
                // m_Instance is set again 0.5 s later by IE_CDtime, so at most one pop happens per
                // half second. Presses in between only change the truck state.
                StartCoroutine(IE_CDtime(0.5f));
            }
            m_Truck._TruckState = Truck.TruckState.Intra;
        }
        else
        {
            if (m_IsDrag)
            {
                m_IsDrag = false;

                // With _OpenMove set, FruitEvent points the copy at a load point and loads it.
                // Otherwise the copy is thrown as it is, with its body made dynamic and free to
                // rotate again.
                if ( m_FruitEvent._OpenMove == true )
                {
                    m_FruitEvent.AutomaticSelectLoadPoint(m_InstanceFruit.transform);
                    m_FruitEvent.StartLoadingFruits();
                    m_FruitEvent._State = FruitEvent.FruitState.Throw;
                    m_FruitEvent.FruitStateChange(m_FruitEvent._State);
                    m_FruitEvent._OpenMove = false;
                }
                else
                {
                    m_FruitEvent._State = FruitEvent.FruitState.Throw;
                    m_FruitEvent.FruitStateChange(m_FruitEvent._State);
                    m_InstanceFruit.GetComponent<Rigidbody2D>().isKinematic = false;
                    m_InstanceFruit.GetComponent<Rigidbody2D>().fixedAngle = false;
                }
            }
        }
    }
    // 增加摩擦力检测鼠标
    private void FixedUpdate()
    {
        // While dragging, the copy is pulled toward the pointer at _Speed units a second through
        // MovePosition, and snapped onto it once within 0.5 units.
        if (m_IsDrag)
        {
            m_Speed = _Speed;
            Vector3 mousePos = Input.mousePosition;
            //表示向量Z的坐标与主相机一致
            mousePos.z -= Camera.main.transform.position.z;//表示向量Z的坐标与主相机一致
            Vector3 sp = Camera.main.ScreenToWorldPoint(mousePos);//屏幕转换为世界
            Vector2 direction = sp - m_InstanceFruit.transform.position;
            float dis = Vector3.Distance(m_InstanceFruit.transform.position, sp);
            if (dis >= 0.5f)
            {
                // direction / dis is a unit vector, so each step moves fixedDeltaTime × 30. With a
                // 0.02 s step the copy moves 0.6 units, whatever the distance.
                m_InstanceFruit.GetComponent<Rigidbody2D>().MovePosition(m_InstanceFruit.GetComponent<Rigidbody2D>().position + direction/dis * Time.fixedDeltaTime * m_Speed);
            }
            if (dis < 0.5f)
            {
                m_Speed = 0;
                // Within 0.5 units the copy is placed directly on the pointer instead of moved
                // through MovePosition.
                m_InstanceFruit.transform.position = sp;
            }
        }
    }

    #region  协程
    IEnumerator IE_CDtime(float time)
    {
        yield return new WaitForSeconds(time);
        m_Instance = true;
    }
    /// <summary>
    /// 水果配对
    /// </summary>
    /// <param name="fruit"></param>
    public void MatchingFruit( GameObject fruit )
    {
        // Tags not listed below keep n = 0 and are treated as Apple.
        int n = 0;
        if (fruit.tag == "Apple")
        {
            // 苹果
            n = 0;
        } else if (fruit.tag == "Banana")
        {
            // 香蕉
            n = 1;
        }else if (fruit.tag == "Carrots")
        {
            // 胡萝卜
            n = 2;
        }else if (fruit.tag == "Grapes")
        {
            // 葡萄
            n = 3;
        }else if (fruit.tag == "Oranges")
        {
            // 橘子
            n = 4;
        }else if (fruit.tag == "Tomato")
        {
            // 西红柿
            n = 5;
        }else if (fruit.tag == "Phone")
        {
            // 手机
            n = 6;
        }else if (fruit.tag == "Octopus")
        {
            // 章鱼
            n = 7;
        }else if (fruit.tag == "Puppet")
        {
            // 木偶
            n = 8;
        }else if (fruit.tag == "Stop_Sgin")
        {
            // 停止标志
            n = 9;
        }
        // 加载新水果
        if ( _CurrentFruit == null )
        {
            // First arrival: the matching object becomes current and the arriving item tweens to
            // this point. IE_FruitDown shows the object after _DownTime.
            _CurrentFruit = _FruitsPrefabs[n];
            _CurrentFruit.transform.localRotation = Quaternion.Euler(0, 0, 0);
            TweenPosition.Begin(fruit, _DownTime, m_Transform.position, true);
            StartCoroutine(IE_FruitDown(_DownTime, fruit));
        }
        else
        {
            // 保存上个 & 加载新的
            m_LastFruit = _CurrentFruit;

            // 固定刚体、关闭弹簧
            _CurrentFruit = _FruitsPrefabs[n];
            _CurrentFruit.transform.localRotation = Quaternion.Euler(0, 0, 0);
            // The previously shown item is frozen, its wheel joint is turned off, and it tweens
            // down to _Down while the new item tweens in. IE_FruitDown undoes the freeze later.
            m_WheelJoint2d = m_LastFruit.GetComponent<WheelJoint2D>();
            m_LastFruit.GetComponent<Rigidbody2D>().isKinematic = true;
            m_LastFruit.GetComponent<Rigidbody2D>().fixedAngle = true;
            m_WheelJoint2d.enabled = false;
            TweenPosition.Begin(m_LastFruit, _DownTime, _Down, false);
            TweenPosition.Begin(fruit, _DownTime, m_Transform.position, true);
            StartCoroutine(IE_FruitDown(_DownTime, fruit));
        }
    }
    /// <summary>
    /// Plays the arrival sound and possibly the happy mood at once. After the tween time it shows
    /// the new item, records its tag with SaveFruitData and hides the arriving object go.
    /// </summary>
    IEnumerator IE_FruitDown(float time, GameObject go)
    {
        // 开启音效
        App.MgrAudio.MultPlay("gem_incar", 1f, 1f);

        // 控制气氛动画
        if ( m_Truck._Switch == true )
        {
            // _Switch gates mood changes: it is cleared here and set again 2 s later, so a second
            // arrival within that time leaves the mood alone.
            m_Truck._PlayerState = Truck.PlayerState.Happy;
            StartCoroutine(IE_HappyDelaty(2f));
            m_Truck._Switch = false;
        }
        // This drop's own items, kept because a later drop during the wait replaces the fields.
        GameObject lastFruit = m_LastFruit, currentFruit = _CurrentFruit;
        WheelJoint2D wheelJoint2d = m_WheelJoint2d;
        yield return new WaitForSeconds(time);
        // With no previous item recorded, only the current one needs showing.
        if (lastFruit == null)
        {
            currentFruit.SetActive(true);
            SaveFruitData(go);
            go.SetActive(false);
        }
        else
        {
            // The pushed-down item gets its physics and wheel joint back, is reset to _Down with
            // no velocity or rotation, and is hidden. The new item is reset to the point's local
            // origin and shown.
            lastFruit.GetComponent<Rigidbody2D>().isKinematic = false;
            lastFruit.GetComponent<Rigidbody2D>().fixedAngle = false;
            wheelJoint2d.enabled = true;
            lastFruit.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            lastFruit.transform.localRotation = Quaternion.Euler(0, 0, 0);
            lastFruit.transform.localPosition = _Down;
            lastFruit.SetActive(false);
            currentFruit.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
            currentFruit.transform.localPosition = new Vector3( 0,0,0 );
            currentFruit.GetComponent<Rigidbody2D>().fixedAngle = false;
            currentFruit.GetComponent<Rigidbody2D>().isKinematic = false;
            currentFruit.SetActive(true);
            SaveFruitData( go );
            go.SetActive(false);
        }
    }
    #endregion

    #region 封装

    /// <summary>
    /// 数据保存
    /// </summary>
    private void SaveFruitData(GameObject fruit)
    {
        // 保存水果数据
        switch (_LoadingPoint)
        {
            // Each point keeps its own list in App.MgrData. Tags are appended, so the last entry
            // is the top item that the next press pops.
            case LoadingPoint.Left:
                App.MgrData._TruckLoadingDataLeft.Add(fruit.tag);
                break;
            case LoadingPoint.Center:
                App.MgrData._TruckLoadingDataCenter.Add(fruit.tag);
                break;
            case LoadingPoint.Right:
                App.MgrData._TruckLoadingDataRight.Add(fruit.tag);
                break;
        }
    }
    /// <summary>
    /// 数据得到 & 删减
    /// </summary>
    private void GetFruitDataAndDelete()
    {
        // 获取水果数据
        switch ( _LoadingPoint )
        {
            // Count 1: the only item is hidden at the local origin, popped, and spawned as a
            // draggable copy. Count 2 or more: the top item is hidden and spawned, the one below
            // is shown at _Down and made current, then the top is popped. Count 0 changes nothing.
            case LoadingPoint.Left:
                if ( App.MgrData._TruckLoadingDataLeft.Count == 1 )
                {
                    string currentFruitLeft = App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 1];
                    GetFruitPrefabs(currentFruitLeft, 1);
                    m_HideCurrentFruit.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    m_HideCurrentFruit.transform.localPosition = new Vector3(0, 0, 0);
                    m_HideCurrentFruit.SetActive(false);
                    App.MgrData._TruckLoadingDataLeft.RemoveAt(App.MgrData._TruckLoadingDataLeft.Count - 1);
                    LoseFruits(currentFruitLeft);
                }else if ( App.MgrData._TruckLoadingDataLeft.Count >= 2 )
                {
                    string currentFruitLeft = App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 1];
                    GetFruitPrefabs(currentFruitLeft, 1);
                    m_HideCurrentFruit.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    m_HideCurrentFruit.SetActive(false);
                    LoseFruits(currentFruitLeft);

                    // Example: with the list Apple, Banana, the Banana object is hidden, a Banana
                    // copy is spawned, the Apple object is shown at _Down, and the list is left
                    // with just Apple.
                    string beforeFruitLeft = App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 2];
                    GetFruitPrefabs(beforeFruitLeft, 2);
                    m_BeforeFruitUp.transform.localPosition = _Down;
                    _CurrentFruit = m_BeforeFruitUp;
                    m_BeforeFruitUp.SetActive(true);
                    App.MgrData._TruckLoadingDataLeft.RemoveAt(App.MgrData._TruckLoadingDataLeft.Count - 1);
                }
                break;
            // Center and Right repeat the Left steps on their own lists.
            case LoadingPoint.Center:
                if ( App.MgrData._TruckLoadingDataCenter.Count == 1 )
                {
                    string currentFruitCenter = App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 1];
                    GetFruitPrefabs(currentFruitCenter, 1);
                    m_HideCurrentFruit.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    m_HideCurrentFruit.transform.localPosition = new Vector3(0, 0, 0);
                    m_HideCurrentFruit.SetActive(false);
                    LoseFruits(currentFruitCenter);
                    App.MgrData._TruckLoadingDataCenter.RemoveAt( App.MgrData._TruckLoadingDataCenter.Count-1 );
                }else if ( App.MgrData._TruckLoadingDataCenter.Count >= 2 )
                {
                    string currentFruitCenter = App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 1];
                    GetFruitPrefabs(currentFruitCenter, 1);
                    m_HideCurrentFruit.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    m_HideCurrentFruit.SetActive(false);
                    LoseFruits(currentFruitCenter);

                    string beforeFruitCenter = App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 2];
                    GetFruitPrefabs(beforeFruitCenter, 2);
                    m_BeforeFruitUp.transform.localPosition = _Down;
                    _CurrentFruit = m_BeforeFruitUp;
                    m_BeforeFruitUp.SetActive(true);
                    App.MgrData._TruckLoadingDataCenter.RemoveAt(App.MgrData._TruckLoadingDataCenter.Count - 1);
                }
                break;
            case LoadingPoint.Right:
                if ( App.MgrData._TruckLoadingDataRight.Count == 1 )
                {
                    string currentFruitRight = App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 1];
                    GetFruitPrefabs(currentFruitRight, 1);
                    m_HideCurrentFruit.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    m_HideCurrentFruit.transform.localPosition = new Vector3(0, 0, 0);
                    m_HideCurrentFruit.SetActive(false);
                    LoseFruits(currentFruitRight);
                    App.MgrData._TruckLoadingDataRight.RemoveAt(App.MgrData._TruckLoadingDataRight.Count - 1);
                }else if ( App.MgrData._TruckLoadingDataRight.Count >= 2 )
                {
                    string currentFruitRight = App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 1];
                    GetFruitPrefabs(currentFruitRight, 1);
                    m_HideCurrentFruit.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    m_HideCurrentFruit.SetActive(false);
                    LoseFruits(currentFruitRight);

                    string beforeFruitRight = App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 2];
                    GetFruitPrefabs(beforeFruitRight, 2);
                    m_BeforeFruitUp.transform.localPosition = _Down;
                    _CurrentFruit = m_BeforeFruitUp;
                    m_BeforeFruitUp.SetActive(true);
                    App.MgrData._TruckLoadingDataRight.RemoveAt(App.MgrData._TruckLoadingDataRight.Count - 1);
                }
                break;
        }
    }
    /// <summary>
    /// 获取实例 
    /// n - 1 为获取当前水果
    /// n - 2 为获取上个水果
    /// </summary>
    /// <param name="current"></param>
    /// <param name="n"></param>
    private void GetFruitPrefabs( string current,int n )
    {
        // Same tag-to-index order as MatchingFruit; an unknown tag maps to 0.
        int i = 0;
        if (current == "Apple")
        {
            // 苹果
            i = 0;
        } else if (current == "Banana")
        {
            // 香蕉
            i = 1;
        }else if (current == "Carrots")
        {
            // 胡萝卜
            i = 2;
        }else if (current == "Grapes")
        {
            // 葡萄
            i = 3;
        }else if (current == "Oranges")
        {
            // 橘子
            i = 4;
        }else if (current == "Tomato")
        {
            // 西红柿
            i = 5;
        }else if (current == "Phone")
        {
            // 手机
            i = 6;
        }else if (current == "Octopus")
        {
            // 章鱼
            i = 7;
        }else if (current == "Puppet")
        {
            // 木偶
            i = 8;
        }else if (current == "Stop_Sgin")
        {
            // 停止标志
            i = 9;
        }
        // Any n other than 1 or 2 sets nothing.
        if ( n == 1 )
        {
            // 获取当前水果实例
            m_HideCurrentFruit = _FruitsPrefabs[i];
        }
        if ( n == 2 )
        {
            // 获取上个水果实例
            m_BeforeFruitUp = _FruitsPrefabs[i];
        }
    }
    /// <summary>
    /// 扔水果 
    /// </summary>
    /// <param name="currentFruit"></param>
    private void LoseFruits( string currentFruit )
    {
        // Every prop whose name equals the tag is instantiated. With several matches only the last
        // stays in m_InstanceFruit, and with none no drag starts.
        foreach ( var fruit in _Props )
        {
            if ( fruit.name == currentFruit )
            {
                // 实例化水果处理
                m_InstanceFruit = Instantiate(fruit);
                m_FruitEvent = m_InstanceFruit.GetComponent<FruitEvent>();
                // FruitNum is incremented before use, so the first copy gets ID 1. Each copy is
                // also added to FruitsList.
                App.MgrData.FruitNum += 1;
                m_FruitEvent._ID =App.MgrData.FruitNum;
                App.MgrData.FruitsList.Add(m_FruitEvent);
                m_FruitEvent.OpenCollisionIgnore(m_FruitEvent);
                m_InstanceFruit.transform.parent = m_NewFruitsParent;
                Vector3 mousePos = Input.mousePosition;
                mousePos.z -= Camera.main.transform.position.z;//表示向量Z的坐标与主相机一致
                Vector3 sp = Camera.main.ScreenToWorldPoint(mousePos);//屏幕转换为世界
                m_InstanceFruit.transform.position = new Vector3(sp.x, sp.y, 0);
                // As a trigger, the copy does not collide with bodies while it is dragged. It is
                // placed at the pointer on z = 0.
                m_InstanceFruit.GetComponent<Collider2D>().isTrigger = true;
                m_FruitEvent._State = FruitEvent.FruitState.Drag;
                m_FruitEvent.FruitStateChange(m_FruitEvent._State);
                m_IsDrag = true;

                // 控制气氛变化
                if (m_Truck._Switch == true)
                {
                    // The sad mood uses the same _Switch gate as the happy one, and IE_SadDelaty
                    // reopens it 2 s later.
                    m_Truck._PlayerState = Truck.PlayerState.Sad;
                    StartCoroutine(IE_SadDelaty(2f));
                    m_Truck._Switch = false;
                }
            }
        }
    }

    // 气氛变化
    IEnumerator IE_SadDelaty(float _time)
    {
        yield return new WaitForSeconds(_time);
        m_Truck._Switch = true;
    }
    /// <summary>
    /// After reopening the mood gate, a player-controlled truck gets its driving state back from
    /// the touches.
    /// </summary>
    IEnumerator IE_HappyDelaty(float time)
    {
        yield return new WaitForSeconds(time);
        m_Truck._Switch = true;
        
        // 手指状态识别
        if (m_Truck._ControllerState == Truck.ControllerState.PlayerController)
        {
            RecognitionFingerDown();
        }
    }

    // 手指状态识别
    void RecognitionFingerDown()
    {
        // Exactly one touch resumes Driving without changing the truck state. No touch or several
        // touches set it to Intra and Idle.
        if ( FingerGestures.Touches.Count == 1 )
        {
            m_Truck._PlayerState = Truck.PlayerState.Driving;
        }
        else
        {
            m_Truck._TruckState = Truck.TruckState.Intra;
            m_Truck._PlayerState = Truck.PlayerState.Idle;
        }
    }
    #endregion
}
