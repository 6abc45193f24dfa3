/*
 * Holds a player's friend league standing: current grade with code and title, rank, division, and
 * highest record reached.
 */
using UnityEngine;


public class FriendLeagueData {

    public Grade grade;
    public Highest highest;
    public int rank;
    public int division;

    public class Grade
    {
        public int code;
        public string title;
    }

    public class Highest
    {
        public int rank;
        public int grade;
        public int seq;
    }
}
