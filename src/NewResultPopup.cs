/*
 * Shows an end-of-game popup with three slots whose chip amounts are counted up digit by digit: W
 * fields show gains with a plus sign, L fields show losses with a minus sign. Show must run first,
 * because it recreates the per-slot lists and resets every flag. Callers then fill slots through
 * setChipValue, setPenalChip, viewPasanImg, the level-up setters and the dragon setters, and
 * finally call dropDlgAnimation. When the drop ends it sets coinAniStart, so Update runs
 * CoinValueEff every frame. Each amount is a list of per-digit records, ones digit first, where
 * only one digit spins at a time and each settled digit starts the next.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class NewResultPopup : Popup
{
    public Transform[] WResult;
    public Transform[] LResult;

    [Header("UserNickName")]
    public Text[] WNickname;
    public Text[] LNickname;

    [Header("Score")]
    public Text[] WScore;
    public Text[] LScore;

    [Header("ProfilePicture")]
    public RawImage[] WProfilePicture;
    public RawImage[] LProfilePicture;

    [Header("LevelUpArrow")]
    public GameObject[] WLevelUpArrow;
    public GameObject[] LLevelUpArrow;

    [Header("CardRemaining")]
    public Image[] CardRemaining;
    public Text[] CardRemainingText;

    [Header("MasterLevelText")]
    public Text[] WLevelText;
    public Text[] LLevelText;

    [Header("Pasan")]
    public GameObject[] PasanImg;

    [Header("Panel")]
    public GameObject[] PanelImg;
    public Text[] PanelText;

    [Header("WinValueMain")]
    public GameObject WinValueMain;
    public GameObject LoseValueMain;

    [Header("xButton")]
    public GameObject xButton;

    [Header("Winner")]
    public GameObject WinnerMission;
    public GameObject WinnerSpecial;
    public Text WinnerMissionModifier;
    public Text WinnerSpecialModifier;

    [Header("DragonEffect")]
    public GameObject DragonCircle;
    public GameObject DragonMain;
    public GameObject DragonTextImg;
    public GameObject GrandTextImg;
    public GameObject DragonCardPn;
    public GameObject CardPrefab;

    [Header("Timer")]
    public GameObject timerPn;
    public Image swCnDnBg;
    public Text timerText;
    public Text swCtDnText;

    [Header("DlgBg")]
    public GameObject DlgBg;
    
    /// <summary>
    /// Per-slot digit records, with index 0 as the ones digit; setChipValue appends to them and
    /// Show replaces them.
    /// </summary>
    private List<winnerChipData>[] othCWin = new List<winnerChipData>[3];
    private List<winnerChipData>[] othCLose = new List<winnerChipData>[3];
    private List<CardObject> drCard = new List<CardObject>();

    /// <summary>
    /// Set by CoinValueEff when a slot's highest digit settles on its target.
    /// </summary>
    private bool[] wFinishAni = new bool[3];
    private bool[] lFinishAni = new bool[3];

    /// <summary>
    /// Set by wLevelupAni and lLevelupAni, and read only when the drop animation ends.
    /// </summary>
    private bool[] wLevelUpAni = new bool[3];
    private bool[] lLevelUpAni = new bool[3];

    /// <summary>
    /// Set by viewPasanImg; the image shows only after that slot's loss count finishes.
    /// </summary>
    private bool[] PasanCheck = new bool[3];

    /// <summary>
    /// Seconds between digit steps. In CoinValueEff the two highest digits use oneCicleTime, the
    /// third highest uses twoCicleTime, and lower digits use secCicleTime, which setChipValue
    /// derives per amount.
    /// </summary>
    float oneCicleTime = 0.02f;
    float twoCicleTime = 0.02f;
    float secCicleTime;

    private Sprite[] m_cardSheet;
    private bool coinAniStart;

    public override void Show()
    {
        base.Show();

        // Starts the popup 650 units above its resting point; dropDlgAnimation moves it down to
        // the local origin.
        this.transform.localPosition = new Vector3(0, 650, 0);

        for (int i = 0; i < 3; i++)
        {
            PanelImg[i].SetActive(false);
            PasanImg[i].SetActive(false);

            WLevelUpArrow[i].SetActive(false);
            LLevelUpArrow[i].SetActive(false);
            
            othCWin[i] = new List<winnerChipData>();
            othCWin[i].Clear();
            
            othCLose[i] = new List<winnerChipData>();
            othCLose[i].Clear();

            wFinishAni[i] = false;
            lFinishAni[i] = false;

            wLevelUpAni[i] = false;
            lLevelUpAni[i] = false;

            PasanCheck[i] = false;
        
            othCWin[i].Clear();
            othCLose[i].Clear();
        }
        
        timerPn.SetActive(false);

        DragonCircle.SetActive(false);
        DragonMain.SetActive(false);
        DragonTextImg.SetActive(false);
        drCard.Clear();

        xButton.transform.localPosition = new Vector3(338, 195, 0);
        DlgBg.transform.localScale = new Vector3(1f, 1f, 1f);
        
        coinAniStart = false;
    }

    public override void Hide()
    {
        // SFX2 is the channel the coin sound plays on.
        SoundManager.instance.Stop(SoundManager.Channel.SFX2);
        base.Hide();
    }

    private void Update()
    {
        if (coinAniStart)
        {
            CoinValueEff();
        }
    }

    /// <summary>
    /// Waits 0.1 s, then moves the popup to the origin over 0.7 s with OutBack easing. When the
    /// move completes, it starts the digit counting, plays the coin sound on SFX2 and calls the
    /// level-up method for each flagged slot.
    /// </summary>
    public void dropDlgAnimation()
    {
        Sequence mySequence = DOTween.Sequence();

        mySequence.AppendInterval(0.1f);
        mySequence.Append(transform.DOLocalMove(new Vector3(0, 0, 0), 0.7f, false).SetAs(new TweenParams().SetEase(Ease.OutBack)));

        mySequence.AppendCallback(() =>
        {
            coinAniStart = true;
            SoundManager.instance.Play(SoundManager.Channel.SFX2, "coin-drop-5");

            for(int i=0; i<3; i++) {
                if (wLevelUpAni[i]) {
                    WLevelUpAnimation(i);
                }

                if (lLevelUpAni[i]) {
                    LLevelUpAnimation(i);
                }
            }
        });

        mySequence.Play();
    }

    private void DestroyMe()
    {
        foreach (Transform t in WResult)
        {
            t.gameObject.SetActive(false);
        }

        foreach (Transform t in LResult)
        {
            t.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }
    
    public void WLevelUpAnimation(int index)
    {
    }

    public void LLevelUpAnimation(int index)
    {
    }

    /// <summary>
    /// Amounts of 3 digits or fewer use 0.02 s per step; longer amounts use 0.0009999999 divided by
    /// length minus 2, so 12345 gives about 0.00033 s. Digits are added from the rightmost
    /// character, so 305 becomes the records 5, 0, 3, and only the first record starts playing.
    /// getChips must not be negative, because a minus sign would reach long.Parse as its own
    /// one-character string.
    /// </summary>
    public void setChipValue(long getChips, int index, bool winner)
    {
        string _getChips = getChips.ToString();

        if (_getChips.Length <= 3)
        {
            this.secCicleTime = 0.02f;
        }
        else
        {
            this.secCicleTime = 0.0009999999f / (_getChips.Length - 2);
        }

        for (int i = _getChips.Length - 1; i >= 0; i--)
        {
            winnerChipData _cData = new winnerChipData();
            _cData.winChips = 0;
            _cData.winMaxChips = long.Parse(_getChips.Substring(i, 1));

            if (i == _getChips.Length - 1)
            {
                _cData.aniPlay = 1;
                _cData.aniTime = this.secCicleTime;
            }
            else
            {
                _cData.aniPlay = 0;
                if (i < 2)
                {
                    _cData.aniTime = this.secCicleTime;
                }
                else if (i == 1)
                {
                    _cData.aniTime = this.twoCicleTime;
                }
                else if (i == 0)
                {
                    _cData.aniTime = this.oneCicleTime;
                }
            }

            if (winner)
            {
                this.othCWin[index].Add(_cData);
            }
            else
            {
                this.othCLose[index].Add(_cData);
            }
        }

        // Resets every score text in all six slots, not just the one being filled.
        for (int i = 0; i < 3; i++)
        {
            WScore[i].text = "0";
            LScore[i].text = "0";
        }
    }

    public void wLevelupAni(int idx)
    {
        this.wLevelUpAni[idx] = true;
    }

    public void lLevelupAni(int idx)
    {
        this.lLevelUpAni[idx] = true;
    }

    /// <summary>
    /// For each slot, the playing digit's timer drops by Time.smoothDeltaTime, and at zero the
    /// digit advances modulo 10. A digit matching its target locks (aniPlay 2) and starts the next
    /// one, or marks the slot finished if it was the last. A non-matching digit gets a new timer
    /// based on its position. A target of 0 spins through 1 to 9 before settling.
    /// </summary>
    void CoinValueEff()
    {
        for (int i = 0; i < 3; i++)
        {
            if (othCWin[i].Count > 0)
            {
                int maxCoinAniIdx = othCWin[i].Count - 1;
                string getCoin = string.Empty;

                for (int j = 0; j < othCWin[i].Count; j++)
                {
                    if (othCWin[i][j].aniPlay == 1)
                    {
                        othCWin[i][j].aniTime -= Time.smoothDeltaTime;

                        if (othCWin[i][j].aniTime <= 0)
                        {
                            othCWin[i][j].winChips += 1;
                            if (othCWin[i][j].winChips >= 10)
                            {
                                othCWin[i][j].winChips = 0;
                            }

                            if (othCWin[i][j].winChips == othCWin[i][j].winMaxChips)
                            {
                                othCWin[i][j].winChips = othCWin[i][j].winMaxChips;
                                othCWin[i][j].aniTime = 0f;
                                othCWin[i][j].aniPlay = 2;

                                if (j < maxCoinAniIdx)
                                {
                                    othCWin[i][j + 1].aniPlay = 1;
                                }
                                else
                                {
                                    wFinishAni[i] = true;
                                }
                            }
                            else
                            {
                                if (j < othCWin[i].Count - 3)
                                {
                                    othCWin[i][j].aniTime = this.secCicleTime;
                                }
                                else if (j < othCWin[i].Count - 2)
                                {
                                    othCWin[i][j].aniTime = this.twoCicleTime;
                                }
                                else
                                {
                                    othCWin[i][j].aniTime = this.oneCicleTime;
                                }
                            }
                        }
                    }

                    // Only started or settled digits are joined, each prefixed in front, so for
                    // 305 the text reads 5, then 15 while the tens spins, then 05, and so on,
                    // before long.Parse and n0 formatting.
                    if (othCWin[i][j].aniPlay >= 1)
                    {
                        if (getCoin.Length <= 0)
                        {
                            getCoin = othCWin[i][j].winChips.ToString();
                        }
                        else
                        {
                            getCoin = getCoin.Insert(0, othCWin[i][j].winChips.ToString());
                        }
                    }
                }
                
                if(!wFinishAni[i])
                {
                    WScore[i].text = string.Format("+{0:n0}", long.Parse(getCoin));
                }
                else
                {
                    // Once finished, the text is still written every frame; the stored digits no
                    // longer change.
                    SoundManager.instance.Stop(SoundManager.Channel.SFX2);
                    WScore[i].text = string.Format("+{0:n0}", long.Parse(getCoin));
                }
            }

            if (othCLose[i].Count > 0)
            {
                int maxCoinAniIdx = othCLose[i].Count - 1;
                string getCoin = string.Empty;

                for (int j = 0; j < othCLose[i].Count; j++)
                {
                    if (othCLose[i][j].aniPlay == 1)
                    {
                        othCLose[i][j].aniTime -= Time.smoothDeltaTime;

                        if (othCLose[i][j].aniTime <= 0)
                        {
                            othCLose[i][j].winChips += 1;
                            if (othCLose[i][j].winChips >= 10)
                            {
                                othCLose[i][j].winChips = 0;
                            }

                            if (othCLose[i][j].winChips == othCLose[i][j].winMaxChips)
                            {
                                othCLose[i][j].winChips = othCLose[i][j].winMaxChips;
                                othCLose[i][j].aniTime = 0f;
                                othCLose[i][j].aniPlay = 2;

                                if (j < maxCoinAniIdx)
                                {
                                    othCLose[i][j + 1].aniPlay = 1;
                                }
                                else
                                {
                                    lFinishAni[i] = true;
                                }
                            }
                            else
                            {
                                if (j < othCLose[i].Count - 3)
                                {
                                    othCLose[i][j].aniTime = this.secCicleTime;
                                }
                                else if (j < othCLose[i].Count - 2)
                                {
                                    othCLose[i][j].aniTime = this.twoCicleTime;
                                }
                                else
                                {
                                    othCLose[i][j].aniTime = this.oneCicleTime;
                                }
                            }
                        }
                    }

                    if (othCLose[i][j].aniPlay >= 1)
                    {
                        if (getCoin.Length <= 0)
                        {
                            getCoin = othCLose[i][j].winChips.ToString();
                        }
                        else
                        {
                            getCoin = getCoin.Insert(0, othCLose[i][j].winChips.ToString());
                        }
                    }
                }
                
                if(!lFinishAni[i])
                {
                    LScore[i].text = string.Format("-{0:n0}", long.Parse(getCoin));
                }
                else
                {
                    // The Pasan image appears only after this slot's loss count has finished.
                    if (PasanCheck[i])
                    {
                        PasanImg[i].SetActive(true);
                    }

                    LScore[i].text = string.Format("-{0:n0}", long.Parse(getCoin));
                }
            }
        }
    }


    /// <summary>
    /// A card count of exactly 13 gives "Penalty x3", any count from 10 up gives "Penalty x2", and
    /// anything lower leaves the text empty, which hides the panel.
    /// </summary>
    public void setPenalChip(int index, int userHaveCard)
    {
        this.PanelText[index].text = string.Empty;

        if (userHaveCard == 13)
        {
            PanelText[index].text = "Penalty x3";
        }
        else if (userHaveCard >= 10)
        {
            PanelText[index].text = "Penalty x2";
        }

        if (this.PanelText[index].text.Length > 0)
        {
            this.PanelImg[index].SetActive(true);
        }
        else
        {
            this.PanelImg[index].SetActive(false);
        }
    }

    public void viewPasanImg(int index)
    {
        this.PasanCheck[index] = true;
    }

    /// <summary>
    /// True once SetCoinEvent has activated DragonMain and until Show deactivates it, provided its
    /// parents are active too.
    /// </summary>
    public bool isDragon()
    {
        return DragonMain.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Stretches the background vertically by 1.2 and moves the close button, both of which Show
    /// restores. It writes "x" plus the value in both branches and also shows GrandTextImg for any
    /// value other than 5.
    /// </summary>
    public void SetCoinEvent(int dragonBs)
    {
        DlgBg.transform.localScale = new Vector3(1f,1.2f, 1f);
        xButton.transform.localPosition = new Vector3(351,244,0);
        
        this.DragonCircle.SetActive(true);
        this.DragonMain.SetActive(true);
        this.DragonTextImg.SetActive(true);

        if (dragonBs == 5)
        {
            this.WinnerSpecialModifier.text = "x" + dragonBs;
        }
        else
        {
            this.GrandTextImg.SetActive(true);
            this.WinnerSpecialModifier.text = "x" + dragonBs;
        }
    }

    /// <summary>
    /// Loads the sprite sheet named by GlobalVariables.cardImageName and places one card per code
    /// under DragonCardPn. Each card's x is -350 + i * 58.33, so 13 cards run from -350 to about
    /// 350. The sprite index is the PlayingCards enum value parsed from the code.
    /// </summary>
    public void setCardViewDrgons(string[] cardCode)
    {
        m_cardSheet = Resources.LoadAll<Sprite>("Images/InRoom/CardImages/" + GlobalVariables.cardImageName);

        drCard.Clear();
        for(int i=0; i<cardCode.Length; i++)
        {
            var go = Instantiate(CardPrefab) as GameObject;
            go.transform.SetParent(this.DragonCardPn.transform, false);
            go.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

            CardObject card = go.GetComponent<CardObject>();

            card.transform.localPosition = new Vector3(-350 + (i * 58.33f), 0, 0f);
            card.CardFront.gameObject.SetActive(true);
            card.CardMiddle.gameObject.SetActive(true);
            card.CardFront.sprite = m_cardSheet[(int)CapsaUtilities.GetEnumFromString(typeof(PlayingCards), cardCode[i])];
            card.GroupIndex = -1;
            card.CardCode = (string)cardCode[i];
            card.CardFront.color = new Color32(255, 255, 255, 255);
            card.CardMiddle.color = new Color32(255, 255, 255, 255);

            drCard.Add(card);
        }
    }

    public void viewTimer()
    {
        this.timerPn.SetActive(true);
    }

    public void hiddenTimer()
    {
        this.timerPn.SetActive(false);
    }

    /// <summary>
    /// tm sets the countdown ring's fill, where Unity uses 0 to 1. The same time string goes into
    /// the countdown text and into the localized game-start template.
    /// </summary>
    public void timerControl(string time, float tm)
    {
        this.swCnDnBg.fillAmount = tm;
        this.swCtDnText.text = time;

        this.timerText.text = string.Format(StringDataManager.GetString("NOTIFICATION", "GAME_START"), time);
    }
}
