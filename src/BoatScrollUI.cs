using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one cell per boat entry; the list index decides the unlock level shown on each cell.
/// </summary>
public class BoatScrollUI : MonoBehaviour
{
    [SerializeField]
    private BoatItemUIData default_item_;

    [SerializeField]
    private BoatRandomUIData random_item_;

    [SerializeField]
    private Transform item_parent_;

    private List<BoatItemUIData> item_list_ = new List<BoatItemUIData>();
 
    public void create_skin_list(List<int> _owned_skins)
    {
        // The template is hidden and moved out of the grid so it is not laid out as an item.
        default_item_.transform.SetParent(transform);
        default_item_.gameObject.SetActive(false);

        GameObject clone_obj = null;
        BoatItemUIData data = null;
        int id;
        bool is_owned;
        for (int i = 0, count = JsonDataMgr.inst_.boat_.JsonData_.Count; count > i; ++i)
        {
            clone_obj = Instantiate(default_item_.gameObject, item_parent_);
            id = JsonDataMgr.inst_.boat_.Getid(i);

            is_owned = false;
            // A linear search for each boat, so the cost is boats × owned skins.
            foreach (int owned_id in _owned_skins)
            {
                if (owned_id == id)
                {
                    is_owned = true;
                    break;
                }
            }

            data = clone_obj.GetComponent<BoatItemUIData>();
            data.set_item_data(this, id, is_owned ,i);
            item_list_.Add(data);
        }

        random_item_.set_item_data(this);
    }

    public void on_open_view()
    {
        ScrollRect scroll = GetComponent<ScrollRect>();
        GridLayoutGroup grid = item_parent_.GetComponent<GridLayoutGroup>();

        int col_count = grid.constraintCount;
        // This assumes skin ids start at 1 and follow list order; with 10 boats in 3 columns,
        // row_max is 3, and a single row counts as 1 so the list stays at its top.
        int row_max = Mathf.Max(1, (JsonDataMgr.inst_.boat_.JsonData_.Count + col_count - 1) / col_count - 1);
        int list_idx = (JsonDataMgr.inst_.game_.select_skin - 1) / col_count;

        scroll.verticalNormalizedPosition = 1f - ((float)list_idx / row_max);
    }

    /// <summary>
    /// 보트 선택할 때, 새 보트 마크 숨기기
    /// </summary>
    public void set_hide_new_mark()
    {
        foreach (var item in item_list_)
        {
            if (item.new_boat_marker.activeSelf)
                item.new_boat_marker.SetActive(false);
        }
    }

    /// <summary>
    /// 보트 해금될 때 호출
    /// </summary>
    /// <param name="_skin_id"></param>
    public void on_unlock_skin(int _skin_id)
    {
        foreach (var item in item_list_)
        {
            // The id is not matched: the first locked cell in list order is unlocked, and it gets
            // the label for level 1.
            if (true == item.is_enabled()) continue;

            item.set_unlock_skin(_skin_id, 0);
            break;
        }
    }

    /// <summary>
    /// 보트 선택 시 호출
    /// </summary>
    public void on_changed_skin(BoatItemUIData _selected)
    {
        random_item_.set_unselected_item();

        foreach (var item in item_list_)
        {
            // Locked cells are skipped since they can never be selected.
            if (_selected == item || false == item.is_enabled()) continue;

            item.set_unselected_item();
        }
    }

    /// <summary>
    /// 보트를 랜덤 선택할 때 호출됨
    /// </summary>
    public void set_random_skin()
    {
        foreach (var item in item_list_)
        {
            item.set_unselected_item();
        }
    }
}
