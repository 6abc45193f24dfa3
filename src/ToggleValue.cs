using UnityEngine;
using UnityEngine.UI;

public class ToggleValue : MonoBehaviour {

	[SerializeField]
	private Toggle toggle;

    [SerializeField]
    private Text uiText;

    [HideInInspector]
    public int _value = -1;
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
}
