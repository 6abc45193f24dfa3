using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-room result panel. GameServerResponse fills the per-slot arrays (slot = result order,
/// up to four players) for a normal, dragon or instant-win result; StartRstDropAni drops the panel
/// in and shows the normal result's scores. In tournaments it also shows the next round and the
/// betting countdown.
/// </summary>
public class ResultSusunPopup : MonoBehaviour
{
	[Header("Normal result")]
	public GameObject normalResultPannel;
	public RectTransform[] Result;
	public Text[] Nickname;
	public RawImage[] ProfilePicture;
	public Text[] Score;
	public GameObject[] Bankrupt;
	public GameObject[] SalahPannel;
	public GameObject[] BonusPannel;
	public Text[] BonusText;

	[Header("Dragon and instant-win result")]
	public GameObject dragonResultPannel;
	public GameObject dragonPn;
	public Image instantImg;
	public Sprite[] instantTitleResList;
	public Image[] DrResult;
	public Text[] DrNickname;
	public RawImage[] DrProfilePicture;
	public Text[] DrScore;
	public GameObject[] DrBankrupt;
	public Image[] DrFrames;
	public Image[] DrRankBG;
	public Text[] DrRankText;
	public Image[] dragonCards;
	public Text dragonRankText;
	public Image dragonImage;
	public Sprite dragonManRes;
	public Sprite dragonWomanRes;

	[Header("Tournament")]
	public Text NextGame;
	public GameObject nextRoundPanel;
	public Text nextRoundText;
	public Text nextBetText;
	public Text continueCoinText;
	public Text continueDiaText;
	public Text countText;

	/// <summary>
	/// Per slot: player id (-3 when empty), id as sent (-1 when empty), money won or lost, level-up
	/// flag, league point, level and coins in hand after the round.
	/// </summary>
	public int[] ArrPidx = new int[4];
	public int[] playerIDs = new int[4];
	public long[] userMoney = new long[4];
	public int[] islvlup = new int[4];
	public int[] point = new int[4];
	public int[] userLevel = new int[4];
	public long[] userHandMoney = new long[4];

	/// <summary>
	/// Opens the panel above the screen with every slot cleared; the result setters fill it and
	/// StartRstDropAni brings it down.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		transform.localPosition = new Vector3(0, 650, 0);

		normalResultPannel.SetActive(true);
		dragonResultPannel.SetActive(false);
		dragonPn.SetActive(false);
		instantImg.gameObject.SetActive(false);
		nextRoundPanel.SetActive(false);

		for (int i = 0; i < 4; i++)
		{
			Result[i].gameObject.SetActive(false);
			Score[i].text = string.Empty;
			Bankrupt[i].SetActive(false);
			SalahPannel[i].SetActive(false);
			BonusPannel[i].SetActive(false);
			DrResult[i].gameObject.SetActive(false);
			DrScore[i].text = string.Empty;
			DrBankrupt[i].SetActive(false);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		// The round's result is over: the next deal is arranged again (a dragon skips arranging).
		GlobalVariables.curResultType = GameResultType.Normal;
	}

	/// <summary>
	/// After the delay the panel drops to the centre and the players' league standings are asked
	/// for; a normal result then shows each slot's money, e.g. 12000 as "+12K" and -500 as "-500".
	/// </summary>
	public void StartRstDropAni(float delay = 0f)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(delay);
		sequence.Append(transform.DOLocalMove(Vector3.zero, 0.7f, false));
		sequence.AppendCallback(() =>
		{
			// The players' league standings after the game and mine (I may have waited out the hand):
			// frames, and the notice of my change.
			GameServerResponse.GetLeagueInfos(new System.Collections.Generic.List<int>(new System.Collections.Generic.HashSet<int>(playerIDs) { ServerManager.Instance.PlayerData.PlayerID }).FindAll(id => id >= 0));
			// Each seat's coins after the round; mine also in PlayerData outside tournaments.
			for (int i = 0; i < 4; i++)
			{
				PlayerObject seat = ArrPidx[i] >= 0 ? RoomScene.Instance.GetPlayerInRoom(ArrPidx[i]) : null;
				if (seat != null)
				{
					seat.CoinLabel.text = CapsaUtilities.ConvertDisplayNumber(userHandMoney[i]);
				}
				if (ArrPidx[i] == ServerManager.Instance.PlayerData.PlayerID && !GlobalVariables.isTournament)
				{
					ServerManager.Instance.PlayerData.InHandMoney = userHandMoney[i];
				}
			}
			if (GlobalVariables.curResultType != GameResultType.Normal)
			{
				return;
			}
			for (int i = 0; i < 4; i++)
			{
				if (ArrPidx[i] >= 0)
				{
					Score[i].text = (userMoney[i] < 0 ? "-" : "+") + CapsaUtilities.ConvertDisplayNumber(userMoney[i]);
				}
			}
		});
		sequence.Play();
	}

	/// <summary>
	/// Shows the winning hand of a dragon or instant win.
	/// </summary>
	public void SetDragonCard(string[] cards)
	{
		for (int i = 0; i < dragonCards.Length; i++)
		{
			bool hasCard = i < cards.Length;
			dragonCards[i].gameObject.SetActive(hasCard);
			if (hasCard)
			{
				RoomScene.Instance.cardManager.AssignCardSprite(dragonCards[i], cards[i]);
			}
		}
	}

	public void SetDIRank(int modifier)
	{
		dragonRankText.text = "x" + modifier;
	}

	/// <summary>
	/// The winner's gender picks the dragon picture; 0 is male.
	/// </summary>
	public void SetDIGender(int gender)
	{
		dragonImage.sprite = gender == (int)GenderType.Male ? dragonManRes : dragonWomanRes;
	}

	/// <summary>
	/// Puts each listed player's league frame and rank badge on the slot that shows that player.
	/// </summary>
	public void UpdateFrame(GetLeagueInfosData data)
	{
		foreach (GetLeagueInfosData.Info info in data.info)
		{
			for (int i = 0; i < 4; i++)
			{
				if (ArrPidx[i] != info.playerID)
				{
					continue;
				}
				if (info.grade.code > 0)
				{
					DrFrames[i].gameObject.SetActive(true);
					DrFrames[i].sprite = SpriteResourceManager.Instance.leagueFrameList[CapsaUtilities.GetLeagueFrameIndex(info.grade.code, info.division)];
					bool ranked = info.rank > 0 && info.rank < 1000;
					DrRankBG[i].gameObject.SetActive(ranked);
					if (ranked)
					{
						DrRankBG[i].sprite = SpriteResourceManager.Instance.leagueRankBGList[info.grade.code / 10 - 1];
						DrRankText[i].text = info.rank.ToString();
					}
				}
				else
				{
					DrFrames[i].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Seconds left to bet on the next tournament round.
	/// </summary>
	public void SetCount(int time)
	{
		countText.text = time.ToString();
	}

	public void SetNextRoundInfo(TournamentDisplayData data)
	{
		nextRoundPanel.SetActive(true);
		nextRoundText.text = data.nextRound.ToString();
		nextBetText.text = CapsaUtilities.ConvertDisplayNumber(data.nextBaseBet);
		continueCoinText.text = CapsaUtilities.ConvertDisplayNumberForComma(data.continueCoinFEE);
		continueDiaText.text = data.countiueDiaFEE.ToString();
		countText.text = data.time.ToString();
	}
}
