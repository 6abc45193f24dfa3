/*
 * Plain holder of one room's id, base bet and minimum in-hand coins.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class RoomParamInfo
{
    public int Id;
    public long BaseBet;
    public long MinHandCoin;
}
