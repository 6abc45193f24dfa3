/*
 * Keeps a persistent singleton that copies each Firebase Messaging registration token to
 * ServerManager. Subscribe puts the device on topics: ALL, one topic for the active language, one
 * built from the app version, and AOS.
 */
using UnityEngine;
using Firebase.Messaging;

public class FCMManager : MonoBehaviour
{
    public static FCMManager instance;

    void Awake() {
        instance = this;
        // Passing the component keeps its whole GameObject across scene loads.
        DontDestroyOnLoad(instance);
    }
    void Start() {
        Debug.Log("FCMManager Start");
        FirebaseMessaging.TokenReceived += OnTokenReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token) {
        Debug.Log ("FCM Token: " + token.Token);

        ServerManager.Instance._FCMKey = token.Token;
    }

    public void Subscribe() {
        FirebaseMessaging.Subscribe ("ALL");
        // Joining one language topic and leaving the other two moves the device when the language
        // changes. A language outside these three leaves the language topics as they were.
        if (StringDataManager.ActiveLanguages == Languages.EN) {
            FirebaseMessaging.Subscribe ("ENG");
            FirebaseMessaging.Unsubscribe ("IND");
            FirebaseMessaging.Unsubscribe ("CHN");
        } else if(StringDataManager.ActiveLanguages == Languages.ID) {
            FirebaseMessaging.Subscribe ("IND");
            FirebaseMessaging.Unsubscribe ("ENG");
            FirebaseMessaging.Unsubscribe ("CHN");
        } else if (StringDataManager.ActiveLanguages == Languages.CN) {
            FirebaseMessaging.Subscribe ("CHN");
            FirebaseMessaging.Unsubscribe ("ENG");
            FirebaseMessaging.Unsubscribe ("IND");
        }
        // Dots are removed, so version 1.2.3 gives topic V123.
        string version = "V" + Application.version.Replace (".", string.Empty);
        Debug.Log ("subscribe version : " + version);
        FirebaseMessaging.Subscribe (version);
        FirebaseMessaging.Subscribe ("AOS");
    }
}
