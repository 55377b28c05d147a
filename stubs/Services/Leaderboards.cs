// Stand-in for the game-services leaderboard managers (ELVOFENGameManager posts scores, DMOGameManager shows the
// boards): each board's best is kept in memory and printed.
using System.Collections.Generic;
using UnityEngine;

public class ELVOFENGameManager
{
    static ELVOFENGameManager instance;
    public Dictionary<string, int> boards = new Dictionary<string, int>();

    public static ELVOFENGameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ELVOFENGameManager();
            }
            return instance;
        }
    }

    public void PostToLeaderboard(int score)
    {
        Post("classic", score);
    }

    public void PostEndlessToLeaderboard(int score)
    {
        Post("endless", score);
    }

    public void PostLevelToLeaderboard(int level)
    {
        Post("level", level);
    }

    void Post(string board, int value)
    {
        int best;
        if (!boards.TryGetValue(board, out best) || value > best)
        {
            boards[board] = value;
        }
        Debug.Log("Leaderboard " + board + ": posted " + value + " (best " + boards[board] + ")");
    }
}

public class DMOGameManager
{
    static DMOGameManager instance;

    public static DMOGameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DMOGameManager();
            }
            return instance;
        }
    }

    public void ShowLeaderboardUI()
    {
        foreach (string board in new string[] { "classic", "endless", "level" })
        {
            int best;
            bool has = ELVOFENGameManager.Instance.boards.TryGetValue(board, out best);
            Debug.Log("Leaderboard " + board + ": " + (has ? best.ToString() : "no score"));
        }
    }
}
