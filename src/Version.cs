/// <summary>
/// アプリのバージョン情報
/// </summary>
public class Version
{
    private int _series;            //!< シリーズ
    private int _major;             //!< メジャーバージョン（各シリーズの実装）
    private int _minor;             //!< マイナーバージョン（バグ修正など）

    /// <summary>
    /// バージョン情報
    /// </summary>
    /// <param name="series">シリーズ</param>
    /// <param name="major">メジャーバージョン</param>
    /// <param name="minor">マイナーバージョン</param>
    public Version(int series, int major, int minor)
    {
        _series = series;
        _major = major;
        _minor = minor;
    }

    /// <summary>
    /// 文字列に変換
    /// </summary>
    public override string ToString()
    {
        return _series + "." + _major + "." + _minor;
    }

    #region プロパティ
    /// <summary>
    /// シリーズ
    /// </summary>
    public int series { get { return _series; } }

    /// <summary>
    /// メジャーバージョン（各シリーズの実装）
    /// </summary>
    public int major { get { return _major; } }

    /// <summary>
    /// マイナーバージョン（バグ修正など）
    /// </summary>
    public int minor { get { return _minor; } }
    #endregion

    /// <summary>
    /// バージョン文字列から生成
    /// </summary>
    public static Version Parse(string versionString)
    {
        if (string.IsNullOrEmpty(versionString)) return null;

        string[] values = versionString.Split('.');
        if (values.Length != 3) return null;

        // int.Parse throws on a non-numeric part such as "1.a.3" instead of returning null.
        return new Version(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]));
    }
}
