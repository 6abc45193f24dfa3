/*
 * Shows the player's diamond total in a Text, starting with a loading string and then the value
 * fetched from the game data server. OnRequestDiamonds posts an AES-encrypted JSON request that
 * carries the saved token. It decrypts the reply, reads its totDia field, writes the formatted
 * number and passes the value to getDiaCount. A five-second timer coroutine shows 0 while a slow
 * reply is pending. The buy button is hidden at Start and shown only after a reply without a
 * network error.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;


public class DiamondDisplay : MonoBehaviour
{
    /// <summary>
    /// This listener is optional; it receives 0 when the reply carries an error code.
    /// </summary>
    public UnityEngine.Events.UnityAction<long> getDiaCount;
	public string diamondValue = string.Empty;
	public Button buyDiamondButton;

	public Text _text;

	// Use this for initialization
	void Start ()
    {
        _text = GetComponent<Text>();

        diamondValue = StringDataManager.GetString("OTHER", "DIAMOND_LOADING");
        _text.text = diamondValue;

        //----------------다이아가 0개로 잘못 표시되는 버그로 인하여 임시로 다이아 버튼 숨김 처리
        if (buyDiamondButton != null)
        {
            buyDiamondButton.gameObject.SetActive(false);
        }
    }

	public void UpdateValue()
	{
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }

        OnRequestDiamonds();
	}

    /// <summary>
    /// The Text is looked up here if it is missing, so a request can run before Start has cached
    /// it.
    /// </summary>
    public void OnRequestDiamonds()
    {
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }

        _text.text = diamondValue;

        // Cancels any earlier request and its timer, so only one request and one timer run at a
        // time.
        StopAllCoroutines();
        StartCoroutine(RequestDiamonds());
    }

    IEnumerator WaitTimer()//너무 늦게 들어오는경우 스킵 해버림
    {
        // The request keeps waiting after this, and a later reply still overwrites the 0.
        yield return new WaitForSeconds(5);
        _text.text = "0";
    }

    IEnumerator RequestDiamonds()
    {
        JObject SendObject = new JObject(
                new JProperty("Action", "getDiaAmount"),
                new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData"))
            );

        WWWForm form = new WWWForm();
        form.AddField("Data", Encrypt.EncryptAES(SendObject.ToString()));
               
        WWW www = new WWW(ServerManager.Instance.gameDataServerUrl, form);
        StartCoroutine(WaitTimer());

        yield return www;

        // Stops the timer once the reply has arrived.
        StopAllCoroutines();

        // On a network error nothing further changes: the text keeps what it showed and the button
        // is not shown.
        if (string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.text);
            string result = Encrypt.DecryptAES(www.text);
                   
            Debug.Log(result);
            JObject resultBackObj = JObject.Parse(result);
            
            JToken token = resultBackObj["totDia"];

            // Any reply whose decrypted text contains ErrorCode anywhere is treated as a failure,
            // whatever totDia holds.
            if (result.Contains("ErrorCode"))
            {
                _text.text = "0";
                if (getDiaCount != null)
                {
                    getDiaCount(0);
                }
            }
            else
            {
                // The format adds group separators; for example, 1234567 is shown as 1,234,567.
                _text.text = token.Value<int>().ToString("#,##0");
                if (getDiaCount != null)
                {
                    getDiaCount(token.Value<int>());
                }
            }

            if (buyDiamondButton != null)
            {
                buyDiamondButton.gameObject.SetActive(true);
            }
        }
    }
    private string ID
    {
        get
        {
            switch (ServerManager.Instance.accountType)
            {
                case AccountType.Facebook:
                    return FacebookManager.instance.myFacebookInfo.token_for_business;

                default:
                    return ServerManager.Instance.PlayerData.LoginID;
            }
        }
    }
    private string accountType
    {
        get
        {
            switch (ServerManager.Instance.accountType)
            {
                case AccountType.Facebook:
                    return "F";

                default:
                    if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
                    {
                        return "T";
                    }
                    break;
            }
            return "N";
        }
    }
}
