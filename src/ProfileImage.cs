using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 유저의 귀여운 프로필 이미지 컨트롤러
/// </summary>
public class ProfileImage : MonoBehaviour
{
    // 유저의 귀여운 이미지 컨포넌트
    public RawImage photo;

    Material SpriteMask;

    private void Start()
    {
        Material mat = Resources.Load("Materials/DefaultProfileMaterial") as Material;
        // Each instance gets its own material copy, so one texture change leaves other pictures
        // alone.
        photo.material = Instantiate(mat);
    }

    public void SetProfileImage(Texture texture)
    {
        photo.material.mainTexture = texture;
    }
}
