using UnityEngine;

/// <summary>
/// A message sent to a target object when a UI handle finishes an action (set in the inspector).
/// </summary>
[System.Serializable]
public class UIEventCallback
{
	public GameObject target;
	public string message;
}
