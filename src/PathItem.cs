/*
 * Shows one path as a clickable label and hands the full path to the linked FileBrowser on click.
 * Setting path stores it and displays only its last backslash-separated part, cut to
 * _maxNameLength characters plus "...".
 */
using UnityEngine;
using UnityEngine.UI;

public class PathItem : MonoBehaviour {
    [SerializeField]
    private FileBrowser _fileBrowser;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private int _maxNameLength;

    private string _path;

    /// <summary>
    /// Does nothing until a browser is set, either in the inspector or through SetFileBrowser.
    /// </summary>
    public void OnClick()
    {
        if (_fileBrowser == null)
        {
            return;
        }
        _fileBrowser.path = path;
    }

    public void SetFileBrowser(FileBrowser fileBroswer)
    {
        _fileBrowser = fileBroswer;
    }

    public string path
    {
        get
        {
            return _path;
        }
        set
        {
            _path = value;
            // Without a label, the path is still stored but not displayed.
            if (_text != null)
            {
                if (!string.IsNullOrEmpty(_path))
                {
                    // Takes the text after the last backslash, so C:\Users\Docs shows Docs; a path
                    // with no backslash is shown whole.
                    string folderName = _path.Substring(_path.LastIndexOf('\\') + 1);
                    // A trailing backslash leaves nothing after it, so the part before the first
                    // backslash is used instead; for example, C:\ shows C:.
                    if (string.IsNullOrEmpty(folderName))
                    {
                        folderName = _path.Substring(0, _path.IndexOf('\\'));
                    }
                    // Zero or less turns truncation off; with a limit of 3, Documents becomes
                    // Doc...
                    if (_maxNameLength > 0)
                    {
                        if (_maxNameLength < folderName.Length)
                        {
                            folderName = folderName.Substring(0, _maxNameLength) + "...";
                        }
                    }
                    _text.text = folderName;
                }
                else
                {
                    _text.text = string.Empty;
                }
            }
        }
    }
}
