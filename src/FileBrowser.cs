using System.Collections.Generic;
using System.Collections;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FileBrowser : MonoBehaviour
{
    [SerializeField]
    private RectTransform _pathFolderDriver = null;
    [SerializeField]
    private PathItem _pathFolderPrefab = null;
    [SerializeField]
    private GameObject _pathSperatorPrefab = null;

    [SerializeField]
    private RectTransform _pathClippingRectTransform = null;
    [SerializeField]
    private RectTransform _pathRoot = null;

    [SerializeField]
    private FileItem _fileItemPrefab = null;

    [SerializeField]
    private RectTransform _fileRoot = null;

    [SerializeField]
    private GameObject _emptyFolderMessage = null;

    [HideInInspector]
    public Action<Texture2D> OnImagePicked;

    /// <summary>
    /// There is one pool per item kind. ClearPath and ClearFileItems fill the pools, and
    /// GetPathFolder, GetPathSeperator and GetFileItem drain them.
    /// </summary>
    private Queue<PathItem> _folderPathBuffer = new Queue<PathItem>();
    private Queue<RectTransform> _seperatorBuffer = new Queue<RectTransform>();
    private Queue<FileItem> _fileItemBuffer = new Queue<FileItem>();

    private string _path;

    private const string FILE_PROTOCOL = "file://";

    void OnEnable()
    {
        // Rebuilds from the current path every time the object is enabled.
        StopAllCoroutines();
        Build();
    }

    public void Open(Texture2D texture)
    {
        // With no listener, the picked texture is dropped.
        if (OnImagePicked == null)
        {
            return;
        }

        OnImagePicked(texture);
    }

    public void Open(string fullname)
    {
    }

    public string path
    {
        get
        {
            return _path;
        }
        set
        {
            // Any assignment, even of the same value, triggers a full rebuild.
            _path = value;
            Build();
        }
    }

    private void Build()
    {
        Clear();

        // A null or empty path means the drive view: the path bar holds only the driver element,
        // and each logical drive becomes one item.
        if ((string.IsNullOrEmpty(path) == true) &&
            (_pathRoot != null) && (_pathFolderPrefab != null))
        {
            // Passing null skips the folder loop, so only the driver element is attached.
            BuildPath(null);

            string[] logicalDrives = Directory.GetLogicalDrives();
            for (int i = 0, max = logicalDrives.Length; i < max; ++i)
            {
                var fileItem = GetFileItem();
                fileItem.SetDrive(logicalDrives[i]);
                var fileItemRectTransform = fileItem.GetComponent<RectTransform>();
                fileItemRectTransform.SetParent(_fileRoot);
                fileItemRectTransform.SetAsLastSibling();
                fileItemRectTransform.localScale = Vector3.one;
            }
        }
        else
        { 
            var directory = new DirectoryInfo(path);
            BuildPath(directory);
            StartCoroutine(BuildFileItems(directory));
        }
    }

    private void BuildPath(DirectoryInfo directoryInfo)
    {
        if ((_pathRoot == null) || (_pathFolderPrefab == null))
        {
            return;
        }

        // Walks from the directory up through Parent to the root, adding one PathItem per level
        // and a separator between levels. For example, /a/b yields items for /a/b, /a and / with
        // two separators.
        while (directoryInfo != null)
        {
            var folderItem = GetPathFolder();
            folderItem.path = directoryInfo.FullName;
            var folderItemRectTransform = folderItem.GetComponent<RectTransform>();
            folderItemRectTransform.SetParent(_pathRoot);
            folderItemRectTransform.SetSiblingIndex(-1);
            folderItemRectTransform.localScale = Vector3.one;

            directoryInfo = directoryInfo.Parent;
            if (directoryInfo != null)
            {
                var sperator = GetPathSeperator();
                if (sperator != null)
                {
                    sperator.SetParent(_pathRoot);
                    sperator.SetSiblingIndex(-1);
                }
            }
        }

        // The driver element is attached after the loop. ClearPath removes it separately, so it
        // never goes into the separator pool.
        _pathFolderDriver.gameObject.SetActive(true);
        _pathFolderDriver.SetParent(_pathRoot);
        _pathFolderDriver.SetSiblingIndex(-1);

        // Deferred so that the path bar's size is computed before it is scrolled.
        StartCoroutine(ResetPathBeginPosition());
    }

    private void Clear()
    {
        StopAllCoroutines();
        ClearPath();
        ClearFileItems();
        System.GC.Collect();
    }

    private void ClearPath()
    {
        if (_pathRoot == null)
        {
            return;
        }

        // The driver must be detached before the loop, because any child without a PathItem is
        // queued as a separator.
        _pathFolderDriver.SetParent(null);
        _pathFolderDriver.gameObject.SetActive(false);
        // The count is read once and children are fetched by index. Detaching happens after the
        // loop, since detaching inside it would shift the indices.
        for (int i = 0, max = _pathRoot.childCount; i < max; ++i)
        {
            var child = _pathRoot.GetChild(i);
            child.gameObject.SetActive(false);
            var folderItem = child.GetComponent<PathItem>();
            if (folderItem != null)
            {
                _folderPathBuffer.Enqueue(folderItem);
            }
            else
            {
                _seperatorBuffer.Enqueue(child.GetComponent<RectTransform>());
            }
        }
        _pathRoot.DetachChildren();
        // Resets the scroll offset; ResetPathBeginPosition may shift it again later.
        _pathRoot.anchoredPosition = Vector3.zero;
    }

    private void ClearFileItems()
    {
        if (_fileRoot == null)
        {
            return;
        }

        for (int i = 0, max = _fileRoot.childCount; i < max; ++i)
        {
            var child = _fileRoot.GetChild(i);
            child.gameObject.SetActive(false);
            var fileItem = child.GetComponent<FileItem>();
            // Children without a FileItem are deactivated and detached but not pooled.
            if (fileItem != null)
            {
                _fileItemBuffer.Enqueue(fileItem);
            }
        }
        _fileRoot.DetachChildren();
        _fileRoot.anchoredPosition = Vector3.zero;
    }

    private IEnumerator ResetPathBeginPosition()
    {
        // Waits for layout so that sizeDelta is current. The overflow is the content width minus
        // the visible width. For example, 900 - 600 = 300 moves the bar to x = -300 to show its
        // right end; if the bar fits, it stays at 0.
        yield return new WaitForEndOfFrame();
        if (_pathClippingRectTransform != null)
        {
            float dest = _pathRoot.sizeDelta.x - _pathClippingRectTransform.rect.width;
            if (dest > 0)
            {
                _pathRoot.anchoredPosition = new Vector3(-dest, 0, 0);
            }
        }
    }

    private IEnumerator BuildFileItems(DirectoryInfo directory)
    {
        if ((_fileRoot == null) || (_fileItemPrefab == null))
        {
            yield return null;
        }

        int fileItemCount = 0;

        var directorys = directory.GetDirectories();
        for (int i = 0, max = directorys.Length; i < max; ++i)
        {
            // Hidden folders are skipped. Each visible folder waits one frame after being added,
            // so long listings fill in gradually.
            if ((directorys[i].Attributes & FileAttributes.Hidden) == 0)
            {
                ++fileItemCount;
                var fileItem = GetFileItem();
                fileItem.SetFolder(directorys[i].FullName);
                var fileItemRectTransform = fileItem.GetComponent<RectTransform>();
                fileItemRectTransform.SetParent(_fileRoot);
                fileItemRectTransform.SetAsLastSibling();
                fileItemRectTransform.localScale = Vector3.one;
                yield return new WaitForEndOfFrame();
            }
        }

        // Files are handled after all folders, so folders always come first in the list.
        var files = directory.GetFiles();
        for (int i = 0, max = files.Length; i < max; ++i)
        {
            if ((files[i].Attributes & FileAttributes.Hidden) == 0)
            {
                if (IsImage(files[i].Extension) == true)
                {
                    // Images are loaded one after another. A load that fails is neither shown nor
                    // counted.
                    WWW www = new WWW(FILE_PROTOCOL + files[i].FullName);
                    yield return www;

                    if (string.IsNullOrEmpty(www.error) == true)
                    {
                        ++fileItemCount;
                        var fileItem = GetFileItem();
                        fileItem.SetImage(files[i].FullName, www.texture);
                        var fileItemRectTransform = fileItem.GetComponent<RectTransform>();
                        fileItemRectTransform.SetParent(_fileRoot);
                        fileItemRectTransform.SetAsLastSibling();
                        fileItemRectTransform.localScale = Vector3.one;
                    }
                }
            }
        }

        // The message shows when nothing visible was added, such as a folder holding only hidden
        // entries or non-image files.
        _emptyFolderMessage.SetActive(fileItemCount <= 0);
    }

    /// <summary>
    /// Reuses a pooled item if one exists, otherwise instantiates the prefab, and returns null when
    /// the prefab is unset. The two methods below follow the same rule.
    /// </summary>
    private PathItem GetPathFolder()
    {
        if (_folderPathBuffer.Count > 0)
        {
            var folderItem = _folderPathBuffer.Dequeue();
            folderItem.gameObject.SetActive(true);
            return folderItem;
        }
        if (_pathFolderPrefab == null)
        {
            return null;
        }
        var folderGameObject = GameObject.Instantiate(_pathFolderPrefab.gameObject);
        folderGameObject.SetActive(true);
        return folderGameObject.GetComponent<PathItem>();
    }

    private RectTransform GetPathSeperator()
    {
        if (_seperatorBuffer.Count > 0)
        {
            var seperator = _seperatorBuffer.Dequeue();
            seperator.gameObject.SetActive(true);
            return seperator;
        }
        if (_pathSperatorPrefab == null)
        {
            return null;
        }
        var seperatorGameObject = GameObject.Instantiate(_pathSperatorPrefab);
        seperatorGameObject.SetActive(true);
        return seperatorGameObject.GetComponent<RectTransform>();
    }

    private FileItem GetFileItem()
    {
        if (_fileItemBuffer.Count > 0)
        {
            var fileItem = _fileItemBuffer.Dequeue();
            fileItem.gameObject.SetActive(true);
            return fileItem;
        }
        if (_fileItemPrefab == null)
        {
            return null;
        }
        var fileItemGameObject = GameObject.Instantiate(_fileItemPrefab.gameObject);
        fileItemGameObject.SetActive(true);
        return fileItemGameObject.GetComponent<FileItem>();
    }

    private bool IsImage(string ext)
    {
        // The comparison is case-insensitive and exact, with the dot included. For example, ".PNG"
        // matches, while ".jpeg" and "png" do not.
        string[] exts = { ".png", ".jpg" };

        ext = ext.ToLower();
        for (int i = 0, max = exts.Length; i < max; ++i)
        {
            if (ext.CompareTo(exts[i]) == 0)
            {
                return true;
            }
        }
        return false;
    }
}
