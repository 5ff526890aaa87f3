// Stand-in for the platform leaderboards (Google Play Games, Game Center): keeps the scores it is sent and records each time its leaderboard screen is asked for;
// the screen asked for is printed, the board's scores from the highest, as the start's `screen` prints.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Services
{
    public static class Leaderboards
    {
        public static readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();
        public static readonly List<string> Shown = new List<string>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Scores.ContainsKey(board)) Scores[board] = new List<long>();
            Scores[board].Add(score);
            callback(true);
        }

        public static void ShowLeaderboardUI(string board)
        {
            Shown.Add(board);
            Console.WriteLine("leaderboard " + board + ":");
            List<long> scores;
            if (Scores.TryGetValue(board, out scores))
            {
                int rank = 1;
                foreach (long score in scores.OrderByDescending(s => s)) Console.WriteLine("  " + rank++ + ". " + score);
            }
        }
    }
}
