/// <summary>
/// Names three time windows: today, week and all time.
/// </summary>
public enum LeaderboardTimeScope
{
    Today,
    Week,
    AllTime,
}
