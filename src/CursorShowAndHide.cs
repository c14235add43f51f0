using UnityEngine;

/// <summary>
/// On the assembly truck body: the light and exhaust places (each with its spark as first child)
/// and the hints that point at the next part to install.
/// </summary>
public class CursorShowAndHide : MonoBehaviour
{
    public GameObject G_Light;
    public GameObject G_Exhaust;
    /// <summary>
    /// Hints for the wheels, the lights and the exhaust, in install order.
    /// </summary>
    public GameObject[] _Cursors;

    /// <summary>
    /// Step 1 is the wheels, 2 the lights, 3 the exhaust: the hint of the part done hides and the
    /// next one, if any, shows.
    /// </summary>
    public void CursorEvent(int step)
    {
        _Cursors[step - 1].SetActive(false);
        if (step < _Cursors.Length)
        {
            _Cursors[step].SetActive(true);
        }
    }
}
