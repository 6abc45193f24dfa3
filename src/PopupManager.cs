/// <summary>
/// Popup manager.
/// Instantiate popup scene.
/// </summary>
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sfs2X.Entities.Data;
using Newtonsoft.Json;

/// <summary>
/// Manages popups from one object that is created from a prefab on first use and kept across scene
/// loads. Popups are loaded by name from resources when first needed, parented under this object,
/// cached in a dictionary keyed by that name, and reused on later calls. Each typed helper below
/// goes through GetPopup or ShowPopup and then fills in popup-specific fields; the ShowPopup path
/// also moves the popup to the front. Server errors raised by ServerManager arrive at
/// OnServerError, which hides the loading popups and may hide everything else before showing a
/// notification.
/// </summary>
public class PopupManager : MonoBehaviour {
	/// <summary>
	/// Sentinel depth for ShowPopup meaning put the popup last among its siblings; any other value
	/// is used directly as a sibling index.
	/// </summary>
	public const int ATTACH_TO_LAST_SIBLING = -1;

	/// <summary>
	/// Backing field for Instance; null until Instance is first read, and IsInit checks it without
	/// creating the manager.
	/// </summary>
	static PopupManager instance;

	Transform _cachedTransform;
	/// <summary>
	/// Cache of loaded popups keyed by the exact name passed to GetPopup; a popup that loaded
	/// successfully is instantiated only once per name.
	/// </summary>
	Dictionary<string, Popup> _popups = new Dictionary<string, Popup>();

	#region Static property
	public static PopupManager Instance {
		get {
			if ( instance == null ) {
				// Created only when the field is null, so the server-error subscription below is
				// made once for each manager created.
				GameObject obj = Instantiate( Resources.Load( "Prefabs/PopupManager" ) ) as GameObject;

				DontDestroyOnLoad( obj );
				instance = obj.GetComponent<PopupManager>();
				instance._cachedTransform = obj.transform;

				ServerManager.Instance.OnServerError += instance.OnServerError;
			}

			return instance;
		}
	}

	public static bool IsInit() {
		if ( instance == null ) {
			return false;
		}

		return true;
	}
	#endregion

	#region Popup
	public Popup GetPopup( string name ) {
		return GetPopup( name, true );
	}

	public Popup GetPopup( string name, bool instantiate ) {
		// Goes through Instance rather than this, so every call works against the single shared
		// cache.
		if ( Instance._popups.ContainsKey( name ) ) {
			return Instance._popups[ name ];
		}

		if ( !instantiate ) {
			return null;
		}

		// Prefabs are looked up under Popups/ by the same name, e.g. GetPopup("QuestionPopup")
		// loads Popups/QuestionPopup.
		GameObject obj = Instantiate( Resources.Load("Popups/" + name ) ) as GameObject;
		if ( obj == null ) {
			return null;
		}

		Popup popup = obj.GetComponent<Popup>();
		// A failed load is not cached, so the next call with that name tries again.
		if ( popup == null ) {
			return null;
		}

		Transform transform = obj.transform;
		// The local position is saved before reparenting and restored after, so the popup keeps
		// its authored offset relative to the manager.
		Vector3 localPosition = transform.localPosition;

		transform.SetParent( Instance._cachedTransform );
		transform.localPosition = localPosition;
		transform.localScale = Vector3.one;
		var r = ( (MonoBehaviour)popup ).GetComponent<RectTransform>();
		// Pushes the rect 5 units past its anchors on every side: the upper-right corner moves up
		// and right, and the lower-left corner moves down and left.
		r.offsetMax = new Vector2( 5, 5 );
		r.offsetMin = new Vector2( -5, -5 );
		// New popups start hidden; they become visible only through Show.
		obj.SetActive( false );
		Instance._popups.Add( name, popup );

		return popup;
	}

	public bool IsShowCheckForAllPopups() {
		// Looks only at direct children of the manager and counts any active one, whether or not
		// it carries a Popup component.
		foreach ( Transform child in instance._cachedTransform ) {
			if ( child != instance._cachedTransform ) {
				if ( child.gameObject.activeSelf ) {
					return true;
				}
			}
		}

		return false;
	}

	public bool IsShowPopups( string name ) {
		// Passes false, so a popup that was never loaded reports false instead of being created.
		Popup popup = GetPopup( name, false );
		if ( popup != null ) {
			return popup.IsShow;
		}

		return false;
	}

	public Popup ShowPopup( string name ) {
		return ShowPopup( name, ATTACH_TO_LAST_SIBLING );
	}

	public Popup ShowPopup( string name, int depth ) {
		Popup popup = GetPopup( name );
		if ( popup == null ) {
			return null;
		}

		// Show runs before the reorder. Later siblings draw over earlier ones in a UI hierarchy,
		// so the default depth puts this popup in front.
		popup.Show();

		var t = ( (MonoBehaviour)popup ).GetComponent<RectTransform>();
		if ( depth == ATTACH_TO_LAST_SIBLING ) {
			t.SetAsLastSibling();
		} else {
			t.SetSiblingIndex( depth );
		}
		return popup;
	}

	public void HidePopups( params string[] popups ) {
		for ( int i = 0, length = popups.Length; i < length; i++ ) {
			// Never loads anything: names that were never shown are skipped, and so are popups
			// already hidden.
			Popup popup = GetPopup( popups[i], false );
			if ( popup != null ) {
				if ( popup.IsShow ) {
					popup.Hide();
				}
			}
		}
	}

	public void HideAllPopups( string rName = "" ) {
		Transform t = Instance._cachedTransform;
		// Walks the children from last to first by index; hiding does not change the child list,
		// so every child is visited.
		for ( int i = t.childCount - 1; i >= 0; i-- ) {
			Transform child = t.GetChild( i );
			Popup popup = child.GetComponent<Popup>();
			if ( popup == null ) {
				continue;
			}
			// rName is matched against the child's GameObject name, not the cache key; an empty
			// rName excludes nothing.
			if ( rName.Length > 0 && popup.name.Equals( rName ) ) {
				continue;
			}
			if ( popup != null ) {
				if ( popup.IsShow ) {
					popup.Hide();
				}
			}
		}
	}
	#endregion

	#region Notification
	public Popup ShowNotificationPopup( string notificationText ) {
		// The as cast gives null if the prefab's Popup component is a different type, and the next
		// line then throws; every typed helper below has this same precondition.
		NotificationPopup popup = ShowPopup( "NotificationPopup" ) as NotificationPopup;
		popup.NotificationText.text = notificationText;
		return popup;
	}
	public Popup ShowServerAnnouncementPopup( string notificationText ) {
		// Uses GetPopup rather than ShowPopup, so the sibling order is left unchanged and the
		// popup's own Show overload does the showing with the text.
		ServerAnnouncementPopup popup = GetPopup( "ServerAnnouncementPopup" ) as ServerAnnouncementPopup;
		popup.Show( notificationText );
		return popup;
	}

	public Popup ShowFadeMessagePopup( string notificationText, Color notificationColor, float fadeTime = 2f ) {
		FadeMessagePopup popup = ShowPopup( "FadeMessagePopup" ) as FadeMessagePopup;
		popup.Show( notificationText, notificationColor, fadeTime );
		return popup;
	}
	#endregion

	#region Question
	public Popup ShowQuestionPopup( string notificationText, string yesText, string noText, Popup prevPop, QuestionPopup.OnFinished method ) {
		QuestionPopup popup = ShowPopup( "QuestionPopup" ) as QuestionPopup;
		// prevPopup has to be set before SetButton, because SetButton is what hides it; No_Click
		// brings it back.
		popup.prevPopup = prevPop;
		popup.NotificationText.text = notificationText;
		popup.SetButton( method, yesText, noText );
		return popup;
	}
	#endregion

	#region RequestAccepted
	public Popup ShowRequestAcceptedPopup( int playerID, string playerNickname, GenderType playerGender, int LeagueGrade, int LeagueDivision ) {
		RequestAcceptedPopup popup = GetPopup( "RequestAcceptedPopup" ) as RequestAcceptedPopup;
		popup.Show( playerID, playerNickname, playerGender, LeagueGrade, LeagueDivision );
		return popup;
	}
	#endregion

	#region InvitGame
	public Popup ShowReceiveInvitePopup( InviteToGameData data ) {
		ReceiveInvitePopup popup = ShowPopup( "ReceiveInvitePopup" ) as ReceiveInvitePopup;
		popup.Show( data );
		return popup;
	}

	public Popup ShowReceiveInviteTournamentPopup( InviteToGameData data ) {
		ReceiveInvitePopup popup = ShowPopup( "ReceiveInviteTournamentPopup" ) as ReceiveInvitePopup;
		popup.Show( data );
		return popup;
	}

	#endregion InvitGame

	#region Loading
	public Popup ShowDecorationPopup( int seatIndex ) {
		DecorationPopup popup = ShowPopup( "DecorationPopup" ) as DecorationPopup;
		popup.SeatIndex = seatIndex;
		return popup;
	}

	public Popup ShowLoadingPopup() {
		LoadingPopup popup = ShowPopup( "LoadingPopup" ) as LoadingPopup;
		return popup;
	}

	public Popup ShowLoadingPopup( string notificationText ) {
		LoadingPopup popup = ShowPopup( "LoadingPopup" ) as LoadingPopup;
		// The text is assigned after ShowPopup has already called Show.
		popup.loadingText = notificationText;
		return popup;
	}

	public Popup ShowLoadingTransactionPopup( bool dim, float yPosition ) {
		LoadingTransactionPopup popup = GetPopup( "LoadingTransactionPopup" ) as LoadingTransactionPopup;
		popup.Show( dim );
        // The vertical position is applied after Show and replaces the popup's local position,
        // with x and z reset to zero.
        popup.transform.localPosition = new Vector3(0, yPosition, 0);
        return popup;
	}
	#endregion

	#region Player Profile
	public Popup ShowPlayerProfilePopup( int PlayerID, UnityEngine.Texture uImg, Action callback = null ) {
		PlayerProfilePopup popup = ShowPopup( "PlayerProfilePopup" ) as PlayerProfilePopup;
		popup.Show( PlayerID, uImg, callback );

		return popup;
	}

	public Popup ShowTransferCoinPopup( int PlayerID, string Nickname, long balance ) {
		TransferCoinsPopup popup = GetPopup( "TransferCoinsPopup" ) as TransferCoinsPopup;
		popup.Show( PlayerID, Nickname, balance );
		return popup;
	}

	public Popup ShowPropertyPopup( int Id , PropertyPopupType type ) {
		PropertyPopup popup = ShowPopup( "PropertyPopup" ) as PropertyPopup;
		popup.Show( Id );
		// Any other PropertyPopupType value gets no extra setup.
		if(type == PropertyPopupType.ProfilePopup) {
			popup.SetUpForProfilePopup();
		}else if(type == PropertyPopupType.ProfileScene) {
			popup.SetUpForProfileScene();
		}
		return popup;
	}

	public Popup ShowGiftToFriendPopup( int Id , bool inStore) {
		GiftToFriendPopup popup = ShowPopup( "GiftToFriendPopup" ) as GiftToFriendPopup;
		popup.Show( Id, inStore);
		return popup;
	}

	public Popup ShowNotificationStorePopup( string serverMessage ) {
		// Closes the transaction spinner first. That call uses GetPopup with instantiation, so it
		// loads LoadingTransactionPopup if it was never loaded.
		CloseLoadingTransactionPopup();
		NotificationStorePopup popup = ShowPopup( "NotificationStorePopup" ) as NotificationStorePopup;
		popup.Show( serverMessage );
		return popup;
	}

	public Popup CloseLoadingTransactionPopup() {
		LoadingTransactionPopup popup = GetPopup( "LoadingTransactionPopup" ) as LoadingTransactionPopup;
		popup.OnClick();
		return popup;
	}

	public Popup ShowFriendRequestPopup( int PlayerID ) {
		FriendRequestPopup popup = GetPopup( "FriendRequestPopup" ) as FriendRequestPopup;
		popup.Show( PlayerID );
		return popup;
	}

	public Popup ShowFriendRequestPopup( int PlayerID , bool CountDown) {
		// This overload loads a different prefab, GetFriendRequestPopup, although it shares the
		// method name.
		GetFriendRequestPopup popup = GetPopup( "GetFriendRequestPopup" ) as GetFriendRequestPopup;
		popup.Show( PlayerID , CountDown);
		return popup;
	}

	public Popup ShowReportPlayerPopup( int PlayerID, string nickname ) {
		ReportPlayerPopup popup = ShowPopup( "ReportPlayerPopup" ) as ReportPlayerPopup;
		popup.Show( PlayerID, nickname );
		return popup;
	}

	public Popup ShowSendGiftPopup( int PlayerID, string nickname ) {
		SendGiftPopup popup = GetPopup( "SendGiftPopup" ) as SendGiftPopup;
		popup.Show( PlayerID, nickname );
		return popup;
	}

    public Popup ShowTorBalancePopup( string notificationText, string storeText, string enterText, Popup prevPop, TorBalancePopup.OnStore onStore, TorBalancePopup.OnEnter onEnter ) {
        TorBalancePopup popup = ShowPopup( "TorBalancePopup" ) as TorBalancePopup;
        popup.prevPopup = prevPop;
        popup.NotificationText.text = notificationText;
        popup.SetButton( onStore, onEnter, storeText, enterText );
        return popup;
    }

	public Popup ShowVideoPopup( long money ) {
		TapjoyVideoPopup popup = ShowPopup( "TapjoyVideoPopup" ) as TapjoyVideoPopup;
		// The amount is stored on the popup after it has already been shown.
		popup._money = money;

		return popup;
	}

	public Popup ShowPurchaseSuccessPopup(string message) {
		PurchaseSuccessPopup popup = ShowPopup("PurchaseSuccessPopup") as PurchaseSuccessPopup;
		popup._ContentText.text = message;

		return popup;
	}
	#endregion


	public void OnServerError( string jsonString ) {
		Debug.Log( "OnServerError " + jsonString );

		// The loading popups are hidden for every error, before the code is examined.
		HidePopups( "LoadingPopup", "LoadingTransactionPopup" );
		ErrorReport data = JsonConvert.DeserializeObject<ErrorReport>( jsonString );

		// Codes are tested by substring in a fixed order. E301 does not contain E0, so it needs
		// its own branch. E003 does contain E0, so it must be checked before the generic branch;
		// it leaves other popups open and always uses message index 0. For example, E005 reaches
		// the last branch, while E001 and E002 fall through every branch and only the loading
		// popups get hidden.
		if ( data.ErrorCode.Contains( "E301" ) ) {
			HideAllPopups();        //모든 팝업창을 숨겨준다.            
            // ErrorMessage is indexed by the active language's integer value, so it needs an entry
            // at that index.
            ShowNotificationPopup(data.ErrorMessage[(int)StringDataManager.ActiveLanguages]);
		} else if ( data.ErrorCode.Contains( "E003" ) ) {
			ShowNotificationPopup( data.ErrorMessage[0] );
		} else if ( data.ErrorCode.Contains( "E0" ) && !data.ErrorCode.Contains( "E001" ) && !data.ErrorCode.Contains( "E002" ) ) {
			HideAllPopups();
			ShowNotificationPopup( data.ErrorMessage[(int)StringDataManager.ActiveLanguages] );
		}
	}
}
