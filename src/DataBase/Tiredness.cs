/*
 * Picks the tiredness row that applies to a remaining-stamina percentage.
 */
namespace DataBase
{
    /// <summary>
    /// 疲労によるパラメータ低下。Tiredness.csv：残りスタミナ（％）の下限ごとに低下率（％）。
    /// </summary>
    public class Tiredness : ManagerBase<Tiredness, TirednessData>
    {
        /// <summary>
        /// 残りスタミナ _rate ％に当たる行（stamina_rate が _rate 以下で最大の行）。無ければ低下なし。
        /// </summary>
        public static TirednessData GetTirednessData(int _rate)
        {
            TirednessData result = null;
            foreach (var data in AllData)
            {
                // Keeps the row with the highest stamina_rate not above _rate; with rows at 0, 30
                // and 60 and _rate 45, rows 0 and 30 qualify and 30 wins.
                if (data.stamina_rate <= _rate && (result == null || result.stamina_rate < data.stamina_rate))
                {
                    result = data;
                }
            }
            // A new row has every reduction at 0, so no drop applies.
            return result ?? new TirednessData();
        }
    }
}
