/*
 * Runs the screen where the local player arranges 13 cards into a front group of 3 and middle and
 * back groups of 5, indexed 0, 1 and 2. A swap goes through a first tap, which zooms a card, and a
 * second tap, which tweens both cards to each other's spot. It then exchanges their parents and
 * group indices, re-evaluates each changed group as a Hand, and plays mission or combo effects.
 * CheckComboOrder requires back to beat middle and middle to beat front, and flags failures in
 * red. Many UI arrays are parallel by group index, so SwitchGroup and its helpers swap entries 1
 * and 2 of all of them together. Done and TimeOverPlayer sort each group by its best combo and
 * send the 13 cards, back group first, with the group ranks in a "GameReady" request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.CapsaSusun.States;
using DG.Tweening;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

public class ArrangeCard : MonoBehaviour
{
    /// <summary>
    /// SetComboIcon indexes this by hand rank minus one, so rank 1 uses element 0.
    /// </summary>
    public List<Sprite> comboIconList;

    /// <summary>
    /// Indexed by group; SwitchComboNameText swaps entries 1 and 2 whenever middle and back trade
    /// places.
    /// </summary>
    [SerializeField] private Text[] _comboNameText;

    [SerializeField] private Image[] comboNameIcons;

    /// <summary>
    /// The finger icons are flipped upside down and tinted red by CheckComboOrder when their row
    /// breaks the ordering.
    /// </summary>
    [SerializeField] private Image[] _comboFinger;

    [SerializeField] private Text[] missionNameText;

    [SerializeField] private Image[] missionIcons;

    public MissionInfoData missionData;

    /// <summary>
    /// Awake picks one of these by active language, and CN is used for any language other than ID
    /// and EN.
    /// </summary>
    public Sprite badResEN;
    public Sprite badResID;
    public Sprite badResCN;

    [SerializeField] private Image _badArrangeText;

    /// <summary>
    /// Parent transform per group; UpdateCardList rebuilds each group's list from its children, so
    /// list order follows sibling order.
    /// </summary>
    [SerializeField] private Transform[] _cardRoot;

    /// <summary>
    /// Enabled while a swap is being committed and cleared once no first card is pending.
    /// </summary>
    [SerializeField] private GameObject _blockRaycast;

    [SerializeField] private Animation[] comboEffectArr;

    [SerializeField] private Animation[] missionEffectArr;

    public Image[] bgArr;

    public Timer _timer;

    public Sprite midCard;

    public Sprite doneResCN;
    public Sprite doneONResCN;
    public Image doneButtonImage;
    public Image doneButtonOnImage;

    /// <summary>
    /// Capacities match the front, middle and back group sizes. SortArrangeDeck replaces these
    /// lists and SwitchGroup swaps entries 1 and 2.
    /// </summary>
    public List<CardObject>[] _cardGroup = new[]
    {
        new List<CardObject>(3),
        new List<CardObject>(5),
        new List<CardObject>(5)
    };

    /// <summary>
    /// True while a first card is selected, so the next StartClick completes a swap instead of
    /// starting one.
    /// </summary>
    private bool _pairClick = false;

    /// <summary>
    /// The mission type each group must reach; ShowMissionInfo puts a value only in the slot named
    /// by the mission's hand.
    /// </summary>
    private MissionType[] missionTypeArr = new MissionType[3] { MissionType.None, MissionType.None, MissionType.None };

    private CardObject _cardClickFirst = null;
    private int[] _comboScore = new int[3];
    /// <summary>
    /// Holds the value[0] of each group's Hand and is sent as UserDeckCombo.
    /// </summary>
    private int[] _comboRank = new int[3];
    /// <summary>
    /// Animator trigger hashes filled by SetHashId; toDefault returns a card from the zoomed pose.
    /// </summary>
    private int toDefault;
    private int zoom;
    private string missionName = string.Empty;
    private bool isMission = false;
    private Animator _animator;

    private Color _highlight = new Color(0.99f, 0.945f, 0.784f);

    /// <summary>
    /// Tween length in seconds; StartClick waits 1.5 times this (0.375 s) before committing the
    /// swap.
    /// </summary>
    private float _moveDuration = 0.25f;

    private Color redColor = new Color(0.7f, 0.05f, 0.05f);
    private Color grayColor = new Color(0.17f, 0.17f, 0.17f);

    public SwitchRow switchRow;

    private void Awake()
    {
        // With multi-touch off, Unity reports only one touch at a time, so a second finger cannot
        // start a parallel selection.
        Input.multiTouchEnabled = false;
        SetHashId();
        _animator = GetComponent<Animator>();
        if (StringDataManager.ActiveLanguages == Languages.ID)
        {
            _badArrangeText.sprite = badResID;
        }
        else if (StringDataManager.ActiveLanguages == Languages.EN)
        {
            _badArrangeText.sprite = badResEN;
        }
        else
        {
            // Only the fallback branch also replaces the done button sprites.
            _badArrangeText.sprite = badResCN;
            doneButtonImage.sprite = doneResCN;
            doneButtonOnImage.sprite = doneONResCN;
        }
        missionData = new MissionInfoData(0, 2);
    }

    #region visibilty

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        // Groups are emptied here so cards can be added afresh through RegisterCard each time the
        // screen opens.
        foreach (List<CardObject> cardObjects in _cardGroup)
        {
            cardObjects.Clear();
        }
        RoomScene.Instance.arrangeDone = false;
        _pairClick = false;
        _timer.InitTime();
        RoomScene.Instance.timer.InitTime();
        PlayAnimation(true);
        _badArrangeText.gameObject.SetActive(false);
        // Seats 0 to 3. Every occupied seat that is not waiting is reset to not done, and seats
        // other than 0 get a random move animation.
        for (int i = 0; i < 4; i++)
        {
            if (!RoomScene.Instance.Players[i].IsEmpty && !RoomScene.Instance.Players[i].IsWaiting)
            {
                RoomScene.Instance.Players[i].IsDone = false;
                if (i != 0 && !RoomScene.Instance.Players[i].IsDone)
                {
                    RoomScene.Instance.roomAnimation.RandomMove(i);
                }
                RoomScene.Instance.Players[i].SetWaitingObject(true);
            }
        }
        SetMissionInfo(RoomScene.Instance.missionData);
        doneButtonOnImage.gameObject.SetActive(false);
    }
    #endregion
    #region TutorialSetting

    /// <summary>
    /// An empty mission name means no mission, and the method returns before any row text is
    /// touched. Otherwise, for example, arrangeName "Flush" with multiplier 2 becomes "Flush"
    /// followed by a bold, coloured "x2" in rich text.
    /// </summary>
    public void SetMissionInfo(MissionInfoData missionInfo)
    {
        missionData = missionInfo;
        if (missionData.name == string.Empty)
        {
            isMission = false;
            return;
        }
        isMission = true;
        missionName = missionData.arrangeName + " <color=#ffff00ff><b>x" + missionData.multiplier + "</b></color>";
        ShowMissionInfo();
    }

    private void ShowMissionInfo()
    {
        // Every row is blanked first, so the no-mission case leaves all three rows empty.
        for (int i = 0; i < 3; i++)
        {
            missionNameText[i].text = string.Empty;
            missionIcons[i].gameObject.SetActive(false);            
        }
        if (!isMission)
        {
            return;
        }
        // The hand is matched against localized labels: front goes to slot 0, middle to slot 1,
        // and any other value to slot 2. missionTypeArr is rewritten on each call from
        // missionData.
        if (missionData.hand == StringDataManager.GetString("INROOM", "FRONT HAND"))
        {
            missionNameText[0].text = missionName;
            missionIcons[0].gameObject.SetActive(true);
            missionNameText[1].text = string.Empty;
            missionIcons[1].gameObject.SetActive(false);
            missionNameText[2].text = string.Empty;
            missionIcons[2].gameObject.SetActive(false);
            missionTypeArr[0] = missionData.type;
            missionTypeArr[1] = MissionType.None;
            missionTypeArr[2] = MissionType.None;
        }
        else if (missionData.hand == StringDataManager.GetString("INROOM", "MIDDLE HAND"))
        {
            missionNameText[0].text = string.Empty;
            missionIcons[0].gameObject.SetActive(false);
            missionNameText[1].text = missionName;
            missionIcons[1].gameObject.SetActive(true);
            missionNameText[2].text = string.Empty;
            missionIcons[2].gameObject.SetActive(false);
            missionTypeArr[0] = MissionType.None;
            missionTypeArr[1] = missionData.type;
            missionTypeArr[2] = MissionType.None;
        }
        else
        {
            missionNameText[0].text = string.Empty;
            missionIcons[0].gameObject.SetActive(false);
            missionNameText[1].text = string.Empty;
            missionIcons[1].gameObject.SetActive(false);
            missionNameText[2].text = missionName;
            missionIcons[2].gameObject.SetActive(true);
            missionTypeArr[0] = MissionType.None;
            missionTypeArr[1] = MissionType.None;
            missionTypeArr[2] = missionData.type;
        }
    }
    #endregion
    private void SetHashId()
    {
        toDefault = Animator.StringToHash("normal");
        zoom = Animator.StringToHash("up");
    }

    /// <summary>
    /// The card's GroupIndex picks the list, so it must be 0, 1 or 2 before registration.
    /// </summary>
    public void RegisterCard(CardObject card)
    {
        _cardGroup[card.GroupIndex].Add(card);
    }

    /// <summary>
    /// First tap: marks the card and zooms it. Second tap: unzooms the first card and puts both
    /// above their neighbours with the first on top (64 over 63). It waits 0.2 s, tweens each card
    /// to the other's position, and waits for the tween before OnCardChanged commits the swap. It
    /// then restores order 62 and clears the selection.
    /// </summary>
    private IEnumerator StartClick(CardObject cardObject)
    {
        if (!_pairClick)
        {
            SwitchClickValue(cardObject, true);
            _cardClickFirst = cardObject;
            cardObject.animator.SetTrigger(zoom);
        }
        else
        {
            _cardClickFirst.animator.SetTrigger(toDefault);
            _blockRaycast.SetActive(true);
            cardObject.GetComponent<Canvas>().sortingOrder = 63;
            _cardClickFirst.GetComponent<Canvas>().sortingOrder = 64;
            yield return new WaitForSeconds(0.2f);
            MoveCard(cardObject.transform, _cardClickFirst.transform);
            MoveCard(_cardClickFirst.transform, cardObject.transform);
            yield return new WaitForSeconds(_moveDuration * 1.5f);
            OnCardChanged(_cardClickFirst, cardObject);
            cardObject.GetComponent<Canvas>().sortingOrder = 62;
            _cardClickFirst.GetComponent<Canvas>().sortingOrder = 62;
            // This clears _pairClick as well, so the next tap starts a new selection.
            SwitchClickValue(cardObject, false);
            _cardClickFirst.isClicked = false;
            _cardClickFirst = null;
            _blockRaycast.SetActive(false);
        }
    }

    private void SwitchClickValue(CardObject co, bool val)
    {
        co.isClicked = val;
        _pairClick = val;
    }

    public void MoveCard(Transform card, Transform target)
    {
        // The DOTween move runs on its own; callers that need it finished must wait _moveDuration
        // themselves.
        card.DOMove(target.position, _moveDuration);
    }

    public void OnCardChanged(CardObject cardFrom, CardObject cardTo)
    {
        //Set new value to view
        cardFrom.gameObject.SetActive(false);
        cardTo.gameObject.SetActive(false);
        cardFrom.gameObject.SetActive(true);
        cardTo.gameObject.SetActive(true);

        _blockRaycast.SetActive(true);
        // Only a swap across groups whitens both rows, since only that case re-evaluates combos
        // and reapplies highlights.
        if (cardFrom.GroupIndex != cardTo.GroupIndex)
        {
            CapsaUtilities.ColorCardList(_cardGroup[cardFrom.GroupIndex], Color.white);
            CapsaUtilities.ColorCardList(_cardGroup[cardTo.GroupIndex], Color.white);
        }

        EditCardList(cardFrom, cardTo);
        // When called from StartClick, _cardClickFirst is still set here, so the block stays on
        // until StartClick clears it.
        if (_cardClickFirst == null)
        {
            _blockRaycast.SetActive(false);
        }
        ShowMissionInfo();
        Debug.Log("cardFrom.GroupIndex: " + cardFrom.GroupIndex);
        Debug.Log("cardTo.GroupIndex: " + cardTo.GroupIndex);
        // After EditCardList, cardFrom.GroupIndex is the group it moved into. A mission effect
        // plays when the new hand matches that group's required type, other than None or Win.
        // Otherwise a combo effect plays for a rank value of 5 or more. Toggling the effect on,
        // off and on restarts it.
        var hand = new Hand(_cardGroup[cardFrom.GroupIndex]);
        if (hand.missionType == missionTypeArr[cardFrom.GroupIndex] && hand.missionType != MissionType.None && hand.missionType != MissionType.Win)
        {
            missionEffectArr[cardFrom.GroupIndex].gameObject.SetActive(true);
            missionEffectArr[cardFrom.GroupIndex].gameObject.SetActive(false);
            missionEffectArr[cardFrom.GroupIndex].gameObject.SetActive(true);
            SoundManager.instance.Play(SoundManager.Channel.SFX, "combo");
        }
        else if (hand.value[0] >= 5)
        {
            comboEffectArr[cardFrom.GroupIndex].gameObject.SetActive(true);
            comboEffectArr[cardFrom.GroupIndex].gameObject.SetActive(false);
            comboEffectArr[cardFrom.GroupIndex].gameObject.SetActive(true);
            SoundManager.instance.Play(SoundManager.Channel.SFX, "combo");
        }

        // When both cards share a group, this checks the same row a second time.
        var hand2 = new Hand(_cardGroup[cardTo.GroupIndex]);
        if (hand2.missionType == missionTypeArr[cardTo.GroupIndex] && hand2.missionType != MissionType.None && hand2.missionType != MissionType.Win)
        {
            missionEffectArr[cardTo.GroupIndex].gameObject.SetActive(true);
            missionEffectArr[cardTo.GroupIndex].gameObject.SetActive(false);
            missionEffectArr[cardTo.GroupIndex].gameObject.SetActive(true);

            SoundManager.instance.Play(SoundManager.Channel.SFX, "combo");
        }
        else if (hand2.value[0] >= 5)
        {
            comboEffectArr[cardTo.GroupIndex].gameObject.SetActive(true);
            comboEffectArr[cardTo.GroupIndex].gameObject.SetActive(false);
            comboEffectArr[cardTo.GroupIndex].gameObject.SetActive(true);

            SoundManager.instance.Play(SoundManager.Channel.SFX, "combo");
        }
    }

    /// <summary>
    /// Resets every card to white, then SetCombo re-highlights each group's combo cards; the row
    /// order is not rechecked here.
    /// </summary>
    public void SetCardColorChange()
    {
        CapsaUtilities.ColorCardList(_cardGroup[0], Color.white);
        CapsaUtilities.ColorCardList(_cardGroup[1], Color.white);
        CapsaUtilities.ColorCardList(_cardGroup[2], Color.white);
        SetCombo(0);
        SetCombo(1);
        SetCombo(2);
    }

    /// <summary>
    /// Cancels a pending first selection without swapping anything.
    /// </summary>
    public void CheckActiveClick()
    {
        //check if pairs is clicked
        if (_cardClickFirst != null)
        {
            SwitchClickValue(_cardClickFirst, false);
            _cardClickFirst.animator.SetTrigger(toDefault);
            _cardClickFirst = null;
        }
    }

    #region SwitchLogic

    /// <summary>
    /// Row indices are read before anything moves. Reparenting runs first, then GroupIndex values
    /// are exchanged, and CheckCombo reads the new values.
    /// </summary>
    private void EditCardList(CardObject cardFrom, CardObject cardTo)
    {
        //Find the next index from current postion card
        int toIndex = cardTo.RowIndex;
        int fromIndex = cardFrom.RowIndex;
        SwitchGameObject(cardFrom, cardTo, toIndex, fromIndex);
        SwitchGroupList(cardFrom, cardTo, toIndex, fromIndex);
        CheckCombo(cardFrom, cardTo);
    }

    /// <summary>
    /// Each card takes the other's parent and sibling index, so the two cards trade visual slots;
    /// UpdateCardList then refreshes the lists from the hierarchy.
    /// </summary>
    private void SwitchGameObject(CardObject cardFrom, CardObject cardTo, int toIndex, int fromIndex)
    {
        Transform prevRoot = cardFrom.transform.parent;
        cardFrom.transform.SetParent(cardTo.transform.parent);
        cardFrom.transform.SetSiblingIndex(toIndex);
        cardTo.transform.SetParent(prevRoot);
        cardTo.transform.SetSiblingIndex(fromIndex);

        UpdateCardList();
    }

    /// <summary>
    /// The group's list is replaced by playerHand, and the root is emptied and refilled in list
    /// order. For groups 1 and 2 the moved cards are also removed from allPlayerCard, which
    /// SortArrangeDeck passes as the group's previous list.
    /// </summary>
    private void SwitchGameObject(List<CardObject> playerHand, int toGroup, List<CardObject> allPlayerCard)
    {
        _cardGroup[toGroup] = playerHand;
        _cardRoot[toGroup].DetachChildren();

        for (int j = 0; j < playerHand.Count; j++)
        {
            if (toGroup == 0)
            {
                playerHand[j].GroupIndex = toGroup;
                playerHand[j].transform.SetParent(_cardRoot[toGroup]);
            }
            else
            {
                playerHand[j].GroupIndex = toGroup;
                playerHand[j].transform.SetParent(_cardRoot[toGroup]);
                allPlayerCard.Remove(playerHand[j]);
            }
        }
    }

    /// <summary>
    /// Only GroupIndex values are exchanged; the index arguments are not read.
    /// </summary>
    private void SwitchGroupList(CardObject cardFrom, CardObject cardTo, int toIndex, int fromIndex)
    {
        int currentGroupIndex = cardFrom.GroupIndex;
        cardFrom.GroupIndex = cardTo.GroupIndex;
        cardTo.GroupIndex = currentGroupIndex;
    }
    #endregion

    /// <summary>
    /// Group indices are read after the swap. A swap inside one group re-evaluates nothing, while a
    /// swap across groups updates both groups and the row order.
    /// </summary>
    private void CheckCombo(CardObject cardFrom, CardObject cardTo)
    {
        int[] groupIndex = { cardFrom.GroupIndex, cardTo.GroupIndex };
        int countCheck = groupIndex[0] == groupIndex[1] ? 1 : 2;
        if (countCheck > 1)
        {
            for (int i = 0; i < countCheck; i++)
            {
                int index = groupIndex[i];
                SetCombo(index);
            }

            CheckComboOrder();
        }
    }

    public void CheckCombo()
    {
        for (int i = 0; i < 3; i++)
        {
            SetCombo(i);
        }

        CheckComboOrder();
    }

    /// <summary>
    /// Each call builds a Hand from the group's list, writes its display name and rank, highlights
    /// its candidate cards and reapplies mission info.
    /// </summary>
    private void SetCombo(int group)
    {
        Hand h = new Hand(_cardGroup[group]);
        _comboNameText[group].text = h.display();
        _comboRank[group] = h.value[0];
        CapsaUtilities.ColorCardList(h.candidate(), _highlight);
        SetComboIcon(group, h);
        ShowMissionInfo();
    }

    private void SetComboIcon(int index, Hand hd)
    {
        // With hand value 3 the icon is comboIconList[2]; with value 0 the previous sprite stays,
        // but it is still resized.
        if (hd.value[0] > 0)
        {
            comboNameIcons[index].sprite = comboIconList[hd.value[0] - 1];
        }
        comboNameIcons[index].SetNativeSize();
    }

    /// <summary>
    /// compareTo must return 1 for a check to pass, so ties fail. The middle row's finger and
    /// background take the result of the second check. If back beats middle but middle does not
    /// beat front, row 1 ends red. doneAll starts at 1 and gains 1 per passing check, so only 3
    /// hides the bad-arrangement text.
    /// </summary>
    private void CheckComboOrder()
    {
        Hand frontHand = new Hand(_cardGroup[0]);
        Hand midHand = new Hand(_cardGroup[1]);
        Hand backHand = new Hand(_cardGroup[2]);
        int doneAll = 1;
        if (backHand.compareTo(midHand) != 1)
        {
            _comboFinger[1].transform.localScale = new Vector3(0.8f, -0.8f, 1);
            ChangeImageColor(_comboFinger[1], 241, 0, 000);
            _comboFinger[2].transform.localScale = new Vector3(0.8f, -0.8f, 1);
            ChangeImageColor(_comboFinger[2], 241, 0, 000);
            bgArr[1].color = redColor;
            bgArr[2].color = redColor;
        }
        else
        {
            _comboFinger[1].transform.localScale = new Vector3(0.8f, 0.8f, 1);
            ChangeImageColor(_comboFinger[1], 255, 255, 255);
            _comboFinger[2].transform.localScale = new Vector3(0.8f, 0.8f, 1);
            ChangeImageColor(_comboFinger[2], 255, 255, 255);
            doneAll++;
            bgArr[1].color = grayColor;
            bgArr[2].color = grayColor;
        }

        if (midHand.compareTo(frontHand) != 1)
        {
            _comboFinger[0].transform.localScale = new Vector3(0.8f, -0.8f, 1);
            ChangeImageColor(_comboFinger[0], 241, 0, 000);
            _comboFinger[1].transform.localScale = new Vector3(0.8f, -0.8f, 1);
            ChangeImageColor(_comboFinger[1], 241, 0, 000);
            bgArr[0].color = redColor;
            bgArr[1].color = redColor;
        }
        else
        {
            _comboFinger[0].transform.localScale = new Vector3(0.8f, 0.8f, 1);
            ChangeImageColor(_comboFinger[0], 255, 255, 255);
            _comboFinger[1].transform.localScale = new Vector3(0.8f, 0.8f, 1);
            ChangeImageColor(_comboFinger[1], 255, 255, 255);
            doneAll++;
            bgArr[0].color = grayColor;
            bgArr[1].color = grayColor;
        }
        if (doneAll == 3)
        {
            _badArrangeText.gameObject.SetActive(false);
        }
        else
        {
            _badArrangeText.gameObject.SetActive(true);
        }
    }

    private void UpdateCardList()
    {
        for (int i = 0; i < _cardGroup.Length; i++)
        {
            // This overload fills the caller's list in place, so the lists held in _cardGroup are
            // updated without being replaced.
            _cardRoot[i].GetComponentsInChildren(_cardGroup[i]);
        }
    }

    private void ChangeImageColor(Image img, byte red, byte green, byte blue)
    {
        // Byte channels are scaled to 0 to 1, so 241 becomes about 0.945.
        img.color = new Color(red / 255.0f, green / 255.0f, blue / 255.0f);
    }

    /// <summary>
    /// Groups 1 and 2 must each hold 5 cards, because every index 0 to 4 is reassigned. The text
    /// shown here is a placeholder state that CheckComboOrder then settles. Ranks and UI arrays are
    /// swapped so that row-indexed lookups keep pairing each list with its own panels.
    /// </summary>
    public void SwitchGroup()
    {
        _badArrangeText.gameObject.SetActive(true);
        List<CardObject> place = _cardGroup[1];
        _cardGroup[1] = _cardGroup[2];
        _cardGroup[2] = place;
        for (int i = 1; i < 3; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                _cardGroup[i][j].GroupIndex = i;
            }
        }

        SwitchComboNameText();
        SwitchFingerIcon();
        ShowMissionInfo();

        int tempScore = _comboScore[1];
        _comboScore[1] = _comboScore[2];
        _comboScore[2] = tempScore;
        int tempRank = _comboRank[1];
        _comboRank[1] = _comboRank[2];
        _comboRank[2] = tempRank;
        CheckComboOrder();
        SwitchRoot();
        if (_cardClickFirst != null)
        {
            SwitchClickValue(_cardClickFirst, false);
            _cardClickFirst.ToogleGlow(false);
            _cardClickFirst = null;
        }
    }

    private void SwitchRoot()
    {
        // The panels above the two roots trade display order first, while _cardRoot still holds
        // the old references, and then the references are swapped.
        _cardRoot[1].parent.parent.SetSiblingIndex(2);
        _cardRoot[2].parent.parent.SetSiblingIndex(1);
        SwitchCardRoot();
    }

    /// <summary>
    /// For each group, the first finder that returns a non-null result wins, checked from straight
    /// flush down to pair. The last sub-list of that result becomes the group's new list. With no
    /// combo, the group's highest 3 or 5 cards form it. Nothing is reparented while the screen is
    /// inactive.
    /// </summary>
    private void SortArrangeDeck()
    {
        for (int i = 0; i < 3; i++)
        {
            List<List<CardObject>> outList = null;
            if ((outList = CapsaUtilities.GetStraightFlushList(_cardGroup[i])) != null)    //StraightFlush
            {
            }
            else if ((outList = CapsaUtilities.GetFourOfAKindList(_cardGroup[i])) != null)  //FourOfAKind
            {
            }
            else if ((outList = CapsaUtilities.GetFullHouses(_cardGroup[i], false)) != null)             //FullHouses
            {
            }
            else if ((outList = CapsaUtilities.GetFlushList(_cardGroup[i])) != null)        //Flush
            {
            }
            else if ((outList = CapsaUtilities.GetStraightList(_cardGroup[i])) != null)     //Straight
            {
            }
            else if ((outList = CapsaUtilities.GetTriples(_cardGroup[i], false, true)) != null)          //Thress
            {
            }
            else if ((outList = CapsaUtilities.GetTwoPairs(_cardGroup[i], false, 1)) != null)         //TwoPair
            {
            }
            else if ((outList = CapsaUtilities.GetPairs(_cardGroup[i], false, i == 0 ? 1 : 3)) != null)            //Pair
            {
            }
            else
            {
                outList = new List<List<CardObject>>();
                int count = (i == 0) ? 3 : 5;
                if (gameObject.activeSelf)
                    outList.Add(CapsaUtilities.GetHighCard(_cardGroup[i], count));            //HighCard
            }
            if (gameObject.activeSelf)
                SwitchGameObject(outList[outList.Count - 1], i, _cardGroup[i]);
        }
    }
    /// <summary>
    /// Marks the arrangement as done and hides the wait panel before sending the cards.
    /// </summary>
    public void Done()
    {        
        SoundManager.instance.Play(SoundManager.Channel.SFX, "Play Card");
        RoomScene.Instance.arrangeDone = true;
        RoomScene.Instance.isPlaying = true;
        Debug.Log("Done");
        RoomScene.Instance.SetActiveWaitPanel(false);
        SendDone();
    }

    public void SendDone()
    {
        Debug.Log("SendDone");
        // Sorting runs first, so the sent order matches what SortArrangeDeck rebuilt.
        SortArrangeDeck();
        int count = 0;
        int[] mySortedHand = new int[13];
        // The back group is written first: slots 0 to 4 hold back, 5 to 9 middle, and 10 to 12
        // front. Each CardCode is parsed case-insensitively to its PlayingCards value.
        for (int i = _cardGroup.Length - 1; i >= 0; i--)
        {
            for (int j = 0; j < _cardGroup[i].Count; j++)
            {
                mySortedHand[count] = (int)Enum.Parse(typeof (PlayingCards), _cardGroup[i][j].CardCode, true);
                count++;
            }
        }
        var param = new SFSObject();
        param.PutIntArray("UserMakeDeck", mySortedHand);
        param.PutIntArray("UserDeckCombo", _comboRank);
		ServerManager.Instance.SendGameRequest(new ExtensionRequest("GameReady", param,
			ServerManager.Instance.GameServer.LastJoinedRoom));
        PopupManager.Instance.ShowPopup("SendingPopup");
    }

    public void HideArrangeCards()
    {
        // The arranged codes are handed to the room animation in the same back-to-front order as
        // the server payload. StopAllCoroutines ends any swap that is still running before the
        // state changes.
        var cs = new CompareState(RoomStateManager.instance);
        RoomScene.Instance.roomAnimation.playerCard = GetIdCard();
        RoomScene.Instance.roomAnimation.SetPlayerCardArrange(
            RoomScene.Instance.roomAnimation.playerCard);
        cs.GetValueServer(RoomScene.Instance.cardManager, null);
        StopAllCoroutines();
        RoomStateManager.instance.SwitchState(cs);
        Hide();
    }

    /// <summary>
    /// Swaps roots and row UI references back without touching card lists or panel order.
    /// </summary>
    public void RestartArrangeObj()
    {
        SwitchCardRoot();
        SwitchComboNameText();
        SwitchFingerIcon();
    }

    private void SwitchCardRoot()
    {
        Transform prevGroup = _cardRoot[1];
        _cardRoot[1] = _cardRoot[2];
        _cardRoot[2] = prevGroup;
    }

    /// <summary>
    /// Every array that is indexed by row trades entries 1 and 2, including the mission types and
    /// effect animations.
    /// </summary>
    private void SwitchComboNameText()
    {
        Text sw = _comboNameText[1];
        _comboNameText[1] = _comboNameText[2];
        _comboNameText[2] = sw;
        Image sw4 = comboNameIcons[1];
        comboNameIcons[1] = comboNameIcons[2];
        comboNameIcons[2] = sw4;
        Text sw2 = missionNameText[1];
        missionNameText[1] = missionNameText[2];
        missionNameText[2] = sw2;
        Image sw3 = missionIcons[1];
        missionIcons[1] = missionIcons[2];
        missionIcons[2] = sw3;
        MissionType sw5 = missionTypeArr[1];
        missionTypeArr[1] = missionTypeArr[2];
        missionTypeArr[2] = sw5;

        Animation a = comboEffectArr[1];
        comboEffectArr[1] = comboEffectArr[2];
        comboEffectArr[2] = a;
        Animation b = missionEffectArr[1];
        missionEffectArr[1] = missionEffectArr[2];
        missionEffectArr[2] = b;

    }

    private void SwitchFingerIcon()
    {
        Image sw = _comboFinger[1];
        _comboFinger[1] = _comboFinger[2];
        _comboFinger[2] = sw;
        Image bg = bgArr[1];
        bgArr[1] = bgArr[2];
        bgArr[2] = bg;
    }

    /// <summary>
    /// Sends the same payload as SendDone, but only while the screen is active, and without setting
    /// the done or playing flags that Done sets.
    /// </summary>
    public void TimeOverPlayer()
    {
        if (gameObject.activeSelf)
        {
            _animator.Play("Hide");
            SortArrangeDeck();
            int count = 0;
            int[] mySortedHand = new int[13];
            for (int i = _cardGroup.Length - 1; i >= 0; i--)
            {
                for (int j = 0; j < _cardGroup[i].Count; j++)
                {
                    mySortedHand[count] = (int)Enum.Parse(typeof(PlayingCards), _cardGroup[i][j].CardCode, true);
                    count++;
                }
            }
            var param = new SFSObject();
            param.PutIntArray("UserMakeDeck", mySortedHand);
            param.PutIntArray("UserDeckCombo", _comboRank);
            ServerManager.Instance.SendGameRequest(new ExtensionRequest("GameReady",
                param, ServerManager.Instance.GameServer.LastJoinedRoom));
            PopupManager.Instance.ShowPopup("SendingPopup");
        }
    }

    public void PlayAnimation(bool isShow)
    {
        if (isShow)
        {
            _animator.Play("Show");
        }
        else
        {
            _animator.Play("Hide");
        }
    }

    /// <summary>
    /// Uses the same back-to-front order as the server payload; slots past the actual card count
    /// stay null.
    /// </summary>
    public string[] GetIdCard()
    {
        string[] retArr = new string[13];
        int count = 0;
        for (int i = _cardGroup.Length - 1; i >= 0; i--)
        {
            for (int j = 0; j < _cardGroup[i].Count; j++)
            {
                retArr[count] = _cardGroup[i][j].CardCode;
                count++;
            }
        }
        return retArr;
    }
}
