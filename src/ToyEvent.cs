/*
 * Makes a toy that can be clicked, dragged and thrown, and that flies to a truck loading point to
 * be stacked there. Trigger handlers track whether a dragged toy is over "Trigger_Truck"
 * (_OpenMove) or over the floor, and they switch its collider between trigger and solid. A click,
 * or a release over the truck, picks a point into m_Temp and calls StartLoadingToys, which
 * freezes, shrinks and tilts the toy. The flight then runs through CollectionProp.IE_Collection,
 * and on arrival the toy is handed to the LoadingToyEvent on the point's parent. LoadingToyEvent
 * also drives spawned copies through the public members. _State sets the sorting order of both
 * renderers through ToysStateChange.
 */
using UnityEngine;

public class ToyEvent : MonoBehaviour
{
    public enum ToyState
    {
        Default,
        Normal,
        Drag,
        Throw,
        Loading
    }

    /// <summary>
    /// Read only by ChangToySpriteLayer, where every value acts the same. Its order is not the
    /// index order of LoadingToyEvent._ToysPrefabs.
    /// </summary>
    public enum ToyType
    {
        Helmet,
        RollerSkates,
        SkateBoard,
        TrainToy,
        ControlPlane,
        Bicycle,
        Target,
        FaceBook,
        Microscope,
        StarWars,
        PinkRollerSkates,
        Telescope,
        PinkHelmet,
        Football,
        Q11,
        Q22,
        Q33,
        Q44,
        Q55,
        Q66,
        Q77,
        Q88
    }
    
    public ToyType _Type;

    public ToyState _State = ToyState.Normal;

    public SpriteRenderer _Sprite;

    public SpriteRenderer _Child;

    /// <summary>
    /// Passed to CollectionProp.IE_Collection along with the root during the flight.
    /// </summary>
    public GameObject _ChildGo;

    /// <summary>
    /// True while a dragged toy stays in the truck trigger. Releasing with it set starts loading,
    /// and the handlers reset it.
    /// </summary>
    [HideInInspector]
    public bool _OpenMove;

    //About where to converge
    private Transform m_ToysStorage;
    private Transform m_NewFoodsParent;
    private Transform m_Truck_LeftPoint;
    private Transform m_Truck_CenterPoint;
    private Transform m_Truck_RightPoint;
    /// <summary>
    /// Loading point for the next StartLoadingToys, set by RangdomSelectLoadPoint or
    /// AutomaticSelectLoadPoint. Its parent must carry a LoadingToyEvent.
    /// </summary>
    private Transform m_Temp;

    private Transform m_Transform;
    private Collider2D m_Collider2d;
    private Vector3 m_ScaleMin;

    private LoadingToyEvent m_LoadingToyEvent;
    private Truck m_Truck;

    /// <summary>
    /// True while a dragged toy touches the floor; while set, the trigger-enter handler leaves the
    /// collider as a trigger.
    /// </summary>
    private bool m_IsCollider;

    /// <summary>
    /// Half of this is the catch width of each point. It assumes the points are evenly spaced: L at
    /// x = -3 and C at 0 give 3.
    /// </summary>
    private float m_ToysDis;
    private int m_Angular;

    /// <summary>
    /// Counts hits with "Track_Body" or "Trailer". The layer switches to 8 on exactly the second
    /// hit, and the count is never reset.
    /// </summary>
    private int m_ColliderCount;

    private void Start()
    {
        Init();

        // The scene must contain "Toys_Storage", "NewInstFoods", "L_Point", "C_Point", "R_Point"
        // and a "Truck"-tagged Truck, or Init fails.
        Collider2DEvent.Get(gameObject).Event_TriggerStay2D += (go, other) =>
        {
            if (other.name == "Trigger_Truck" && _State == ToyState.Drag)
            {
                _OpenMove = true;
            }

            // Over the floor while dragged, the toy stays a trigger drawn on top at order 200, so
            // it can pass through the floor.
            if (other.tag == "Floor" && _State == ToyState.Drag)
            {
                ChangToySpriteLayer(200);
                m_Collider2d.isTrigger = true;
                m_IsCollider = true;
            }
        };

        Collider2DEvent.Get(gameObject).Event_TriggerExit2D += (go, other) =>
        {
            if (other.name == "Trigger_Truck" && _State == ToyState.Drag)
            {
                _OpenMove = false;
            }

            if (other.tag == "Floor" && _State == ToyState.Drag)
            {
                ChangToySpriteLayer(200);
                m_Collider2d.isTrigger = true;
                m_IsCollider = false;
            }
        };

        Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (go, other) =>
        {
            // A thrown or resting toy entering the floor becomes solid at order 100 so it lands,
            // unless the drag flag from the floor is still set.
            if (other.tag == "Floor" && _State != ToyState.Drag && m_IsCollider == false)
            {
                ChangToySpriteLayer(100);
                m_Collider2d.isTrigger = false;
            }
        };

        Collider2DEvent.Get(gameObject).Event_ColliderEnter2D += (go, other) =>
        {

            if (other.transform.tag == "Conveyor")
            {
                // The integer Random.Range excludes its upper bound, so this is 0, 1 or 2, picking
                // one of three sounds with equal chance.
                var random = Random.Range(0, 3);
                if (random == 0)
                {
                    App.MgrAudio.MultPlay("collision_1",1f,1f);
                }
                else if (random == 1)
                {
                    App.MgrAudio.MultPlay("collision_2",1f,1f);
                }
                else if (random == 2)
                {
                    App.MgrAudio.MultPlay("collision_3",1f,1f);
                }
            }

            if (other.gameObject.tag == "Track_Body" || other.gameObject.tag == "Trailer")
            {
                App.MgrAudio.MultPlay("cartoon_squash_hit",1f,1f);
                m_ColliderCount++;
                if(m_ColliderCount == 2)
                {
                    gameObject.layer = 8;
                }
            }
        };


    }

    private void Init()
    {
        m_Transform = transform;
        m_Collider2d = GetComponent<Collider2D>();

        m_ToysStorage = GameObject.Find("Toys_Storage").transform;
        m_NewFoodsParent = GameObject.Find("NewInstFoods").transform;

        m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();

        m_Truck_LeftPoint = GameObject.Find("L_Point").transform;
        m_Truck_CenterPoint = GameObject.Find("C_Point").transform;
        m_Truck_RightPoint = GameObject.Find("R_Point").transform;

        m_ToysDis = m_Truck_CenterPoint.position.x - m_Truck_LeftPoint.position.x;

        // Applies the order for the initial _State, Normal by default, so sorting order 0.
        ToysStateChange(_State);
    }

    /// <summary>
    /// A plain click loads the toy straight away onto a random point.
    /// </summary>
    private void OnClick()
    {
        RangdomSelectLoadPoint();
        StartLoadingToys();
        m_Truck._TruckState = Truck.TruckState.Intra;
    }

    private void OnPress(bool down)
    {
        if (down)
        {
            // While dragged, the toy is kinematic and a trigger, and it is moved under
            // "NewInstFoods".
            m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;
            m_Collider2d.isTrigger = true;
            _State = ToyState.Drag;
            m_IsCollider = false;
            ToysStateChange(_State);
            m_Transform.parent = m_NewFoodsParent;
            m_Truck._TruckState = Truck.TruckState.Intra;
            App.MgrAudio.MultPlay("touch_gem", 1f, 1f);
        }
        else
        {
            // The collider stays a trigger after release; the floor trigger-enter handler later
            // makes it solid.
            m_Transform.GetComponent<Rigidbody2D>().isKinematic = false;
            _State = ToyState.Throw;
            ToysStateChange(_State);
            if (_OpenMove)
            {
                AutomaticSelectLoadPoint(m_Transform);
                StartLoadingToys();
                _OpenMove = false;
            }
        }
    }

    /// <summary>
    /// Sorting order by state: Default 100, Normal 0, Drag 200, Throw 100, Loading 30.
    /// </summary>
    public void ToysStateChange(ToyState _state)
    {
        switch (_state)
        {
            case ToyState.Default:
                ChangToySpriteLayer(100);
                break;
            case ToyState.Normal:
                ChangToySpriteLayer(0);
                break;
            case ToyState.Drag:
                ChangToySpriteLayer(200);
                break;
            case ToyState.Throw:
                ChangToySpriteLayer(100);
                break;
            case ToyState.Loading:
                ChangToySpriteLayer(30);
                break;
        }
    }

    /// <summary>
    /// Every ToyType value has a case, and all of them set _Sprite and _Child to the same order.
    /// </summary>
    private void ChangToySpriteLayer(int spriteLayer)
    {
        switch (_Type)
        {
            case ToyType.Helmet:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.RollerSkates:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.SkateBoard:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.TrainToy:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.ControlPlane:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Bicycle:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Target:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.FaceBook:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Microscope:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.StarWars:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.PinkRollerSkates:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Telescope:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.PinkHelmet:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Football:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Q11:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Q22:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Q33:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Q44:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Q55:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Q66:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Q77:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
            case ToyType.Q88:
                _Sprite.sortingOrder = spriteLayer;
                _Child.sortingOrder = spriteLayer;
                break;
        }
    }

    /// <summary>
    /// Move the toy onto the truck and hand it over to the loading point
    /// </summary>
    public void StartLoadingToys()
    {
        // With the collider disabled, trigger events stop, so the drag and floor handlers no
        // longer change the toy in flight.
        m_Transform.GetComponent<Rigidbody2D>().isKinematic = true;
        m_Collider2d.enabled = false;
        _State = ToyState.Throw;
        ToysStateChange(_State);

        // Shrinks to 80% of the current scale over 0.5 s.
        m_ScaleMin = m_Transform.localScale * 0.8f;
        TweenScale.Begin(gameObject, 0.5f, m_ScaleMin);

        // An integer from -30 to 30 inclusive. Only _Child is tilted, the root is straightened,
        // and the angle is passed to MatchingToy so the shown entry gets the same tilt.
        m_Angular = Random.Range(-30, 31);
        m_Transform.localRotation = Quaternion.Euler(0, 0, 0);
        _Child.transform.localRotation = Quaternion.Euler(0, 0, m_Angular);

        //Stop the body and make it static, prevent it to jitter

        m_Transform.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        m_Transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;

        StartCoroutine(CollectionProp.IE_Collection(m_Temp, gameObject, _ChildGo, 5, 1, 0, () =>
        {
            _State = ToyState.Loading;
            ToysStateChange(_State);

            // On arrival the toy snaps to the point and is moved under "Toys_Storage"; MatchingToy
            // then tweens it in and later hides it.
            m_Transform.position = m_Temp.position;
            m_Transform.parent = m_ToysStorage;

            m_LoadingToyEvent = m_Temp.parent.GetComponent<LoadingToyEvent>();
            m_LoadingToyEvent.MatchingToy(gameObject, m_Angular);
        }));
    }

    /// <summary>
    /// Randomly select the loading point before loading toys
    /// </summary>
    private void RangdomSelectLoadPoint()
    {
        // Gives -1, 0 or 1 with equal chance, for left, center or right.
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
    /// Automatically select the loading point before loading toys
    /// </summary>
    public void AutomaticSelectLoadPoint(Transform t)
    {
        // The checks run in order and later matches win. With L = -3, C = 0, R = 3 (spacing 3): x
        // < -1.5 picks left, -1.5 to 1.5 picks center, and x > 1.5 picks right. With uneven
        // spacing, an x that matches none keeps the previous m_Temp.
        if (t.position.x < m_Truck_LeftPoint.position.x + m_ToysDis / 2)
        {
            m_Temp = m_Truck_LeftPoint;
        }
        if (t.position.x >= m_Truck_CenterPoint.position.x - m_ToysDis / 2 &&
            t.position.x <= m_Truck_CenterPoint.position.x + m_ToysDis / 2)
        {
            m_Temp = m_Truck_CenterPoint;
        }
        if (t.position.x > m_Truck_RightPoint.position.x - m_ToysDis / 2)
        {
            m_Temp = m_Truck_RightPoint;
        }
    }
}
