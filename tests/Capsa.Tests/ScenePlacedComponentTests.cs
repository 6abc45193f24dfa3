using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Components that only a scene, a prefab or an animation places: each is put into the
// scene as EngineHost.Open does (the Player's `open`) and acted on as a person or the screen would.
[Collection("Engine")]
public class ScenePlacedComponentTests : IDisposable
{
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "capsa-scene-placed-" + Guid.NewGuid().ToString("N"));

    public ScenePlacedComponentTests()
    {
        Environment.SetEnvironmentVariable("CAPSA_DATA_DIR", dataDir);
        EngineHost.Reset(clearPrefs: true);
    }

    public void Dispose()
    {
        EngineHost.Reset();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    // FileBrowser with its FileItem and PathItem templates: the drives first, a folder's subfolders
    // then its images (other files left out), the way back through the path bar, an empty folder's
    // message, and a picked image handed to OnImagePicked.
    [Fact]
    public void FileBrowserListsDrivesFoldersAndImagesAndPicksOne()
    {
        string root = Path.Combine(dataDir, "browse");
        Directory.CreateDirectory(Path.Combine(root, "pics", "empty"));
        File.WriteAllBytes(Path.Combine(root, "pics", "red.png"), Png);
        File.WriteAllText(Path.Combine(root, "pics", "notes.txt"), "x");

        var browser = EngineHost.Open("FileBrowser").GetComponent<FileBrowser>();
        Transform files = browser.transform.Find("_fileRoot"), pathBar = browser.transform.Find("_pathRoot");
        GameObject emptyMessage = browser.transform.Find("_emptyFolderMessage").gameObject;
        Texture2D picked = null;
        browser.OnImagePicked = t => picked = t;
        EngineHost.Step();
        Assert.Equal(Directory.GetLogicalDrives().Length, files.childCount);
        Assert.Equal(FileItem.FileType.Drive, files.GetChild(0).GetComponent<FileItem>().fileType);

        browser.path = root;
        EngineHost.RunFor(0.2f);
        FileItem folder = files.GetChild(0).GetComponent<FileItem>();
        Assert.Equal(FileItem.FileType.Folder, folder.fileType);
        folder.OnClick();
        Assert.True(EngineHost.RunUntil(() => files.childCount == 2, 5));
        Assert.Equal(Path.Combine(root, "pics"), browser.path);
        FileItem image = files.GetChild(1).GetComponent<FileItem>();
        Assert.Equal(FileItem.FileType.Image, image.fileType);
        Assert.False(emptyMessage.activeSelf);
        image.OnClick();
        Assert.NotNull(picked);
        Assert.Equal(1, picked.width);

        files.GetChild(0).GetComponent<FileItem>().OnClick();
        EngineHost.RunFor(0.2f);
        Assert.Equal(0, files.childCount);
        Assert.True(emptyMessage.activeSelf);

        // The path bar holds the folders from the root down; a click on one goes back there.
        PathItem[] bar = pathBar.GetComponentsInChildren<PathItem>();
        Assert.Equal(Path.Combine(root, "pics", "empty"), bar[bar.Length - 1].path);
        bar[bar.Length - 2].OnClick();
        Assert.True(EngineHost.RunUntil(() => files.childCount == 2, 5));
        Assert.Equal(Path.Combine(root, "pics"), browser.path);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Screenshot: a shot that appears in the data folder is moved to the pictures folder, and a
    // later one to its documents subfolder, numbered after the files seen so far.
    [Fact]
    public void ScreenshotMovesShotsToThePicturesAndDocumentsFolders()
    {
        var shot = EngineHost.Open("Screenshot").GetComponent<Screenshot>();
        EngineHost.Step();
        Assert.StartsWith("/storage/", shot.screenshotFolder);
        shot.screenshotFolder = Path.Combine(dataDir, "..", Path.GetFileName(dataDir) + "-pictures");
        string data = Application.persistentDataPath;
        try
        {
            File.WriteAllBytes(Path.Combine(data, "shot1.png"), Png);
            shot.TakeScreenshot();
            Assert.True(Directory.Exists(Path.Combine(data, "Screenshot")));
            Assert.False(shot.screenCaptured);
            Assert.True(File.Exists(Path.Combine(shot.screenshotFolder, "shot1.png")));
            Assert.False(File.Exists(Path.Combine(data, "shot1.png")));

            Directory.CreateDirectory(Path.Combine(shot.screenshotFolder, "Test"));
            File.WriteAllBytes(Path.Combine(data, "shot2.png"), Png);
            shot.MoveScreenshotToDocs();
            Assert.True(File.Exists(Path.Combine(shot.screenshotFolder, "Test", "0shot2.png")));
            Assert.Empty(EngineHost.Exceptions);
        }
        finally { Directory.Delete(shot.screenshotFolder, true); }
    }

    // A window's handles: the drag handle moves it inside its limits and tells the anchored badge
    // (a drag event the scene wires), which then sits on the window's corner; the resize handle
    // grows an edge up to the limits and shrinks it down to the minimum size.
    [Fact]
    public void WindowHandlesDragResizeAndAnchor()
    {
        var drag = EngineHost.Open("UIDragHandle").GetComponent<UIDragHandle>();
        var anchor = EngineHost.Open("UIAnchor").GetComponent<UIAnchor>();
        var window = (RectTransform)drag.transform;
        drag.limitRect.sizeDelta = new Vector2(300, 300);
        Wire(anchor, "_target", window);
        Wire(anchor, "_side", UIAnchor.Pivot.TopRight);
        var events = (UIEventCallback[])Field(drag, "_dragEvents");
        events[0].target = anchor.gameObject;
        events[0].message = "UpdatePosition";

        drag.OnDrag(Pointer(new Vector2(50, 20)));
        Assert.Equal(new Vector3(50, 20, 0), window.localPosition);
        Assert.Equal(new Vector3(100, 70, 0), anchor.transform.localPosition);
        drag.OnEndDrag(Pointer(new Vector2(500, -500)));
        Assert.Equal(new Vector3(100, -100, 0), window.localPosition);
        Assert.Equal(new Vector3(150, -50, 0), anchor.transform.localPosition);

        // Each edge, dragged out twice, stops at the limits (however the window's parent is
        // placed); dragged back in past the minimum it stops at the minimum size.
        var resize = EngineHost.Open("UIResizeHandle").GetComponent<UIResizeHandle>();
        var target = (RectTransform)resize.transform.Find("_target");
        ((RectTransform)resize.transform.Find("_limits")).sizeDelta = new Vector2(160, 160);
        resize.transform.position = new Vector3(500, 0, 0);
        foreach (var (side, outward) in new[] {
            (UIResizeHandle.Pivot.Top, new Vector2(0, 1)), (UIResizeHandle.Pivot.Bottom, new Vector2(0, -1)),
            (UIResizeHandle.Pivot.Left, new Vector2(-1, 0)), (UIResizeHandle.Pivot.Right, new Vector2(1, 0)) })
        {
            Wire(resize, "_side", side);
            target.localPosition = Vector3.zero;
            target.sizeDelta = new Vector2(100, 100);
            resize.OnDrag(Pointer(outward * 50));
            resize.OnDrag(Pointer(outward * 50));
            Assert.Equal(new Vector2(100, 100) + 30 * new Vector2(Mathf.Abs(outward.x), Mathf.Abs(outward.y)), target.sizeDelta);
            Assert.Equal((Vector3)(outward * 15), target.localPosition);
            resize.OnEndDrag(Pointer(outward * -100));
            Assert.Equal(new Vector2(100, 100), target.sizeDelta);
            Assert.Equal(Vector3.zero, target.localPosition);
        }
        Assert.Empty(EngineHost.Exceptions);
    }

    // DragMe and DropMe on the card pack preview's cards (CardPackPopup reaches them with
    // GetComponent): a dragged card floats above the others, a slot lights up while it hovers,
    // and the drop swaps the two cards' places and groups and gives the popup a new message; a
    // card dropped on itself stays where it is.
    [Fact]
    public void CardDraggedOntoAnotherSlotSwapsPlaces()
    {
        var popup = (CardPackPopup)PopupManager.Instance.GetPopup("CardPackPopup");
        popup.messages = new[] { "Drag the cards around" };
        var rows = new[] { new GameObject("row0").transform, new GameObject("row1").transform };
        CardObject Card(int row, int group)
        {
            var card = EngineHost.Open("CardObject").GetComponent<CardObject>();
            card.transform.SetParent(rows[row]);
            card.GroupIndex = group;
            card.GetComponent<Image>().sprite = Resources.LoadAll<Sprite>("Images/InRoom/CardImages/Standard")[row];
            return card;
        }
        CardObject a = Card(0, 0), b = Card(0, 0), c = Card(1, 1);
        EngineHost.Step();
        DragMe drag = a.GetComponent<DragMe>();
        bool HasIcon() => Enumerable.Range(0, a.transform.childCount).Any(i => a.transform.GetChild(i).name == "icon");
        DropMe slot = c.GetComponent<DropMe>();
        var data = new UnityEngine.EventSystems.PointerEventData(null) { pointerDrag = a.gameObject, position = new Vector2(5, 5) };

        drag.OnBeginDrag(data);
        drag.OnDrag(data);
        Assert.True(HasIcon());
        Assert.Equal(67, a.GetComponent<Canvas>().sortingOrder);
        Assert.False(drag.frontImage.enabled);
        slot.OnPointerEnter(data);
        Assert.NotEqual(Color.white, slot.containerImage.color);
        Assert.Contains("upDown", c.GetComponent<Animator>().triggers);
        slot.OnDrop(data);
        drag.OnEndDrag(data);
        slot.OnPointerExit(data);
        EngineHost.Step();

        Assert.Same(rows[1], a.transform.parent);
        Assert.Same(rows[0], c.transform.parent);
        Assert.Equal(0, c.RowIndex);
        Assert.Equal((1, 0), (a.GroupIndex, c.GroupIndex));
        Assert.Equal("Drag the cards around", popup.previewMessage.text);
        Assert.Equal(Color.white, slot.containerImage.color);
        Assert.True(drag.frontImage.enabled);
        Assert.Equal(62, a.GetComponent<Canvas>().sortingOrder);
        Assert.False(HasIcon());

        popup.previewMessage.text = "";
        b.GetComponent<DropMe>().OnDrop(new UnityEngine.EventSystems.PointerEventData(null) { pointerDrag = b.gameObject });
        Assert.Same(rows[0], b.transform.parent);
        Assert.Equal("", popup.previewMessage.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Tooltip shows and hides as the pointer enters and leaves (scene-wired to ShowTooltip) until
    // the player opts out, which is kept; TooltipImage shows for 2 s, fading in the last half
    // second; the finger hint loops its animation once told; a panel follows its object.
    [Fact]
    public void TooltipsAndHintsShowAndHide()
    {
        var tooltip = EngineHost.Open("Tooltip").GetComponent<Tooltip>();
        GameObject tip = tooltip.transform.Find("_tooltip").gameObject;
        Wire(tooltip, "_dontShowAgainSaveKey", "TipSeen");
        EngineHost.Step();
        Assert.False(tip.activeSelf);
        Assert.Null(EngineHost.Command("call Tooltip.ShowTooltip true"));
        Assert.True(tip.activeSelf);
        tooltip.ShowTooltip(false);
        Assert.False(tip.activeSelf);
        tooltip.dontShowAgain = true;
        tooltip.ShowTooltip(true);
        Assert.False(tip.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("TipSeen"));

        var image = EngineHost.Open("TooltipImage").GetComponent<TooltipImage>();
        EngineHost.RunFor(1.4f, 0.1f);
        Assert.Equal(1f, image.group.alpha);
        EngineHost.RunFor(0.3f, 0.1f);
        Assert.InRange(image.group.alpha, 0.1f, 0.9f);
        Assert.True(image.gameObject.activeSelf);
        EngineHost.RunFor(0.4f, 0.1f);
        Assert.False(image.gameObject.activeSelf);
        image.gameObject.SetActive(true);
        Assert.Equal(1f, image.group.alpha);

        var finger = EngineHost.Open("Finger").GetComponent<Finger>();
        EngineHost.Step();
        Assert.False(finger.GetComponent<Animator>().GetBool("Ani"));
        Assert.Null(EngineHost.Command("call Finger.OnFinishFinger"));
        EngineHost.Step();
        Assert.True(finger.GetComponent<Animator>().GetBool("Ani"));

        var panel = EngineHost.Open("FollowPanel").GetComponent<FollowPanel>();
        panel.FollowedObject = finger.transform;
        finger.transform.position = new Vector3(30, -40, 5);
        EngineHost.Step();
        Assert.Equal(new Vector3(30, -40, 0), panel.transform.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    // The scene's music and effect players go through SoundManager's channels: the music loops on
    // BGM until stopped, an effect plays once on SFX, the volume is kept and reaches every channel.
    [Fact]
    public void ScenePlayersPlayMusicAndEffectsOnTheirChannels()
    {
        EngineHost.Open("SoundManagerActivator");
        var music = EngineHost.Open("BGMPlayer").GetComponent<BGMPlayer>();
        var effects = EngineHost.Open("SoundEffectsPlayer").GetComponent<SoundEffectsPlayer>();
        EngineHost.Step();
        AudioSource[] channels = SoundManager.instance.GetComponents<AudioSource>();
        AudioSource bgm = channels[(int)SoundManager.Channel.BGM], sfx = channels[(int)SoundManager.Channel.SFX];
        Assert.True(bgm.isPlaying && bgm.loop);
        Assert.Same(music.bgm, bgm.clip);

        Assert.Null(EngineHost.Command("call SoundEffectsPlayer.playSoundEffect"));
        Assert.Same(effects.sfx, sfx.lastOneShot);
        Assert.True(bgm.isPlaying);
        SoundManager.instance.Play(SoundManager.Channel.SFX, "");
        Assert.Same(effects.sfx, sfx.lastOneShot);

        SoundManager.instance.volume = 0.5f;
        Assert.All(channels, c => Assert.Equal(0.5f, c.volume));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("GameVolume"));
        music.stopBGM();
        Assert.False(bgm.isPlaying);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Android's back key (AndroidKeyFunction) on a screen that reads it: the tutorial goes back a
    // page, and on its first page asks whether to leave.
    [Fact]
    public void BackKeyGoesBackAPageThenAsksToLeave()
    {
        EngineHost.LoadFirstScene("TutorialScene");
        EngineHost.Step();
        var tutorial = UnityEngine.Object.FindObjectOfType<TutorialScene>();
        tutorial.OnClickNext();
        EngineHost.Step();
        Text message = tutorial.transform.Find("_message").GetComponentInChildren<Text>();
        string second = message.text;
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step();
        Assert.NotEqual(second, message.text);
        Assert.False(PopupManager.Instance.IsShowPopups("QuestionPopup"));
        EngineHost.PressKey(KeyCode.Backspace);
        EngineHost.Step();
        Assert.True(PopupManager.Instance.IsShowPopups("QuestionPopup"));
        Assert.Empty(EngineHost.Exceptions);
    }

    // The table's coin animations: six coins fly from one seat to another a tenth of a second
    // apart, each turning into its effect (at half the game volume) on arrival and then hiding.
    [Fact]
    public void CoinsFlyBetweenSeatsAndBurstOnArrival()
    {
        var rolling = EngineHost.Open("RollingCoinAnimation").GetComponent<RollingCoinAnimation>();
        var pot = EngineHost.Open("PotCoinAnimation").GetComponent<PotCoinAnimation>();
        rolling.targetPosArr[2].position = new Vector3(200, 100, 0);
        pot.transform.position = new Vector3(-50, 0, 0);
        pot.endPostion.position = new Vector3(0, 300, 0);
        SoundManager.instance.volume = 0.8f;
        EngineHost.Step();

        Assert.Null(EngineHost.Command("call RollingCoinAnimation.PlayGiftAnimation 2"));
        pot.PlayGetAnimation(1);
        Transform first = rolling.coins[0], last = rolling.coins[5];
        Assert.True(first.gameObject.activeSelf);
        EngineHost.RunFor(1.6f, 0.05f);
        Assert.Equal(new Vector3(200, 100, 0), first.position);
        Assert.True(first.Find("Effect").gameObject.activeSelf);
        Assert.False(first.Find("Coin").gameObject.activeSelf);
        Assert.Equal(0.4f, first.Find("Effect").GetComponent<AudioSource>().volume, 3);
        Assert.True(last.Find("Coin").gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 300, 0), pot.coins[5].position);
        EngineHost.RunFor(0.8f, 0.05f);
        Assert.Equal(new Vector3(200, 100, 0), last.position);
        Assert.False(last.Find("Effect").gameObject.activeSelf);
        Assert.False(pot.coins[5].Find("Effect").gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Animation events and effects: the round banner shows the round and stake once per round
    // with its effect then its voice; the result fireworks burst until stopped; a comparing row's
    // events raise its canvas, play the pick sound for the first three cards of the front row and
    // show the combo for a second.
    [Fact]
    public void AnimationEventsPlayBannersFireworksAndCombos()
    {
        var banner = EngineHost.Open("RoundCountAnimation").GetComponent<RoundCountAnimation>();
        EngineHost.Step();
        AudioSource[] channels = SoundManager.instance.GetComponents<AudioSource>();
        banner.PlayAnimation(3, 1500000);
        Assert.Equal("3", banner.roundText.text);
        Assert.Equal(CapsaUtilities.ConvertDisplayNumber(1500000), banner.betCoinText.text);
        Assert.Equal("next_round_effect", channels[(int)SoundManager.Channel.SFX].lastOneShot.name);
        banner.PlayAnimation(4, 10);
        Assert.Equal("3", banner.roundText.text);
        EngineHost.RunFor(0.8f, 0.1f);
        Assert.Equal("next_round_voice", channels[(int)SoundManager.Channel.VOICE].lastOneShot.name);
        banner.Hide();
        Assert.False(banner.gameObject.activeSelf);

        var effect = EngineHost.Open("ResultPopupEffect").GetComponent<ResultPopupEffect>();
        Assert.Null(EngineHost.Command("call ResultPopupEffect.PlayAnimation"));
        EngineHost.RunFor(2f, 0.1f);
        int bursts = effect.transform.childCount;
        Assert.True(bursts >= 3);
        Assert.StartsWith("Firework_Explode_", channels[(int)SoundManager.Channel.SFX3].lastOneShot.name);
        effect.StopAnimation();
        EngineHost.RunFor(1f, 0.1f);
        Assert.Equal(bursts, effect.transform.childCount);

        var row = new GameObject("row").transform;
        var comparing = EngineHost.Open("Comparing").GetComponent<Comparing>();
        comparing.transform.SetParent(row);
        for (int i = 0; i < 2; i++) new GameObject("slot" + i).transform.SetParent(row);
        GameObject combo = new GameObject("combo");
        combo.transform.SetParent(row);
        combo.SetActive(false);
        comparing.GetComponent<Canvas>().sortingOrder = 10;
        comparing.SendMessage("ChangeThis");
        Assert.Equal(13, comparing.GetComponent<Canvas>().sortingOrder);
        AudioSource sfx = channels[(int)SoundManager.Channel.SFX];
        for (int i = 0; i < 4; i++)
        {
            sfx.Stop();
            typeof(AudioSource).GetProperty("lastOneShot").SetValue(sfx, null);
            comparing.SendMessage("PlaySound");
            Assert.Equal(i < 3, sfx.lastOneShot != null);
        }
        comparing.SendMessage("ShowCombo");
        Assert.True(combo.activeSelf);
        EngineHost.RunFor(1.1f, 0.1f);
        Assert.False(combo.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    // The DOTween examples and AniTest tween their objects from Start; MoneyUtility shortens amounts.
    [Fact]
    public void TweenExamplesMoveTheirObjectsAndMoneyIsShortened()
    {
        var seq = EngineHost.Open("Sequences").GetComponent<Sequences>();
        var basics = EngineHost.Open("Basics").GetComponent<Basics>();
        var ani = EngineHost.Open("AniTest");
        EngineHost.RunFor(1f, 0.05f);
        Assert.Equal(new Vector3(2, 2, 2), ani.transform.localScale);
        Assert.Equal(2f, seq.target.position.y, 2);
        Assert.InRange(seq.target.position.x, 1f, 3.5f);
        Assert.Equal(135f, seq.target.eulerAngles.y, 1);
        Assert.Equal(-2f, basics.cubeA.position.x, 2);
        Assert.Equal(2f, basics.cubeB.position.y, 2);
        EngineHost.RunFor(0.9f, 0.05f);
        Assert.Equal(0.2f, seq.target.localScale.y, 1);
        Assert.Equal(4f, seq.target.position.x, 1);
        Assert.InRange(basics.cubeA.position.x, -1.9f, -0.1f);
        Assert.Empty(EngineHost.Exceptions);

        Assert.Equal("999", MoneyUtility.MoneyToString(999));
        Assert.Equal("2K", MoneyUtility.MoneyToString(2000));
        Assert.Equal("1.5M", MoneyUtility.MoneyToString(1500000));
        Assert.Equal("3B", MoneyUtility.MoneyToString(3000000000));
    }

    // The list helpers: after a drag the lists settle on the item nearest their centre marker
    // (ScrollRectSnap tells its owner which, as the play-now stake list uses it; CenterOnItem
    // eases there; CenterOnChild lands the grid on a whole cell); the arrow buttons move a list by
    // a step, and the arrows dim at the ends or when everything fits.
    [Fact]
    public void ListsSettleOnTheItemAtTheirCentre()
    {
        var snap = EngineHost.Open("ScrollRectSnap").GetComponent<ScrollRectSnap>();
        for (int i = 0; i < snap.itemList.Count; i++) snap.itemList[i].position = new Vector3(0, -100 * i, 0);
        snap.center.position = new Vector3(0, -290, 0);
        int snapped = -1;
        snap.snapAction = i => snapped = i;
        EngineHost.Step();
        ScrollRect list = snap.GetComponent<ScrollRect>();
        list.velocity = new Vector2(0, 50);
        snap.OnEndDrag(null);
        EngineHost.Step();
        Assert.Equal(-1, snapped);
        list.velocity = Vector2.zero;
        EngineHost.Step();
        Assert.Equal(3, snapped);
        Assert.Equal(1 - 3f / (snap.itemList.Count - 1), list.verticalNormalizedPosition, 4);

        var center = EngineHost.Open("CenterOnItem").GetComponent<CenterOnItem>();
        for (int i = 0; i < center.itemList.Count; i++) center.itemList[i].position = new Vector3(100 * i, 0, 0);
        center.centerCollider.position = new Vector3(720, 0, 0);
        center.OnEndDrag();
        EngineHost.RunFor(0.6f, 0.1f);
        Assert.Equal(new Vector2(7f / (center.itemList.Count - 1), 0), center.scrollRect.normalizedPosition);

        var grid = EngineHost.Open("CenterOnChild").GetComponent<CenterOnChild>();
        grid.GridGroup.cellSize = new Vector2(120, 80);
        grid.GridGroup.transform.localPosition = new Vector3(-290, 15, 0);
        grid.OnEndDrag(null);
        Assert.Equal(new Vector3(-240, 0, 0), grid.GridGroup.transform.localPosition);

        var mover = EngineHost.Open("MoveScrollRect").GetComponent<MoveScrollRect>();
        mover.distance = 50;
        EngineHost.Step();
        Assert.Null(EngineHost.Command("call MoveScrollRect.MoveUp"));
        mover.MoveRight();
        mover.MoveRight();
        mover.MoveDown();
        mover.MoveDown();
        mover.MoveLeft();
        Assert.Equal(new Vector2(50, -50), ((RectTransform)mover.transform).anchoredPosition);

        var cells = EngineHost.Open("gridsnap").GetComponent<gridsnap>();
        Transform cell = cells.transform.GetChild(4);
        EngineHost.Step();
        Assert.Equal((cells.transform.childCount + 2) * 100f, ((RectTransform)cells.transform).sizeDelta.x);
        cells.transform.localPosition = new Vector3(-30, 0, 0);
        cells.touchUp();
        EngineHost.RunFor(1f, 0.1f);
        Assert.Equal(Vector3.zero, cells.transform.localPosition);
        Assert.Equal(1.5f, cell.localScale.x, 2);

        var arrows = EngineHost.Open("ScrollRectArrowManager").GetComponent<ScrollRectArrowManager>();
        arrows.TargetPanel.sizeDelta = new Vector2(50, 100);
        EngineHost.Step();
        Assert.Equal((40 / 255f, 40 / 255f), (arrows.LeftArrow.color.a, arrows.RightArrow.color.a));
        arrows.TargetPanel.sizeDelta = new Vector2(800, 100);
        arrows.ScrollPanel.horizontalNormalizedPosition = 0;
        EngineHost.Step();
        Assert.Equal((100 / 255f, 40 / 255f), (arrows.LeftArrow.color.a, arrows.RightArrow.color.a));
        arrows.ScrollPanel.horizontalNormalizedPosition = 0.5f;
        EngineHost.Step();
        Assert.Equal((100 / 255f, 100 / 255f), (arrows.LeftArrow.color.a, arrows.RightArrow.color.a));
        Assert.Empty(EngineHost.Exceptions);
    }

    // The jackpot counter: a raise rolls every digit reel (ScrollRectEnsureVisibleJackpot, held
    // by JackpotNumberNormalizer) round its loops to the end position; the scroller keeps its
    // list moving up or down. The reels are built as the scene holds them: two box colliders
    // (centre marker, scaling zone) and the digits under the scrolled area.
    [Fact]
    public void JackpotRaiseRollsEveryDigitReel()
    {
        var reels = new System.Collections.Generic.List<ScrollRectEnsureVisibleJackpot>();
        var normalizer = new GameObject("jackpot").AddComponent<JackpotNumberNormalizer>();
        for (int r = 0; r < 2; r++)
        {
            var reel = Reel<ScrollRectEnsureVisibleJackpot>(normalizer.transform, out RectTransform area, out RectTransform[] digits);
            for (int d = 0; d < digits.Length; d++) digits[d].localPosition = new Vector3(0, -100 * d, 0);
            reel.TargetList = digits;
            reel.MaskTransform = (RectTransform)reel.transform;
            reel.scrollArea = area;
            reel.endAnimationPos = new Vector2(0, 900);
            reel.loops = 3;
            reel.loopTime = 0.2f;
            reels.Add(reel);
        }
        normalizer.allJackpotNumber = reels;
        reels.ForEach(reel => reel.gameObject.SetActive(true));
        EngineHost.Step();
        Assert.Same(reels[0].TargetList[0], reels[0].CenteredObject);

        normalizer.JackpotIncrease();
        EngineHost.RunFor(0.3f, 0.05f);
        Assert.InRange(reels[1].scrollArea.anchoredPosition.y, 1f, 899f);
        EngineHost.RunFor(0.4f, 0.05f);
        Assert.All(reels, reel => Assert.Equal(new Vector2(0, 900), reel.scrollArea.anchoredPosition));

        var scroller = EngineHost.Open("JackpotScroller").GetComponent<JackpotScroller>();
        EngineHost.Step();
        Assert.Equal(new Vector2(-1, -1), scroller.thisScrollRect.velocity);
        scroller.isUp = true;
        EngineHost.Step();
        Assert.Equal(new Vector2(1, 1), scroller.thisScrollRect.velocity);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Small scene helpers: a label's background grows with it (BGAutoScale, TextBGStretch); an
    // overlay keeps its target's place and size; effects draw on the particle layer; an input
    // field takes its text in the chosen language; the toggle slider lights the chosen label; the
    // daily reward list enlarges today's item and then the one picked; the scene's singleton is
    // the one found; a kept object outlives the scene.
    [Fact]
    public void SceneHelpersFollowTheirTargets()
    {
        var bg = new GameObject("bg");
        bg.AddComponent<Image>();
        var label = EngineHost.Open("BGAutoScale");
        label.transform.SetParent(bg.transform);
        var labelSize = (RectTransform)label.transform;
        labelSize.sizeDelta = new Vector2(240, 30);
        var stretch = EngineHost.Open("TextBGStretch").GetComponent<TextBGStretch>();
        stretch.text.sizeDelta = new Vector2(250, 30);
        var overlay = EngineHost.Open("KeepTargetPositionAndSize");
        Wire(overlay.GetComponent<KeepTargetPositionAndSize>(), "_target", labelSize);
        labelSize.position = new Vector3(10, 20, 0);
        var effect = EngineHost.Open("SetEffectLayer");
        var field = EngineHost.Open("Localize");
        Wire(field.GetComponent<Localize>(), "_category", "OTHER");
        Wire(field.GetComponent<Localize>(), "_key", "FREE");
        var kept = EngineHost.Open("SelfDontDestroyOnLoad");
        var single = EngineHost.Open("TempSingleton");
        EngineHost.Step();
        Assert.Same(single.GetComponent<TempSingleton>(), TempSingleton.Instance);

        Assert.Equal(255f, ((RectTransform)bg.transform).sizeDelta.x);
        Assert.Equal(new Vector2(350, 100), ((RectTransform)stretch.transform).sizeDelta);
        stretch.text.sizeDelta = new Vector2(150, 30);
        labelSize.sizeDelta = new Vector2(10, 30);
        EngineHost.Step();
        Assert.Equal(new Vector2(100, 100), ((RectTransform)stretch.transform).sizeDelta);
        Assert.Equal(255f, ((RectTransform)bg.transform).sizeDelta.x);
        Assert.Equal(new Vector3(10, 20, 0), overlay.transform.position);
        Assert.Equal(new Vector2(10, 30), ((RectTransform)overlay.transform).sizeDelta);
        Assert.Equal("particle", effect.GetComponent<Renderer>().sortingLayerName);
        Assert.Equal(StringDataManager.GetString("OTHER", "FREE"), field.GetComponent<InputField>().text);
        Assert.NotEqual("", field.GetComponent<InputField>().text);

        var slider = EngineHost.Open("ToggleSlider").GetComponent<ToggleSlider>();
        slider.toggler.value = 1;
        slider.ToggleOnOff();
        Assert.Equal((Color.yellow, Color.gray), (slider.off.color, slider.on.color));
        slider.toggler.value = 0;
        Assert.Null(EngineHost.Command("call ToggleSlider.ToggleOnOff"));
        Assert.Equal((Color.yellow, Color.gray), (slider.on.color, slider.off.color));

        ServerManager.Instance.PlayerData = new UserProfileData { DailyLoginGiftDay = 3 };
        var rewards = EngineHost.Open("CenterItemResize").GetComponent<CenterItemResize>();
        rewards.Init();
        LayoutElement today = rewards.ItemList[2], picked = rewards.ItemList[5];
        Assert.Equal((180f, 240f), (today.preferredWidth, today.preferredHeight));
        Assert.True(today.GetComponent<Toggle>().isOn);
        rewards.SetCenterResize(5);
        Assert.Equal((150f, 200f), (today.preferredWidth, today.preferredHeight));
        Assert.Equal((180f, 240f), (picked.preferredWidth, picked.preferredHeight));
        Assert.True(picked.GetComponent<Toggle>().isOn);

        // The settings' language list: opened, a language picked, shown with its pointer.
        var language = EngineHost.Open("LanguageControl").GetComponent<LanguageControl>();
        language.Setup();
        Assert.Equal(StringDataManager.ActiveLanguages, language.cachedOption);
        Assert.Null(EngineHost.Command("call LanguageControl.OpenItemList"));
        Assert.True(language.ItemListObject.activeSelf);
        Assert.Null(EngineHost.Command("call LanguageControl.SwitchLanguage 2"));
        Assert.Equal(("中文", Languages.CN), (language.CurrentSelection.text, language.cachedOption));
        Assert.Equal(new[] { false, false, true }, language.Pointers.Take(3).Select(p => p.gameObject.activeSelf));
        Assert.False(language.ItemListObject.activeSelf);

        EngineHost.LoadFirstScene("LanguageScene");
        Assert.True(kept != null);
        Assert.True(stretch == null);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>A scrolled list as the scene holds it (inactive until the caller has wired it):
    /// two box colliders on the view (centre marker, scaling zone), ten items with colliders
    /// under the content, the component T, under a parent.</summary>
    static T Reel<T>(Transform parent, out RectTransform content, out RectTransform[] items) where T : Component
    {
        var g = new GameObject(typeof(T).Name);
        g.SetActive(false);
        g.transform.SetParent(parent);
        g.AddComponent<BoxCollider2D>();
        g.AddComponent<BoxCollider2D>();
        content = (RectTransform)new GameObject("content").transform;
        content.SetParent(g.transform);
        items = new RectTransform[10];
        for (int i = 0; i < items.Length; i++)
        {
            var item = new GameObject(i.ToString());
            item.AddComponent<BoxCollider2D>();
            item.AddComponent<Text>();
            items[i] = (RectTransform)item.transform;
            items[i].SetParent(content);
        }
        T reel = g.AddComponent<T>();
        reel.GetComponent<ScrollRect>().content = content;
        return reel;
    }

    // The wheels (ScrollRectCenterOnChild, BasicCenterOnChild): the item under the centre marker
    // is scrolled to the middle, and at the end of a drag it is shown large and the others small.
    [Fact]
    public void WheelCentresTheItemUnderItsMarker()
    {
        var wheel = Reel<ScrollRectCenterOnChild>(new GameObject("canvas").transform, out RectTransform content, out RectTransform[] items);
        content.sizeDelta = new Vector2(1000, 100);
        for (int i = 0; i < items.Length; i++) items[i].localPosition = new Vector3(100 * i - 230, 0, 0);
        wheel.TargetList = items;
        wheel.MaskTransform = (RectTransform)wheel.transform;
        wheel.Snap = true;
        wheel.scaleMinimal = 0.6f;
        wheel.gameObject.SetActive(true);
        EngineHost.Step();
        ScrollRect list = wheel.GetComponent<ScrollRect>();
        list.normalizedPosition = new Vector2(0.5f, 0);

        wheel.OnDrags();
        wheel.CenterOnItem();
        Assert.Same(items[2], wheel.CenteredObject);
        Assert.Equal(0.5f - 30f / 900, list.normalizedPosition.x, 4);   // content moves right by 30 of its 900
        wheel.IncreaseFontSizeEndDrag();
        wheel.IncreaseScaleSizeEndDrag();
        Assert.Equal(25, items[2].GetComponent<Text>().fontSize);
        Assert.Equal(20, items[3].GetComponent<Text>().fontSize);
        Assert.Equal(Vector3.one, items[2].localScale);
        Assert.Equal(0.6f, items[3].localScale.x, 4);
        wheel.EndDrags();

        // The plain version (BasicCenterOnChild) centres the same way.
        var basic = Reel<BasicCenterOnChild>(wheel.transform.parent, out content, out items);
        content.sizeDelta = new Vector2(1000, 100);
        for (int i = 0; i < items.Length; i++) items[i].localPosition = new Vector3(100 * i - 420, 0, 0);
        basic.TargetList = items;
        basic.MaskTransform = (RectTransform)basic.transform;
        basic.Snap = true;
        basic.gameObject.SetActive(true);
        basic.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0.5f, 0);
        basic.CenterOnItem();
        Assert.Same(items[4], basic.CenteredObject);
        Assert.Equal(0.5f - 20f / 900, basic.GetComponent<ScrollRect>().normalizedPosition.x, 4);
        Assert.Empty(EngineHost.Exceptions);
    }

    static UnityEngine.EventSystems.PointerEventData Pointer(Vector2 delta) => new UnityEngine.EventSystems.PointerEventData(null) { delta = delta };

    static FieldInfo FieldInfoOf(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    static object Field(object o, string name) => FieldInfoOf(o, name).GetValue(o);
    /// <summary>Sets a serialized field as the scene's data would.</summary>
    static void Wire(object o, string name, object value) => FieldInfoOf(o, name).SetValue(o, value);

    // A 1x1 PNG.
    static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");
}

// The card table's arranging panel: a card dragged onto another (DragMe, DropMe) trades places;
// SwitchRow's button swaps the middle and back rows with its animation, and the rows' order comes
// back when the panel shows again after an "up" switch.
[Collection("Engine")]
public class ArrangingPanelTests : GameSession
{
    [Fact]
    public void ArrangingPanelCardsDragAndRowsSwitch()
    {
        ReachMainMenu();
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToPlayScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene" && RoomScene.Instance.Players.Take(4).All(p => p.PlayerID >= 0), 15));
        var room = RoomScene.Instance;
        // The scene's own state: its leave mark off.
        room._exitActive.SetActive(false);
        ArrangeCard arrange = room.arrangeCard;
        Assert.True(EngineHost.RunUntil(() => arrange._cardGroup.Sum(g => g.Count) == 13 && arrange.gameObject.activeInHierarchy, 30));

        // The first front card dragged onto the last back card (DragMe, DropMe on the table's cards,
        // as the screen marks them) trades rows.
        CardObject front = arrange._cardGroup[0].First(c => c.RowIndex == 0), last = arrange._cardGroup[2].First(c => c.RowIndex == 4);
        Assert.Contains("CardObject(Clone) (" + front.CardCode + ") ~drag ~drop", EngineHost.Screen());
        Assert.Null(EngineHost.Command("drag _cardRoot_0/CardObject(Clone) _cardRoot_2/CardObject(Clone)[4]"));
        Assert.Contains(last, arrange._cardGroup[0]);
        Assert.Contains(front, arrange._cardGroup[2]);

        CardObject[] middle = arrange._cardGroup[1].ToArray(), back = arrange._cardGroup[2].ToArray();
        SwitchRow row = arrange.switchRow;
        Canvas card = back[0].GetComponent<Canvas>();
        int order = card.sortingOrder;
        row.Switch(back[0].transform.parent.parent);   // the dealt cards' root
        Assert.Equal(back, arrange._cardGroup[1]);
        Assert.Equal(middle, arrange._cardGroup[2]);
        Assert.All(back, c => Assert.Equal(1, c.GroupIndex));
        Assert.All(middle, c => Assert.Equal(2, c.GroupIndex));
        Assert.Contains("up", row.GetComponent<Animator>().triggers);
        Assert.Equal(order + 1, card.sortingOrder);

        arrange.gameObject.SetActive(false);    // the next hand's panel
        arrange.gameObject.SetActive(true);
        Assert.False(row.GetComponent<Animator>().enabled);
        Assert.Empty(EngineHost.Exceptions);
    }
}
