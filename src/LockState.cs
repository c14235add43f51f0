/*
 * Greys this sprite and shows _Lock on free and ApplePay builds until App.MgrData._Unlock is true;
 * paid builds and unlocked ones get DestroyLock. Other export types change nothing.
 */
using UnityEngine;

public class LockState : MonoBehaviour
{
    public GameObject _Lock;

    void Start()
    {
        switch (App.MgrConfig._ExportType)
        {
            case ExportType.GoogleFree:
            case ExportType.AmazonFree:
            case ExportType.HuaWeiFree:
            case ExportType.ApplePay:
                if (!App.MgrData._Unlock)
                {
                    _Lock.SetActive(true);
                    GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
                }
                else
                {
                    DestroyLock();
                }
                break;
            case ExportType.GooglePaid:
            case ExportType.AmazonPaid:
            case ExportType.HuaWeiPaid:
                DestroyLock();
                break;
        }
    }

    /// <summary>
    /// Also invoked by name through MS_Assembly's BroadcastMessage after an unlock, so renaming it
    /// stops that call.
    /// </summary>
    void DestroyLock()
    {
        _Lock.SetActive(false);
        GetComponent<SpriteRenderer>().color = Color.white;
    }
}
