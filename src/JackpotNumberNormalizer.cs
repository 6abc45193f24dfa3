/*
 * Triggers the jackpot reel animation: JackpotIncrease calls StartAnimation on each
 * ScrollRectEnsureVisibleJackpot in allJackpotNumber, in list order.
 */
using UnityEngine;
using System.Collections.Generic;


public class JackpotNumberNormalizer : MonoBehaviour
{
    public int JackpotNumber;
    public List<ScrollRectEnsureVisibleJackpot> allJackpotNumber;

    void Start()
    {
        
    }

    void Update()
    {
    }

    public void JackpotIncrease()
    {
        for(int  i = 0;i< allJackpotNumber.Count;i++ )
        {
            allJackpotNumber[i].StartAnimation(9);
        }
    }
}
