/*
 * After App.MgrTool.YieldMethod's delay of 3, the listed export types show the unlock view when
 * not yet unlocked; its callback marks the data as unlocked.
 */
using UnityEngine;

public class MS_Load : MgrScene 
{
    void Start()
    {
		App.MgrTool.YieldMethod(3, delegate {
			switch(App.MgrConfig._ExportType)
			{
			case ExportType.GoogleFree:
			case ExportType.AmazonFree:
			case ExportType.HuaWeiFree:
			case ExportType.ApplePay:
				if(!App.MgrData._Unlock)
				{
					App.MgrPrefab.CreateUnlockView(delegate (string id) {
						App.MgrData._Unlock = true;
					}, UnlockView.CloseMode.ReturnTitle,null);
				}
				break;
			default:
			break;
			}
			});

    }
}
