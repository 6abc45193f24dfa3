/*
 * Plays the end-of-hand card reveal for up to four seats as a state machine stepped from
 * FixedUpdate. The rows are shown one at a time, back first, then middle, then front. For each row
 * it shows a round banner, slides that row's cards into a fan, turns the other seats' cards face
 * up one at a time, then shows coin results, panels and the own seat's totals, and waits three
 * seconds before the next row. The Set* methods look up a seat by player ID and store per-row data
 * that RESULT and the flip states read later, and SetCardAniStart picks the taking-part slots and
 * enters ALPHAINIT. After the third row, FADEIN starts the result popup, clears the room and
 * returns to NORMAL through AllClear.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;
using DG.Tweening;

/// <summary>
/// Every loop here runs its seat index from 0 to 3, so each per-seat array, whether assigned in the
/// inspector or built in Start, needs four entries indexed by seat number. Card indices run 0 to 12
/// per seat: 0–4 form the back row, 5–9 the middle row and 10–12 the front row.
/// </summary>
public class CardResultAni : MonoBehaviour {

    /// <summary>
    /// These row constants double as round numbers. roundCount steps 0, 1, 2, so the back row goes
    /// first and the front row last. They also index userCoins, userOdds, userMiss and userSHand,
    /// and the second dimension of winType.
    /// </summary>
    private const byte ROUND_BACK = 0;
    private const byte ROUND_MIDDLE = 1;
    private const byte ROUND_FRONT = 2;

    public float overTimeMax;

    /// <summary>
    /// Replaced in Start by every sprite loaded from Resources for GlobalVariables.cardImageName.
    /// It is indexed by the integer value of a PlayingCards enum member, so the sheet's sprite
    /// order has to follow that enum's order.
    /// </summary>
    public Sprite[] cardImgSheet;
    /// <summary>
    /// Start puts each seat's 13 card objects under that seat's parent here, so the cardVec3
    /// positions are local to it.
    /// </summary>
    public Transform[] cardImgParent;

    /// <summary>
    /// Indexed only through GetMultiNumIndex, which returns 0 to 7, so this list needs at least
    /// eight sprites.
    /// </summary>
    public List<Sprite> multiResList = new List<Sprite>();
    /// <summary>
    /// Round banner sprites indexed by roundCount 0 to 2. The CN list is used only when the active
    /// language is CN.
    /// </summary>
    public List<Sprite> roundResList = new List<Sprite>();
    public List<Sprite> roundResCN_List = new List<Sprite>();

    /// <summary>
    /// Per-seat result container, shown in RESULT and hidden again in RESULTWAIT, SetCardAniStart
    /// and AllClear.
    /// </summary>
    public GameObject[] roundResult;
    public Sprite bankruptRes;
    /// <summary>
    /// Per-seat bankrupt image, switched on in RESULT by winType codes 2 and 3.
    /// </summary>
    public GameObject[] bankruptImg; 

    /// <summary>
    /// Per-seat result line: the combo name followed by the signed coin amount, coloured by the
    /// sign in RESULT.
    /// </summary>
    public Text[] userCoinNOdds;

    /// <summary>
    /// The missPn and shandPn panels are shown in RESULT only when the seat's userMiss or userSHand
    /// count for the row is above 1.
    /// </summary>
    public GameObject[] missPn;
    public GameObject[] shandPn;

    public Text[] missText;
    public Image[] shandText;

    public Sprite smileIconRes;
    public Sprite sadIconRes;
    public Sprite grayIconRes;
    /// <summary>
    /// Per-seat icons that RESULT sets to the smile, gray or sad sprite according to the sign of
    /// that row's coins.
    /// </summary>
    public Image[] smileIcons;
    /// <summary>
    /// Per-seat image shown in RESULT only for seats flagged with salahSusun. Its sprite is picked
    /// by language in Start.
    /// </summary>
    public Image[] badImages;

    //[0] = user,[1][2][3] = AI1,2,3
    public int[,] winType = new int[,] {{-1,-1,-1 },
                                        {-1,-1,-1 },
                                        {-1,-1,-1 },
                                        {-1,-1,-1 }};

    /// <summary>
    /// These texts are shown only for the own seat in RESULT. total holds the sum of all three rows
    /// and is filled only when the front row, the last one, is shown. ALPHAINIT and FADEIN hide all
    /// four texts again.
    /// </summary>
    public Text frontTotal;
    public Text middleTotal;
    public Text backTotal;
    public Text total;

    /// <summary>
    /// Container for the round banner. The banner sprite is swapped and its Animation replayed at
    /// the start of each row.
    /// </summary>
    public GameObject roundParent;
    public Image    roundImg;

    public Sprite specialHandResCN;
    public Sprite missionCompleteResCN;
    public Image missionCompleteImage;

    public GameObject missionComplete;
    public GameObject missionCompleteBG;

    /// <summary>
    /// Per-seat coin effects. RESULT plays the gift or get effect only for seats other than 0.
    /// </summary>
    public RollingCoinAnimation[] coinAnimation;

    /// <summary>
    /// Start instantiates this prefab 52 times. Its first child must carry the Image that shows the
    /// card face or back.
    /// </summary>
    public GameObject resultAniCardPrefab;

    /// <summary>
    /// Per-seat state indexed by seat number (Players[i].Seat), not by slot in RoomScene.Players.
    /// It holds the 13 card objects, their sign strings, flip progress, flags and the per-row
    /// results written by the Set* methods.
    /// </summary>
    private CardRData[] cardRData= new CardRData[4];

    /// <summary>
    /// Assigned only in Start, so Instance is null until this component's Start has run.
    /// </summary>
    private static CardResultAni m_instance;
    public static CardResultAni Instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Current state of the FixedUpdate machine. The order is ALPHAINIT, FADEOFF, MOVE, OVERCARD,
    /// RESULT, RESULTTEXT, RESULTWAIT, then back to FADEOFF for the next row or on to FADEIN after
    /// the third. NORMAL has no case in the switch, so FixedUpdate does nothing while it is set.
    /// </summary>
    public CapsaUtilities.CARD_RESULT_ANI_TYPE cardAniType;
    /// <summary>
    /// Counts the seats that finished the current phase. MOVE compares it with userPlyMaxCnt and
    /// OVERCARD with userPlyMaxCnt - 1, and it returns to 0 at each phase change.
    /// </summary>
    private int userPlyCnt;
    /// <summary>
    /// Number of slots SetCardAniStart marked as playing. It is 0 until that method has run.
    /// </summary>
    private int userPlyMaxCnt;
    /// <summary>
    /// Row being revealed: 0 back, 1 middle, 2 front. RESULTWAIT raises it to 3 to end the reveal.
    /// </summary>
    private byte roundCount;
    /// <summary>
    /// FADEOFF uses this as a step counter rather than a colour. It holds ROUND_BACK while
    /// roundAlpha rises, then counts 1 to 11 as a pause before the cards appear.
    /// </summary>
    private byte roundColor;
    /// <summary>
    /// Time accumulator shared by all timed states. Each state zeroes it when it acts, and RESULT
    /// zeroes it before RESULTWAIT starts counting.
    /// </summary>
    private float aniTime;
    /// <summary>
    /// Raised in 0.2 steps by FADEOFF and lowered in 0.1 steps by OVERCARD, clamped at 0.
    /// </summary>
    private float roundAlpha;
    /// <summary>
    /// Guards the slide sound so it plays once per row. It is cleared in SetCardAniStart and before
    /// each following row.
    /// </summary>
    private bool movePlaySound;
    /// <summary>
    /// Guards the flip sound. Set when a card starts turning and cleared when a card finishes, so
    /// the next card can sound again.
    /// </summary>
    private bool overPlaySound;


    /// <summary>
    /// Five local positions per seat row. Slot 0 is where a row's cards start stacked, and slots 1
    /// to 4 are where the moving cards stop. Seat 0's slots are about 105 units apart and the other
    /// seats' slots about 78.
    /// </summary>
    private Vector3[,] cardVec3 = new Vector3[,]
        {{new Vector3(-212.0f,0.0f,0.0f),new Vector3(-106.0f,0.0f,0.0f),new Vector3(-1.0f,0.0f,0.0f),
            new Vector3(104.0f,0.0f,0.0f),new Vector3(210.0f,0.0f,0.0f),  },
        {new Vector3(-54.8f,-10.0f,0.0f),new Vector3(23.0f,-10.0f,0.0f),new Vector3(101.5f,-10.0f,0.0f),
            new Vector3(179.0f,-10.0f,0.0f),new Vector3(257.5f,-10.0f,0.0f),  },
        {new Vector3(-61.0f,-2.8f,0.0f),new Vector3(17.0f,-2.8f,0.0f),new Vector3(97.0f,-2.8f,0.0f),
            new Vector3(176.0f,-2.8f,0.0f),new Vector3(255.0f,-2.8f,0.0f),  },
        {new Vector3(-257.5f,-10.0f,0.0f),new Vector3(-179.0f,-10.0f,0.0f),new Vector3(-102.0f,-10.0f,0.0f),
            new Vector3(-24.3f,-10.0f,0.0f),new Vector3(53.4f,-10.0f,0.0f),   }};

    // Use this for initialization
    void Start () {

        // Start is where the singleton is set, the sprites are chosen by language and all card
        // objects are built. FixedUpdate reads cardRData entries that only exist after this has
        // run.
        m_instance = this;

        for (int i = 0;i < 4;i++)
        {
            // Only ID and EN get their own bad-image sprite. Any other language takes the default
            // branch, which also swaps in the CN bankrupt, shand and mission-complete sprites;
            // missionCompleteImage is therefore set once per seat, four times in all.
            switch(StringDataManager.ActiveLanguages)
            {
                case Languages.ID:
                    badImages[i].GetComponent<Image>().sprite = RoomScene.Instance.arrangeCard.badResID;
                    break;
                case Languages.EN:
                    badImages[i].GetComponent<Image>().sprite = RoomScene.Instance.arrangeCard.badResEN;
                    break;
                default:
                    badImages[i].GetComponent<Image>().sprite = RoomScene.Instance.arrangeCard.badResCN;
                    bankruptImg[i].GetComponent<Image>().sprite = bankruptRes;
                    shandPn[i].GetComponent<Image>().sprite = specialHandResCN;
                    missionCompleteImage.sprite = missionCompleteResCN;
                    break;
            }
            roundResult[i].SetActive(false);
            userCoinNOdds[i].text = string.Empty;

            // Builds the seat's 13 card objects up front. They are reused for every hand and are
            // never destroyed in this class.
            this.cardRData[i] = new CardRData();
            for (int j = 0; j < 13;j++)
            {
                cardRData[i].cardAniData[j] = new CardRoundAniData();
                cardRData[i].cardAniData[j].aniCardRoot = Instantiate(resultAniCardPrefab);
                // The prefab's first child must hold the Image. Root and image are toggled
                // separately everywhere below, so both must be active for a card to show.
                cardRData[i].cardAniData[j].aniCardImage = cardRData[i].cardAniData[j].aniCardRoot.transform.GetChild(0).GetComponent<Image>();

                //set parent
                cardRData[i].cardAniData[j].aniCardRoot.transform.SetParent(this.cardImgParent[i].transform, false);
                cardRData[i].cardAniData[j].aniCardRoot.name = "cardImg_" + i + "_" + j;

                //set off-screen position
                cardRData[i].cardAniData[j].aniCardRoot.transform.localPosition = new Vector3(-9999.0f, 0, 0);

                // Cards stay hidden until FADEOFF switches on the current row for each seat.
                cardRData[i].cardAniData[j].aniCardRoot.SetActive(false);
                cardRData[i].cardAniData[j].aniCardImage.gameObject.SetActive(false);
            }
        }

        // Loaded after the card objects are built. Example: a handCardSign naming the PlayingCards
        // member whose value is 5 shows cardImgSheet[5].
        this.cardImgSheet = Resources.LoadAll<Sprite>("Images/InRoom/CardImages/" + GlobalVariables.cardImageName);

        // The row and overall totals stay hidden until RESULT shows them for the own seat.
        this.frontTotal.gameObject.SetActive(false);
        this.middleTotal.gameObject.SetActive(false);
        this.backTotal.gameObject.SetActive(false);
        this.total.gameObject.SetActive(false);

    }

    /// <summary>
    /// Advances the reveal by at most one step per call. Timed states add Time.smoothDeltaTime to
    /// aniTime and act only once it reaches their threshold, then zero it, so a long frame never
    /// performs several steps in one call.
    /// </summary>
    private void FixedUpdate ()
    {
        switch (this.cardAniType)
        {
            // Runs for one call only. It prepares every valid seat's 13 cards for the first row,
            // starts the round banner and moves on to FADEOFF.
            case CapsaUtilities.CARD_RESULT_ANI_TYPE.ALPHAINIT:

                this.frontTotal.gameObject.SetActive(false);
                this.middleTotal.gameObject.SetActive(false);
                this.backTotal.gameObject.SetActive(false);
                this.total.gameObject.SetActive(false);

                for (int i = 0;i < 4;i++)
                {
                    // A seat is skipped unless SetCardAniStart marked its slot as playing and the
                    // slot holds a player ID other than -1. Every state below opens with this same
                    // test.
                    if (!this.cardRData[i].playingGame || RoomScene.Instance.Players[i].PlayerID == -1)
                        continue;

                    GameObject cardGroupObj = RoomScene.Instance.roomAnimation.getGroupObj(i);
                    // From here on, card data, cardVec3 and the per-seat UI arrays are addressed
                    // by the player's seat number.
                    int apiSeat = RoomScene.Instance.Players[i].Seat;

                    // The own seat is the one whose PlayerID matches
                    // ServerManager.Instance.PlayerData. The flag is recomputed every hand.
                    if (RoomScene.Instance.Players[i].PlayerID == ServerManager.Instance.PlayerData.PlayerID)
                    {
                        this.cardRData[apiSeat].me = true;
                    }
                    else
                    {
                        this.cardRData[apiSeat].me = false;
                    }

                    if (cardGroupObj != null)
                    {
                        for (int j = 0; j < 13; j++)
                        {
                            Image useImg = this.cardRData[apiSeat].cardAniData[j].aniCardImage;

                            // The own seat's cards are shown face up at the larger 101×141 size
                            // and never go through OVERCARD. Other seats get 76×106 card backs
                            // that OVERCARD turns over.
                            if (this.cardRData[apiSeat].me)
                            {
                                //card front
                                this.cardRData[apiSeat].cardAniData[j].aniCardRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(101f, 141f);
                                this.cardRData[apiSeat].cardAniData[j].aniCardImage.GetComponent<RectTransform>().sizeDelta = new Vector2(101f, 141f);

                                // Face sprites are skipped for salahSusun seats because FADEOFF
                                // never makes their cards visible.
                                if (!this.cardRData[apiSeat].salahSusun)
                                {
                                    // handCardSign is converted by name to a PlayingCards value,
                                    // and that value is the sheet index.
                                    int imgInt = (int)CapsaUtilities.GetEnumFromString(typeof(PlayingCards), this.cardRData[apiSeat].cardAniData[j].handCardSign);
                                    useImg.sprite = this.cardImgSheet[imgInt];
                                }
                                
                                if (this.cardRData[i].playingGame)
                                {
                                    this.roundParent.SetActive(true);
                                }
                            }
                            else
                            {
                                //card back
                                this.cardRData[apiSeat].cardAniData[j].aniCardRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(76f, 106f);
                                this.cardRData[apiSeat].cardAniData[j].aniCardImage.GetComponent<RectTransform>().sizeDelta = new Vector2(76f, 106f);

                                // The back sprite is loaded from Resources for each card. VIP
                                // rooms use a fixed back, and other rooms use the back that
                                // matches the card set name.
                                if (RoomScene.Instance.isVipRoom)
                                {
                                    useImg.sprite = Resources.Load<Sprite>("Images/InRoom/CardImages/vip_card_back");
                                }
                                else {
                                    useImg.sprite = Resources.Load<Sprite>("Images/InRoom/CardImages/" + GlobalVariables.cardImageName + "Back");
                                }                             
                            }

                            //set api seat card position
                            this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 0];

                            // All 13 cards start stacked at slot 0 of the seat's row. cardOver 0
                            // means the flip has not started.
                            this.cardRData[apiSeat].cardAniData[j].cardOver = 0;
                        }
                    }

                    // OVERCARD flips the back row first, from card 4 down to card 0.
                    this.cardRData[apiSeat].cardOverCnt = 4;
                    // Lets MOVE slide this seat's cards. MOVE clears the flag when the seat's last
                    // card arrives.
                    this.cardRData[apiSeat].aniPlay = true;
                }

                // Round banner for roundCount 0. The CN sprite list is used only for the CN
                // language.
                if(StringDataManager.ActiveLanguages == Languages.CN)
                {
                    this.roundImg.sprite = this.roundResCN_List[(int)this.roundCount];
                }
                else {
                    this.roundImg.sprite = this.roundResList[(int)this.roundCount];
                }              
                this.roundImg.GetComponent<Animation>().Play();

                // FADEOFF restarts from its first phase with roundAlpha at 0.
                this.roundColor = ROUND_BACK;
                this.roundAlpha = 0;
                this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.FADEOFF;
                break;

            // Waits on the banner before cards appear. Each 0.05 s step first raises roundAlpha by
            // 0.2 until it passes 1.0. Then roundColor counts from 1 up to 11, ten more steps or
            // about 0.5 s, and only then are the current row's cards shown and MOVE entered.
            case CapsaUtilities.CARD_RESULT_ANI_TYPE.FADEOFF:
                //0.05sec flash
                aniTime += Time.smoothDeltaTime;
                if (aniTime >= 0.05f)
                {
                    aniTime = 0.0f;

                    if (roundColor == ROUND_BACK)
                    {
                        roundAlpha += 0.2f;
                        if (roundAlpha > 1.0f)
                        {
                            roundAlpha = 1.0f;
                            roundColor = ROUND_MIDDLE;
                        }
                    }
                    else if (roundColor >= ROUND_MIDDLE && roundColor <= 10)
                    {
                        roundColor++;
                    }
                    else
                    {
                        // For each valid seat, only the current row's cards are switched on: 3 for
                        // the front row, 5 for the others. The rest are switched off, and
                        // salahSusun seats keep all 13 hidden.
                        for (int i = 0;i < 4;i++)
                        {
                            if (!this.cardRData[i].playingGame || RoomScene.Instance.Players[i].PlayerID == -1)
                                continue;

                            int apiSeat = RoomScene.Instance.Players[i].Seat;

                            if (!this.cardRData[apiSeat].salahSusun)
                            {
                                for (int j = 12; j >= 0; j--)
                                {
                                    switch (roundCount)
                                    {
                                        case ROUND_FRONT:
                                            {
                                                if (j >= 10)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.SetActive(true);
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardImage.gameObject.SetActive(true);
                                                }
                                                else
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.SetActive(false);
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardImage.gameObject.SetActive(false);
                                                }
                                            }
                                            break;
                                        case ROUND_MIDDLE:
                                            {
                                                if (j > 4 && j <= 9)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.SetActive(true);
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardImage.gameObject.SetActive(true);
                                                }
                                                else
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.SetActive(false);
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardImage.gameObject.SetActive(false);
                                                }
                                            }
                                            break;
                                        case ROUND_BACK:
                                            {
                                                if (j <= 4)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.SetActive(true);
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardImage.gameObject.SetActive(true);
                                                }
                                                else
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.SetActive(false);
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardImage.gameObject.SetActive(false);
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                            // Both assignments run once per valid seat inside the loop, so if no
                            // seat passes the skip test the state stays in FADEOFF.
                            this.userPlyCnt = 0;
                            this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.MOVE;
                        }
                    }
                }
                break;

            // Every 0.025 s step moves each moving card 0.5 units along its own x axis (Translate
            // defaults to local space) and snaps it back once it passes its target slot. A seat
            // finishes when the row's last target is reached, and OVERCARD starts once userPlyCnt
            // reaches userPlyMaxCnt.
            case CapsaUtilities.CARD_RESULT_ANI_TYPE.MOVE:
                aniTime += Time.smoothDeltaTime;
                if (aniTime >= 0.025f)
                {
                    aniTime = 0.0f;

                   // The slide sound plays on the first step of each row only. The flag is cleared
                   // again in RESULTWAIT.
                   if (!movePlaySound)
                    {
                        movePlaySound = !movePlaySound;
                        SoundManager.instance.Play(SoundManager.Channel.SFX2, "Card_User_Move");
                    }


                    for (int i = 0; i < 4; i++)
                    {
                        if (!this.cardRData[i].playingGame || RoomScene.Instance.Players[i].PlayerID == -1)
                            continue;

                        int apiSeat = RoomScene.Instance.Players[i].Seat;

                        // Seats whose cards have arrived have aniPlay cleared, so they drop out
                        // until the next phase sets it back.
                        if (!this.cardRData[apiSeat].aniPlay)
                            continue;

                        // A salahSusun seat has no visible cards to move, so it counts as finished
                        // on its first step.
                        if (this.cardRData[apiSeat].salahSusun)
                        {
                            this.cardRData[apiSeat].aniPlay = false;
                            this.userPlyCnt++;
                            if (this.userPlyCnt >= this.userPlyMaxCnt)
                            {
                                // aniPlay is restored for all four seats before leaving. The
                                // return ends this call, so no later seat moves in this step.
                                for (int j = 0; j < 4; j++)
                                {
                                    this.cardRData[j].aniPlay = true;
                                }
                                this.userPlyCnt = 0;
                                this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.OVERCARD;
                                return;
                            }
                        }
                        else {

                            switch (roundCount)
                            {
                                // Front row: cards 12, 11 and 10 start stacked at slot 1, as set
                                // by RESULTWAIT, and stop at slots 1, 2 and 3, so card 12 is
                                // snapped back on its first step. For seat 0 the row ends when
                                // card 10 passes x = 104.
                                case ROUND_FRONT:
                                    {
                                        for (int j = 12; j >= 10; j--)
                                        {
                                            this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.Translate(0.5f, 0.0f, 0.0f);

                                            if (j == 12)
                                            {
                                                // Translate moves the card first, then any overshoot
                                                // past the target x is snapped back, so a card that
                                                // has arrived stays put on every later step.
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 1].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 1];
                                                }
                                            }
                                            if (j == 11)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 2].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 2];
                                                }
                                            }
                                            if (j == 10)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 3].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 3];

                                                    // Card 10 is the last card of the front row to
                                                    // arrive, so its snap marks the seat as done.
                                                    this.cardRData[apiSeat].aniPlay = false;
                                                    this.userPlyCnt++;
                                                    if (this.userPlyCnt >= this.userPlyMaxCnt)
                                                    {
                                                        for (int k = 0; k < 4; k++)
                                                        {
                                                            this.cardRData[k].aniPlay = true;
                                                        }
                                                        this.userPlyCnt = 0;
                                                        this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.OVERCARD;
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // Middle row: cards 8 to 5 leave slot 0 and stop at slots 1 to 4.
                                // Card 9 is not moved and stays at slot 0, giving five cards
                                // across the row.
                                case ROUND_MIDDLE:
                                    {
                                        for (int j = 8; j >= 5; j--)
                                        {
                                            this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.Translate(0.5f, 0.0f, 0.0f);

                                            if (j == 8)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 1].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 1];
                                                }
                                            }
                                            if (j == 7)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 2].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 2];
                                                }
                                            }
                                            if (j == 6)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 3].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 3];
                                                }
                                            }
                                            if (j == 5)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 4].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 4];

                                                    // Card 5 has the farthest target, so its arrival
                                                    // completes the seat's middle row.
                                                    this.cardRData[apiSeat].aniPlay = false;
                                                    this.userPlyCnt++;
                                                    if (this.userPlyCnt >= this.userPlyMaxCnt)
                                                    {
                                                        for (int k = 0; k < 4; k++)
                                                        {
                                                            this.cardRData[k].aniPlay = true;
                                                        }
                                                        this.userPlyCnt = 0;
                                                        this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.OVERCARD;
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                // Back row: cards 3 to 0 fan out to slots 1 to 4 while card 4
                                // stays at slot 0. For seat 0 that spreads the cards from x = -212
                                // to x = 210.
                                case ROUND_BACK:
                                    {
                                        for (int j = 3; j >= 0; j--)
                                        {

                                            this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.Translate(0.5f, 0.0f, 0.0f);

                                            if (j == 3)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 1].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 1];
                                                }
                                            }
                                            if (j == 2)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 2].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 2];
                                                }
                                            }
                                            if (j == 1)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 3].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 3];
                                                }
                                            }
                                            if (j == 0)
                                            {
                                                if (this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition.x > this.cardVec3[apiSeat, 4].x)
                                                {
                                                    this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 4];
                                                    // Card 0 travels farthest, from slot 0 to slot 4, so
                                                    // the seat is done once it arrives.
                                                    this.cardRData[apiSeat].aniPlay = false;
                                                    this.userPlyCnt++;
                                                    if (this.userPlyCnt >= this.userPlyMaxCnt)
                                                    {
                                                        for (int k = 0; k < 4; k++)
                                                        {
                                                            this.cardRData[k].aniPlay = true;
                                                        }
                                                        this.userPlyCnt = 0;
                                                        this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.OVERCARD;
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                        }

                    }
                }
                break;
            // Every 0.01 s step advances one card per other seat, and the own seat is skipped.
            // cardOverCnt is the card being turned and cardOver its stage: 0 not started, 1
            // turning to edge-on, 2 turning to face-up, 3 done. Seats turn in parallel, one card
            // each at a time.
            case CapsaUtilities.CARD_RESULT_ANI_TYPE.OVERCARD:

                aniTime += Time.smoothDeltaTime;
                if (aniTime >= 0.01f)
                {
                    roundAlpha -= 0.1f;
                    if (roundAlpha <= 0.0f)
                    {
                        roundAlpha = 0.0f;
                    }

                    aniTime = 0.0f;

                    // Together with overPlaySound, this plays Card_Open for at most one card
                    // starting in a step, and not again until some card finishes its flip and
                    // clears the flag.
                    int playSoundCnt = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        if (!this.cardRData[i].playingGame || RoomScene.Instance.Players[i].PlayerID == -1)
                            continue;

                        int apiSeat = RoomScene.Instance.Players[i].Seat;

                        if (!this.cardRData[apiSeat].me)
                        {
                            // If the card at cardOverCnt is already at stage 3, the seat sits out
                            // this step.
                            if (this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].cardOver == 3)
                                continue;

                            // A salahSusun seat shows no cards, so it is marked done at once and
                            // counted.
                            if (this.cardRData[apiSeat].salahSusun)
                            {
                                this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].cardOver = 3;

                                this.userPlyCnt++;
                                // Only seats other than the own seat reach this counter. Example:
                                // with three playing seats, one of them the own seat,
                                // userPlyMaxCnt is 3 and two finished seats move on to RESULT.
                                if (this.userPlyCnt >= this.userPlyMaxCnt - 1)
                                {
                                    this.userPlyCnt = 0;
                                    this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.RESULT;
                                    return;
                                }
                            }
                            else {

                                RectTransform cardRect = this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].aniCardRoot.GetComponent<RectTransform>();
                                RectTransform imgRect = this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].aniCardImage.GetComponent<RectTransform>();

                                if (this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].cardOver == 0)
                                {
                                    this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].cardOver = 1;

                                    if (!this.overPlaySound && playSoundCnt == 0)
                                    {
                                        this.overPlaySound = !this.overPlaySound;
                                        SoundManager.instance.Play(SoundManager.Channel.SFX, "Card_Open");
                                    }
                                    playSoundCnt++;
                                }

                                if (this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].cardOver == 1)
                                {
                                    // Turns the card 15 degrees each step. Unity reports
                                    // eulerAngles.y in the range 0 to 360, so the readings go 345,
                                    // 330, …, 270, 255, and the first reading under 270 is snapped
                                    // to exactly 270, where the card is edge-on.
                                    cardRect.Rotate(Vector3.up, -15.0f);

                                    Debug.Log(cardRect.eulerAngles);

                                    if (cardRect.eulerAngles.y < 270.0f)
                                    {
                                        cardRect.eulerAngles = new Vector3(0.0f, 270.0f, 0.0f);
                                        this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].cardOver = 2;

                                        Image imgLorR = this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].aniCardImage.GetComponent<Image>();
                                        // The face sprite replaces the back while the card is
                                        // edge-on and has no visible width.
                                        imgLorR.sprite = this.cardImgSheet[(int)CapsaUtilities.GetEnumFromString(typeof(PlayingCards), this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].handCardSign)];

                                    }
                                }
                                else if (this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].cardOver == 2)
                                {
                                    // Turns back 15 degrees per step: 285, 300, …, 345, then about
                                    // 0 after a full turn. The first reading strictly between 0
                                    // and 90 is snapped to 0, which ends the flip.
                                    cardRect.Rotate(Vector3.up, 15.0f);

                                    Debug.Log(cardRect.eulerAngles);

                                    if (cardRect.eulerAngles.y > 0.0f)
                                    {
                                        if (cardRect.eulerAngles.y < 90.0f)
                                        {
                                            cardRect.eulerAngles = new Vector3(0.0f,0.0f,0.0f);
                                            this.cardRData[apiSeat].cardAniData[this.cardRData[apiSeat].cardOverCnt].cardOver = 3;
                                            // Clearing the flag lets the next card that starts
                                            // turning play the flip sound.
                                            this.overPlaySound = false;

                                            // Moves to the next lower card. Each case below checks
                                            // whether the index has left the row (below 10, 5 or
                                            // 0); if so it parks cardOverCnt at another index and
                                            // counts the seat as done.
                                            this.cardRData[apiSeat].cardOverCnt--;
                                            switch (roundCount)
                                            {
                                                case ROUND_FRONT:
                                                    {
                                                        if (this.cardRData[apiSeat].cardOverCnt < 10)
                                                        {
                                                            this.cardRData[apiSeat].cardOverCnt = 0;
                                                            this.userPlyCnt++;
                                                            if (this.userPlyCnt >= this.userPlyMaxCnt - 1)
                                                            {
                                                                this.userPlyCnt = 0;
                                                                this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.RESULT;
                                                                return;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case ROUND_MIDDLE:
                                                    {
                                                        if (this.cardRData[apiSeat].cardOverCnt < 5)
                                                        {
                                                            this.cardRData[apiSeat].cardOverCnt = 12;
                                                            this.userPlyCnt++;
                                                            if (this.userPlyCnt >= this.userPlyMaxCnt - 1)
                                                            {
                                                                this.userPlyCnt = 0;
                                                                this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.RESULT;
                                                                return;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case ROUND_BACK:
                                                    {
                                                        if (this.cardRData[apiSeat].cardOverCnt < 0)
                                                        {
                                                            this.cardRData[apiSeat].cardOverCnt = 9;
                                                            this.userPlyCnt++;
                                                            if (this.userPlyCnt >= this.userPlyMaxCnt - 1)
                                                            {
                                                                this.userPlyCnt = 0;
                                                                this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.RESULT;
                                                                return;
                                                            }
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;
            // Runs for one call. For every valid seat it fills the current row's result UI from
            // the data stored by the Set* methods, then moves to RESULTTEXT.
            case CapsaUtilities.CARD_RESULT_ANI_TYPE.RESULT:
                for (int i = 0; i < 4;i++)
                {
                    if (!this.cardRData[i].playingGame || RoomScene.Instance.Players[i].PlayerID == -1)
                        continue;

                    int apiSeat = RoomScene.Instance.Players[i].Seat;

                    this.roundResult[apiSeat].SetActive(true);

                    if (!this.cardRData[apiSeat].me)
                    {
                        // Only other seats are checked here. Code 2 shows that seat's own bankrupt
                        // image, code 3 shows seat 0's, and any other value shows nothing.
                        if (this.winType[apiSeat, this.roundCount] == 2)   //2 = Bankrup
                        {
                            this.bankruptImg[apiSeat].SetActive(true);
                        }else if(this.winType[apiSeat, this.roundCount] == 3)
                        {
                            //us
                            this.bankruptImg[0].SetActive(true);
                        }
                    }
                    
                    // A userMiss count of 3 shows the panel with the label x3. Counts of 0 or 1
                    // show no panel.
                    if (this.cardRData[apiSeat].userMiss[this.roundCount] > 1)
                    {
                        missPn[apiSeat].SetActive(true);
                        missText[apiSeat].text = "x" + this.cardRData[apiSeat].userMiss[this.roundCount];

                        PlayMissionInfo(missPn[apiSeat].transform);

                        // The mission-complete display appears only for the own seat, and only
                        // when it won coins in this row.
                        if (this.cardRData[apiSeat].userCoins[this.roundCount] > 0 && this.cardRData[apiSeat].me)
                        {
                            missionComplete.SetActive(true);
                            missionCompleteBG.SetActive(true);
                            SoundManager.instance.Play(SoundManager.Channel.SFX2, "mission_complete");
                        }
                    }
                    if (this.cardRData[apiSeat].userSHand[this.roundCount] > 1)
                    {
                        shandPn[apiSeat].SetActive(true);
                        // Example: a userSHand count of 4 picks multiResList[2] through
                        // GetMultiNumIndex, and SetNativeSize then sizes the image to that sprite.
                        shandText[apiSeat].sprite = this.multiResList[GetMultiNumIndex(this.cardRData[apiSeat].userSHand[this.roundCount])];
                        shandText[apiSeat].SetNativeSize();

                        PlayMissionInfo(shandPn[apiSeat].transform);
                    }

                    if (!this.cardRData[apiSeat].salahSusun)
                    {                       
                        badImages[apiSeat].gameObject.SetActive(false);
                    }
                    else
                    {
                        badImages[apiSeat].gameObject.SetActive(true);
                    }


                    // The sign of this row's coins picks the colour, icon and coin effect. {0:n0}
                    // adds group separators and no decimals, so 12345 reads +12,345 in a culture
                    // that groups with commas; a negative amount keeps its own minus sign.
                    if (this.cardRData[apiSeat].userCoins[this.roundCount] > 0)
                    {
                        if (apiSeat != 0)
                        {
                            coinAnimation[apiSeat].PlayGiftAnimation(apiSeat);
                        }

                        userCoinNOdds[apiSeat].color = Color.yellow;
                        string resultStr = CapsaUtilities.GetComboName(this.cardRData[apiSeat].userOdds[this.roundCount]);
                        resultStr += "<b>" + string.Format(" +{0:n0}", this.cardRData[apiSeat].userCoins[this.roundCount]) + "</b>";
                        userCoinNOdds[apiSeat].text = resultStr;
                        smileIcons[apiSeat].sprite = this.smileIconRes;
                    }
                    else if (this.cardRData[apiSeat].userCoins[this.roundCount] == 0)
                    {
                        userCoinNOdds[apiSeat].color = Color.white;
                        string resultStr = CapsaUtilities.GetComboName(this.cardRData[apiSeat].userOdds[this.roundCount]);
                        resultStr += " <b>0</b>";
                        userCoinNOdds[apiSeat].text = resultStr;
                        smileIcons[apiSeat].sprite = this.grayIconRes;
                    }
                    else {
                        if (apiSeat != 0)
                        {
                            coinAnimation[apiSeat].PlayGetAnimation(apiSeat);
                        }

                        userCoinNOdds[apiSeat].color = Color.red;
                        string resultStr = CapsaUtilities.GetComboName(this.cardRData[apiSeat].userOdds[this.roundCount]);
                        resultStr += "<b>" + string.Format(" {0:n0}", this.cardRData[apiSeat].userCoins[this.roundCount]) + "</b>";
                        userCoinNOdds[apiSeat].text = resultStr;
                        smileIcons[apiSeat].sprite = this.sadIconRes;
                    }

                    switch (roundCount)
                    {
                        // Only the own seat updates the row totals. At the front row, which comes
                        // last, total also adds all three rows: back 10, middle -4 and front 6
                        // give 12, shown yellow with a plus sign.
                        case ROUND_FRONT:
                            {
                                if (this.cardRData[apiSeat].me)
                                {
                                    this.frontTotal.gameObject.SetActive(true);

                                    long tCoin = this.cardRData[apiSeat].userCoins[this.roundCount];
                                    this.frontTotal.text = StringDataManager.GetString("INROOM", "FRONT") + " ";

                                    if (tCoin > 0)
                                    {
                                        this.frontTotal.color = Color.yellow;
                                        this.frontTotal.text += SetBoldString("+" + CapsaUtilities.ConvertDisplayNumber(tCoin));
                                    }
                                    else if (tCoin == 0)
                                    {
                                        this.frontTotal.color = Color.white;
                                        this.frontTotal.text += SetBoldString(CapsaUtilities.ConvertDisplayNumber(tCoin));
                                    }
                                    else
                                    {
                                        this.frontTotal.color = Color.red;
                                        this.frontTotal.text += SetBoldString("-" + CapsaUtilities.ConvertDisplayNumber(tCoin));
                                    }

                                    int myTotal = this.cardRData[apiSeat].userCoins[2] + this.cardRData[apiSeat].userCoins[1] + this.cardRData[apiSeat].userCoins[0];

                                    this.total.gameObject.SetActive(true);
                                    if (myTotal > 0)
                                    {
                                        this.total.color = Color.yellow;
                                        this.total.text = SetBoldString("+" + CapsaUtilities.ConvertDisplayNumber(myTotal));
                                    }
                                    else if (myTotal == 0)
                                    {
                                        this.total.color = Color.white;
                                        this.total.text = SetBoldString(CapsaUtilities.ConvertDisplayNumber(myTotal));
                                    }
                                    else
                                    {
                                        this.total.color = Color.red;
                                        this.total.text = SetBoldString("-" + CapsaUtilities.ConvertDisplayNumber(myTotal));
                                    }
                                }
                            }
                            break;
                        case ROUND_MIDDLE:
                            {
                                if (this.cardRData[apiSeat].me)
                                {
                                    this.middleTotal.gameObject.SetActive(true);

                                    long tCoin = this.cardRData[apiSeat].userCoins[this.roundCount];
                                    this.middleTotal.text = StringDataManager.GetString("INROOM", "MIDDLE") + " ";

                                    if (tCoin > 0)
                                    {
                                        this.middleTotal.color = Color.yellow;
                                        this.middleTotal.text += SetBoldString("+" + CapsaUtilities.ConvertDisplayNumber(tCoin));
                                    }
                                    else if (tCoin == 0)
                                    {
                                        this.middleTotal.color = Color.white;
                                        this.middleTotal.text += SetBoldString(CapsaUtilities.ConvertDisplayNumber(tCoin));
                                    }
                                    else
                                    {
                                        this.middleTotal.color = Color.red;
                                        this.middleTotal.text += SetBoldString("-" + CapsaUtilities.ConvertDisplayNumber(tCoin));
                                    }
                                }
                            }
                            break;
                        case ROUND_BACK:
                            {
                                if (this.cardRData[apiSeat].me)
                                {
                                    this.backTotal.gameObject.SetActive(true);

                                    this.backTotal.text = StringDataManager.GetString("INROOM", "BACK") + " ";
                                    long tCoin = this.cardRData[apiSeat].userCoins[this.roundCount];
                                    if (tCoin > 0)
                                    {
                                        this.backTotal.gameObject.SetActive(true);
                                        this.backTotal.color = Color.yellow;
                                        this.backTotal.text += SetBoldString("+" + CapsaUtilities.ConvertDisplayNumber(tCoin));
                                    }
                                    else if (this.cardRData[apiSeat].userCoins[this.roundCount] == 0)
                                    {
                                        this.backTotal.gameObject.SetActive(true);
                                        this.backTotal.color = Color.white;
                                        this.backTotal.text += SetBoldString(CapsaUtilities.ConvertDisplayNumber(tCoin));
                                    }
                                    else
                                    {
                                        this.backTotal.color = Color.red;
                                        this.backTotal.text += SetBoldString("-" + CapsaUtilities.ConvertDisplayNumber(tCoin));
                                    }
                                }
                            }
                            break;
                    }
                    
                    // The voice clip name joins the gender as an integer and the combo name. For
                    // gender value 1 it reads combo_1_ followed by the name from GetComboName.
                    if (this.cardRData[apiSeat].me)
                    {
                        //our voice
                        SoundManager.instance.Play(SoundManager.Channel.VOICE, 
                            "combo_" + (int)ServerManager.Instance.PlayerData.Gender + "_" +
                            CapsaUtilities.GetComboName(this.cardRData[apiSeat].userOdds[this.roundCount]));
                    }

                }
                // aniTime starts from 0 so RESULTWAIT counts a full 3 seconds.
                this.aniTime = 0.0f;
                this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.RESULTTEXT;
                break;
            case CapsaUtilities.CARD_RESULT_ANI_TYPE.RESULTTEXT:
                for (int i = 0; i < 4; i++)
                {
                    if (!this.cardRData[i].playingGame || RoomScene.Instance.Players[i].PlayerID == -1)
                        continue;
                }
                // RESULTTEXT moves straight on to RESULTWAIT within the same call.
                this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.RESULTWAIT;
                break;
            // Holds the results for 3 s, then advances roundCount and resets each valid seat for
            // the next row. Sprites return to their starting faces, cards are hidden and flip
            // stages cleared. The banner then restarts through FADEOFF, or FADEIN follows the
            // third row.
            case CapsaUtilities.CARD_RESULT_ANI_TYPE.RESULTWAIT:
                this.aniTime += Time.smoothDeltaTime;
                if (this.aniTime >= 3.0f)
                {
                    this.aniTime = 0.0f;
                    this.roundCount++;
                    this.userPlyCnt = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        if (!this.cardRData[i].playingGame || RoomScene.Instance.Players[i].PlayerID == -1)
                            continue;

                        int apiSeat = RoomScene.Instance.Players[i].Seat;

                        for (int j = 0; j < 13; j++)
                        {
                            // Other seats' cards were turned face up in OVERCARD, so their back
                            // sprite is restored here. The own seat gets its face sprites again.
                            Image useImg = this.cardRData[apiSeat].cardAniData[j].aniCardImage.GetComponent<Image>();

                            if (this.cardRData[apiSeat].me)
                            {
                                if (!this.cardRData[apiSeat].salahSusun)
                                {
                                    useImg.sprite = this.cardImgSheet[(int)CapsaUtilities.GetEnumFromString(typeof(PlayingCards), this.cardRData[apiSeat].cardAniData[j].handCardSign)];
                                }
                            }
                            else
                            {
                                if (RoomScene.Instance.isVipRoom)
                                {
                                    useImg.sprite = Resources.Load<Sprite>("Images/InRoom/CardImages/vip_card_back");
                                }
                                else {
                                    useImg.sprite = Resources.Load<Sprite>("Images/InRoom/CardImages/" + GlobalVariables.cardImageName + "Back");
                                }
                                
                            }

                            // Removes any tint from the card image before the next row.
                            useImg.color = Color.white;

                            this.cardRData[apiSeat].cardAniData[j].aniCardRoot.SetActive(false);
                            this.cardRData[apiSeat].cardAniData[j].aniCardImage.gameObject.SetActive(false);
                            this.cardRData[apiSeat].cardAniData[j].cardOver = 0;
                            // roundCount has already been raised, so this sets up the next row.
                            // The middle row starts turning at 10 with cards stacked at slot 0,
                            // and the front row at 12 with cards stacked at slot 1. No case
                            // matches 3.
                            if (!this.cardRData[apiSeat].salahSusun)
                            {
                                switch (roundCount)
                                {
                                    case ROUND_FRONT:
                                        this.cardRData[apiSeat].cardOverCnt = 12;
                                        this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 1];
                                        break;
                                    case ROUND_MIDDLE:
                                        this.cardRData[apiSeat].cardOverCnt = 10;
                                        this.cardRData[apiSeat].cardAniData[j].aniCardRoot.transform.localPosition = this.cardVec3[apiSeat, 0];
                                        break;
                                }
                            }
                        }

                        // Lets MOVE slide this seat again and hides the previous row's result
                        // panels.
                        this.cardRData[apiSeat].aniPlay = true;
                        this.roundResult[apiSeat].SetActive(false);
                        this.bankruptImg[apiSeat].SetActive(false);
                        this.missPn[apiSeat].SetActive(false);
                        this.shandPn[apiSeat].SetActive(false);

                    }

                    // Three rows are done once roundCount reaches 3.
                    if (roundCount == 3)
                    {
                        this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.FADEIN;
                    }
                    else
                    {
                        // The sound guards and the mission display are reset so the next row
                        // starts clean.
                        this.overPlaySound = false;
                        this.movePlaySound = false;
                        this.missionComplete.SetActive(false);
                        this.missionCompleteBG.SetActive(false);

                        this.roundParent.SetActive(true);

                        if (StringDataManager.ActiveLanguages == Languages.CN)
                        {
                            this.roundImg.sprite = this.roundResCN_List[(int)this.roundCount];
                        }
                        else {
                            this.roundImg.sprite = this.roundResList[(int)this.roundCount];
                        }
                        this.roundImg.GetComponent<Animation>().Play();

                        this.roundColor = ROUND_BACK;
                        this.roundAlpha = 0;
                        this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.FADEOFF;
                    }

                }
                break;
            // Hides the totals and banner on every call and waits 1 s. It then starts the result
            // popup's drop animation if the popup exists, clears the room and returns to NORMAL
            // through AllClear.
            case CapsaUtilities.CARD_RESULT_ANI_TYPE.FADEIN:

                this.frontTotal.gameObject.SetActive(false);
                this.middleTotal.gameObject.SetActive(false);
                this.backTotal.gameObject.SetActive(false);
                this.total.gameObject.SetActive(false);

                this.roundParent.SetActive(false);
                this.aniTime += Time.smoothDeltaTime;
                if (this.aniTime >= 1.0f)
                {
                    this.aniTime = 0.0f;
                    ResultSusunPopup popup = RoomScene.Instance.resultPopup;
                    if (popup != null)
                    {
                        popup.StartRstDropAni(0.1f);
                    }

                    RoomScene.Instance.ClearRoom();

                    this.AllClear();
                    this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.NORMAL;
                }
                break;
        }
    }

    /// <summary>
    /// Maps a shand multiplier to its sprite in multiResList: 2→0, 3→1, 4→2, 5→3, 6→4, 8→5, 10→6.
    /// Any other value, such as 7, 9 or anything above 10, returns 7.
    /// </summary>
    public int GetMultiNumIndex(int multiNum)
    {
        if (multiNum == 2)
        {
            return 0;
        }
        else if (multiNum == 3)
        {
            return 1;
        }
        else if (multiNum == 4)
        {
            return 2;
        }
        else if (multiNum == 5)
        {
            return 3;
        }
        else if (multiNum == 6)
        {
            return 4;
        }
        else if (multiNum == 8)
        {
            return 5;
        }
        else if (multiNum == 10)
        {
            return 6;
        }
        else {
            return 7;
        }
    }

    /// <summary>
    /// Wraps the text in rich-text bold tags, which the Text components render as bold when rich
    /// text is enabled.
    /// </summary>
    private string SetBoldString(string str) {

        return "<b>"+str+"</b>";
    }

    /// <summary>
    /// Entry point for the reveal. It hides the room's sort button, countdown and wait panel,
    /// resets the per-hand counters and flags, marks the taking-part slots and sets ALPHAINIT so
    /// the next FixedUpdate begins. Card signs, coins, odds and the other Set* data are not touched
    /// here.
    /// </summary>
    public void SetCardAniStart()
    {
        RoomScene.Instance.backBG.gameObject.SetActive(false);
        RoomScene.Instance.reSortBtn.SetActive(false);
        RoomScene.Instance.SetActiveCountdown(false);
        RoomScene.Instance.SetActiveWaitPanel(false);

        this.aniTime = 0.0f;
        this.userPlyCnt = 0;
        this.userPlyMaxCnt = 0;
        this.overPlaySound = false;
        this.movePlaySound = false;
        for (int i = 0; i < 4;i++)
        {
            this.cardRData[i].me = false;
            this.cardRData[i].playingGame = false;
            this.cardRData[i].aniPlay = true;
            // Row 0, the back row, goes first. Setting this inside the loop has the same effect as
            // setting it once.
            this.roundCount = 0;
            this.cardRData[i].alpha = 1.0f;
            this.cardRData[i].cardOverCnt = 0;

            this.roundResult[i].SetActive(false);
            this.bankruptImg[i].SetActive(false);
            this.missPn[i].SetActive(false);
            this.shandPn[i].SetActive(false);

            this.userCoinNOdds[i].text = string.Empty;

            // A slot takes part only if it is occupied, has a card group object, has a
            // non-negative player ID and is not waiting. Each such slot adds one to userPlyMaxCnt,
            // and backBG is switched back on if at least one slot qualifies.
            if(!RoomScene.Instance.Players[i].IsEmpty && RoomScene.Instance.roomAnimation.getGroupObj(i) != null &&
                RoomScene.Instance.Players[i].PlayerID >= 0 && !RoomScene.Instance.Players[i].IsWaiting)
            {
                RoomScene.Instance.backBG.gameObject.SetActive(true);
                this.cardRData[i].playingGame = true;
                this.userPlyMaxCnt++;
            }

            for (int j = 0; j < 13; j++)
            {
                // Removes any tint left on all 13 card images of every seat.
                Image useImg = this.cardRData[i].cardAniData[j].aniCardImage.GetComponent<Image>();
                useImg.color = Color.white;
            }
        }

        this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.ALPHAINIT;
    }

    /// <summary>
    /// Clears every seat's salahSusun flag and all 13 card sign strings. SetCardSignString and
    /// SetRoundSalah fill them again.
    /// </summary>
    public void ClearAllCardSign()
    {
        for (int i = 0;i < 4;i++)
        {
            this.cardRData[i].salahSusun = false;
            for (int j = 0;j< 13;j++)
            {
                this.cardRData[i].cardAniData[j].handCardSign = string.Empty;
            }
        }
    }

    /// <summary>
    /// Finds the slot whose player has pId, then writes the sign into that player's seat at card
    /// index pos (0–4 back row, 5–9 middle, 10–12 front). If no slot matches, the search loop ends
    /// with apiSeat at 4, and the Set* methods below search the same way.
    /// </summary>
    public void SetCardSignString(int pId,int pos,string cardSign)
    {
        int apiSeat = 0;
        for (apiSeat = 0;apiSeat < 4;apiSeat++)
        {
            if (RoomScene.Instance.Players[apiSeat].PlayerID == pId)
                break;
        }


        // Data is stored by the player's seat number, not by the slot index the search returned.
        int seatPos = RoomScene.Instance.Players[apiSeat].Seat;
        this.cardRData[seatPos].cardAniData[pos].handCardSign = cardSign;
    }

    //[0] = back, [1] = middle, [2] = front
    public void SetRoundUserCoin(int pId,int[] coin)
    {
        int apiSeat = 0;
        for (apiSeat = 0; apiSeat < 4; apiSeat++)
        {
            if (RoomScene.Instance.Players[apiSeat].PlayerID == pId)
                break;
        }

        int seatPos = RoomScene.Instance.Players[apiSeat].Seat;
        // The incoming order is reversed. coin[0] goes to userCoins[2], which is read for the
        // front row, and coin[2] to userCoins[0], read for the back row: {5, -2, 7} shows 7 at
        // back, -2 at middle and 5 at front.
        this.cardRData[seatPos].userCoins[2] = coin[0];
        this.cardRData[seatPos].userCoins[1] = coin[1];
        this.cardRData[seatPos].userCoins[0] = coin[2];
    }

    public void SetRoundUserOdds(int pId,string comboName)
    {
        int apiSeat = 0;
        for (apiSeat = 0; apiSeat < 4; apiSeat++)
        {
            if (RoomScene.Instance.Players[apiSeat].PlayerID == pId)
                break;
        }

        int seatPos = RoomScene.Instance.Players[apiSeat].Seat;

        // Splits comboName into three numbers for back, middle and front, stored without reversal.
        // Length 4 splits 2+1+1 ("1023" → 10, 2, 3), length 5 splits 2+2+1 ("10112" → 10, 11, 2),
        // and any other length splits 1+1+rest ("123" → 1, 2, 3). int.Parse throws on text that is
        // not an integer.
        if (comboName.Length == 4)
        {
            this.cardRData[seatPos].userOdds[0] = int.Parse(comboName.Substring(0,2));
            this.cardRData[seatPos].userOdds[1] = int.Parse(comboName.Substring(2, 1));
            this.cardRData[seatPos].userOdds[2] = int.Parse(comboName.Substring(3));
        }else if(comboName.Length == 5)
        {
            this.cardRData[seatPos].userOdds[0] = int.Parse(comboName.Substring(0, 2));
            this.cardRData[seatPos].userOdds[1] = int.Parse(comboName.Substring(2, 2));
            this.cardRData[seatPos].userOdds[2] = int.Parse(comboName.Substring(4));
        }
        else {
            this.cardRData[seatPos].userOdds[0] = int.Parse(comboName.Substring(0, 1));
            this.cardRData[seatPos].userOdds[1] = int.Parse(comboName.Substring(1, 1));
            this.cardRData[seatPos].userOdds[2] = int.Parse(comboName.Substring(2));
        }
    }


    public void SetRoundSalah(int pId, bool salah)
    {
        int apiSeat = 0;
        for (apiSeat = 0; apiSeat < 4; apiSeat++)
        {
            if (RoomScene.Instance.Players[apiSeat].PlayerID == pId)
                break;
        }

        int seatPos = RoomScene.Instance.Players[apiSeat].Seat;

        // This flag decides whether the seat's cards are hidden and skipped by MOVE and OVERCARD,
        // and whether badImages shows in RESULT.
        this.cardRData[seatPos].salahSusun = salah;
    }

    public void SetRoundUserWinType(int pId, int[] winTypes)
    {
        int apiSeat = 0;
        for (apiSeat = 0; apiSeat < 4; apiSeat++)
        {
            if (RoomScene.Instance.Players[apiSeat].PlayerID == pId)
                break;
        }

        int seatPos = RoomScene.Instance.Players[apiSeat].Seat;

        // Reversed like the coins: winTypes[0] is stored for row 2 (front) and winTypes[2] for row
        // 0 (back).
        this.winType[seatPos, 2] = winTypes[0];
        this.winType[seatPos, 1] = winTypes[1];
        this.winType[seatPos, 0] = winTypes[2];
    }

    public void SetMissValue(int pId, int[] value)
    {
        int apiSeat = 0;
        for (apiSeat = 0; apiSeat < 4; apiSeat++)
        {
            if (RoomScene.Instance.Players[apiSeat].PlayerID == pId)
                break;
        }

        int seatPos = RoomScene.Instance.Players[apiSeat].Seat;

        // Reversed order: value[0] is read for the front row and value[2] for the back row. RESULT
        // shows the panel only for counts above 1.
        this.cardRData[seatPos].userMiss[2] = value[0];
        this.cardRData[seatPos].userMiss[1] = value[1];
        this.cardRData[seatPos].userMiss[0] = value[2];
    }

    public void SetSHandValue(int pId, int[] value)
    {
        int apiSeat = 0;
        for (apiSeat = 0; apiSeat < 4; apiSeat++)
        {
            if (RoomScene.Instance.Players[apiSeat].PlayerID == pId)
                break;
        }

        int seatPos = RoomScene.Instance.Players[apiSeat].Seat;

        // Reversed like SetMissValue. RESULT maps each count above 1 to a sprite through
        // GetMultiNumIndex.
        this.cardRData[seatPos].userSHand[2] = value[0];
        this.cardRData[seatPos].userSHand[1] = value[1];
        this.cardRData[seatPos].userSHand[0] = value[2];
    }

    /// <summary>
    /// Hides the mission display, the banner, every seat's result container and all 52 card
    /// objects, then sets NORMAL so FixedUpdate stops. Seat data, bankruptImg, missPn and shandPn
    /// are left as they are.
    /// </summary>
    public void AllClear()
    {
        this.missionComplete.SetActive(false);
        this.missionCompleteBG.SetActive(false);
        this.roundParent.SetActive(false);
        for (int i = 0; i < 4;i++)
        {
            this.roundResult[i].SetActive(false);

            for (int j = 0;j < 13;j++)
            {
                this.cardRData[i].cardAniData[j].aniCardRoot.SetActive(false);
                this.cardRData[i].cardAniData[j].aniCardImage.gameObject.SetActive(false);
            }
        }

        this.cardAniType = CapsaUtilities.CARD_RESULT_ANI_TYPE.NORMAL;
    }

    /// <summary>
    /// Pops a panel in: it starts at 30% scale and tweens to full size over 1 s with a DOTween
    /// OutBounce ease.
    /// </summary>
    private void PlayMissionInfo (Transform info)
    {
        info.transform.localScale = new Vector2(0.3f,0.3f);

        Sequence mySequesnce = DOTween.Sequence();

        TweenParams param = new TweenParams().SetEase(Ease.OutBounce);
        info.transform.DOScale(new Vector3(1.0f,1.0f,1.0f), 1.0f).SetAs(param);

        mySequesnce.Play();
    }
}
