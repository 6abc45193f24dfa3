/*
 * Fills an InputField on the same object with the string for _category and _key; without both
 * values or an InputField it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localize : MonoBehaviour
{
	[SerializeField] private string _category;
	[SerializeField] private string _key;

	void Start()
	{
		if (string.IsNullOrEmpty (_category) || string.IsNullOrEmpty (_key))
			return;

		InputField ifText = GetComponent<InputField>();
		
		if (ifText != null) 
		{
			ifText.text = StringDataManager.GetString (_category, _key);
			return;
		}
	}
}
