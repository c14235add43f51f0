/*
 * Drives one draggable part in the parts menu. A press enlarges it and brings it to the front; a
 * release either installs it into the slot found by InstallationEvent or tweens it back home. The
 * state field decides each frame's sorting order and collider, and Update hides colliders while
 * the conveyor moves, an install is pending or another part is held. Paid parts ask
 * MS_Assembly.CheckUnlock first, and Binding and Backing are the callbacks that finish or cancel
 * that release.
 */
using UnityEngine;

public class MenusDragStateEvent : MonoBehaviour
{
    public enum State
    {
        Defult,
        Animtion,
        DragEnd,
        Installation
    }

    public enum MenusType
    {
        CarBody,
        Wheels,
        Light,
        Exhaust
    }
    public enum PayState
    {
        Free,
        Pay
    }

    /// <summary>
    /// Defult rests in the menu, Animtion is held, DragEnd is tweening home, and Installation is
    /// placed and keeps its collider off.
    /// </summary>
    public State state;
    public MenusType type;
    public PayState _PayState;
    /// <summary>
    /// Local position and scale at start, the targets of every return tween.
    /// </summary>
    private Vector3 _StartPos;
    private Vector3 _StartSize;
    /// <summary>
    /// A press scales the part to 1.3 times its start size, so a (1,1,1) part grows to
    /// (1.3,1.3,1.3) while held.
    /// </summary>
    private float f_ZoomSize = 1.3f;
    private GameObject g_DragObject;
    /// <summary>
    /// Set only on this part while it is pressed, so during a drag only the held part keeps its
    /// collider.
    /// </summary>
    private GameObject g_TempObject;

    public GameObject _Cursor;
    public SpriteRenderer _LockSprite;

    MenusToolsChange Sc_MenusToolsChange;

    Collider2D m_Collider2d;

    void Start()
    {
        m_Collider2d = GetComponent<Collider2D>();

        Sc_MenusToolsChange = GameObject.Find("Conveyor").GetComponent<MenusToolsChange>();
        _StartPos = transform.localPosition;
        _StartSize = transform.localScale;
        g_DragObject = gameObject;


        
    }

    void Update()
    {
        if (GetComponent<Renderer>().isVisible)
        {
            StateInfo();
            // Colliders stay off while the conveyor moves, an install is pending or this part is
            // installed. Otherwise, while any part is held, only the held one keeps its collider.
            if (Sc_MenusToolsChange.isMoving || InstallationEvent._isInstance || state == State.Installation)
            {
                OnHideCollider(type);
            }
            else if (IsDrag.IsDraging)
            {
                if (g_TempObject != null)
                {
                    OnShowCollider(type);
                }
                else
                {
                    OnHideCollider(type);
                }
            }
        }
    }
    void OnShowCollider(MenusType type)
    {
        switch (type)
        {
            case MenusType.CarBody:
                GetComponent<PolygonCollider2D>().enabled = true;
                break;
            case MenusType.Wheels:
                GetComponent<CircleCollider2D>().enabled = true;
                break;
            case MenusType.Light:
                GetComponent<BoxCollider2D>().enabled = true;
                break;
            case MenusType.Exhaust:
                GetComponent<PolygonCollider2D>().enabled = true;
                break;
        }
    }
    void OnHideCollider(MenusType type)
    {
        switch (type)
        {
            case MenusType.CarBody:
                GetComponent<PolygonCollider2D>().enabled = false;
                break;
            case MenusType.Wheels:
                GetComponent<CircleCollider2D>().enabled = false;
                break;
            case MenusType.Light:
                GetComponent<BoxCollider2D>().enabled = false;
                break;
            case MenusType.Exhaust:
                GetComponent<PolygonCollider2D>().enabled = false;
                break;
        }
    }

    void OnPress(bool Down)
    {
		if (Down)
		{
			App.MgrAudio.MultPlay("factory_press", 1, 1f);
			if (_Cursor != null)
			{
				_Cursor.SetActive(true);
			}
			IsDrag.IsDraging = true;
			g_TempObject = gameObject;
			state = State.Animtion;
			TweenScale.Begin(g_DragObject, 0.3f, _StartSize * f_ZoomSize);
			// Sorting orders 100 and 105 put the held part and its lock above the resting menu at
			// 10 and 12.
			g_DragObject.transform.GetComponent<SpriteRenderer>().sortingOrder = 100;
            if (_LockSprite != null)
            {
				_LockSprite.sortingOrder = 105;
            }

		}
        else
        {
            // Installs only when the part is within 2 units of the slot and still inside its
            // trigger.
            if(InstallationEvent._Dis < 2&& InstallationEvent._isStartRecognition)
            {
                if (_PayState == PayState.Free)
                {
                    state = State.Installation;
                    TweenPosition.Begin(this.gameObject, 0.5f, InstallationEvent._TargetPos, true);
                    TweenScale.Begin(this.gameObject, 0.5f, new Vector3(1, 1, 1));
                    // The 0.5 s delay matches the tween, so _isInstance is set when the part
                    // reaches the slot, and the slot's Update installs it then.
                    App.MgrTool.YieldMethod(0.5f, () => { InstallationEvent._isInstance = true; });
                    Sc_MenusToolsChange.HideCollider();
                }
                else if (_PayState == PayState.Pay) 
                {
					// When CheckUnlock returns false, the unlock view is open and the state stays
					// Animtion; Binding or Backing finishes this release later.
					if ((App.MgrScene as MS_Assembly).CheckUnlock(Binding, Backing))
					{
						state = State.Installation;
						TweenPosition.Begin(this.gameObject, 0.5f, InstallationEvent._TargetPos, true);
						TweenScale.Begin(this.gameObject, 0.5f, new Vector3(1, 1, 1));
						App.MgrTool.YieldMethod(0.5f, 
							() => {
								InstallationEvent._isInstance = true;
							});
						Sc_MenusToolsChange.HideCollider();
                    }
                }
            }
            else
            {
                TweenScale.Begin(g_DragObject, 0.5f, _StartSize);
                TweenPosition.Begin(g_DragObject, 0.5f, _StartPos);
                state = State.DragEnd;
            }


            g_TempObject = null;
            IsDrag.IsDraging = false;

            //If the state is set to installation, no collider will be set
            if (state == State.Installation)
                return;

            OnShowCollider(type);
        }
    }

    /// <summary>
    /// Same steps as a granted install; CheckUnlock runs it after a purchase while the unlock view
    /// is still open.
    /// </summary>
    void Binding()
    {
        state = State.Installation;
        TweenPosition.Begin(this.gameObject, 0.5f, InstallationEvent._TargetPos, true);
        TweenScale.Begin(this.gameObject, 0.5f, new Vector3(1, 1, 1));
        App.MgrTool.YieldMethod(0.5f, () => { InstallationEvent._isInstance = true; });
        Sc_MenusToolsChange.HideCollider();
    }
    /// <summary>
    /// Passed to the unlock view as its back action, it sends the part home like a release away
    /// from the slot.
    /// </summary>
    void Backing()
    {
        TweenScale.Begin(g_DragObject, 0.5f, _StartSize);
        TweenPosition.Begin(g_DragObject, 0.5f, _StartPos);
        state = State.DragEnd;
    }

    void StateInfo()
    {
        switch (state)
        {
            case State.Defult:
                g_DragObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
                if (_LockSprite != null)
                {
                    _LockSprite.sortingOrder = 12;
                }
                if (InstallationEvent._isInstance)
                {
                    OnHideCollider(type);
                }
                else
                {
                    OnShowCollider(type);
                }
                break;
            case State.Animtion:
                g_DragObject.GetComponent<SpriteRenderer>().sortingOrder = 100;
                if (_LockSprite != null)
                {
                    _LockSprite.sortingOrder = 105;
                }
                break;
            case State.DragEnd:
                // Reaching either the start position or the start scale ends the return, hiding
                // the cursor and going back to Defult.
                if (g_DragObject.transform.localPosition == _StartPos || g_DragObject.transform.localScale == _StartSize)
                {
                    if (_Cursor != null)
                    {
                        _Cursor.SetActive(false);
                    }
                    state = State.Defult;
                }
                break;
            case State.Installation:
                OnHideCollider(type);
                break;
        }
    }
}
