/*
 * Reads setting values by key from the settings asset: a missing key gives an empty string, or
 * the default for GetInt.
 */
namespace Act
{
    public static class ActData
    {
        public static string GetString(string key)
        {
            var datas = ActDataUtility.GetAssetData.GetDatas;
            for (int i = 0; i < datas.Length; i++)
            {
                if (datas[i].Key == key)
                    return datas[i].Value;
            }
            return string.Empty;
        }

        public static int GetInt(string key, int defaultvalue = 0)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : defaultvalue;
        }
    }
}
