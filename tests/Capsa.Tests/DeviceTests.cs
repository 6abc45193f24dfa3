/*
 * Drives the game through EngineHost console commands to test two device paths: a chat line typed
 * on the soft keyboard reaching the table's chat list, and a gallery picture being cropped,
 * uploaded and shown as the profile photo. Each test reaches the main menu through its base class,
 * issues its commands in order, waits on RunUntil with a bound of 10, and ends by requiring that
 * the engine recorded no exception.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The device's soft keyboard and picture gallery, as the Player drives the game's chat and
// profile picture.
[Collection("Engine")]
public class DeviceTests : GameSession
{
    /// <summary>
    /// Any non-null reply from Command fails the test at that step.
    /// </summary>
    static void Do(string command) => Assert.Null(EngineHost.Command(command));

    // At the table, the chat's Android keyboard takes the typed line and sends it to the table.
    [Fact]
    public void AChatLineTypedIntoTheKeyboardIsSentToTheTable()
    {
        ReachMainMenu();
        // Room types must have arrived before PlayNow is called.
        Assert.True(EngineHost.RunUntil(() => RoomTypeManager.Data != null && RoomTypeManager.Data.Count > 0, 10));
        TableTests.PlayNow();
        Do("call RoomScene.Chat_Click");
        Do("call ChatPopup.OnAndroidChatClick");
        // The text goes to the keyboard opened by the call before it.
        Do("type keyboard halo semua");
        var chat = (ChatPopup)PopupManager.Instance.GetPopup("ChatPopup");
        Assert.True(EngineHost.RunUntil(() => chat.Grid.GetComponentsInChildren<ChatItem>().Any(c => c.Message.text == "halo semua"), 10));
        Assert.Empty(EngineHost.Exceptions);
    }

    // A signed-up player picks a 300x200 picture from the gallery; its 100x100 crop is uploaded and
    // shown on the profile.
    [Fact]
    public void APictureFromTheGalleryBecomesTheProfilePicture()
    {
        var me = ReachMainMenu();
        lock (server.State.Lock) me.LoginType = "Email";
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
        // CAPSA_PICTURE points the gallery at this unique temporary file.
        File.WriteAllBytes(file, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAASwAAADICAAAAAB3tIOJAAABH0lEQVR42u3QgQAAAAACoNFHX2GAQijlFgWyZMmSJUuWAlmyZMmSJUuBLFmyZMmSpUCWLFmyZMlSIEuWLFmyZCmQJUuWLFmyFMiSJUuWLFkKZMmSJUuWLAWyZMmSJUuWAlmyZMmSJUuBLFmyZMmSpUCWLFmyZMlSIEuWLFmyZCmQJUuWLFmyFMiSJUuWLFkKZMmSJUuWLAWyZMmSJUuWAlmyZMmSJUuBLFmyZMmSpUCWLFmyZMlSIEuWLFmyZCmQJUuWLFmyFMiSJUuWLFkKZMmSJUuWLAWyZMmSJUuWAlmyZMmSJUuBLFmyZMmSpUCWLFmyZMlSIEuWLFmyZCmQJUuWLFmyFMiSJUuWLFkKZMmSJUuWLAWyZMmSJUuWgt8AMtA23DCvocYAAAAASUVORK5CYII="));
        Environment.SetEnvironmentVariable("CAPSA_PICTURE", file);
        try
        {
            Do("call MainMenuScene/PlayerProfile ProfileObject.OnClick");
            Assert.True(EngineHost.RunUntil(() => Scene == "ProfileScene" && ServerManager.Instance.PlayerData.LoginType == "Email", 10));
            Do("call ProfileScene.ChangeProfilePictureClick");
            Do("call UploadPicturePopup.GetImageFromGallery");
            // Lets one frame run after the pick, before OnCrop.
            EngineHost.Step();
            Do("call UploadPicturePopup.OnCrop");
            Do("call UploadPicturePopup.UsePicture_Click");
            var photo = UnityEngine.Object.FindObjectOfType<ProfileScene>().Photo;
            // Requires the same texture object as PlayerPhoto, not just matching size.
            Assert.True(EngineHost.RunUntil(() => photo.texture == ServerManager.Instance.PlayerPhoto && photo.texture.width == 100 && photo.texture.height == 100, 10));
            Assert.Empty(EngineHost.Exceptions);
        }
        finally
        {
            // Runs even after a failed assertion, so later tests see no picture.
            Environment.SetEnvironmentVariable("CAPSA_PICTURE", null);
            File.Delete(file);
        }
    }
}
