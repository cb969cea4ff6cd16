// Stand-in for the Android plugin's Google Play Games services (not the plugin, no service behind
// it): connecting always succeeds; achievements and best scores are recorded here and printed by
// the views.
using System;
using System.Collections.Generic;
using System.Linq;

public enum GPConnectionState
{
    STATE_UNCONFIGURED,
    STATE_DISCONNECTED,
    STATE_CONNECTING,
    STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
    public bool IsSuccess;
}

public class GP_GamesResult
{
    public string achievementId;
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
    public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public void connect()
    {
        state = GPConnectionState.STATE_CONNECTED;
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
    }

    public void disconnect() => state = GPConnectionState.STATE_DISCONNECTED;
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    public static Action<GP_GamesResult> ActionAchievementUpdated;

    /// <summary>Achievement id to the steps it has reached (1 for an unlock).</summary>
    public readonly Dictionary<string, int> achievements = new Dictionary<string, int>();
    public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

    public void UnlockAchievementById(string achievementId)
    {
        achievements[achievementId] = 1;
        ActionAchievementUpdated?.Invoke(new GP_GamesResult { achievementId = achievementId });
    }

    public void IncrementAchievementById(string achievementId, int numsteps)
    {
        // Steps add up here with no upper limit, whereas Google Play Games stops an incremental
        // achievement at its total step count and unlocks it there.
        achievements[achievementId] = achievements.GetValueOrDefault(achievementId) + numsteps;
        ActionAchievementUpdated?.Invoke(new GP_GamesResult { achievementId = achievementId });
    }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        if (!bestScores.TryGetValue(leaderboardId, out long best) || score > best)
            bestScores[leaderboardId] = score;
    }

    public void ShowAchievementsUI() =>
        Console.WriteLine("achievements: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value)));

    public void ShowLeaderBoardsUI() =>
        Console.WriteLine("leaderboards: " + string.Join(", ", bestScores.Select(s => s.Key + " " + s.Value)));
}
