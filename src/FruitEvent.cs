/*
 * Drives one draggable item through its states. Start wires trigger and collision callbacks.
 * Pressing the item switches it to Drag and makes it kinematic. Releasing it turns it to Throw
 * and, if it was over the truck trigger, sends it to the nearest truck load point; clicking
 * instead sends it to a random load point. FruitStateChange maps each state to a physics layer for
 * the child objects and a sorting order for the sprites. StartLoadingFruits shrinks the item and
 * flies it to the chosen point m_Temp, then parents it under the storage object and hands it to
 * the LoadingFruitEvent on that point's parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FruitEvent : MonoBehaviour
{
	public enum FruitState
	{
		Default,
		Normal,
		Drag,
		Throw,
		Loading
	}

	public enum FruitType
	{
		Oranges,
		Tomato,
		Carrots,
		Apple,
		Grapes,
		Banana,
		Phone,
		Octopus,
		Puppet,
		Stop_Sgin
	}

	/// <summary>
	/// Starts as Normal, and Init applies it, so a fresh item gets layer 9 and sprite sorting order
	/// 0.
	/// </summary>
	public FruitState _State = FruitState.Normal;
	public FruitType _Type;
	/// <summary>
	/// Number given at spawn; IE_IgnoreCollision uses it to skip the item's own entry in the shared
	/// list.
	/// </summary>
	public int _ID ;

	public GameObject[] _FruitChilds;
	/// <summary>
	/// The last entry is drawn one sorting order below the rest; see ChangeFruitChildsSpriteLayer.
	/// </summary>
	public SpriteRenderer[] _FruitChildsSprite;
	/// <summary>
	/// At spawn, each collider here stops colliding with every collider of the other listed items.
	/// </summary>
	public Collider2D[] _Collider2d;
	
	public SpriteRenderer _Sprite;
	public SpriteRenderer _Child;
	public GameObject _ChildGo;

	[HideInInspector]
	public bool _OpenMove;


	private Transform m_Transform;
	private Transform m_FruitsStorage;
	private Transform m_NewFoodsParent;
	private Transform m_Truck_LeftPoint;
	private Transform m_Truck_CenterPoint;
	private Transform m_Truck_RightPoint;
	/// <summary>
	/// Load point the item flies to; RangdomSelectLoadPoint or AutomaticSelectLoadPoint must set it
	/// before StartLoadingFruits runs.
	/// </summary>
	private Transform m_Temp;

	private Collider2D m_Collider2d;
	private Vector3 m_ScaleMin;
	private LoadingFruitEvent m_LoadingFruitsEvent;
	private Truck m_Truck;

	/// <summary>
	/// True while a dragged item overlaps a Floor object; it keeps the floor entry handler from
	/// turning the collider solid.
	/// </summary>
	private bool m_IsCollider;

	/// <summary>
	/// Horizontal spacing between the left and center load points; half of it is the catch width
	/// around each point.
	/// </summary>
	private float m_FruitsDis;
	/// <summary>
	/// Counts truck hits on a stop sign so that the layer switch happens on the first hit only.
	/// </summary>
	private int m_ColliderCount;



	private void Start()
	{
		// Init must run before the handlers are added, because they use m_Collider2d.
		Init();

		Collider2DEvent.Get(gameObject).Event_TriggerStay2D += (go, other) =>
		{
			if (other.name == "Trigger_Truck" && _State == FruitState.Drag)
			{
				_OpenMove = true;
			}

			// Dragging over the floor puts the children on layer 11, draws the sprites at order
			// 200 and makes the collider a trigger, so the item passes through.
			if (other.tag == "Floor" && _State == FruitState.Drag)
			{
				ChangeFruitCollisionLayer(11);
				ChangeFruitChildsSpriteLayer(200);
				m_Collider2d.isTrigger = true;
				m_IsCollider = true;
			}
		};

		Collider2DEvent.Get(gameObject).Event_TriggerExit2D += (go, other) =>
		{
			if (other.name == "Trigger_Truck" && _State == FruitState.Drag)
			{
				_OpenMove = false;
			}

			// Leaving the floor while dragged keeps the same pass-through setup but clears
			// m_IsCollider.
			if (other.tag == "Floor" && _State == FruitState.Drag)
			{
				ChangeFruitCollisionLayer(11);
				ChangeFruitChildsSpriteLayer(200);

				m_Collider2d.isTrigger = true;
				m_IsCollider = false;
			}
		};

		Collider2DEvent.Get(gameObject).Event_TriggerEnter2D += (go, other) =>
		{
			// A released item that lands on the floor becomes solid again on layer 9 with sorting
			// 100, unless it is still flagged as overlapping the floor from the drag.
			if (other.tag == "Floor" && _State != FruitState.Drag)
			{
				if(m_IsCollider == false)
				{
				ChangeFruitCollisionLayer(9);
				ChangeFruitChildsSpriteLayer(100);
				m_Collider2d.isTrigger = false;
				}
			}
		};

		Collider2DEvent.Get(gameObject).Event_ColliderEnter2D += (go, other) =>
		{
			if(_Type == FruitType.Stop_Sgin)
			{
				// Each hit by the truck body or trailer plays a sound; only the first hit moves
				// the root object to layer 8.
				if (other.transform.tag == "Track_Body" || other.transform.tag == "Trailer")
				{
					App.MgrAudio.MultPlay("cartoon_squash_hit");

					m_ColliderCount++;
					if(m_ColliderCount == 1)
					{
						m_Transform.gameObject.layer = 8;
					}
				}
			}

			if(other.transform.tag == "Conveyor")
			{
				// Integer Random.Range excludes the upper bound, so coli is 0, 1 or 2 and one of
				// three sounds plays.
				int coli = Random.Range(0,3);
				if(coli == 0 )
				{
					App.MgrAudio.MultPlay("collision_1");
				}
				else if(coli == 1)
				{
					App.MgrAudio.MultPlay("collision_2");
				}	
				else if(coli == 2)
				{
					App.MgrAudio.MultPlay("collision_3");
				}
			}
		};
	}

	private void Init()
	{
		m_Transform = transform;
		m_Collider2d = GetComponent<Collider2D>();
		// Each lookup needs its object in the scene; a missing one throws here.
		m_Truck = GameObject.FindGameObjectWithTag("Truck").GetComponent<Truck>();
		m_FruitsStorage = GameObject.Find("Fruits_Storage").transform;
		m_NewFoodsParent = GameObject.Find("NewInstFoods").transform;

		m_Truck_LeftPoint = GameObject.Find("L_Point").transform;
		m_Truck_CenterPoint = GameObject.Find("C_Point").transform;
		m_Truck_RightPoint = GameObject.Find("R_Point").transform;

		// For example, a left point at x -2 and a center point at 0 give 2, so each point catches
		// releases within 1 unit.
		m_FruitsDis = m_Truck_CenterPoint.position.x - m_Truck_LeftPoint.position.x;

		FruitStateChange(_State);
	}

	private void OnClick()
	{
		// The point is chosen before loading because StartLoadingFruits moves the item to m_Temp.
		RangdomSelectLoadPoint();
		StartLoadingFruits();
		m_Truck._TruckState = Truck.TruckState.Intra;
	}

	private void OnPress(bool down)
	{
		if (down)
		{
			// Kinematic and trigger let the item follow the pointer without being pushed by
			// physics.
			m_Transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
			m_Collider2d.isTrigger = true;
			_State = FruitState.Drag;
			m_IsCollider = false;
			FruitStateChange(_State);
			m_Transform.gameObject.layer = 8;
			// Moving the item off its spawner lets InitFruit see a single child again and spawn
			// the next item.
			m_Transform.parent = m_NewFoodsParent;
			m_Truck._TruckState = Truck.TruckState.Intra;
			App.MgrAudio.MultPlay("touch_gem");//播放水果抓起音效
		}
		else
		{
			_State = FruitState.Throw;
			FruitStateChange(_State);
			m_Transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

			// Only a release over the truck trigger loads the item; otherwise it falls as a
			// dynamic body.
			if (_OpenMove)
			{
				AutomaticSelectLoadPoint(m_Transform);
				StartLoadingFruits();
				_OpenMove = false;
			}
		}
	}

	/// <summary>
	/// Each state maps to a collision layer and a base sorting order: Normal gets 9 and 0, Drag
	/// gets 10 and 200, Throw gets 11 and 100, and Loading gets 12 and 30. Default sets only
	/// sorting 100.
	/// </summary>
	public void FruitStateChange(FruitState _state)
	{
		switch (_state)
		{
			case FruitState.Default:
				ChangeFruitChildsSpriteLayer(100);
				break;

			case FruitState.Normal:
				ChangeFruitCollisionLayer(9);
				ChangeFruitChildsSpriteLayer(0);
				break;

			case FruitState.Drag:
				ChangeFruitCollisionLayer(10);
				ChangeFruitChildsSpriteLayer(200);
				break;

			case FruitState.Throw:
				ChangeFruitCollisionLayer(11);
				ChangeFruitChildsSpriteLayer(100);
				break;

			case FruitState.Loading:
				ChangeFruitCollisionLayer(12);
				ChangeFruitChildsSpriteLayer(30);
				break;
		}
	}

	private void ChangeFruitCollisionLayer(int layerCount)
	{
		// Only the six food types change layers; Phone, Octopus, Puppet and Stop_Sgin keep theirs.
		switch (_Type)
		{
			case FruitType.Oranges:
				for (int i = 0; i < _FruitChilds.Length; i++)
				{
					_FruitChilds[i].layer = layerCount;
				}
				break;
			case FruitType.Tomato:
				for (int i = 0; i < _FruitChilds.Length; i++)
				{
					_FruitChilds[i].layer = layerCount;
				}
				break;
			case FruitType.Carrots:
				for (int i = 0; i < _FruitChilds.Length; i++)
				{
					_FruitChilds[i].layer = layerCount;
				}
				break;
			case FruitType.Apple:
				for (int i = 0; i < _FruitChilds.Length; i++)
				{
					_FruitChilds[i].layer = layerCount;
				}
				break;
			case FruitType.Grapes:
				for (int i = 0; i < _FruitChilds.Length; i++)
				{
					_FruitChilds[i].layer = layerCount;
				}
				break;
			case FruitType.Banana:
				for (int i = 0; i < _FruitChilds.Length; i++)
				{
					_FruitChilds[i].layer = layerCount;
				}
				break;
		}
	}

	private void ChangeFruitChildsSpriteLayer(int spriteLayer)
	{
		// With spriteLayer 200, _Sprite and _Child get 201, every child sprite but the last gets
		// 200, and the last gets 199. The four non-food types set only _Sprite and _Child.
		switch (_Type)
		{
			case FruitType.Oranges:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				for (int i = 0; i < _FruitChildsSprite.Length - 1; i++)
				{
					_FruitChildsSprite[i].sortingOrder = spriteLayer;
				}

				// Needs at least one child sprite, since index Length - 1 is read.
				_FruitChildsSprite[_FruitChildsSprite.Length - 1].sortingOrder = spriteLayer - 1;
				break;
			case FruitType.Tomato:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				for (int i = 0; i < _FruitChildsSprite.Length - 1; i++)
				{
					_FruitChildsSprite[i].sortingOrder = spriteLayer;
				}

				_FruitChildsSprite[_FruitChildsSprite.Length - 1].sortingOrder = spriteLayer - 1;
				break;
			case FruitType.Carrots:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				for (int i = 0; i < _FruitChildsSprite.Length - 1; i++)
				{
					_FruitChildsSprite[i].sortingOrder = spriteLayer;
				}

				_FruitChildsSprite[_FruitChildsSprite.Length - 1].sortingOrder = spriteLayer - 1;
				break;
			case FruitType.Apple:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				for (int i = 0; i < _FruitChildsSprite.Length - 1; i++)
				{
					_FruitChildsSprite[i].sortingOrder = spriteLayer;
				}

				_FruitChildsSprite[_FruitChildsSprite.Length - 1].sortingOrder = spriteLayer - 1;
				break;
			case FruitType.Grapes:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				for (int i = 0; i < _FruitChildsSprite.Length - 1; i++)
				{
					_FruitChildsSprite[i].sortingOrder = spriteLayer;
				}

				_FruitChildsSprite[_FruitChildsSprite.Length - 1].sortingOrder = spriteLayer - 1;
				break;
			case FruitType.Banana:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				for (int i = 0; i < _FruitChildsSprite.Length - 1; i++)
				{
					_FruitChildsSprite[i].sortingOrder = spriteLayer;
				}

				_FruitChildsSprite[_FruitChildsSprite.Length - 1].sortingOrder = spriteLayer - 1;
				break;
			case FruitType.Phone:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				break;
			case FruitType.Octopus:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				break;

			case FruitType.Puppet:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				break;
			case FruitType.Stop_Sgin:
				_Sprite.sortingOrder = spriteLayer + 1;
				_Child.sortingOrder = spriteLayer + 1;
				break;
		}
	}

	public void OpenCollisionIgnore(FruitEvent _transform)
	{
		StartCoroutine(IE_IgnoreCollision(_transform));
	}

	/// <summary>
	/// Waits 0.01 seconds, then ignores collisions between each of this item's colliders and every
	/// collider of every other item in App.MgrData.FruitsList. The count check needs more than one
	/// entry, because the list includes the new item itself.
	/// </summary>
	IEnumerator IE_IgnoreCollision(FruitEvent m_transform)
	{
		yield return new WaitForSeconds(0.01f);
		if (m_transform._Collider2d.Length > 0 && App.MgrData.FruitsList.Count > 1)
		{
			for (int i = 0; i < _Collider2d.Length; i++)
			{
				for (int j = 0; j < App.MgrData.FruitsList.Count; j++)
				{
					// The skip by ID keeps an item from ignoring its own colliders.
					if (m_transform._ID == App.MgrData.FruitsList[j]._ID)
					{
						continue;
					}

					for (int z = 0; z < App.MgrData.FruitsList[j]._Collider2d.Length; z++)
					{
						Physics2D.IgnoreCollision(_Collider2d[i], App.MgrData.FruitsList[j]._Collider2d[z]);
					}
				}
			}
		}
	}

	public void StartLoadingFruits()
	{
		// The collider stays off for the whole flight, so nothing knocks the item off its path.
		m_Collider2d.enabled = false;
		_State = FruitState.Throw;
		FruitStateChange(_State);
		// Non-food items tween to unit scale; food shrinks to 70% over 0.5 seconds, so for example
		// a scale of 1 becomes 0.7.
		if(_Type == FruitType.Stop_Sgin|| _Type == FruitType.Puppet || _Type == FruitType.Phone || _Type == FruitType.Octopus)
		{
			m_ScaleMin = new Vector3(1,1,1);
		}
		else{
			m_ScaleMin = m_Transform.localScale * 0.7f;
		}
		TweenScale.Begin(gameObject, 0.5f, m_ScaleMin);
		m_Transform.localRotation = Quaternion.Euler(0, 0, 0);
		_Child.transform.localRotation = Quaternion.Euler(0, 0, 0);
		// Stopping the velocity and going kinematic hands movement over to the collection
		// coroutine.
		m_Transform.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		m_Transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

		// The callback runs once the item reaches m_Temp. It snaps the item there, parents it
		// under the storage object and lets the LoadingFruitEvent on the point's parent match it.
		StartCoroutine(CollectionProp.IE_Collection(m_Temp, gameObject, _ChildGo, 5, 1, 0, () =>
		{
			_State = FruitState.Loading;
			FruitStateChange(_State);
			m_Transform.position = m_Temp.position;
			m_Transform.parent = m_FruitsStorage;
			m_LoadingFruitsEvent = m_Temp.parent.GetComponent<LoadingFruitEvent>();
			m_LoadingFruitsEvent.MatchingFruit(gameObject);
		}));
	}

	private void RangdomSelectLoadPoint()
	{
		// Integer Random.Range excludes the maximum, so point is -1, 0 or 1, for left, center or
		// right.
		int point = UnityEngine.Random.Range(-1, 2);
		if (point == -1)
		{
			m_Temp = m_Truck_LeftPoint;
		}
		else if (point == 1)
		{
			m_Temp = m_Truck_RightPoint;
		}
		else if (point == 0)
		{
			m_Temp = m_Truck_CenterPoint;
		}
	}


	/// <summary>
	/// Picks the load point from the x position of t, and later checks override earlier ones. For
	/// example, with left 0, center 2 and right 4, half the spacing is 1: x 0.5 picks left, x 3
	/// picks center and x 3.5 picks right.
	/// </summary>
	public void AutomaticSelectLoadPoint(Transform t)
	{
		if (t.position.x < m_Truck_LeftPoint.position.x + m_FruitsDis / 2)
		{
			m_Temp = m_Truck_LeftPoint;
		}
		if (t.position.x >= m_Truck_CenterPoint.position.x - m_FruitsDis / 2)
		{
			if (t.position.x <= m_Truck_CenterPoint.position.x + m_FruitsDis / 2)
			{
				m_Temp = m_Truck_CenterPoint;
			}
		}
		if (t.position.x > m_Truck_RightPoint.position.x - m_FruitsDis / 2)
		{
			m_Temp = m_Truck_RightPoint;
		}
	}
}
