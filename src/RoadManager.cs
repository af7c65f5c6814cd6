/*
 * Builds an endless road from three segments laid 200 units apart along z, each a random pick from
 * the registered prefab names. When the boat position resets, the first segment is destroyed, the
 * others slide back 200 and a new one is appended at the far end. It also places a marker for each
 * finished run at that run's distance within a segment. Markers move back 200 on each reset and
 * are hidden once behind, and the best run's marker carries a badge.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class RoadManager : MonoBehaviour
{
    public const float ROAD_DIST = 200f;
    private const int ROAD_CACHE_COUNT = 3;

    // 마커 데이터
    public class MarkerData
    {
        public GameObject go_;  // 마커
        public float dist_;     // DistMark 거리

        public MarkerData() { }
    }
    
    List<MarkerData> dist_marker_list_;     // 이동거리 체크 마크
    MarkerData best_score_;                 // 최고 점수

    List<string> cached_roads_;             // 도로 조각 이름들
    List<Transform> road_list_;             // 순서대로 조각난 도로들

    void Awake()
    {
        // Seeds Unity's random generator from the current millisecond, a value from 0 to 999.
        UnityEngine.Random.InitState(DateTime.Now.Millisecond);
        dist_marker_list_ = new List<MarkerData>();
        cached_roads_ = new List<string>();
        road_list_ = new List<Transform>();
    }

    void Start()
    {
    }

    /// <summary>
    /// Names must also be cached in ObjectMgr, because prepare_road_obj instantiates them by that
    /// key.
    /// </summary>
    public void add_road_prefab_name(string _name)
    {
        cached_roads_.Add(_name);
    }

    public void on_load_game()
    {
        prepare_road_obj(road_list_, cached_roads_);
        on_reset_game();
    }

    public void on_reset_game()
    {
        // 마커 표시 갱신
        Vector3 pos = Vector3.zero;
        // Restores every marker to its full run distance, for example 530, and shows it again.
        foreach (var marker in dist_marker_list_)
        {
            pos.z = marker.dist_;
            marker.go_.transform.localPosition = pos;

            if (false == marker.go_.activeSelf)
                marker.go_.SetActive(true);
        }
    }

    public void on_boat_pos_reset()
    {
        // 도로 선택
        move_road_obj(road_list_);
        prepare_road_obj(road_list_, cached_roads_);

        update_result_dist_marker_view();
    }

    public void add_result_dist_marker(float _result_dist, bool _is_best)
    {
        MarkerData data = new MarkerData();
        data.go_ = ObjectMgr.inst_.instantiate_obj(transform, Def.DIST_MARKER);
        data.dist_ = _result_dist;

        // A run of 530 places its marker at z 130 in the current segment, labelled 530M.
        float z_pos = _result_dist % ROAD_DIST;
        Vector3 pos = new Vector3(0f, 0f, z_pos);
        data.go_.transform.localPosition = pos;
        data.go_.SetActive(true);

        GameObject _font = Util.find_game_object(data.go_, "font");
        TextMesh meshFont = _font.GetComponent<TextMesh>();
        meshFont.text = string.Format("{0:0}M", _result_dist);

        dist_marker_list_.Add(data);
        
        // 표시 갯수 제한
        const int MAX_MARK_COUNT = 30;
        // Beyond 30 markers the oldest one is destroyed; if that was the best marker, no marker
        // holds the badge until the next best.
        if (MAX_MARK_COUNT < dist_marker_list_.Count)
        {
            if (best_score_ == dist_marker_list_[0]) best_score_ = null;
            Destroy(dist_marker_list_[0].go_);
            dist_marker_list_.RemoveAt(0);
        }

        if (_is_best)
        {
            // 최고기록 표시
            if(null != best_score_)
            {
                // Only one marker shows its best child at a time: the old holder's badge is hidden
                // before the new holder is set.
                GameObject _before_chage_badge = Util.find_game_object(best_score_.go_, "best");
                _before_chage_badge.SetActive(false);
            }

            best_score_ = data;

            GameObject _after_chage_badge = Util.find_game_object(best_score_.go_, "best");
            _after_chage_badge.SetActive(true);
        }
    }

    //  도로 오브젝트 준비. _objs 는 _names를 참조해서 3개(ROAD_CACHE_COUNT)의 프리팹으로 구성 
    private void prepare_road_obj(List<Transform> _objs, List<string> _names)
    {
        while (ROAD_CACHE_COUNT > _objs.Count)
        {
            int rand_index = get_random_index(_names.Count);
            // With no registered names, the list stays short of three segments.
            if (-1 == rand_index) return;     //  에러

            string object_name = _names[rand_index];
            GameObject obj = ObjectMgr.inst_.instantiate_obj(transform, object_name);
            // Segments sit at 200 times their index: 0, 200 and 400.
            obj.transform.localPosition = new Vector3(0f, 0f, ROAD_DIST * _objs.Count);
            obj.SetActive(true);

            _objs.Add(obj.transform);
        }
    }

    //  지정한 도로 메쉬들을 이동
    const float ROAD_MESH_SIZE = 200f;
    void move_road_obj(List<Transform> _objs)
    {
        if (0 >= _objs.Count) 
            return;

        // Segments at 0, 200 and 400 become 0 and 200, and prepare_road_obj then adds a new one at
        // 400.
        Destroy(_objs[0].gameObject);
        _objs.RemoveAt(0);

        Vector3 remove_dist = new Vector3(0f, 0f, -ROAD_MESH_SIZE);
        foreach (Transform trans in _objs)
            trans.localPosition += remove_dist;
    }

    int get_random_index(int _count)
    {
        if (0 >= _count) return -1;
        if (1 == _count) return 0;
        // Range with ints excludes the upper bound, giving 0 to _count - 1.
        return UnityEngine.Random.Range(0, _count);
    }

    // 결과 이동값 마크 표시 갱신
    void update_result_dist_marker_view()
    {
        Vector3 pos = Vector3.zero;
        foreach (var marker in dist_marker_list_)
        {
            if (marker.go_.activeSelf)
            {
                pos = marker.go_.transform.localPosition;
                // A marker at 130 moves to -70 and is hidden. Hidden markers are not moved again
                // until on_reset_game restores them.
                pos.z -= ROAD_DIST;
                marker.go_.transform.localPosition = pos;

                if (pos.z < 0f)
                    marker.go_.SetActive(false);
            }
        }
    }
    
}
