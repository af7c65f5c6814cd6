using UnityEngine;
using System.IO;
using System.Globalization;

/// <summary>
/// Small helpers shared by the game: save files, child lookup, angles and number text.
/// </summary>
public static class Util
{
    private const string SAVE_FILE_EXT = ".dat";

    private const long ONE_MILLION = 1000000;
    private const long ONE_BILLION = 1000000000;

    private static string get_save_path(string _name)
    {
        return Path.Combine(Application.persistentDataPath, _name + SAVE_FILE_EXT);
    }

    /// <summary>
    /// The string stored by SaveBinaryFile under _name, or null when there is no such save.
    /// </summary>
    public static object LoadBinaryData(string _name)
    {
        string path = get_save_path(_name);
        if (false == File.Exists(path))
            return null;

        using (FileStream fs = File.OpenRead(path))
        using (BinaryReader reader = new BinaryReader(fs))
        {
            return reader.ReadString();
        }
    }

    public static void SaveBinaryFile(string _data, string _name)
    {
        using (FileStream fs = File.Create(get_save_path(_name)))
        using (BinaryWriter writer = new BinaryWriter(fs))
        {
            writer.Write(_data);
        }
    }

    /// <summary>
    /// Depth-first search below _root (the root itself excluded); null when no child has the name.
    /// </summary>
    public static GameObject find_game_object(GameObject _root, string _name)
    {
        if (null == _root)
            return null;

        Transform root_trans = _root.transform;
        for (int i = 0; root_trans.childCount > i; i++)
        {
            Transform child = root_trans.GetChild(i);
            if (_name == child.name)
                return child.gameObject;

            GameObject found = find_game_object(child.gameObject, _name);
            if (null != found)
                return found;
        }

        return null;
    }

    // 0~360 각도를 -180~180으로 (예: 350 -> -10)
    public static float make_rotate_360_to_180_degree(float _degree)
    {
        float ret = _degree % 360.0f;
        if (180.0f < ret)
            ret -= 360.0f;
        else if (-180.0f > ret)
            ret += 360.0f;

        return ret;
    }

    /// <summary>
    /// Steps _cur toward _target by at most _max_step into _result; true when _target is reached.
    /// </summary>
    public static bool move_to_ward(ref float _result, float _cur, float _target, float _max_step)
    {
        float diff = _target - _cur;
        if (Mathf.Abs(diff) <= _max_step)
        {
            _result = _target;
            return true;
        }

        _result = _cur + ((0.0f < diff) ? _max_step : -_max_step);
        return false;
    }

    /// <summary>
    /// A nickname cut to at most _limit characters; a cut one ends with "..".
    /// </summary>
    public static string get_limit_nick(string _nick, int _limit)
    {
        if (_limit >= _nick.Length)
            return _nick;

        return _nick.Substring(0, _limit - 2) + "..";
    }

    /// <summary>
    /// Gold as text: "12,345" below a million, then "1.2M" and "3.4B" (one decimal, cut not
    /// rounded). Every caller passes _begin_k false.
    /// </summary>
    public static string GetDisplayGoldBeginM(long _gold, bool _begin_k)
    {
        long abs_gold = (0 > _gold) ? -_gold : _gold;
        string sign = (0 > _gold) ? "-" : string.Empty;

        if (ONE_BILLION <= abs_gold)
            return sign + get_short_number(abs_gold, ONE_BILLION, "B");
        if (ONE_MILLION <= abs_gold)
            return sign + get_short_number(abs_gold, ONE_MILLION, "M");

        return _gold.ToString("#,0", CultureInfo.InvariantCulture);
    }

    private static string get_short_number(long _value, long _unit, string _suffix)
    {
        // 소수점 한 자리까지 버림: 1,290,000 -> 1.2M
        long tenths = _value / (_unit / 10);
        long whole = tenths / 10;
        long frac = tenths % 10;

        if (0 == frac)
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", whole, _suffix);

        return string.Format(CultureInfo.InvariantCulture, "{0}.{1}{2}", whole, frac, _suffix);
    }
}
