using UnityEngine;

/// <summary>
/// Attaching this script to a button with UIPopupList makes it possible to change the language
/// and have the UI update automatically.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start()
	{
		mList = GetComponent<UIPopupList>();

		// With no known languages the popup keeps the items it was authored with.
		if (Localization.knownLanguages != null)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
			{
				mList.items.Add(Localization.knownLanguages[i]);
			}

			// Set before the handler is added, so this initial value does not reach OnChange.
			mList.value = Localization.language;
		}

		EventDelegate.Add(mList.onChange, OnChange);
	}

	void OnChange()
	{
		// UIPopupList.current is the list that raised this change.
		Localization.language = UIPopupList.current.value;
	}
}
