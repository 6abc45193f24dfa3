/*
 * Keeps one persistent component that registers the device with GoogleCloudMessageService and
 * hands the resulting registration id to ServerManager as gcmKey. Awake subscribes to the
 * registration success and failure events before it starts initialisation and registration. The
 * remaining members pass straight through to the service's registration id, last message and
 * registration calls.
 */
using UnionAssets.FLE;
using UnityEngine;
using UnityEngine.UI;

public class PushNotificationManager : MonoBehaviour
{
    #region singleton
    private static PushNotificationManager _instance = null;
    /// <summary>
    /// When no instance exists, AddComponent runs Awake at once while _instance is still null. That
    /// new object therefore becomes the instance and starts registration before the getter returns
    /// it.
    /// </summary>
    public static PushNotificationManager instance {
        get
        {
            if(_instance == null)
            {
                GameObject go = new GameObject("PushNotificationManager");
                _instance = go.AddComponent<PushNotificationManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // A second copy, for example from reloading a scene that contains one, destroys itself and
        // returns before subscribing, so the events are attached only once.
        if(_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_failed", OnGCMRegFailed);
        GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_recived", OnGCMRegstered);

        //GCM init. GCM client initialisation
        GoogleCloudMessageService.instance.InitPushNotifications();
        GoogleCloudMessageService.instance.RgisterDevice();
    }
    #endregion
    
    public void CheckPushNotificationEnable()
    {
       
    }

    public void NotificaitionEnable()
    {
        GoogleCloudMessageService.instance.addEventListener("cloud_message_loaded", OnGCMPushMessageLoaded);
    }

    public void NotificationDisable()
    {
        GoogleCloudMessageService.instance.clearEvents();
    }

    public string registeredDeviceID
    {
        get
        {
            return GoogleCloudMessageService.instance.registrationId;
        }

    }

    void Start()
    {

    }

    void Update()
    {

    }


    public string lastPushMessage
    {
        get
        {
            return GoogleCloudMessageService.instance.lastMessage;
        }

    }


    public void RegisterToGCMasterServer()
    {
        GoogleCloudMessageService.instance.RgisterDevice();
    }

    public void LoadLastGCMMessage()
    {
        GoogleCloudMessageService.instance.LoadLastMessage();
    }

    void OnGCMRegFailed()
    {
        
    }

    void OnGCMNotificationIdLoaded(int notificationid)
    {
       
    }

    void OnGCMRegstered()
    {
        ServerManager.Instance.gcmKey = GoogleCloudMessageService.instance.registrationId;
    }

    void OnGCMPushMessageLoaded()
    {
        
    }
}
