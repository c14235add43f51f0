/*
 * Controls one draggable food item. It reacts to trigger and collision callbacks from
 * Collider2DEvent and moves between the FoodState values. Each state is applied as a physics layer
 * on the child objects and a base sorting order on the sprites. Pressing switches the item to Drag
 * and moves it under NewInstFoods; releasing throws it, and if it was let go inside the truck
 * trigger it picks the nearest of three load points. StartLoadingFoods then freezes the body and
 * hands it to CollectionProp, whose callback parks the item under Foods_Storage and passes it to
 * the LoadingFoodsEvent on the point's parent. m_Temp carries the chosen load point from point
 * selection into loading.
 */
using UnityEngine;
using System.Collections;

public class FoodEvent : MonoBehaviour
{
    #region 枚举

    /// <summary>
    /// Each state maps in FoodsStateChange to one collision layer for the children and one base
    /// sorting order.
    /// </summary>
    public enum FoodState
    {
        Default = 0,
        Normal,
        Drag,
        Throw,
        Loading
    }

    /// <summary>
    /// The type decides which child objects and sprites ChangeFoodCollisionLayer and
    /// ChangeFoodChildsSpriteLayer touch.
    /// </summary>
    public enum FoodType
    {
        Cake = 0,
        Cookies,
        Pudding,
        Lollipop,
        Choaolate,
        Donuts,
        Violin,
        StopSgin,
        Rockets,
        SpiderMan,
        FruitCake,
        Hamburg,
        Cheese,
        HotDog,
        WheatBread,
        Q1,
        Q2,
        Q3,
        Q4,
        Q5,
        Q6,
        Q7,
        Q8
    }

    #endregion

    #region 外面传入参数

    public FoodType _Type;

    /// <summary>
    /// Set while a dragged item stays in the "Trigger_Truck" trigger and cleared on exit or after
    /// release, so a release loads the item only if it was over the truck.
    /// </summary>
    [HideInInspector]
    public bool _OpenMove;

    /// <summary>
    /// Assigned by the spawner from App.MgrData.FoodNum; IE_IgnoreCollision compares it to skip
    /// this item's own entry in FoodsList.
    /// </summary>
    public int _ID;

    #endregion

    #region 组件

    private Transform m_Transform;

    private Collider2D m_Collider2d;

    public GameObject[] _FoodChilds;

    public SpriteRenderer[] _FoodChildsSprite;

    /// <summary>
    /// Colliders used for mutual collision ignoring; the spawner keeps an item out of FoodsList
    /// when this array is empty.
    /// </summary>
    public Collider2D[] _Collider2d;

    public SpriteRenderer _Sprite;

    public SpriteRenderer _Child;

    public GameObject _ChildGo;

    #endregion

    #region 变量

    private Transform m_FoodsStorage;

    private Transform m_Truck_LeftPoint;

    private Transform m_Truck_CenterPoint;

    private Transform m_Truck_RightPoint;

    private Transform m_NewFoodsParent;

    /// <summary>
    /// Load point chosen by RangdomSelectLoadPoint or AutomaticSelectLoadPoint; StartLoadingFoods
    /// reads it, so one of them must run first.
    /// </summary>
    private Transform m_Temp;

    private Vector3 m_ScaleMin;

    private LoadingFoodsEvent m_LoadingFoodsEvent;

    private Truck m_Truck;

    private Rigidbody2D m_TruckRig;

    private bool m_IsMove = false;

    /// <summary>
    /// True while a dragged item overlaps a "Floor" trigger; the Floor enter handler checks it
    /// before making the item solid again.
    /// </summary>
    private bool m_IsCollider = false;

    private bool m_Loading = false;

    /// <summary>
    /// Horizontal gap between the center and left load points, used as the band width when choosing
    /// a point on release.
    /// </summary>
    private float m_FoodsDis;

    /// <summary>
    /// Random tilt in degrees, from -30 to 30, given to _Child and passed on to MatchingFood.
    /// </summary>
    private int m_Angular;

    /// <summary>
    /// Counts hits against the truck body or trailer; only the first hit changes the root layer.
    /// </summary>
    private int m_ColliderCount;

    #endregion

    /// <summary>
    /// Init applies this starting state through FoodsStateChange, so Normal gives the children
    /// layer 9 and base sort order 0.
    /// </summary>
    public FoodState _State = FoodState.Normal;

    void Start()
    {
        // Init runs before the handlers are attached because they use m_Collider2d and
        // m_Transform.
        Init();

        Collider2DEvent.Get(gameObject).Event_TriggerStay2D += delegate (GameObject go, Collider2D other)
        {
            // Staying inside the truck trigger while dragged arms loading for the release in
            // OnPress.
            if (other.name == "Trigger_Truck" && _State == FoodState.Drag)
            {
                _OpenMove = true;
            }

            // While dragged over a floor, the children stay on layer 12 with sort base 200 and the
            // root collider stays a trigger, so the item passes through; m_IsCollider records the
            // overlap.
            if (other.tag == "Floor" && _State == FoodState.Drag)
            {
                ChangeFoodCollisionLayer(12);
                ChangeFoodChildsSpriteLayer(200);
                m_Collider2d.isTrigger = true;
                m_IsCollider = true;
            }
        };

        Collider2DEvent.Get(gameObject).Event_TriggerExit2D += delegate (GameObject go, Collider2D other)
        {
            if (other.name == "Trigger_Truck" && _State == FoodState.Drag)
            {
                _OpenMove = false;
            }

            // Leaving the floor keeps the same pass-through setup but clears m_IsCollider, which
            // lets the enter handler below restore solidity later.
            if (other.tag == "Floor" && _State == FoodState.Drag)
            {
                ChangeFoodCollisionLayer(12);
                ChangeFoodChildsSpriteLayer(200);
                m_Collider2d.isTrigger = true;
                m_IsCollider = false;
            }
        };

        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += delegate (GameObject go, Collider2D other)
        {
            // An item that is not being dragged turns solid again on a floor trigger (layer 9,
            // trigger off) only if no floor overlap was recorded during the drag.
            if (other.tag == "Floor" && _State != FoodState.Drag)
            {
                if (!m_IsCollider)
                {
                    ChangeFoodCollisionLayer(9);
                    ChangeFoodChildsSpriteLayer(100);
                    m_Collider2d.isTrigger = false;
                }
            }
        };

        Collider2DEvent.Get(gameObject).Event_ColliderEnter2D += delegate (GameObject go, Collision2D other)
        {
            if (other.transform.tag == "Track_Body" || other.transform.tag == "Trailer")
            {
                App.MgrAudio.MultPlay("cartoon_squash_hit", 1f, 1);

                m_ColliderCount += 1;

                // Only the first truck or trailer hit moves the root object to layer 8; later hits
                // only play the sound and add to the count.
                if (m_ColliderCount == 1)
                {
                    m_Transform.gameObject.layer = 8;
                }
            }

            if(other.transform.tag == "Conveyor")
            {
                // Integer Random.Range excludes the upper bound, so r is 0, 1 or 2 and each sound
                // has a one-in-three chance.
                int r = Random.Range(0, 3);

                if(r == 0)
                {
                    App.MgrAudio.MultPlay("collision_1", 1f, 1);
                }
                else if(r == 1)
                {
                    App.MgrAudio.MultPlay("collision_2", 1f, 1);
                }
                else if(r == 2)
                {
                    App.MgrAudio.MultPlay("collision_3", 1f, 1);
                }
            }
        };
    }

    /// <summary>
    /// Looks up the scene objects by name or tag; if any is missing, GameObject.Find returns null
    /// and the following member access throws before the state is applied.
    /// </summary>
    void Init()
    {
        m_Transform = transform;

        m_Collider2d = GetComponent<Collider2D>();

        m_FoodsStorage = GameObject.Find("Foods_Storage").transform;

        m_NewFoodsParent = GameObject.Find("NewInstFoods").transform;

        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();

        m_TruckRig = m_Truck._TruckBody.GetComponent<Rigidbody2D>();

        m_Truck_LeftPoint = GameObject.Find("L_Point").transform;

        m_Truck_CenterPoint = GameObject.Find("C_Point").transform;

        m_Truck_RightPoint = GameObject.Find("R_Point").transform;

        // Example: a left point at x = -2 and a center point at x = 0 give m_FoodsDis = 2, so each
        // point's band on release reaches 1 unit to either side.
        m_FoodsDis = m_Truck_CenterPoint.position.x - m_Truck_LeftPoint.position.x;

        FoodsStateChange(_State);
    }

    /// <summary>
    /// Loads into a random slot without any dragging and sets the truck to Intra.
    /// </summary>
    void OnClick()
    {
        RangdomSelectLoadPoint();

        StartLoadingFoods();

        m_Truck._TruckState = Truck.TruckState.Intra;
    }

    void OnPress(bool down)
    {
        if (down)
        {
            // Kinematic body plus trigger collider lets the dragged item follow input without
            // being pushed by physics.
            m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;

            m_Collider2d.isTrigger = true;

            _State = FoodState.Drag;

            m_IsCollider = false;

            FoodsStateChange(_State);

            // The Drag state has already put the children on layer 10; the root object itself goes
            // to layer 8 here.
            m_Transform.gameObject.layer = 8;

            // Moving out from under the spawner lowers its child count, which lets InitFood spawn
            // the next item.
            m_Transform.parent = m_NewFoodsParent;

            m_Truck._TruckState = Truck.TruckState.Intra;

            App.MgrAudio.MultPlay("touch_gem", 1f, 1);
        }
        else
        {
            m_Transform.GetComponent<Rigidbody2D>().isKinematic = false;

            _State = FoodState.Throw;

            FoodsStateChange(_State);

            // Only a release still inside the truck trigger loads the item; otherwise it falls
            // freely in Throw state.
            if (_OpenMove)
            {
                AutomaticSelectLoadPoint(m_Transform);

                StartLoadingFoods();

                // Cleared so a later release does not reuse the flag.
                _OpenMove = false;
            }
        }
    }

    /// <summary>
    /// Default changes only the sorting order and leaves layers as they are. Example: Drag puts the
    /// children on layer 10 with sort base 200, so _Sprite draws at 201.
    /// </summary>
    public void FoodsStateChange(FoodState _state)
    {
        switch(_state)
        {
            case FoodState.Default:
                ChangeFoodChildsSpriteLayer(100);
                break;

            case FoodState.Normal:
                ChangeFoodCollisionLayer(9);
                ChangeFoodChildsSpriteLayer(0);
                break;

            case FoodState.Drag:
                ChangeFoodCollisionLayer(10);
                ChangeFoodChildsSpriteLayer(200);
                break;

            case FoodState.Throw:
                ChangeFoodCollisionLayer(11);
                ChangeFoodChildsSpriteLayer(100);
                break;

            case FoodState.Loading:
                ChangeFoodCollisionLayer(12);
                ChangeFoodChildsSpriteLayer(30);
                break;
        }
    }

    /// <summary>
    /// Only Cake, Choaolate, Cookies and Pudding re-layer their _FoodChilds, all with the same
    /// loop; every other type leaves the layers untouched.
    /// </summary>
    private void ChangeFoodCollisionLayer(int layerCount)
    {
        switch (_Type)
        {
            case FoodType.Cake:
                for (int i = 0; i < _FoodChilds.Length; i++)
                {
                    _FoodChilds[i].layer = layerCount;
                }
                break;

            case FoodType.Choaolate:
                for (int i = 0; i < _FoodChilds.Length; i++)
                {
                    _FoodChilds[i].layer = layerCount;
                }
                break;

            case FoodType.Cookies:
                for (int i = 0; i < _FoodChilds.Length; i++)
                {
                    _FoodChilds[i].layer = layerCount;
                }
                break;

            case FoodType.Pudding:
                for (int i = 0; i < _FoodChilds.Length; i++)
                {
                    _FoodChilds[i].layer = layerCount;
                }
                break;
        }
    }

    /// <summary>
    /// _Sprite and _Child draw one above the base and child sprites draw at the base. Cake sets its
    /// first child sprite at the base and its second one below. Choaolate and Cookies put the last
    /// child sprite one below the base. Example with base 200: 201, 200 and 199. Cake needs at
    /// least two entries in _FoodChildsSprite, and Choaolate and Cookies at least one, since they
    /// index them directly. Types other than these and Pudding set only _Sprite and _Child.
    /// </summary>
    private void ChangeFoodChildsSpriteLayer(int spriteLayer)
    {
        switch (_Type)
        {
            case FoodType.Cake:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                _FoodChildsSprite[0].sortingOrder = spriteLayer;
                _FoodChildsSprite[1].sortingOrder = spriteLayer - 1;
                break;

            case FoodType.Choaolate:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                for (int i = 0; i < _FoodChildsSprite.Length - 1; i++)
                {
                    _FoodChildsSprite[i].sortingOrder = spriteLayer;
                }

                _FoodChildsSprite[_FoodChildsSprite.Length - 1].sortingOrder = spriteLayer - 1;
                break;

            case FoodType.Cookies:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                for (int i = 0; i < _FoodChildsSprite.Length - 1; i++)
                {
                    _FoodChildsSprite[i].sortingOrder = spriteLayer;
                }

                _FoodChildsSprite[_FoodChildsSprite.Length - 1].sortingOrder = spriteLayer -1;
                break;

            case FoodType.Donuts:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Lollipop:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Pudding:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                for (int i = 0; i < _FoodChildsSprite.Length; i++)
                {
                    _FoodChildsSprite[i].sortingOrder = spriteLayer;
                }

                break;

            case FoodType.Violin:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.StopSgin:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Rockets:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.SpiderMan:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.FruitCake:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Hamburg:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Cheese:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.HotDog:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.WheatBread:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Q1:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Q2:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Q3:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Q4:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Q5:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Q6:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Q7:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;

            case FoodType.Q8:
                _Sprite.sortingOrder = spriteLayer + 1;
                _Child.sortingOrder = spriteLayer + 1;

                break;
        }
    }

    public void OpenCollisionIgnore(FoodEvent _transform)
    {
        // Runs as a coroutine, so the ignoring happens after a short delay and not inside the
        // spawn call.
        StartCoroutine(IE_IgnoreCollision(_transform));
    }

    IEnumerator IE_IgnoreCollision(FoodEvent m_transform)
    {
        yield return new WaitForSeconds(0.01f);

        // Nothing is ignored unless the passed item has colliders and FoodsList holds more than
        // one entry.
        if (m_transform._Collider2d.Length > 0 && App.MgrData.FoodsList.Count > 1)
        {
            // Each collider of this item is set to ignore every collider of every listed item with
            // a different _ID. The work grows with this item's collider count times the total
            // collider count of the list.
            for (int i = 0; i < _Collider2d.Length; i++)
            {
                for (int j = 0; j < App.MgrData.FoodsList.Count; j++)
                {
                    if (m_transform._ID != App.MgrData.FoodsList[j]._ID)
                    {
                        for (int k = 0; k < App.MgrData.FoodsList[j]._Collider2d.Length; k++)
                        {
                            Physics2D.IgnoreCollision(_Collider2d[i], App.MgrData.FoodsList[j]._Collider2d[k]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Needs m_Temp to be set first. It disables the collider, freezes the body as Static, shrinks
    /// the item to 80% over 0.5 s and tilts _Child, then hands the item to
    /// CollectionProp.IE_Collection.
    /// </summary>
    public void StartLoadingFoods()
    {
        m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;

        m_Collider2d.enabled = false;

        _State = FoodState.Throw;

        FoodsStateChange(_State);

        // Example: a local scale of (1,1,1) targets (0.8,0.8,0.8).
        m_ScaleMin = m_Transform.localScale * 0.8f;

        TweenScale.Begin(gameObject, 0.5f, m_ScaleMin);

        // Integer Random.Range excludes 31, so the tilt runs from -30 to 30 degrees.
        m_Angular = Random.Range(-30, 31);

        // The root rotation is reset so only _Child carries the tilt.
        m_Transform.localRotation = Quaternion.Euler(0, 0, 0);

        _Child.transform.localRotation = Quaternion.Euler(0, 0, m_Angular);

        // Velocity is cleared before the body becomes Static.
        m_Transform.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        m_Transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;

        // When IE_Collection invokes the callback, the item enters Loading (children on layer 12,
        // sort base 30), snaps exactly onto the point, moves under Foods_Storage and is matched by
        // the point parent's LoadingFoodsEvent with the same tilt.
        StartCoroutine(CollectionProp.IE_Collection(m_Temp, gameObject, _ChildGo, 5, 1f, 0, () =>
        {
            _State = FoodState.Loading;

            FoodsStateChange(_State);

            m_Transform.position = m_Temp.position;

            m_Transform.parent = m_FoodsStorage;

            // The load point's parent must carry a LoadingFoodsEvent.
            m_LoadingFoodsEvent = m_Temp.parent.GetComponent<LoadingFoodsEvent>();

            m_LoadingFoodsEvent.MatchingFood(gameObject, m_Angular);
        }));
    }

    private void RangdomSelectLoadPoint()
    {
        // The integer range from -1 to 1 picks the left, center or right point with equal chance.
        int num = Random.Range(-1, 2);

        if (num == -1)
        {
            m_Temp = m_Truck_LeftPoint;
        }
        else if (num == 1)
        {
            m_Temp = m_Truck_RightPoint;
        }
        else if (num == 0)
        {
            m_Temp = m_Truck_CenterPoint;
        }
    }

    /// <summary>
    /// Checks the three bands in order, and a later match overrides an earlier one. Example with
    /// left -2, center 0, right 2 and m_FoodsDis 2: x = -1.5 picks left, x = 0.5 picks center and x
    /// = 1.5 picks right. If no band matches, m_Temp keeps its previous value.
    /// </summary>
    public void AutomaticSelectLoadPoint(Transform t)
    {
        if (t.position.x < m_Truck_LeftPoint.position.x + m_FoodsDis / 2)
        {
            m_Temp = m_Truck_LeftPoint;
        }

        if (t.position.x >= (m_Truck_CenterPoint.position.x - m_FoodsDis / 2))
        {
            if (t.position.x <= (m_Truck_CenterPoint.position.x + m_FoodsDis / 2))
            {
                m_Temp = m_Truck_CenterPoint;
            }
        }

        if (t.position.x > (m_Truck_RightPoint.position.x - m_FoodsDis / 2))
        {
            m_Temp = m_Truck_RightPoint;
        }
    }
}
