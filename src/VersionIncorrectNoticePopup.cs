/*
 * Popup telling the player the app version needs updating. OnUpdate opens URL, and OnSkip hides
 * the popup and then runs onSkip if it is set.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class VersionIncorrectNoticePopup : Popup {

    [SerializeField] private Text text = null;
    [SerializeField] private GameObject _forecdUpdateRoot = null;
    [SerializeField] private GameObject _updateRoot = null;

    [HideInInspector]public System.Action onSkip;
    [HideInInspector]
    public string URL;

    private void Start () {
        text.text = StringDataManager.GetString("POPUPS", "VERSION_UPDATE_DESC");
    }

    public void OnUpdate()
    {
        Application.OpenURL(URL);
    }

    public void OnSkip()
    {
        Hide();
        if (onSkip != null)
            onSkip();

    }

    /// <summary>
    /// Exactly one of the forced and optional update roots is active. The getter reads
    /// activeInHierarchy, so it reports false while the popup itself is inactive.
    /// </summary>
    public bool isforcedUpdate
    {
        get
        {
            return _forecdUpdateRoot.activeInHierarchy;
        }
        set
        {
            _forecdUpdateRoot.SetActive(value);
            _updateRoot.SetActive(!value);
        }
    }
}
