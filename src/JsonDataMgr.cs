/*
 * Central holder for game data: a process-wide instance that, when created, loads every JSON table
 * loader, then the user info and the local save. Other code reaches tables and saves through inst_
 * and uses the helper methods to resolve boat skins by id, map a travelled distance to a level,
 * pick localized strings and decide from config counts when extra screens or ads appear. The
 * config and localization dictionaries are public fields that this class does not fill; the config
 * checks treat a null config_ as false, but setup_localize_language needs localize_obj_list_
 * already set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// JSON 데이터 관리 매니져
/// </summary>
public class JsonDataMgr
{
    /// <summary>
    /// Single shared instance; null until create_instance runs and again after release_instance.
    /// </summary>
    public static JsonDataMgr  inst_ = null;

    public Dictionary<string, object>     config_ = null;
    public Dictionary<string, object>     localize_obj_list_ = null;
    private Dictionary<string, object>    localize_list_ = null;
    public UserInfo  user_ = null;
    public GameSaveInfo  game_ = null;

    public JSONroad_listJsonLoader road_ = null;
    public JSONboat_listJsonLoader boat_ = null;
    public JSONlevel_objectJsonLoader lv_obj_ = null;
    public JSONlv_boostJsonLoader lv_boost_ = null;
    public JSONlv_bounceJsonLoader lv_bounce_ = null;
    public JSONlv_speedJsonLoader lv_speed_ = null;
    public JSONlv_offlineJsonLoader lv_offline_ = null;

    // 최초 실행 정보
    public bool  is_first_run_ = false;

    // 객체 생성시
    public JsonDataMgr()
    {

    }

    public static void create_instance()
    {
        // Repeat calls are ignored, so the tables and saves load only once per instance.
        if(null == inst_)
        {
            inst_ = new JsonDataMgr();
            // preload_jsons runs after inst_ is assigned, so code reached during loading can
            // already see inst_.
            inst_.preload_jsons();
        }
    }

    public static void release_instance()
    {
        // Only drops the reference; the next create_instance reloads everything from scratch.
        if (null != inst_)
            inst_ = null;
    }

    // 현재 선택된 스킨 데이터
    public bool get_boat_skin_data(int _skin_id, ref string _ret_prefab, ref Vector3 _ret_col_pos, ref Vector2 _ret_size, ref float _ret_height_offset)
    {
        // Linear scan matching each row's id field; on a hit every ref output is written, and on a
        // miss false is returned and the refs keep the caller's values.
        for (int idx = 0; boat_.JsonData_.Count > idx; idx++)
        {
            if (_skin_id == boat_.Getid(idx))
            {
                _ret_prefab = boat_.Getprefab(idx);
                _ret_col_pos.y = boat_.Getcol_pos_y(idx);
                _ret_col_pos.z = boat_.Getcol_pos_z(idx);
                // The size vector packs the collider radius in x and its height in y.
                _ret_size.x = boat_.Getcol_radius(idx);
                _ret_size.y = boat_.Getcol_height(idx);
                _ret_height_offset = boat_.Getheight_offset(idx);
                return true;
            }
        }

        return false;
    }

    public string get_boat_skin_icon(int _skin_id, bool _is_unlock_icon = false)
    {
        for (int idx = 0; boat_.JsonData_.Count > idx; idx++)
        {
            if (_skin_id == boat_.Getid(idx))
            {
                if(_is_unlock_icon)
                    return boat_.Getunlock_icon(idx);

                return boat_.Geticon(idx);
            }
        }

        return string.Empty;
    }

    public string get_boat_skin_name(int _skin_id)
    {
        for (int idx = 0; boat_.JsonData_.Count > idx; idx++)
        {
            if (_skin_id == boat_.Getid(idx))
            {
                return boat_.Getname(idx);
            }
        }

        return string.Empty;
    }

    public int  get_level_by_distance(int _cur_lv, float _move_dist)
    {
        // Example: distances 100, 250, 500 in rows 0-2, _cur_lv 0, _move_dist 300: 300 > 100 moves
        // to 1, 300 > 250 moves to 2, 300 > 500 fails, so 2 is returned. With 600 the loop reaches
        // the last row and returns 2 there. _cur_lv is used as a row position.
        int ret_val = _cur_lv;
        float lv_dist = lv_obj_.Getdistance(_cur_lv);
        while(_move_dist > lv_dist)
        {
            if ((lv_obj_.JsonData_.Count - 1) <= ret_val)
                return ret_val;

            ret_val++;
            lv_dist = lv_obj_.Getdistance(ret_val);
        }

        return ret_val;
    }

    public string get_currency_txt_by_lv(int _cur_lv)
    {
        int max_lv = lv_obj_.JsonData_.Count;
        // A value at or past the row count returns an empty string before the scan, even though
        // the scan compares the level field.
        if (max_lv <= _cur_lv) return string.Empty;

        for (int idx=0; max_lv > idx; idx++)
        {
            if (lv_obj_.Getlevel(idx) == _cur_lv)
                return lv_obj_.Getlv_desc(idx);
        }

        return string.Empty;
    }

    public int get_reward_skin_id_by_level(int _level)
    {
        int max_lv = lv_obj_.JsonData_.Count;
        // 0 means no reward, both for an out-of-range level and for a level with no matching row.
        if (max_lv <= _level) return 0;
        
        for (int idx = 0; max_lv > idx; idx++)
        {
            if (lv_obj_.Getlevel(idx) == _level)
                return lv_obj_.Getreward_boat_id(idx);
        }
        
        return 0;
    }

    public void setup_localize_language(SystemLanguage _lang)
    {
        string lang_key = string.Empty;

        switch (_lang)
        {
            case SystemLanguage.Korean: lang_key = "Korean"; break;     //한국어
            case SystemLanguage.Japanese: lang_key = "Japanese"; break; //일본어
            case SystemLanguage.French: lang_key = "French"; break;     //프랑스어
            case SystemLanguage.German: lang_key = "German"; break;     //독일어
            case SystemLanguage.Spanish: lang_key = "Spanish"; break;   //스페인 스페인어
            case SystemLanguage.Portuguese: lang_key = "Portuguese"; break;     //브라질 포르투갈어(ポルトガル語)
            case SystemLanguage.Lithuanian: lang_key = "Lithuanian"; break;     //러시아 리투아니아어(リトアニア語)
            case SystemLanguage.Turkish: lang_key = "Turkish"; break;     //터키
            case SystemLanguage.Russian: lang_key = "Russian"; break;     //러시아
            case SystemLanguage.Chinese: lang_key = "Chinese"; break;     //중국어 (간체)
            case SystemLanguage.ChineseTraditional: lang_key = "ChineseTraditional"; break;     //중국어 (정체)
            case SystemLanguage.Italian: lang_key = "Italian"; break;   //이탈리아어
            // Every language without a case, including Unity's Unknown, uses the English table.
            default: lang_key = "English"; break;
        }

        // A mapped language missing from the localization data also falls back to English;
        // localize_obj_list_ must be non-null and hold an English entry.
        if(false == localize_obj_list_.ContainsKey(lang_key))
        {
            localize_list_ = localize_obj_list_["English"] as Dictionary<string, object>;
        }
        else
        {
            localize_list_ = localize_obj_list_[lang_key] as Dictionary<string, object>;
        }
    }

    public string get_localize_str(string _key, string _default_str = "")
    {
        if (null == localize_list_ ||
            false == localize_list_.ContainsKey(_key))
        {
            // Example: key title with no default returns title itself, so missing text shows its
            // key.
            return (string.IsNullOrEmpty(_default_str)) ? _key : _default_str;
        }

        return localize_list_[_key].ToString();
    }

    public bool is_more_game_view_condition(int _play_cnt)
    {
        if (null == config_ || 
            false == config_.ContainsKey("moregame"))
            return false;

        int more_game_cnt = int.Parse(config_["moregame"].ToString());
        // Zero or less turns the check off and keeps the modulo below from dividing by zero.
        if (0 >= more_game_cnt) return false;

        // With moregame 3 this is true at counts 3, 6 and 9, and also at 0, since 0 % 3 is 0.
        return (0 == (_play_cnt % more_game_cnt)) ? true : false;
    }

    public bool is_interad_condition(int _play_cnt)
    {
        if (null == config_ ||
            false == config_.ContainsKey("interad"))
            return false;

        int interad_game_cnt = int.Parse(config_["interad"].ToString());
        if (0 >= interad_game_cnt) return false;

        // Same rule as the more-game check: with interad 2 an ad is due at counts 2, 4, 6 and at
        // 0.
        return (0 == (_play_cnt % interad_game_cnt)) ? true : false;
    }

    public bool is_review_game_count(int _play_cnt)
    {
        if (null == config_ ||
            false == config_.ContainsKey("Review"))
            return false;

        int review_count = int.Parse(config_["Review"].ToString());
        if (0 >= review_count) return false;

        // Unlike the two modulo checks, this is true at exactly one play count.
        return ((review_count == _play_cnt)) ? true : false;
    }

    private void preload_jsons()
    {
        road_ = new JSONroad_listJsonLoader();
        boat_ = new JSONboat_listJsonLoader();
        lv_obj_ = new JSONlevel_objectJsonLoader();
        lv_boost_ = new JSONlv_boostJsonLoader();
        lv_bounce_ = new JSONlv_bounceJsonLoader();
        lv_speed_ = new JSONlv_speedJsonLoader();
        lv_offline_ = new JSONlv_offlineJsonLoader();

        road_.LoadAndCache(); // json loader중에 제일 처음에 LoadAndCache()함수 불러주고 시작
        boat_.LoadAndCache();
        lv_obj_.LoadAndCache();
        lv_boost_.LoadAndCache();
        lv_bounce_.LoadAndCache();
        lv_speed_.LoadAndCache();
        lv_offline_.LoadAndCache();

        // Saves load after the tables, and game_ must be loaded before its tutorial_play_cnt is
        // read below.
        user_ = new UserInfo();
        user_.load_data();
        game_ = new GameSaveInfo();
        game_.load_data();

        // A tutorial count of zero or less marks this run as the first.
        if (0 >= game_.tutorial_play_cnt)
            is_first_run_ = true;
    }
}
