/*
 * Builds the player's truck from the parts stored in App.MgrData._TrackInfo when the object wakes,
 * then readies it for one of two scenes. Awake picks a body prefab from G_Truck and parents a copy
 * under this object. It then plays a light animation and swaps the exhaust and wheel sprites
 * through App.MgrPrefab. Loading mode then empties the stored left, center and right cargo lists;
 * Experience mode instead adds smoke, restores the last cargo in each list, frees the physics
 * bodies and hands control to the player. InitTruckInfo must run first, because it fills m_Truck
 * and m_Animator, which every later step reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// All of the work happens from Awake. The only work that can happen after Awake returns is the
/// horn coroutine and whatever sprite callbacks App.MgrPrefab makes.
/// </summary>
public class InitTruck : MonoBehaviour {
    /// <summary>
    /// Selects what Awake does. Loading and Experience each run a setup path. Defult matches
    /// neither branch, so with it Awake builds nothing and m_Truck stays null.
    /// </summary>
    public enum Model
    {
        Defult,
        Loading,
        Experience,
    }
    /// <summary>
    /// Public, so Unity serializes it, and a value set in the Inspector or on a prefab replaces
    /// Loading. Awake reads it once, so it must hold the wanted mode before Awake runs.
    /// </summary>
    public Model _model = Model.Loading;

    //从外部赋值
    public GameObject[] G_Truck;
    /// <summary>
    /// Scene copy of one G_Truck entry, made by InitTruckInfo and parented under this object.
    /// </summary>
    private GameObject _Truck;
    /// <summary>
    /// One field per side, passed by ReadLoadingData to AutomaticIdentificationLoading for the
    /// left, right and center points.
    /// </summary>
    private GameObject m_LeftLast;
    private GameObject m_RightLast;
    private GameObject m_CenterLast;

    /// <summary>
    /// Truck component of the spawned copy. Every step after InitTruckInfo reaches the lights,
    /// exhaust, wheels, smoke, physics bodies and loading points through it, so those steps need
    /// InitTruckInfo to have run.
    /// </summary>
    private Truck m_Truck;
    /// <summary>
    /// Animator on the truck's _Lights object, taken in InitTruckInfo and driven by InitLight and
    /// LightDefultModel.
    /// </summary>
    private Animator m_Animator;
    /// <summary>
    /// Runs once when the object loads. The two branches share the build steps and differ in what
    /// happens to the cargo lists, smoke, physics and control. Both end with _TruckState set to
    /// Intra.
    /// </summary>
    void Awake()
    {
        if (_model == Model.Experience)
        {
            // Background track started with the loop flag set, before the truck is built.
            App.MgrAudio.Play("game_guilty_pleasure_loop", true, 1, 1);
            // Must stay first in the branch, because InitTruckInfo assigns m_Truck and m_Animator
            // and every call below uses them.
            InitTruckInfo();
            InitLight();
            ChangeExhaustAndWheelSprite();
            // Smoke is added only in this branch. It is keyed by the same exhaust name whose
            // sprite ChangeExhaustAndWheelSprite has just requested.
            LoadSmoke(App.MgrData._TrackInfo.Track_Exhaust);
            // Puts back the last item stored in each of the three cargo lists. Empty lists are
            // skipped.
            ReadLoadingData();
            // Clearing isKinematic on the trailer and body lets the physics engine move them. The
            // Loading branch leaves both as the prefab sets them.
            m_Truck._Trailer.GetComponent<Rigidbody2D>().isKinematic = false;
            m_Truck._TruckBody.GetComponent<Rigidbody2D>().isKinematic = false;
            // Replaces the SystemController value set by InitTruckInfo, giving control to the
            // player.
            m_Truck._ControllerState = Truck.ControllerState.PlayerController;
            m_Truck._TruckState = Truck.TruckState.Intra;

            // The field is set before the call so that _TruckAudio and the sound chosen by
            // TruckAudioSwith agree.
            m_Truck._TruckAudio = Truck.TruckAudio.Engine_Start;
            m_Truck.TruckAudioSwith(m_Truck._TruckAudio);
            // The horn plays one second later. It is picked by the same light name InitLight used,
            // so 灯3, for example, gives animation Light03 and sound top_horn3.
            StartCoroutine(IE_LightAudio(App.MgrData._TrackInfo.Track_Light));
        }
        // A separate if rather than else-if, but the two tests still exclude each other because
        // _model holds one value.
        if (_model == Model.Loading)
        {
            InitTruckInfo();
            InitLight();
            ChangeExhaustAndWheelSprite();
            // Empties all three cargo lists. Experience mode later reads these same lists through
            // ReadLoadingData.
            ClearTruckLoadingData();
            // Resets the shared star counter together with the cargo lists.
            App.MgrData._StarCount = 0;
            // Control is set to Defult rather than to the player. The physics bodies are left
            // untouched, unlike in the Experience branch.
            m_Truck._ControllerState = Truck.ControllerState.Defult;
            m_Truck._TruckState = Truck.TruckState.Intra;
        }
    }

    //清空卡车装载数据
    private void ClearTruckLoadingData()
    {
        // The lists are cleared in place, so any other holder of these same list objects also sees
        // them empty.
        App.MgrData._TruckLoadingDataLeft.Clear();
        App.MgrData._TruckLoadingDataCenter.Clear();
        App.MgrData._TruckLoadingDataRight.Clear();
    }

    //初始化货车信息
    private void InitTruckInfo()
    {
        // A body name that matches no case builds G_Truck[0]. The six named bodies need G_Truck
        // to hold at least six prefabs.
        int n = 0;
        // Each named body maps to its number minus one. For example, 车身4 gives n = 3 and so builds
        // G_Truck[3].
        switch (App.MgrData._TrackInfo.Track_Body)
        {
            case "车身1":
                n = 0;
                break;
            case "车身2":
                n = 1;
                break;
            case "车身3":
                n = 2;
                break;
            case "车身4":
                n = 3;
                break;
            case "车身5":
                n = 4;
                break;
            case "车身6":
                n = 5;
                break;
            default:
                break;
        }

        // Instantiate copies the prefab into the scene. The Truck component is read from the copy,
        // not from the prefab.
        _Truck = Instantiate(G_Truck[n]);
        // Assigning transform.parent keeps the world position, so localPosition is zeroed next to
        // place the truck exactly on this object.
        _Truck.transform.parent = this.transform;
        _Truck.transform.localPosition = new Vector3(0, 0, 0);
        m_Truck = _Truck.GetComponent<Truck>();
        // Starting value only; each Awake branch that builds the truck overwrites it afterwards.
        m_Truck._ControllerState = Truck.ControllerState.SystemController;
        // Requires _Lights to carry an Animator, because InitLight and LightDefultModel call Play
        // on what this returns.
        m_Animator = m_Truck._Lights.GetComponent<Animator>();
    }

    //灯光组件
    private void InitLight()
    {
        // Plays the animation state whose number matches the light name; for example, 灯2 plays
        // Light02. An unknown name plays nothing and leaves the Animator in its default state.
        switch (App.MgrData._TrackInfo.Track_Light)
        {
            case "灯1":
                m_Animator.Play("Light01");
                break;
            case "灯2":
                m_Animator.Play("Light02");
                break;
            case "灯3":
                m_Animator.Play("Light03");
                break;
            case "灯4":
                m_Animator.Play("Light04");
                break;
            case "灯5":
                m_Animator.Play("Light05");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Started only from the Experience branch of Awake. It waits one second and then plays the
    /// matching horn once, with the loop flag false. Unity stops a coroutine when its object is
    /// disabled or destroyed, so no horn plays if that happens during the wait.
    /// </summary>
    IEnumerator IE_LightAudio(string name)
    {
        yield return new WaitForSeconds(1.0f);
        switch (name)
        {
            case "灯1":
                App.MgrAudio.Play("top_horn1", false, 1, 1);
                break;
            case "灯2":
                App.MgrAudio.Play("top_horn2", false, 1, 1);
                break;
            case "灯3":
                App.MgrAudio.Play("top_horn3", false, 1, 1);
                break;
            case "灯4":
                App.MgrAudio.Play("top_horn4", false, 1, 1);
                break;
            case "灯5":
                App.MgrAudio.Play("top_horn5", false, 1, 1);
                break;
            default:
                // An unmatched light name ends the coroutine after the wait without playing any
                // sound.
                yield break;
        }
    }

    //灯光的默认模式
    private void LightDefultModel()
    {
        // Random.Range with int arguments excludes the upper bound, so n runs from 0 to 4. Each of
        // the five light animations is equally likely, and every value has a branch.
        int n = Random.Range(0, 5);
        if (n == 0)
        {
            m_Animator.Play("Light01");
        }
        else if (n == 1)
        {
            m_Animator.Play("Light02");
        }
        else if (n == 2)
        {
            m_Animator.Play("Light03");
        }
        else if (n == 3)
        {
            m_Animator.Play("Light04");
        }
        else if (n == 4)
        {
            m_Animator.Play("Light05");
        }
    }

    //更改排气管和轮胎的图片
    private void ChangeExhaustAndWheelSprite()
    {
        // The exhaust sprite is named by Track_Exhaust. It is assigned inside the callback, so it
        // takes effect only when CreateSprite invokes that callback.
        SpriteRenderer m_Exhaust = m_Truck._Exhaust.GetComponent<SpriteRenderer>();
        App.MgrPrefab.CreateSprite(App.MgrData._TrackInfo.Track_Exhaust, (Sprite exhaust) => { m_Exhaust.sprite = exhaust; }, PrefabFrom.Auto);

        // Every wheel gets the same Track_Wheel sprite, each through its own CreateSprite request.
        for (int i = 0; i < m_Truck._Wheels.Length; i++)
        {
            // Declared inside the loop body, so each lambda captures its own m_Wheel and each
            // callback sets a different wheel. A variable declared outside the loop would leave
            // every callback writing to the last wheel.
            SpriteRenderer m_Wheel = m_Truck._Wheels[i].GetComponent<SpriteRenderer>();
            App.MgrPrefab.CreateSprite(App.MgrData._TrackInfo.Track_Wheel, (Sprite sp) => { m_Wheel.sprite = sp; }, PrefabFrom.Auto);
        }
    }

    //加载烟雾
    private void LoadSmoke(string m_exhaust)
    {
        // The names 排气管1 to 排气管5 pick _Smokes[0] to _Smokes[4] and the matching SmokeType, so
        // _Smokes needs five entries. An unknown name adds no smoke and leaves _Smoke and
        // _SmokeType as they were.
        switch (m_exhaust)
        {
            case "排气管1":
                // Each case repeats the same steps: copy the prefab into _Smoke, parent it under
                // the exhaust, move it to the exhaust's origin, reset its scale, and record the
                // colour.
                m_Truck._Smoke = Instantiate(m_Truck._Smokes[0]);
                m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
                // Parenting kept the world position, so the local position is zeroed to sit the
                // smoke on the exhaust.
                m_Truck._Smoke.transform.localPosition = new Vector3(0, 0, 0);
                // Parenting also keeps the world scale, so the local scale is reset to 1 to make
                // the smoke follow the exhaust's scale.
                m_Truck._Smoke.transform.localScale = new Vector3(1, 1, 1);
                m_Truck._SmokeType = Truck.SmokeType.Red;
                break;
            case "排气管2":
                m_Truck._Smoke = Instantiate(m_Truck._Smokes[1]);
                m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
                m_Truck._Smoke.transform.localPosition = new Vector3(0, 0, 0);
                m_Truck._Smoke.transform.localScale = new Vector3(1, 1, 1);
                m_Truck._SmokeType = Truck.SmokeType.Yellow;
                break;
            case "排气管3":
                m_Truck._Smoke = Instantiate(m_Truck._Smokes[2]);
                m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
                m_Truck._Smoke.transform.localPosition = new Vector3(0, 0, 0);
                m_Truck._Smoke.transform.localScale = new Vector3(1, 1, 1);
                m_Truck._SmokeType = Truck.SmokeType.Blue;
                break;
            case "排气管4":
                m_Truck._Smoke = Instantiate(m_Truck._Smokes[3]);
                m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
                m_Truck._Smoke.transform.localPosition = new Vector3(0, 0, 0);
                m_Truck._Smoke.transform.localScale = new Vector3(1, 1, 1);
                m_Truck._SmokeType = Truck.SmokeType.Green;
                break;
            case "排气管5":
                m_Truck._Smoke = Instantiate(m_Truck._Smokes[4]);
                m_Truck._Smoke.transform.parent = m_Truck._Exhaust.transform;
                m_Truck._Smoke.transform.localPosition = new Vector3(0, 0, 0);
                m_Truck._Smoke.transform.localScale = new Vector3(1, 1, 1);
                m_Truck._SmokeType = Truck.SmokeType.Orange;
                break;
        }
    }


    /// <summary>
    /// 装载物体
    /// </summary>
    private void ReadLoadingData()
    {
        // Each side uses only its list's last entry. For example, a left list holding Cake and
        // then Apple restores Apple. An empty list is skipped, so that side stays as the truck
        // prefab built it.
        if (App.MgrData._TruckLoadingDataLeft.Count != 0)
        {
            string m_left = App.MgrData._TruckLoadingDataLeft[App.MgrData._TruckLoadingDataLeft.Count - 1];
            // The numbers -1, 0 and 1 select the left, center and right loading points in
            // AutomaticIdentificationLoading.
            AutomaticIdentificationLoading(m_left, -1, m_LeftLast);
            
        }

        if (App.MgrData._TruckLoadingDataCenter.Count != 0)
        {
            // Same last-entry rule for the center list.
            string m_center = App.MgrData._TruckLoadingDataCenter[App.MgrData._TruckLoadingDataCenter.Count - 1];
            AutomaticIdentificationLoading(m_center, 0, m_CenterLast);
        }

        if (App.MgrData._TruckLoadingDataRight.Count != 0)
        {
            // Same last-entry rule for the right list.
            string m_right = App.MgrData._TruckLoadingDataRight[App.MgrData._TruckLoadingDataRight.Count - 1];
            AutomaticIdentificationLoading(m_right, 1, m_RightLast);
        }

        
    }

    /// <summary>
    /// Maps an item name to one slot of an array on the loading point chosen by n (-1 left, 0
    /// center, 1 right). It stores that object as the point's current item and activates it. Foods
    /// use LoadingFoodsEvent, toys use LoadingToyEvent and fruit uses LoadingFruitEvent, so the
    /// point must carry the component for the item's kind. A name matching no case does nothing.
    /// </summary>
    private void AutomaticIdentificationLoading(string name, int n, GameObject current)
    {
        // Slot numbers are not contiguous: foods use 0 to 5 and 18 to 22, toys use 0 to 5 and 18
        // to 21, and fruit uses 0 to 5. The three arrays therefore need at least 23, 22 and 6
        // entries for every case to work.
        switch (name)
        {
            case "Cake":
                // For example, Cake with n = -1 takes _FoodsPrefabs[0] from the left point and
                // makes it that point's _CurrentFood.
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[0];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[0];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[0];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                // Activation comes after the side branches so it applies to whichever slot was
                // chosen. ReadLoadingData passes only -1, 0 or 1, so one branch always sets
                // current first.
                current.SetActive(true);
                break;
            // Chocolate uses slot 1 of the same food component. For example, n = 0 makes the
            // center point's _FoodsPrefabs[1] its _CurrentFood.
            case "Chocolate":
                if (n == -1)
                {
                    current= m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[1];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[1];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[1];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;
            // Cookies, Donuts, Lollipop and Pudding follow in order at slots 2 to 5.
            case "Cookies":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[2];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[2];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[2];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;
            case "Donuts":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[3];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[3];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[3];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;
            case "Lollipop":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[4];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[4];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[4];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;
            case "Pudding":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[5];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[5];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[5];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;
            // Food slots jump from 5 to 18 here: FruitCake, Hamburg, Cheese, HotDog and WheatBread
            // take slots 18 to 22.
            case "FruitCake":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[18];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[18];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[18];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;
            case "Hamburg":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[19];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[19];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[19];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;
            case "Cheese":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[20];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[20];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[20];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;
            case "HotDog":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[21];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[21];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[21];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;
            // WheatBread takes the highest food slot, 22.
            case "WheatBread":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[22];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[22];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._FoodsPrefabs[22];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFoodsEvent>()._CurrentFood = current;
                }
                current.SetActive(true);
                break;

            // Toy items switch to the LoadingToyEvent component and its _ToysPrefabs and
            // _CurrentToy fields, starting again at slot 0.
            case "Helmet":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[0];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[0];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current= m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[0];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;
            case "RollerSkates":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[1];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[1];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[1];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;
            // SkateBoard, TrainToy, ControlPlane and Bicycle take toy slots 2 to 5.
            case "SkateBoard":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[2];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[2];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[2];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;
            case "TrainToy":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[3];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[3];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current= m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[3];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;
            case "ControlPlane":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[4];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[4];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current= m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[4];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;
            case "Bicycle":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[5];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[5];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[5];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;
            // Toy slots jump to 18 here: PinkRollerSkates, Telescope, PinkHelmet and Football take
            // slots 18 to 21.
            case "PinkRollerSkates":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[18];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[18];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[18];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;
            case "Telescope":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[19];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[19];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[19];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;
            case "PinkHelmet":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[20];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[20];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[20];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;
            case "Football":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[21];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[21];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                else if (n == 1)
                {
                    current= m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._ToysPrefabs[21];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingToyEvent>()._CurrentToy = current;
                }
                current.SetActive(true);
                break;

            // Fruit items use LoadingFruitEvent with its _FruitsPrefabs and _CurrentFruit fields,
            // and only slots 0 to 5.
            case "Apple":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[0];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[0];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[0];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                current.SetActive(true);
                break;
            case "Banana":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[1];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[1];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[1];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                current.SetActive(true);
                break;
            case "Carrots":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[2];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[2];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[2];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                current.SetActive(true);
                break;
            case "Grapes":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[3];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[3];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[3];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                current.SetActive(true);
                break;
            case "Oranges":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[4];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[4];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[4];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                current.SetActive(true);
                break;
            // Tomato takes the last fruit slot, 5. The switch has no default, so any name not
            // listed leaves every loading point unchanged.
            case "Tomato":
                if (n == -1)
                {
                    current = m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[5];
                    m_Truck._LeftLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 0)
                {
                    current = m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[5];
                    m_Truck._CenterLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                else if (n == 1)
                {
                    current = m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._FruitsPrefabs[5];
                    m_Truck._RightLoadingPoint.GetComponent<LoadingFruitEvent>()._CurrentFruit = current;
                }
                current.SetActive(true);
                break;
        }
    }
}
