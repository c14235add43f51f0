/*
 * Stores unlock state per id in PlayerPrefs. An id counts as unlocked while its "KindUnlock" key
 * exists, whatever value it holds.
 */
using UnityEngine;
//车辆解锁
public class CarUnLock
{
	public bool this[int id]
    {
        get { return PlayerPrefs.HasKey("KindUnlock" + id); }
        set
        {
            if (value)
            {
                PlayerPrefs.SetString("KindUnlock" + id, "true");
            }
            else
            {
                PlayerPrefs.DeleteKey("KindUnlock" + id);
            }
        }
    }
}
