/*
 * Drives the logo scene through public methods that play sounds. TruckAppear unblocks input, and
 * then either a tap or BoxAni's 1.8-second timer loads "title". m_Click makes only the first of
 * these start the load.
 */
using UnityEngine;

public class Logo : MonoBehaviour
{
    public GameObject _Box;
    /// <summary>
    /// True blocks loading: it starts true, TruckAppear clears it, and the first load sets it
    /// again.
    /// </summary>
    bool m_Click = true;

	void OnTap(FingerEvent e)
	{
        if (m_Click)
        {
            return;
        }
        m_Click = true;
        App.MgrLevel.Load("title", 0.5f, LoadType.StreamFadeAsync);
	}


    public void TruckAppear()
    { 
        App.MgrAudio.Play("fast_downhill_truck_pass");
        m_Click = false;
    }

    public void CarTire()
    {
        App.MgrAudio.Play("car_tire");
    }

    public void BoxExplosion()
    { 
        App.MgrAudio.Play("box_bomb");
    }

    public void BoxDown()
    { 
        App.MgrAudio.Play("box_down");
    }

    public void BoxAni()
    {
		_Box.SetActive(true);       
        App.MgrTool.YieldMethod(1.1f, delegate
        {
            App.MgrAudio.Play("box_bomb");
        });

        // If TruckAppear was never called or a tap already loaded the scene, m_Click is true and
        // this timer does nothing.
        App.MgrTool.YieldMethod(1.8f, delegate
        {
            if (m_Click)
            {
                return;
            }
            m_Click = true;
            App.MgrLevel.Load("title", 0.5f, LoadType.StreamFadeAsync);
        });
    }
}
