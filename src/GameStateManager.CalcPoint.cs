using System;

public partial class GameStateManager
{
    /// <summary>
    /// 時間経過によるポイント回復
    /// recoversAt is the server UNIX time at which the point is full again (0 or past: full).
    /// One point comes back every recoveryTime seconds, so the point is max minus the points still
    /// to come, and remaining is the time until the next one. Runs once a second (secUpdateFlag).
    /// </summary>
    void CalcPoint(int recoveryTime, int recoversAt, int max, ref int point, ref TimeSpan remaining)
    {
        if (!secUpdateFlag) return;

        TimeSpan now = DateTime.UtcNow - NetworkManager.Instance.GetServerTimeGap - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        int left = recoversAt - (int)now.TotalSeconds;
        if (left <= 0 || recoveryTime <= 0)
        {
            point = max;
            remaining = TimeSpan.Zero;
            return;
        }
        // e.g. recoveryTime 300, 650 s left: 3 points to come, the next in 50 s
        int pending = (left + recoveryTime - 1) / recoveryTime;
        point = Math.Max(max - pending, 0);
        remaining = TimeSpan.FromSeconds(left - (pending - 1) * recoveryTime);
    }
}
