/*
 * Renders one table entry from a room's settings and four per-slot player arrays: each seat slot
 * gets a photo, nickname, profile button and league frame, and the table gets bet, speed, mission,
 * lock and play indicators. Data arrives from another TableObject or a FindRoomTableData through
 * CopyTableValue or UpdateTable; both allocate fresh four-element arrays and then call SortPlayer,
 * which moves the first empty slot to the end. The UpdateTable coroutines then refresh the widgets
 * and download each seated player's photo in turn into the four textures made in Start, falling
 * back to gender-based default images. UpdateTableStatus redraws from the current fields without
 * downloading. JoinRoom_Click compares the player's coins with the bet and then either connects to
 * the game server or shows a popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TableObject : MonoBehaviour
{
    /// <summary>
    /// Stake of the table. It is shown through ConvertDisplayNumber and is multiplied in
    /// JoinRoom_Click to get the coins needed to join.
    /// </summary>
    public long betGrade;
    public int roomKey;
    public int maxPlayer;
    public string host;
    /// <summary>
    /// nickname, gender, level, seat, leagueGrade and leagueDivision are parallel arrays indexed by
    /// slot 0–3. Every copy method rebuilds them with exactly four entries, and SortPlayer swaps
    /// all six together so one player's values stay at the same index.
    /// </summary>
    public string[] nickname;

    public int[] gender;
    public int[] level; //player level
    /// <summary>
    /// A non-negative value marks an occupied slot, and the same value is used as the id in the
    /// photo URL and in the profile popup. A negative value marks an empty slot, and SortPlayer
    /// only moves the value -1.
    /// </summary>
    public int[] seat;

    public int[] leagueGrade;
    public int[] leagueDivision;

    public bool hasMission;
    public bool isRoomPlaying;
    public bool hiddenRoom;
    public bool extraRules;
    public bool speedRoom;
    public bool vipRoom;
    /// <summary>
    /// Read only by JoinRoom_Click, where true sends the click to instant room creation instead of
    /// joining this table.
    /// </summary>
    public bool isEmptyRoom;

    /// <summary>
    /// These UI lists are indexed by the same slot numbers as the player arrays. Every loop runs
    /// over indices 0 to 3, so each list needs at least four entries.
    /// </summary>
    public List<RawImage> Photo;
    /// <summary>
    /// Start replaces this list with four new textures. Downloads write into them by slot index, so
    /// they must exist before any photo request finishes.
    /// </summary>
    public List<Texture2D> textureList;
    public List<Image> frame;
    public List<GameObject> nicknamePlayer;
    public List<Text> txtPlayer;
    public List<Button> ShowProfileButtons;

    public Image roomLockImg;
    
    public Text txtBetValue;
    public Text[] PlayText;

    public GameObject seat2GameObj;
    public Image speedIcon;
    public Image missionIcon;

    public Button playButton;

    /// <summary>
    /// Cached in Start, so it is null until Start has run.
    /// </summary>
    public RectTransform RectTransform { get; set; }

    public Sprite basicOutlineRes, beginnerOutlineRes, expertOutlineRes, masterOutlineRes;


    /// <summary>
    /// Builds the per-slot photo textures and picks the play button sprite for the active language.
    /// CN gets its own sprite, and every other language shares one.
    /// </summary>
    void Start()
    {
        RectTransform = GetComponent<RectTransform>();
        textureList = new List<Texture2D>();
        // One 1x1 texture per slot. LoadImageIntoTexture decodes a downloaded image into the
        // existing texture, so Photo[i] can keep pointing at the same texture object across
        // reloads.
        textureList.Add(new Texture2D(1, 1, TextureFormat.ARGB32, false));
        textureList.Add(new Texture2D(1, 1, TextureFormat.ARGB32, false));
        textureList.Add(new Texture2D(1, 1, TextureFormat.ARGB32, false));
        textureList.Add(new Texture2D(1, 1, TextureFormat.ARGB32, false));

        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            playButton.image.sprite = FindRoomScene.Instance.tableScrollView.PlayButtonResCN;
        }
        else
        {
            playButton.image.sprite = FindRoomScene.Instance.tableScrollView.PlayButtonRes;
        }

        // Called after the sprite is chosen, because the two language sprites can differ in size
        // and the button is resized to whichever one is set.
        playButton.image.SetNativeSize();
    }

    /// <summary>
    /// Shows a table with nobody seated. Unlike the update methods, it takes the speed and mission
    /// icons from the control panel's current modes rather than from this table's fields.
    /// </summary>
    public void SetEmptyTable()
    {
        if (FindRoomScene.Instance.controllPanelView.SpeedMode == SpeedMode.Fast)
        {
            speedIcon.sprite = SpriteResourceManager.Instance.fastIconRes;
        }
        else
        {
            speedIcon.sprite = SpriteResourceManager.Instance.normalIconRes;
        }

        if (FindRoomScene.Instance.controllPanelView.MissionMode == MissionMode.Off)
        {
            missionIcon.sprite = SpriteResourceManager.Instance.noneMissionIconRes;
        }
        else
        {
            missionIcon.sprite = SpriteResourceManager.Instance.missionIconRes;
        }

        // Hides the photo, nickname, profile button and frame of all four slots.
        for (int i = 0; i < 4; i++)
        {
            Photo[i].gameObject.SetActive(false);
            nicknamePlayer[i].SetActive(false);
            ShowProfileButtons[i].gameObject.SetActive(false);
            frame[i].gameObject.SetActive(false);
        }

        // An empty table shows the play button and never shows the lock.
        playButton.gameObject.SetActive(true);

        roomLockImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets every play label to the localized play text. PlayText may hold any number of labels,
    /// and an empty array does nothing.
    /// </summary>
    public void SetUpString()
    {
        for (int i = 0; i < PlayText.Length; i++)
        {
            PlayText[i].text = StringDataManager.GetString("OTHER", "PLAY");
        }
    }

    /// <summary>
    /// Copies room settings and player data from another table, then sets gender-based default
    /// photos and compacts the slots. Nothing is downloaded here.
    /// </summary>
    public void CopyTableValue(TableObject otherTable)
    {
        roomKey = otherTable.roomKey;
        host = otherTable.host;
        betGrade = otherTable.betGrade;
        hasMission = otherTable.hasMission;
        isRoomPlaying = otherTable.isRoomPlaying;
        extraRules = otherTable.extraRules;
        vipRoom = otherTable.vipRoom;
        speedRoom = otherTable.speedRoom;
        maxPlayer = otherTable.maxPlayer;

        // New arrays are allocated so that this table never shares arrays with the source, and the
        // SortPlayer call below cannot reorder the source's data. Each source array must hold at
        // least four elements, or indexing throws.
        nickname = new string[4];
        nickname[0] = otherTable.nickname[0];
        nickname[1] = otherTable.nickname[1];
        nickname[2] = otherTable.nickname[2];
        nickname[3] = otherTable.nickname[3];

        seat = new int[4];
        seat[0] = otherTable.seat[0];
        seat[1] = otherTable.seat[1];
        seat[2] = otherTable.seat[2];
        seat[3] = otherTable.seat[3];

        gender = new int[4];
        gender[0] = otherTable.gender[0];
        gender[1] = otherTable.gender[1];
        gender[2] = otherTable.gender[2];
        gender[3] = otherTable.gender[3];

        level = new int[4];
        level[0] = otherTable.level[0];
        level[1] = otherTable.level[1];
        level[2] = otherTable.level[2];
        level[3] = otherTable.level[3];

        leagueGrade = new int[4];
        leagueGrade[0] = otherTable.leagueGrade[0];
        leagueGrade[1] = otherTable.leagueGrade[1];
        leagueGrade[2] = otherTable.leagueGrade[2];
        leagueGrade[3] = otherTable.leagueGrade[3];

        leagueDivision = new int[4];
        leagueDivision[0] = otherTable.leagueDivision[0];
        leagueDivision[1] = otherTable.leagueDivision[1];
        leagueDivision[2] = otherTable.leagueDivision[2];
        leagueDivision[3] = otherTable.leagueDivision[3];

        hiddenRoom = otherTable.hiddenRoom;

        // A gender of 0 selects the man placeholder, and any other value selects the woman
        // placeholder.
        for (int i = 0; i < 4; i++)
        {
            if (gender[i] == 0)
            {
                Photo[i].texture = SpriteResourceManager.Instance.profileManImage;
            }
            else
            {
                Photo[i].texture = SpriteResourceManager.Instance.profileWomanImage;
            }
        }

        // Runs after the defaults are set. It swaps the player arrays only, so Photo textures keep
        // the order they were given above.
        SortPlayer();
    }

    /// <summary>
    /// Moves the first empty slot to index 3 by one swap across all six player arrays. For example,
    /// seats {5, -1, 7, 9} become {5, 9, 7, -1}. Because only one swap is made, {5, -1, -1, 9}
    /// becomes {5, 9, -1, -1}, while {-1, 5, -1, 7} becomes {7, 5, -1, -1}.
    /// </summary>
    void SortPlayer()
    {
        int cnt = 0;
        int i = 0;

        // The loop stops at the first negative seat, leaving i at that index. When all four seats
        // are occupied, i ends at 4 and cnt at 4.
        for (i = 0; i < 4; ++i)
        {
            if (seat[i] >= 0)
            {
                ++cnt;
            }
            else
            {
                break;
            }
        }

        // cnt < 4 is tested first, so seat[4] is never read when all seats are occupied. Only -1
        // triggers the swap, so a first empty slot holding any other negative value leaves the
        // arrays unchanged.
        if (cnt < 4 && seat[i] == -1)
        {
            // When i is already 3, this swaps slot 3 with itself and nothing changes.
            int temp_seat = seat[3];
            seat[3] = seat[i];
            seat[i] = temp_seat;

            string temp_nickname = nickname[3];
            nickname[3] = nickname[i];
            nickname[i] = temp_nickname;

            int temp_gender = gender[3];
            gender[3] = gender[i];
            gender[i] = temp_gender;

            int temp_level = level[3];
            level[3] = level[i];
            level[i] = temp_level;

            int temp_lGrade = leagueGrade[3];
            leagueGrade[3] = leagueGrade[i];
            leagueGrade[i] = temp_lGrade;

            int temp_lGradeDivision = leagueDivision[3];
            leagueDivision[3] = leagueDivision[i];
            leagueDivision[i] = temp_lGradeDivision;
        }
    }

    /// <summary>
    /// Same steps as the TableObject overload, with the values read from a FindRoomTableData.
    /// </summary>
    public void CopyTableValue(FindRoomTableData otherTable)
    {
        roomKey = otherTable.roomKey;
        host = otherTable.host;
        betGrade = otherTable.betGrade;
        hasMission = otherTable.hasMission;
        isRoomPlaying = otherTable.isRoomPlaying;
        extraRules = otherTable.extraRules;
        vipRoom = otherTable.vipRoom;
        speedRoom = otherTable.speedRoom;
        maxPlayer = otherTable.maxPlayer;

        nickname = new string[4];
        nickname[0] = otherTable.nickname[0];
        nickname[1] = otherTable.nickname[1];
        nickname[2] = otherTable.nickname[2];
        nickname[3] = otherTable.nickname[3];

        seat = new int[4];
        seat[0] = otherTable.seat[0];
        seat[1] = otherTable.seat[1];
        seat[2] = otherTable.seat[2];
        seat[3] = otherTable.seat[3];

        gender = new int[4];
        gender[0] = otherTable.gender[0];
        gender[1] = otherTable.gender[1];
        gender[2] = otherTable.gender[2];
        gender[3] = otherTable.gender[3];

        level = new int[4];
        level[0] = otherTable.level[0];
        level[1] = otherTable.level[1];
        level[2] = otherTable.level[2];
        level[3] = otherTable.level[3];

        leagueGrade = new int[4];
        leagueGrade[0] = otherTable.leagueGrade[0];
        leagueGrade[1] = otherTable.leagueGrade[1];
        leagueGrade[2] = otherTable.leagueGrade[2];
        leagueGrade[3] = otherTable.leagueGrade[3];

        leagueDivision = new int[4];
        leagueDivision[0] = otherTable.leagueDivision[0];
        leagueDivision[1] = otherTable.leagueDivision[1];
        leagueDivision[2] = otherTable.leagueDivision[2];
        leagueDivision[3] = otherTable.leagueDivision[3];

        hiddenRoom = otherTable.vipRoom;
        
        for(int i = 0; i < 4; ++i)
        {
            if (gender[i] == 0)
            {
                Photo[i].texture = SpriteResourceManager.Instance.profileManImage;
            }
            else
            {
                Photo[i].texture = SpriteResourceManager.Instance.profileWomanImage;
            }
        }

        SortPlayer();
    }

    /// <summary>
    /// Copies texture references from the given images, not pixels. The list must have at least
    /// four entries, and later downloads into the source textures also show up here.
    /// </summary>
    public void UpdateImg(List<RawImage> photo)
    {
        for (int i = 0; i < 4; ++i)
        {
            Photo[i].texture = photo[i].texture;
        }
    }

    /// <summary>
    /// Starts a new coroutine each time. An update already in progress is not stopped, so two runs
    /// can fill the same slots while both are downloading.
    /// </summary>
    public void UpdateTable(FindRoomTableData otherTable)
    {
        StartCoroutine(UpdateTableCoroutine(otherTable));
    }

    /// <summary>
    /// Copies the data, sets the lock, play, icon and bet widgets at once, then fills each slot and
    /// downloads each seated player's photo one after another.
    /// </summary>
    public IEnumerator UpdateTableCoroutine(FindRoomTableData otherTable)
    {
        roomKey = otherTable.roomKey;
        host = otherTable.host;
        betGrade = otherTable.betGrade;
        hasMission = otherTable.hasMission;
        isRoomPlaying = otherTable.isRoomPlaying;
        extraRules = otherTable.extraRules;
        vipRoom = otherTable.vipRoom;
        speedRoom = otherTable.speedRoom;
        maxPlayer = otherTable.maxPlayer;

        nickname = new string[4];
        nickname[0] = otherTable.nickname[0];
        nickname[1] = otherTable.nickname[1];
        nickname[2] = otherTable.nickname[2];
        nickname[3] = otherTable.nickname[3];

        seat = new int[4];
        seat[0] = otherTable.seat[0];
        seat[1] = otherTable.seat[1];
        seat[2] = otherTable.seat[2];
        seat[3] = otherTable.seat[3];

        gender = new int[4];
        gender[0] = otherTable.gender[0];
        gender[1] = otherTable.gender[1];
        gender[2] = otherTable.gender[2];
        gender[3] = otherTable.gender[3];

        level = new int[4];
        level[0] = otherTable.level[0];
        level[1] = otherTable.level[1];
        level[2] = otherTable.level[2];
        level[3] = otherTable.level[3];

        leagueGrade = new int[4];
        leagueGrade[0] = otherTable.leagueGrade[0];
        leagueGrade[1] = otherTable.leagueGrade[1];
        leagueGrade[2] = otherTable.leagueGrade[2];
        leagueGrade[3] = otherTable.leagueGrade[3];

        leagueDivision = new int[4];
        leagueDivision[0] = otherTable.leagueDivision[0];
        leagueDivision[1] = otherTable.leagueDivision[1];
        leagueDivision[2] = otherTable.leagueDivision[2];
        leagueDivision[3] = otherTable.leagueDivision[3];

        hiddenRoom = otherTable.vipRoom;

        SortPlayer();

        // Counts only seat values above zero, and decides lock and play visibility before any
        // download starts.
        int seatCnt = 0;
        for (int i = 0; i < 4; ++i)
        {
            if (seat[i] > 0)
            {
                ++seatCnt;
            }
        }

        // A full table shows neither the lock nor the play button. Otherwise a hidden room shows
        // the lock instead of the play button.
        if (seatCnt >= 4)
        {
            roomLockImg.gameObject.SetActive(false);
            playButton.gameObject.SetActive(false);
        }
        else
        {
            roomLockImg.gameObject.SetActive(hiddenRoom);
            playButton.gameObject.SetActive(!hiddenRoom);
        }

        if (speedRoom)
        {
            speedIcon.sprite = SpriteResourceManager.Instance.fastIconRes;
        }
        else
        {
            speedIcon.sprite = SpriteResourceManager.Instance.normalIconRes;
        }

        if (hasMission)
        {
            missionIcon.sprite = SpriteResourceManager.Instance.missionIconRes;
        }
        else
        {
            missionIcon.sprite = SpriteResourceManager.Instance.noneMissionIconRes;
        }
        
        txtBetValue.text = CapsaUtilities.ConvertDisplayNumber(betGrade);


        // Empty slots are hidden. Each seated slot is shown with its nickname and frame before its
        // photo request, so the slot appears while the image is still loading.
        for (int i = 0; i < 4; i++)
        {
            if (seat[i] < 0)
            {
                Photo[i].gameObject.SetActive(false);
                nicknamePlayer[i].SetActive(false);
                ShowProfileButtons[i].gameObject.SetActive(false);
                frame[i].gameObject.SetActive(false);
            }
            else
            {
                Photo[i].gameObject.SetActive(true);
                nicknamePlayer[i].SetActive(true);
                ShowProfileButtons[i].gameObject.SetActive(true);
                txtPlayer[i].text = nickname[i];

                // The frame is shown for a seated player with a grade above 0 and hidden for a
                // seated player with grade 0.
                if (leagueGrade[i] > 0)
                {
                    frame[i].gameObject.SetActive(true);
                    int frameIndex = CapsaUtilities.GetLeagueFrameIndex(leagueGrade[i], leagueDivision[i]);
                    frame[i].sprite = SpriteResourceManager.Instance.leagueFrameList[frameIndex];
                }
                else
                {
                    frame[i].gameObject.SetActive(false);
                }

                //downloading texture
                string photoURL = ServerManager.Instance.contentServerUrl + seat[i].ToString() + ".jpg?t=" + UnityEngine.Random.Range(0, 1000);
                // The URL above joins the content server address, the seat id, ".jpg" and a random
                // t value from 0 to 999, so repeated loads for one seat use varying URLs.
                WWW www = new WWW(photoURL);

                // Suspends until this request finishes. The next slot's request starts only
                // afterwards, so four seated players take four round trips in sequence.
                yield return www;
                Debug.Log("photo load: " + this.name + "seat: " + seat[i]);

                // The decoded image is used only when there is no error and a texture was
                // produced. Every other outcome falls back to the gender placeholder.
                if (string.IsNullOrEmpty(www.error))
                {
                    if (www.texture != null)
                    {
                        // Decodes into the slot's own texture from Start, which the slot's
                        // RawImage then shows.
                        www.LoadImageIntoTexture(this.textureList[i]);
                        Photo[i].texture = textureList[i];
                    }
                    else
                    {
                        if (gender[i] == 0)
                        {
                            Photo[i].texture = SpriteResourceManager.Instance.profileManImage;
                        }
                        else
                        {
                            Photo[i].texture = SpriteResourceManager.Instance.profileWomanImage;
                        }
                    }
                }
                else
                {
                    if (gender[i] == 0)
                    {
                        Photo[i].texture = SpriteResourceManager.Instance.profileManImage;
                    }
                    else
                    {
                        Photo[i].texture = SpriteResourceManager.Instance.profileWomanImage;
                    }
                }

                // Releases the request after its data has been copied into the slot's texture.
                www.Dispose();
                www = null;
            }
        }
    }

    /// <summary>
    /// Starts the TableObject-based update. Like the other overload, it does not stop an earlier
    /// run.
    /// </summary>
    public void UpdateTable(TableObject otherTable)
    {
        StartCoroutine(UpdateTableCoroutine(otherTable));
    }

    /// <summary>
    /// Follows the same steps as the FindRoomTableData coroutine, with two differences. It counts
    /// seats with values of zero or more inside the slot loop, and it sets lock, play and bet text
    /// only after every photo download has finished.
    /// </summary>
    public IEnumerator UpdateTableCoroutine(TableObject otherTable)
    {
        roomKey = otherTable.roomKey;
        host = otherTable.host;
        betGrade = otherTable.betGrade;
        hasMission = otherTable.hasMission;
        isRoomPlaying = otherTable.isRoomPlaying;
        extraRules = otherTable.extraRules;

        vipRoom = otherTable.vipRoom;
        speedRoom = otherTable.speedRoom;
        maxPlayer = otherTable.maxPlayer;

        nickname = new string[4];
        nickname[0] = otherTable.nickname[0];
        nickname[1] = otherTable.nickname[1];
        nickname[2] = otherTable.nickname[2];
        nickname[3] = otherTable.nickname[3];

        seat = new int[4];
        seat[0] = otherTable.seat[0];
        seat[1] = otherTable.seat[1];
        seat[2] = otherTable.seat[2];
        seat[3] = otherTable.seat[3];

        gender = new int[4];
        gender[0] = otherTable.gender[0];
        gender[1] = otherTable.gender[1];
        gender[2] = otherTable.gender[2];
        gender[3] = otherTable.gender[3];

        level = new int[4];
        level[0] = otherTable.level[0];
        level[1] = otherTable.level[1];
        level[2] = otherTable.level[2];
        level[3] = otherTable.level[3];

        leagueGrade = new int[4];
        leagueGrade[0] = otherTable.leagueGrade[0];
        leagueGrade[1] = otherTable.leagueGrade[1];
        leagueGrade[2] = otherTable.leagueGrade[2];
        leagueGrade[3] = otherTable.leagueGrade[3];

        leagueDivision = new int[4];
        leagueDivision[0] = otherTable.leagueDivision[0];
        leagueDivision[1] = otherTable.leagueDivision[1];
        leagueDivision[2] = otherTable.leagueDivision[2];
        leagueDivision[3] = otherTable.leagueDivision[3];

        // This overload copies hiddenRoom directly from the source table.
        hiddenRoom = otherTable.hiddenRoom;

        SortPlayer();

        int seatCnt = 0;

        if (speedRoom)
        {
            speedIcon.sprite = SpriteResourceManager.Instance.fastIconRes;
        }
        else
        {
            speedIcon.sprite = SpriteResourceManager.Instance.normalIconRes;
        }

        if (hasMission)
        {
            missionIcon.sprite = SpriteResourceManager.Instance.missionIconRes;
        }
        else
        {
            missionIcon.sprite = SpriteResourceManager.Instance.noneMissionIconRes;
        }

        for (int i = 0; i < 4; i++)
        {
            if (seat[i] < 0)
            {
                Photo[i].gameObject.SetActive(false);
                nicknamePlayer[i].SetActive(false);
                ShowProfileButtons[i].gameObject.SetActive(false);
                frame[i].gameObject.SetActive(false);
                // Skips the counting and the download for an empty slot.
                continue;
            }
            else
            {
                // Counts each seat of zero or more, so a table with four occupied slots gives 4.
                ++seatCnt;
                Photo[i].gameObject.SetActive(true);
                nicknamePlayer[i].SetActive(true);
                ShowProfileButtons[i].gameObject.SetActive(true);
                txtPlayer[i].text = nickname[i];

                if (leagueGrade[i] > 0)
                {
                    frame[i].gameObject.SetActive(true);
                    int frameIndex = CapsaUtilities.GetLeagueFrameIndex(leagueGrade[i], leagueDivision[i]);
                    frame[i].sprite = SpriteResourceManager.Instance.leagueFrameList[frameIndex];
                }
                else
                {
                    frame[i].gameObject.SetActive(false);
                }

                //downloading texture
                string photoURL = ServerManager.Instance.contentServerUrl + seat[i].ToString() + ".jpg?t=" + UnityEngine.Random.Range(0, 1000);
                WWW www = new WWW(photoURL);

                yield return www;
                Debug.Log("photo load: " + this.name + "seat: " + seat[i]);

                if (string.IsNullOrEmpty(www.error))
                {
                    if (www.texture != null)
                    {
                        www.LoadImageIntoTexture(this.textureList[i]);
                        Photo[i].texture = textureList[i];
                    }
                    else
                    {
                        if (gender[i] == 0)
                        {
                            Photo[i].texture = SpriteResourceManager.Instance.profileManImage;
                        }
                        else
                        {
                            Photo[i].texture = SpriteResourceManager.Instance.profileWomanImage;
                        }
                    }
                }
                else
                {
                    if (gender[i] == 0)
                    {
                        Photo[i].texture = SpriteResourceManager.Instance.profileManImage;
                    }
                    else
                    {
                        Photo[i].texture = SpriteResourceManager.Instance.profileWomanImage;
                    }
                }
                www.Dispose();
                www = null;
            }
        }

        // Reached only after all downloads above, so until then the lock and play button keep
        // their previous state.
        if (seatCnt >= 4)
        {
            playButton.gameObject.SetActive(false);
            roomLockImg.gameObject.SetActive(false);
        }
        else
        {
            roomLockImg.gameObject.SetActive(hiddenRoom);
            playButton.gameObject.SetActive(!hiddenRoom);
        }

        txtBetValue.text = CapsaUtilities.ConvertDisplayNumber(betGrade);
    }

    /// <summary>
    /// Redraws the whole table from the current fields without any network request. SortPlayer runs
    /// first, so the redraw uses compacted slots.
    /// </summary>
    public void UpdateTableStatus()
    {
        SortPlayer();

        int seatCnt = 0;

        for (int i = 0; i < 4; ++i)
        {
            if (seat[i] < 0)
            {
                Photo[i].gameObject.SetActive(false);
                nicknamePlayer[i].SetActive(false);
                ShowProfileButtons[i].gameObject.SetActive(false);
                frame[i].gameObject.SetActive(false);
            }
            else
            {
                seatCnt++;
                Photo[i].gameObject.SetActive(true);
                nicknamePlayer[i].SetActive(true);
                txtPlayer[i].text = nickname[i];
                ShowProfileButtons[i].gameObject.SetActive(true);

                if (leagueGrade[i] > 0)
                {
                    frame[i].gameObject.SetActive(true);
                    int frameIndex = CapsaUtilities.GetLeagueFrameIndex(leagueGrade[i], leagueDivision[i]);
                    frame[i].sprite = SpriteResourceManager.Instance.leagueFrameList[frameIndex];
                }
                else
                {
                    frame[i].gameObject.SetActive(false);
                }
            }
        }

        // Same rule as the update coroutines: four occupied slots hide both widgets, and otherwise
        // hiddenRoom chooses between the lock and the play button.
        if (seatCnt >= 4)
        {
            playButton.gameObject.SetActive(false);
            roomLockImg.gameObject.SetActive(false);
        }
        else
        {
            roomLockImg.gameObject.SetActive(hiddenRoom);
            playButton.gameObject.SetActive(!hiddenRoom);
        }

        if (speedRoom)
        {
            speedIcon.sprite = SpriteResourceManager.Instance.fastIconRes;
        }
        else
        {
            speedIcon.sprite = SpriteResourceManager.Instance.normalIconRes;
        }

        if (hasMission)
        {
            missionIcon.sprite = SpriteResourceManager.Instance.missionIconRes;
        }
        else
        {
            missionIcon.sprite = SpriteResourceManager.Instance.noneMissionIconRes;
        }

        txtBetValue.text = CapsaUtilities.ConvertDisplayNumber(betGrade);
    }

    /// <summary>
    /// Picks the table background from the control panel's state. Beginner and Master have their
    /// own sprites, and every other state uses the expert sprite.
    /// </summary>
    public void SetOutlineImage()
    {
        ControllPanelView.State state = FindRoomScene.Instance.controllPanelView.curState;

        if(state == ControllPanelView.State.Beginner)
        {
            GetComponent<Image>().sprite = beginnerOutlineRes;
        }
        else if(state == ControllPanelView.State.Master)
        {
            GetComponent<Image>().sprite = masterOutlineRes;
        }
        else
        {
            GetComponent<Image>().sprite = expertOutlineRes;
        }
    }

    /// <summary>
    /// Restores the basic background, independent of the control panel's state.
    /// </summary>
    public void SetBasicOutlineImage()
    {
        GetComponent<Image>().sprite = basicOutlineRes;
    }

    /// <summary>
    /// Handles the play click. An empty-room table goes straight to instant creation. Otherwise the
    /// player's in-hand coins decide whether to join, warn, or offer the store.
    /// </summary>
    public void JoinRoom_Click()
    {
        if (isEmptyRoom)
        {
            FindRoomScene.Instance.CreateInstantButton_Click();
        }
        else
        {
            SoundManager.instance.Play(SoundManager.Channel.SFX, "Play_now_btn");
            // The required coins are twenty times the bet, or ten times for a bet of 500. A bet of
            // 1000 needs 20000, and a bet of 500 needs 5000.
            int multiplier = 20;
            if (betGrade == 500)
            {
                multiplier = 10;
            }

            // Having exactly the required amount is enough to join.
            if (ServerManager.Instance.PlayerData.InHandMoney >= betGrade * multiplier)
            {
                PopupManager.Instance.ShowLoadingPopup(StringDataManager.GetString("OTHER", "ENTERING"));
                
                Debug.Log(roomKey);
                Debug.Log(host);

                // The room key and host are stored first, so they are in place when
                // StartGameServer runs.
                ServerManager.Instance.CurrentRoomKey = roomKey;
                ServerManager.Instance.gameServerIP = host;

                ServerManager.Instance.StartGameServer();
            }
            else if (ServerManager.Instance.PlayerData.InHandMoney >= CapsaUtilities.MINIMUM_BET)
            {
                // Reached when the coins are at least MINIMUM_BET but below this table's
                // requirement.
                PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString("NOTIFICATION", "ROOM_NOT_ENOUGH_COIN"));
            }
            else
            {
                // Reached when the coins are below MINIMUM_BET. The popup offers the store, and
                // one of its callbacks loads StoreScene.
                PopupManager.Instance.ShowQuestionPopup(StringDataManager.GetString("NOTIFICATION", "ROOM_NO_COIN"), StringDataManager.GetString("OTHER", "STORE"), StringDataManager.GetString("OTHER", "CLOSE"),
                    null, delegate () { SceneManager.LoadScene("StoreScene"); });
            }
        }
    }

    /// <summary>
    /// Opens the profile of the player in the given slot, passing that slot's seat id and its
    /// current photo texture. The index must be 0–3.
    /// </summary>
    public void ShowProfile_Click(int index)
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPlayerProfilePopup(seat[index], Photo[index].texture, null);
    }

    /// <summary>
    /// Starts the photo-only reload. Like UpdateTable, it does not stop a reload already running.
    /// </summary>
    public void LoadUserPic()
    {
        StartCoroutine(LoadUserPicCoroutine());
    }

    /// <summary>
    /// Downloads photos for the occupied slots in order without touching slot visibility, nicknames
    /// or frames.
    /// </summary>
    public IEnumerator LoadUserPicCoroutine()
    {
        for (int i = 0; i < 4; i++)
        {
            if (seat[i] < 0)
            {
                continue;
            }

            //downloading texture
            string photoURL = ServerManager.Instance.contentServerUrl + seat[i].ToString() + ".jpg?t=" + UnityEngine.Random.Range(0, 1000);
            WWW www = new WWW(photoURL);

            yield return www;
            Debug.Log("LoadUserPic: " + this.name + "seat: " + seat[i]);

            if (string.IsNullOrEmpty(www.error))
            {
                if (www.texture != null)
                {
                    www.LoadImageIntoTexture(this.textureList[i]);
                    Photo[i].texture = textureList[i];
                }
                else
                {
                    if (gender[i] == 0)
                    {
                        Photo[i].texture = SpriteResourceManager.Instance.profileManImage;
                    }
                    else
                    {
                        Photo[i].texture = SpriteResourceManager.Instance.profileWomanImage;
                    }
                }
            }
            else
            {
                // On a failed request, only gender 1 gets the woman placeholder. Any other gender
                // keeps whatever texture the slot already showed.
                if (gender[i] == 1)
                {
                    Photo[i].texture = SpriteResourceManager.Instance.profileWomanImage;
                }
            }

            www.Dispose();
            www = null;
        }
    }
}
