using System;
using System.IO;
using UnityEngine;
using Xunit;

// Components that only a scene, a prefab or an animation places (issue 15): each is put into the
// scene as EngineHost.Open does (the Player's `open`) and acted on as a person or the screen would.
[Collection("Engine")]
public class Job15Tests : IDisposable
{
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "capsa-job15-" + Guid.NewGuid().ToString("N"));

    public Job15Tests()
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

    // A 1x1 PNG.
    static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");
}
