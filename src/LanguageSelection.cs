/*
 * Fills a UIPopupList with Localization.knownLanguages and selects the current language in Awake.
 * From Start on, picking an entry writes the chosen value back to Localization.language.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;
	
	void Awake () { mList = GetComponent<UIPopupList>(); Refresh(); }

	/// <summary>
	/// Start listening for selection events.
	/// </summary>

	void Start ()
	{
		EventDelegate.Add(mList.onChange, () => { Localization.language = UIPopupList.current.value; });
	}

	/// <summary>
	/// Refresh the popup list.
	/// </summary>

	public void Refresh ()
	{
		// If no languages are loaded, nothing happens and the existing items stay as they are.
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
			{
				mList.items.Add(Localization.knownLanguages[i]);
			}

			mList.value = Localization.language;
		}
	}
}
