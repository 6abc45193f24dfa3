/*
 * Plain data holders for round animation state; CardRData keeps 13 card animation slots and
 * three-entry per-user arrays, all allocated at construction.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardRoundAniData
{
    public GameObject aniCardRoot;
    public Image aniCardImage;
    public byte cardOver;
    public string handCardSign = string.Empty;
}

public class CardRData
{
    public bool playingGame;
    public bool me;
    public bool salahSusun;
    public short cardOverCnt;
    public bool aniPlay;
    public float alpha=1;
    /// <summary>
    /// Only the array is allocated here; its 13 entries stay null until they are filled elsewhere.
    /// </summary>
    public CardRoundAniData[] cardAniData =new CardRoundAniData[13];
    public int[] userCoins = new int[3];
    public int[] userOdds = new int[3];
    public int[] userMiss = new int[3];
    public int[] userSHand = new int[3];
   
}
