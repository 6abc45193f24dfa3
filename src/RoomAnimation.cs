/*
 * Animates dealing, arranging and comparing thirteen-card hands for up to four seats on a canvas.
 * SetDistributionPos first builds _cardDistribute, the ordered list of target slots. The deal
 * methods (animated, instant for reconnects, or slots only) then create one card object per slot,
 * group the cards under a per-seat GameObject in _playerGroup and move them into place, showing
 * faces only on the local player's slots. After dealing, ChangeArrangeState hands the values to
 * the arrange UI. SetCompareCard later fills the local seat's rows with result cards, and
 * StartRandomMove swaps other seats' cards while they are still arranging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.CapsaSusun.States;
using DG.Tweening;
using UnityEngine.Advertisements;
using System;

public class RoomAnimation : MonoBehaviour{
	public HotTimeEventView hotTimeEventView;

	[SerializeField]
	private GameObject _cardAnimPrefab;
	[SerializeField]
	private Transform _canvasParent;
	[SerializeField]
	private RoomStateManager stateManager;
	[SerializeField]
	private Transform[] _cardDistribute;
	public ArrangeCard arrangeCard;
	public CardCreatorArrange _cardCreatorArrange;
	public GameObject _cardRoundP;

	[HideInInspector]
	public string[] playerCard;
	/// <summary>
	/// Indexed by seat; set when a compare string starts with 'B', and read when filling and
	/// opening rows.
	/// </summary>
	private bool[] _badArrange = new bool[4];

	public Transform[] _player;

	private GameObject[] _playerGroup;
	private CardManager _cardManager;

	private int openHash;

	public bool isDistributeCard;
	/// <summary>
	/// Guards against starting a second shuffle coroutine for the same index while one is still
	/// looping.
	/// </summary>
	public bool[] _playingRandom = new bool[4];

	#region Unity Function
	private void Awake(){
		_cardManager = new CardManager();
	}

	private void Start(){
		// Hashing the trigger name once lets StartCompare use the int overload of SetTrigger.
		openHash = Animator.StringToHash("Open");
	}
	#endregion

	#region Function
	public IEnumerator DistributeCard(string[] cardValue){
        UnityEngine.Debug.Log("DistributeCard");
        // While this is true, RandomMove refuses to start and StartRandomMoveCo skips every seat;
        // it is cleared only when the coroutine runs to its end.
        isDistributeCard = true;

		RoomScene.Instance.hotTimeEventView.CheckHotTime();

        if (!_canvasParent.gameObject.activeSelf){
			_canvasParent.gameObject.SetActive(true);
		}
		// This must run before the arrays below are sized, because it rebuilds _cardDistribute
		// with 13 slots per seated, non-waiting player.
		SetDistributionPos();

		GameObject[] go = new GameObject[_cardDistribute.Length];
		int playerCardCount = 0; //player cardcount
		// _playerGroup is indexed by seat, not by player index; empty seats stay null, and a
		// present but waiting player still gets a group here.
		_playerGroup = new GameObject[4];
		for (int i = 0; i < 4; i++){
			var seat = RoomScene.Instance.Players[i].Seat;
			if (!RoomScene.Instance.Players[i].IsEmpty){
				_playerGroup[seat] = new GameObject("Player" + i);
				_playerGroup[seat].transform.SetParent(_canvasParent, false);
			}
		}

		int len = _cardDistribute.Length;
		for (int i = 0; i < len; i++){
			go[i] = Instantiate(_cardAnimPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		}

		int cnt = 0;
		// Each pass hands one card to every active player in player order, then waits 0.15 s. cnt
		// rises once per card, matching the slot order SetDistributionPos built. For example,
		// three active players give 39 slots and 13 passes.
		while (cnt < len) {
            SoundManager.instance.Play(SoundManager.Channel.SFX, "Shuffle Card");

            for (int i = 0; i < 4; i++) {
				if (!RoomScene.Instance.Players[i].IsEmpty && !RoomScene.Instance.Players[i].IsWaiting){
					int seat = RoomScene.Instance.Players[i].Seat;
					go[cnt].transform.SetParent(_playerGroup[seat].transform, false);

					// Copying the slot's sorting order and layer makes the card stack like the
					// slot it lands on.
					int sortOrdInt = _cardDistribute[cnt].GetComponent<Canvas>().sortingOrder;
					string sLayer = _cardDistribute[cnt].GetComponent<Canvas>().sortingLayerName;

					Canvas cardI = go[cnt].GetComponent<Canvas>();
					cardI.sortingOrder = sortOrdInt;
					cardI.sortingLayerName = sLayer;

					// Only slots tagged "Player" belong to the local player; those show the front
					// face, and playerCardCount walks cardValue in deal order, so cardValue needs at
					// least 13 entries.
					if (_cardDistribute[cnt].CompareTag("Player")) {
						go[cnt].transform.GetChild(2).gameObject.SetActive(false);
						GameObject frontLayer = go[cnt].transform.GetChild(1).gameObject;

						_cardManager.AssignCardSprite(frontLayer.transform.GetChild(0).GetComponent<Image>(), cardValue[playerCardCount]);
						frontLayer.SetActive(true);

						// Zero-duration tweens set a mirrored 0.7 scale on the face-up card.
						go[cnt].transform.DOScaleX(-0.7f, 0);
						go[cnt].transform.DOScaleY(0.7f, 0);
						playerCardCount++;
					}

					go[cnt].transform.DOMove(_cardDistribute[cnt].position, 0.3f);
					cnt++;

				}
			}
			yield return new WaitForSeconds(0.15f);
		}

        yield return new WaitForSeconds(1);

		// For a Dragon result, arranging is skipped and the result popup's drop animation plays
		// instead, but only if a popup exists.
		if (GlobalVariables.curResultType == GameResultType.Dragon) {

			if (RoomScene.Instance.resultPopup != null) {
				RoomScene.Instance.resultPopup.StartRstDropAni();
			}
			
		} else {
			ChangeArrangeState(cardValue);
		}

		isDistributeCard = false;
    }

	//reconnection
    public void StartDisNoAnim(string[] cardValue, bool isdone) {
        UnityEngine.Debug.Log("StartDisNoAnim");
		StartCoroutine(DistributeCardNoAnim(cardValue, isdone));
    }
    /// <summary>
    /// Uses the same layout as DistributeCard, but each card jumps straight to its slot.
    /// Afterwards, unless isdone is set, arranging is reopened only when needed.
    /// </summary>
    IEnumerator DistributeCardNoAnim(string[] cardValue, bool isdone) {
		RoomScene.Instance.hotTimeEventView.CheckHotTime();

        // yield return null delays by one frame; it does not wait for the flag to change.
        if (GameServerResponse.isGetShuffle) {
			yield return null;
        }

		if (!_canvasParent.gameObject.activeSelf) {
			_canvasParent.gameObject.SetActive(true);
		}
		SetDistributionPos();

		GameObject[] go = new GameObject[_cardDistribute.Length];
		int playerCardCount = 0; //player cardcount
		_playerGroup = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			var seat = RoomScene.Instance.Players[i].Seat;
			if (!RoomScene.Instance.Players[i].IsEmpty) {
				_playerGroup[seat] = new GameObject("Player" + i);
				_playerGroup[seat].transform.SetParent(_canvasParent, false);
			}
		}

		int len = _cardDistribute.Length;
		for (int i = 0; i < len; i++) {
			go[i] = Instantiate(_cardAnimPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		}
		
		int layer = 8;
		int cnt = 0;
		int ext = 0;
		while (cnt < _cardDistribute.Length) {
			if (cnt % 5 == 0) {
				layer = 8 - ext;
				ext++;
			}

			for (int i = 0; i < 4; i++) {
				if (!RoomScene.Instance.Players[i].IsEmpty && !RoomScene.Instance.Players[i].IsWaiting) {
					int seat = RoomScene.Instance.Players[i].Seat;
					go[cnt].transform.SetParent(_playerGroup[seat].transform, false);

					int sortOrdInt = _cardDistribute[cnt].GetComponent<Canvas>().sortingOrder;
					string sLayer = _cardDistribute[cnt].GetComponent<Canvas>().sortingLayerName;

					Canvas cardI = go[cnt].GetComponent<Canvas>();
					cardI.sortingOrder = sortOrdInt;
					cardI.sortingLayerName = sLayer;

					go[cnt].transform.DOMove(_cardDistribute[cnt].position, 0);
					if (_cardDistribute[cnt].CompareTag("Player")) {
						go[cnt].transform.GetChild(2).gameObject.SetActive(false);
						GameObject frontLayer = go[cnt].transform.GetChild(1).gameObject;

						_cardManager.AssignCardSprite(frontLayer.transform.GetChild(0).GetComponent<Image>(), cardValue[playerCardCount]);
						frontLayer.SetActive(true);

						go[cnt].transform.DOScaleX(-0.7f, 0);
						go[cnt].transform.DOScaleY(0.7f, 0);
						playerCardCount++;
					}
					cnt++;
				}
			}
			layer++;
		}

		yield return new WaitForSeconds(0.5f);

		// If the arrange panel is already open, it is kept when every card id it holds appears in
		// cardValue. If any id gets IndexOf -1, the panel is hidden and arranging restarts from
		// cardValue.
		if (!isdone) {
			if (RoomScene.Instance.roomAnimation.arrangeCard.gameObject.activeSelf) {

				bool isnotsame = true;

				string[] strugID = RoomScene.Instance.roomAnimation.arrangeCard.GetIdCard();

				foreach (var item in strugID) {
					int tmp = Array.IndexOf(cardValue, item);
					if (tmp == -1) {
						isnotsame = false;
						break;
					}
				}

				if (!isnotsame) {
					RoomScene.Instance.roomAnimation.arrangeCard.Hide();
					ChangeArrangeState(cardValue);
				}
			}
			else {
				ChangeArrangeState(cardValue);
			}
		}
    }
    #endregion
    #region reconnect function
    /// <summary>
    /// Rebuilds the seat groups and face-down cards at their slots without card values. Unlike the
    /// deal methods, waiting players get no group here.
    /// </summary>
    public void Makeplayergroup() {
		if (!_canvasParent.gameObject.activeSelf) {
			_canvasParent.gameObject.SetActive(true);
		}
		SetDistributionPos();

		GameObject[] go = new GameObject[_cardDistribute.Length];
		_playerGroup = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			var seat = RoomScene.Instance.Players[i].Seat;
			if (!RoomScene.Instance.Players[i].IsEmpty && !RoomScene.Instance.Players[i].IsWaiting) {
				_playerGroup[seat] = new GameObject("Player" + i);
				_playerGroup[seat].transform.SetParent(_canvasParent, false);
			}
		}

		int len = _cardDistribute.Length;
		for (int i = 0; i < len; i++) {
			go[i] = Instantiate(_cardAnimPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		}

		int cnt = 0;
		int layer = 8;
		int ext = 0;
		while (cnt < _cardDistribute.Length) {
			if (cnt % 5 == 0) {
				layer = 8 - ext;
				ext++;
			}

			for (int i = 0; i < 4; i++) {
				if (!RoomScene.Instance.Players[i].IsEmpty && !RoomScene.Instance.Players[i].IsWaiting) {
					int seat = RoomScene.Instance.Players[i].Seat;
					go[cnt].transform.SetParent(_playerGroup[seat].transform, false);

					int sortOrdInt = _cardDistribute[cnt].GetComponent<Canvas>().sortingOrder;
					string sLayer = _cardDistribute[cnt].GetComponent<Canvas>().sortingLayerName;

					Canvas cardI = go[cnt].GetComponent<Canvas>();
					cardI.sortingOrder = sortOrdInt;
					cardI.sortingLayerName = sLayer;

					go[cnt].transform.DOMove(_cardDistribute[cnt].position, 0);
					cnt++;
				}
			}
			layer++;
		}
	}
	#endregion

	/// <summary>
	/// Orders slots from row child 2 (5 slots), then row 1 (5), then row 0 (3). Within each slot
	/// position, every active player gets one slot in player order. With two active players that
	/// makes 26 slots: back-row slot 0 for both players, then slot 1, and so on. With no active
	/// players the array is empty and the deals create no cards.
	/// </summary>
	private void SetDistributionPos(){
		int multiple = 0;
		for (int i = 0; i < 4; i++){
			if (!RoomScene.Instance.Players[i].IsEmpty && !RoomScene.Instance.Players[i].IsWaiting){
				multiple++;
			}
		}

		int cnt = 0;
		int dCnt = multiple * 13;
		int idx = 2;
		_cardDistribute = new Transform[dCnt];
		while (cnt < dCnt){
			int[] row = new int[]{ 3, 5, 5 };
			for (int j = row[idx]; j > 0; j--){
				for (int i = 0; i < 4; i++) {
					if (!RoomScene.Instance.Players[i].IsEmpty && !RoomScene.Instance.Players[i].IsWaiting) {
						int playerID = RoomScene.Instance.Players[i].PlayerID;
						var seat = RoomScene.Instance.Players[i].Seat;

						_cardDistribute[cnt] = _player[seat].GetChild(idx).GetChild(row[idx] - j);
						if (playerID == ServerManager.Instance.PlayerID){
							// This tag is how both deal methods decide which cards show their
							// face.
							_cardDistribute[cnt].tag = "Player";
						}
						cnt++;
					}
				}
			}
			idx--;
		}
	}

	/// <summary>
	/// Shows the arrange panel and passes the values through a new ArrangeState, which only calls
	/// CardCreatorArrange.CreateCard; the state is not given to SwitchState.
	/// </summary>
	public void ChangeArrangeState(string[] cardValue) {
        UnityEngine.Debug.Log("ChangeArrangeState");
        arrangeCard.Show();
        var arrangeState = new ArrangeState(stateManager, _cardCreatorArrange);
		arrangeState.GetValueServer(_cardManager, cardValue);
		arrangeCard.PlayAnimation(true);
	}

	/// <summary>
	/// Rewrites the faces of seat 0's cards in child order, so cardValue needs at least as many
	/// entries as seat 0 has cards. A null entry is only logged and then assigned anyway.
	/// </summary>
	public void SetPlayerCardArrange(string[] cardValue){
		if (_cardManager != null && _playerGroup[0] != null){
			int cvIter = 0;
			foreach (Transform trns in _playerGroup[0].transform){
				if (cardValue[cvIter] == null) {
					UnityEngine.Debug.Log(trns.GetChild(1).GetChild(0).name);
				}
				_cardManager.AssignCardSprite(trns.GetChild(1).GetChild(0).GetComponent<Image>(), cardValue[cvIter++]);
			}
		}
	}

	public void SetCompareCard(string cardList, int player, int[] coins, string comboName){
		// Only the local player's result passes this check, so every later branch handles that
		// player alone.
		if (player != ServerManager.Instance.PlayerID){
			return;
		}

		int seat = -1;
		for (int i = 0; i < 4; i++){
			if (!RoomScene.Instance.Players[i].IsEmpty && !RoomScene.Instance.Players[i].IsWaiting){
				int playerID = RoomScene.Instance.Players[i].PlayerID;
				if (playerID == player){
					seat = RoomScene.Instance.Players[i].Seat;
				}
			}
		}

		if (seat != -1){
			// A leading 'B' marks a bad arrangement, and the seat's flag stays set until
			// _badArrange is replaced.
			if (cardList[0] == 'B') {
				_badArrange[seat] = true;
			}

			_playerGroup[seat].gameObject.SetActive(false);
			_player[seat].gameObject.SetActive(true);

			var cards = new string[13];
			// For a bad arrangement the local hand comes from playerCard rather than from the
			// server string.
			if (_badArrange[seat]){
				if (player == ServerManager.Instance.PlayerID) {
					cards = playerCard;
				}
				else {
					cards = cardList.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
				}
			}
			else{
				cards = cardList.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
			}

			RoomScene.Instance.SetActiveCountdown(false);

			// cards is read from the end in per-row chunks: with lastUnread at 12, row 0 (3 cards,
			// cntCardRow 2) reads indices 10 to 12, and row 1 (5 cards) reads indices 5 to 9.
			int lastUnread = 12;
			for (int i = 0; i < 3; i++){
				Transform groupRow = _player[seat].GetChild(i);
				int cntCardRow = groupRow.childCount - 1;
				int cardIndex = lastUnread - cntCardRow;
				string pattern = "";
				// comboName holds one digit per row in reverse row order: row 0 reads
				// comboName[2], and row 2 reads comboName[0].
				pattern = CapsaUtilities.GetComboName(int.Parse(comboName[2 - i].ToString()));
				for (int j = cntCardRow; j >= 0; j--){
					groupRow.GetChild(j).name = cards[cardIndex];
					// For a bad arrangement, faces are reassigned only at seat 0.
					if (!_badArrange[seat] || seat == 0) {
						_cardManager.AssignCardSprite(groupRow.GetChild(j).GetChild(1).GetChild(0).GetComponent<Image>(), cards[cardIndex]);
					}

					// Row i's result object is child 3 + i of the seat, and it is rewritten with
					// the same values for each card in the row.
					SetCompareResult(_player[seat].GetChild(3 + i).gameObject, coins[i], pattern);

					cardIndex++;
					lastUnread--;
				}
				if (player == ServerManager.Instance.PlayerID) {
					if (_badArrange[seat]) {
						// These sound names are stored per row for the local player.
						RoomScene.Instance.comboSoundName[i] = string.Format("combo_{0}", "BadArrange");
					}
					else {
						RoomScene.Instance.comboSoundName[i] = string.Format("combo_{0}_{1}", "1", pattern);
					}
				}
			}
		}
	}

	/// <summary>
	/// Combo 0's name turns both the score and the notice red. Otherwise, non-negative coins show
	/// in yellow with a plus sign (5 becomes "+ 5"), and negative coins keep the orange default
	/// with their own minus sign.
	/// </summary>
	private void SetCompareResult(GameObject resultObj, long coin, string comboName){
		Color resultColor = new Color(0.94f, 0.39f, 0.12f);
		string score = coin.ToString();

		Text notice = resultObj.transform.GetChild(1).GetChild(0).GetComponent<Text>();
		if (comboName == CapsaUtilities.GetComboName(0)){
			resultColor = Color.red;
			notice.color = resultColor;
		}
		else{
			if (coin >= 0){
				resultColor = Color.yellow;
				score = "+ " + coin;
			}
		}

		resultObj.transform.GetChild(0).GetComponent<Text>().text = score;
		resultObj.transform.GetChild(0).GetComponent<Text>().color = resultColor;
		notice.text = comboName;
	}

	/// <summary>
	/// Opens row i of every active seat at the same time, one row every 2.3 s, then hides the
	/// canvas and clears all bad-arrangement flags.
	/// </summary>
	private IEnumerator StartCompare(){
		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < 3; i++){
			for (int j = 0; j < 4; j++){
				int seat = RoomScene.Instance.Players[j].Seat;
				if (!RoomScene.Instance.Players[j].IsEmpty && !RoomScene.Instance.Players[j].IsWaiting){
					if (_badArrange[seat]){
						_player[seat].GetChild(i).GetComponent<Animator>().SetTrigger("OpenBad");
					}
					else{
						_player[seat].GetChild(i).GetComponent<Animator>().SetTrigger(openHash);
					}
				}
			}
			yield return new WaitForSeconds(2.3f);
		}
		yield return new WaitForSeconds(2);

		_canvasParent.gameObject.SetActive(false);
		_badArrange = new bool[4];
	}

	private void HideAllCard(){
		for (int i = 0; i < _player.Length; i++){
			_player[i].gameObject.SetActive(false);
		}
	}

	public void DestroyDistributeChild(){
		// Destroy takes effect at the end of the frame, so removing children while iterating over
		// them does not skip any.
		foreach (Transform trns in _canvasParent){
			Destroy(trns.gameObject);
		}
	}

	public void DestroyCardSeat(int seat) {
		Debug.Log("destroy: " + _playerGroup[seat].name);
		// Assumes a group exists for this seat; a seat that was never grouped leaves a null entry.
		Destroy(_playerGroup[seat]);
	}

	public void StartRandomMove() {
		StartCoroutine(StartRandomMoveCo());
	}

	/// <summary>
	/// After 0.5 s, each seated, non-waiting player has IsDone cleared and the waiting object
	/// shown, as long as no deal is running. Index 0 gets no shuffle, and every other player index
	/// i is passed to RandomMove as its seat.
	/// </summary>
	private IEnumerator StartRandomMoveCo() {
		yield return new WaitForSeconds(0.5f);
		Debug.Log(isDistributeCard);
		for (int i = 0; i < 4; i++) {
			if (RoomScene.Instance.Players[i] == null) {
				continue;
			}
            if (!RoomScene.Instance.Players[i].IsEmpty && !RoomScene.Instance.Players[i].IsWaiting && !isDistributeCard) {

				RoomScene.Instance.Players[i].IsDone = false;
				// IsDone was just set to false, so this test reduces to i != 0.
				if (i != 0 && !RoomScene.Instance.Players[i].IsDone)
                {
					RandomMove(i);
                }
				RoomScene.Instance.Players[i].SetWaitingObject(true);
			}
		}
	}

	public void RandomMove(int seat) {
		Debug.Log(isDistributeCard);
		if (_playingRandom[seat] || isDistributeCard) {
			return;
		}
		_playingRandom[seat] = true;
		StartCoroutine(StartRandomMove(seat));
	}

	/// <summary>
	/// Loops until the player's IsDone becomes true, starting a swap whenever none is running and
	/// then waiting 1 to 3 whole seconds (the int Range excludes 4).
	/// </summary>
	private IEnumerator StartRandomMove(int seat) {
		PlayerObject po = RoomScene.Instance.Players[seat];
		if(po.IsEmpty || po.IsWaiting)
        {
			// yield return null does not exit here; the loop runs after one frame.
			yield return null;
        }

		while (!po.IsDone) {
			if (!po.randomArrange) {
				po.randomArrange = true;
				RandomAnimation(seat);
			}
			int tempTime = UnityEngine.Random.Range(1, 4);
			yield return new WaitForSeconds(tempTime);

		}
		_playingRandom[seat] = false;
		yield return null;
		
	}

	/// <summary>
	/// Picks two random cards in the seat group, which may be the same card. It swaps their sorting
	/// order and layer and tweens each card to the other's starting position over 0.5 s.
	/// randomArrange clears when either tween completes.
	/// </summary>
	public void RandomAnimation(int seat) {
		if (_playerGroup[seat] == null) {
			return;
		}
		RoomScene.Instance.Players[seat].randomArrange = true;
		int rIdx1 = UnityEngine.Random.Range(0, _playerGroup[seat].transform.childCount);
		int rIdx2 = UnityEngine.Random.Range(0, _playerGroup[seat].transform.childCount);
		Transform pts = null;
		Transform pts2 = null;

		if (_playerGroup[seat].transform.GetChild(rIdx1) != null) {
			pts = _playerGroup[seat].transform.GetChild(rIdx1);
		}
		if (_playerGroup[seat].transform.GetChild(rIdx2) != null) {
			pts2 = _playerGroup[seat].transform.GetChild(rIdx2);
		}

		Canvas[] cvs = new Canvas[] { pts.GetComponent<Canvas>(), pts2.GetComponent<Canvas>() };
		int[] ordNum = new int[] { cvs[0].sortingOrder, cvs[1].sortingOrder };
		string[] layers = new string[] { cvs[0].sortingLayerName, cvs[1].sortingLayerName };
		cvs[0].sortingOrder = ordNum[1];
		cvs[1].sortingOrder = ordNum[0];
		
		cvs[0].sortingLayerName = layers[1];
		cvs[1].sortingLayerName = layers[0];

		// The end position is read immediately, before either card starts moving, so the two cards
		// trade places.
		pts.DOMove(pts2.position, 0.5f).OnComplete(() => {
			RoomScene.Instance.Players[seat].randomArrange = false;
			return;
		});

		pts2.DOMove(pts.position, 0.5f).OnComplete(() => {
			RoomScene.Instance.Players[seat].randomArrange = false;
			return;
		});
	}

	/// <summary>
	/// Returns null before any groups are built; an idx outside 0 to 3 still throws.
	/// </summary>
	public GameObject getGroupObj(int idx) {
		if (_playerGroup == null) {
			return null;
		} else {
			return _playerGroup[idx];
		}
	}

	public Transform getParentTrns() {
		return _canvasParent;
	}

	public void userCardSetImg(Image cImg, string cValue) {
		_cardManager.AssignCardSprite(cImg, cValue);
	}
}
