/*
 * Gates paid parts: CheckUnlock returns true when already unlocked or on paid and unlisted builds.
 * Otherwise it opens the unlock view, returns false and passes backing to it.
 */
using System;
using UnityEngine;

public class MS_Assembly : MgrScene
{
	public GameObject _LockRoot;

	public bool CheckUnlock(Action binding, Action backing)
	{
		if (App.MgrData._Unlock)
			return true;
		switch (App.MgrConfig._ExportType)
		{
			case ExportType.GoogleFree:
			case ExportType.AmazonFree:
			case ExportType.HuaWeiFree:
			case ExportType.ApplePay:
                App.MgrPrefab.CreateUnlockView
                    ((id) =>
                {
                    // On unlock, every LockState under _LockRoot drops its lock, and binding runs
                    // only if an UnlockView is still in the scene.
                    App.MgrData._Unlock = true;
                    _LockRoot.BroadcastMessage("DestroyLock");
                    if (binding != null && FindObjectOfType<UnlockView>())
                        binding();
                },
                    UnlockView.CloseMode.CloseView, backing);
				return false;
			case ExportType.GooglePaid:
			case ExportType.AmazonPaid:
			case ExportType.HuaWeiPaid:
				return true;
			default:
				return true;
		}
	}
}
