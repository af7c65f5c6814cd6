/*
 * Keeps the player's local save in memory and stores it as one comma-separated string through
 * Util's binary file helpers under a fixed name. load_data must run first: it builds the private
 * GameSaveData record and then either parses the stored string into it or, when nothing is stored,
 * writes the defaults straight back. The properties and skin methods read and change that record
 * only in memory, so a change reaches storage only when save_game_info is called. Flags are held
 * as 0/1 integers inside the record and exposed as bool.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 로컬 저장 정보
/// </summary>
public class GameSaveInfo
{
    private const string SAVE_FILE_NAME = "game_0";
    private const int DEFAULT_BOAT_SKIN_ID = 1;

    /// <summary>
    /// Null until load_data runs, and every other member dereferences it.
    /// </summary>
    private GameSaveData data_ = null;

    // 객체 생성시
    public GameSaveInfo()
    {
        
    }

    // 저장 데이터 로드
    public void load_data()
    {
        object deserial_string = Util.LoadBinaryData(SAVE_FILE_NAME);
        data_ = new GameSaveData();

        // No stored data means a first launch, so the freshly built defaults are saved at once and
        // the next load takes the parse path.
        if (null == deserial_string)
            save_game_info();  // 초기찍
        else
            data_.deserialize_string(deserial_string as string);
    }

    // 저장 처리
    public void save_game_info()
    {
        string serial_string = data_.serialize_string();
        Util.SaveBinaryFile(serial_string, SAVE_FILE_NAME);
    }

    // 스킨 추가
    public bool add_skin(int _boat_skin_id)
    {
        // -1 is refused outright, and an id already in the list also returns false, so this method
        // never adds an owned id twice.
        if (-1 == _boat_skin_id) return false;

        // 소유 목록 확인
        foreach (int _skin_id in data_.skin_list_)
        {
            if (_boat_skin_id == _skin_id)
                return false;
        }

        data_.skin_list_.Add(_boat_skin_id);
        return true;
    }

    public bool is_owned_skin_id(int _skin_item_id)
    {
        foreach (int _skin_id in data_.skin_list_)
        {
            if (_skin_id == _skin_item_id)
                return true;
        }

        return false;
    }

    public int get_random_skin_id()
    {
        // Unity's integer Random.Range excludes the upper bound: with three owned skins the index
        // is 0, 1 or 2.
        int random_idx = Random.Range(0, data_.skin_list_.Count);
        return (data_.skin_list_[random_idx]);
    }

    public int langage
    {
        get { return data_.language_; }
        set { data_.language_ = value; }
    }

    public bool is_sound_off
    {
        // Any nonzero stored value reads as true, and the setter writes back only 0 or 1.
        get { return (0 == data_.is_sound_off_) ? false : true; }
        set { data_.is_sound_off_ = (value) ? 1 : 0; }
    }

    public bool is_vivarate_off
    {
        get { return (0 == data_.is_vivarate_off_) ? false : true; }
        set { data_.is_vivarate_off_ = (value) ? 1 : 0; }
    }

    public bool is_eula_agree
    {
        get { return (0 == data_.is_eula_agree_) ? false : true; }
        set { data_.is_eula_agree_ = (true == value) ? 1 : 0; }
    }

    public bool is_review
    {
        get { return (0 == data_.is_review_) ? false : true; }
        set { data_.is_review_ = (true == value) ? 1 : 0; }
    }

    public bool is_ad_clear
    {
        get { return (0 == data_.is_ad_clear_) ? false : true; }
        set { data_.is_ad_clear_ = (true == value) ? 1 : 0; }
    }
    public bool api_data_check
    {
        get { return (0 == data_.api_data_check_) ? false : true; }
        set { data_.api_data_check_ = (true == value) ? 1 : 0; }
    }

    public int select_skin
    {
        get { return data_.selected_skin_; }
        set { data_.selected_skin_ = value; }
    }

    public List<int> skin_list
    {
        get { return data_.skin_list_; }
    }

    public int tutorial_play_cnt
    {
        get { return data_.tutorial_play_cnt_; }
        set { data_.tutorial_play_cnt_ = value; }
    }

    /// <summary>
    /// Flat record written in a fixed field order; serialize_string and deserialize_string must
    /// keep the same positions.
    /// </summary>
    private class GameSaveData
    {
        public int is_eula_agree_ = 0;
        public int is_vivarate_off_ = 0;
        public int is_review_ = 0;
        public int is_sound_off_ = 0;
        public int language_ = 0;
        public int is_ad_clear_ = 0;
        public int api_data_check_ = 0;
        public int tutorial_play_cnt_ = 0;

        public int  selected_skin_ = DEFAULT_BOAT_SKIN_ID;

        public List<int>  skin_list_ = new List<int>();

        public GameSaveData()
        {
            // Seeded from the device language; a successful load overwrites it with the saved
            // value at position 5.
            language_ = (int)Application.systemLanguage;

            skin_list_.Add(DEFAULT_BOAT_SKIN_ID);
        }

        public string serialize_string()
        {
            // With default values this yields 0,0,0,0,0,L,1,Skin|1 before the ids are appended,
            // where L is the language number; the skin segment uses | so that it stays a single
            // comma field.
            string temp_data_list = string.Format("{0},{1},{2},{3},{4},{5},{6},Skin|{7}", is_eula_agree_, is_vivarate_off_, is_review_,
                                is_sound_off_, is_ad_clear_, language_, selected_skin_, skin_list_.Count);

            foreach (int skin_id in skin_list_)
            {
                temp_data_list += string.Format("|{0}", skin_id);
            }

            // API데이터 Check, tutorial_cnt
            temp_data_list = string.Format("{0},{1},{2}", temp_data_list, api_data_check_, tutorial_play_cnt_);

            return temp_data_list;
        }

        public void deserialize_string(string _str)
        {
            string[] split_str = _str.Split(',');
            // int.Parse throws on a malformed or missing field, so a damaged save string aborts
            // the load with an exception.
            is_eula_agree_ = int.Parse(split_str[0]);
            is_vivarate_off_ = int.Parse(split_str[1]);
            is_review_ = int.Parse(split_str[2]);
            is_sound_off_ = int.Parse(split_str[3]);
            is_ad_clear_ = int.Parse(split_str[4]);
            language_ = int.Parse(split_str[5]);
            selected_skin_ = int.Parse(split_str[6]);

            // For 0,0,0,0,0,L,1,Skin|2|1|5,0,3 this segment splits into Skin, 2, 1, 5: a count
            // followed by that many ids.
            string[] skin_data = split_str[7].Split('|');
            // Without the Skin tag the method stops here, so the skin list and the two trailing
            // fields keep their defaults.
            if ("Skin" != skin_data[0])
                return;

            int total_count = int.Parse(skin_data[1]);
            skin_list_.Clear();
            for (int idx=0; idx<total_count; idx++)
            {
                skin_list_.Add(int.Parse(skin_data[idx + 2]));
            }

            // 확장
            if (8 < split_str.Length)
                api_data_check_ = int.Parse(split_str[8]);

            // Positions 8 and 9 are optional so that shorter strings without them still load; each
            // is read only if the split produced it.
            if(9 < split_str.Length)
                tutorial_play_cnt_ = int.Parse(split_str[9]);
        }
    }
}
