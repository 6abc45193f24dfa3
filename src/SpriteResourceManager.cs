using UnityEngine;

/// <summary>
/// Holds the art that many screens share: default profile pictures, league icons, frames and rank
/// backgrounds, VIP medals, level backgrounds and the room option icons. The first access loads
/// the prefab of the same name and keeps it across scene loads.
/// </summary>
public class SpriteResourceManager : MonoBehaviour
{
	static SpriteResourceManager instance;

	public static SpriteResourceManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject obj = Instantiate(Resources.Load("Prefabs/SpriteResourceManager")) as GameObject;
				DontDestroyOnLoad(obj);
				instance = obj.GetComponent<SpriteResourceManager>();
			}
			return instance;
		}
	}

	public Texture2D profileManImage;
	public Texture2D profileWomanImage;

	/// <summary>
	/// League art is indexed by grade code / 10 - 1; frames by CapsaUtilities' frame index.
	/// </summary>
	public Sprite[] leagueIconList;
	public Sprite[] leagueFrameList;
	public Sprite[] leagueRankBGList;

	/// <summary>
	/// Indexed by VIP grade.
	/// </summary>
	public Sprite[] vipMedalList;

	public Sprite[] LevelBGResList;

	public Sprite fastIconRes;
	public Sprite normalIconRes;
	public Sprite missionIconRes;
	public Sprite noneMissionIconRes;
}
