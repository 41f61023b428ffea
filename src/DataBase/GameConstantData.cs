using System.Globalization;

namespace DataBase
{
    /// <summary>
    /// 定数 (GameConstants): key and value; the value read as int, float or string
    /// </summary>
    public class GameConstantData
    {
        public string key;
        public string value;

        public int intValue
        {
            get { int v; int.TryParse(value, out v); return v; }
        }

        public float floatValue
        {
            get { float v; float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v); return v; }
        }

        public string stringValue
        {
            get { return value; }
        }
    }
}
