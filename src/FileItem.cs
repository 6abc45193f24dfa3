/*
 * One entry in a file browser list. The Set methods store a path and kind, show the matching icon
 * and a shortened name. A click either moves the browser into a drive or folder, or asks it to
 * open the file path or image texture. The image stays transparent except for image items, where
 * SetImage makes it opaque and shows the texture. Coroutines are stopped whenever the item is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FileItem : MonoBehaviour
{
    [SerializeField]
    private FileBrowser _fileBrowser;
    [SerializeField]
    private RawImage _image;
    [SerializeField]
    private GameObject _driveIcon;
    [SerializeField]
    private GameObject _folederIcon;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private int _maxNameLength;

    public bool showName = true;            // テキストに名前を表示するかどうか

    public enum FileType
    {
        Drive,
        Folder,
        File,
        Image
    }


    private string _path;                   //!< ファイルのパス
    private FileType _fileType;             //!< ファイルの種類
    private Texture2D _texture;             //!< 使用しているテクスチャ

    private void OnDisable()
    {
        StopAllCoroutines();
    }
    public string path { get { return _path; } }
    public FileType fileType { get { return _fileType; } }
    /// <summary>
    /// Reads back whatever texture the RawImage currently holds, rather than the stored _texture,
    /// and gives null when no RawImage is assigned.
    /// </summary>
    public Texture2D texture { get { return (_image != null) ? (Texture2D)_image.texture : null; } }

    public void OnClick()
    {
        // Without a browser, a click does nothing.
        if (_fileBrowser == null) return;

        switch (_fileType)
        {
            case FileType.Drive:
            case FileType.Folder:
                _fileBrowser.path = path;
                break;

            case FileType.Image:
                _fileBrowser.Open(_texture);
                break;

            default:
                _fileBrowser.Open(path);
                break;
        }
    }

    /// <summary>
    /// ドライブをセットアップ
    /// </summary>
    public void SetDrive(string drive)
    {
        Set(drive, FileType.Drive);
    }
    /// <summary>
    /// フォルダをセットアップ
    /// </summary>
    public void SetFolder(string path)
    {
        Set(path, FileType.Folder);
    }
    /// <summary>
    /// ファイルをセットアップ
    /// </summary>
    public void SetFile(string path)
    {
        Set(path, FileType.File);
    }
    /// <summary>
    /// 画像ファイルをセットアップ
    /// </summary>
    public void SetImage(string path, Texture2D texture)
    {
        // Set must run first because it resets the image to transparent, which the opaque color
        // below then overrides.
        Set(path, FileType.Image);

        _texture = texture;

        if (_image != null)
        {
            _image.color = new Color(1, 1, 1, 1);
            _image.texture = texture;
        }
    }

    /// <summary>
    /// アイテムをセットする
    /// </summary>
    private void Set(string path, FileType fileType)
    {
        _path = path;
        _fileType = fileType;

        _driveIcon.SetActive(false);
        _folederIcon.SetActive(false);
        _image.color = new Color(1, 1, 1, 0);

        switch (_fileType)
        {
            case FileType.Drive:
                _driveIcon.SetActive(true);
                break;

            case FileType.Folder:
                _folederIcon.SetActive(true);
                break;
        }

        if (showName && _text != null)
        {
            if (!string.IsNullOrEmpty(_path))
            {
                // ファイルパスから名前を取得
                var name = _path.Substring(_path.LastIndexOf('\\') + 1);

                // なければドライブ名を取得
                if (string.IsNullOrEmpty(name))
                {
                    // A path ending in a backslash, such as the drive root "C:\", yields an empty
                    // name, so the text before the first backslash, "C:", is shown instead.
                    name = _path.Substring(0, _path.IndexOf('\\'));
                }

                // 表示する名前の長さを制限
                if (_maxNameLength > 0 && _maxNameLength < name.Length)
                {
                    // With a limit of 8, "screenshot.png" becomes "screensh..."; a limit of zero
                    // or below disables trimming.
                    name = name.Substring(0, _maxNameLength) + "...";
                }

                _text.text = name;
            }
            else
            {
                _text.text = string.Empty;
            }
        }
    }
}
