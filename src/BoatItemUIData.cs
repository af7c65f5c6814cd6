/*
 * Drives one boat skin entry in the selection list. set_item_data binds it to its BoatScrollUI and
 * fills the icon, frame and caption according to ownership. Clicking an owned entry that is not
 * already selected saves it as the selected skin, rebuilds the in-game boat from the skin data and
 * asks the list to unhighlight the others. The highlight is a swap of button sprite, equip mark
 * and caption color, and set_unselected_item reads the sprite back to tell whether an entry is
 * highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatItemUIData : MonoBehaviour
{
    [SerializeField]
    private Sprite selected_sprite_;
    [SerializeField]
    private Sprite unselected_sprite_;
    [SerializeField]
    private Image item_icon_;
    [SerializeField]
    private Image item_icon_frame_;
    [SerializeField]
    private Text txt_desc_;
    [SerializeField]
    private GameObject equip_img_;

    [SerializeField]
    private GameObject new_boat_marker_;

    private readonly Color SELECT_FONT_COLOR = new Color(255f / 255f, 215f / 255f, 106f / 255f, 255f / 255f);
    private readonly Color UN_SELECT_FONT_COLOR = new Color(83f / 255f, 198f / 255f, 255f / 255f, 255f / 255f);

    private const string UNLOCK_STR_FORMAT = "LEVEL {0}";

    private BoatScrollUI parent_;
    private Button self_btn_;
    private Image btn_image_;

    Color owned_frame_color_ = Color.white;

    private bool is_enabled_ = false;
    private int skin_id_ = -1;
    
    public void set_item_data(BoatScrollUI _parent, int _skin_id, bool _is_owned, int _count)
    {
        parent_ = _parent;
        self_btn_ = GetComponent<Button>();
        btn_image_ = GetComponent<Image>();
        gameObject.SetActive(true);
        new_boat_marker_.SetActive(false);
        // The prefab frame color is kept as the owned color before set_skin may switch the frame
        // to white.
        owned_frame_color_ = item_icon_frame_.color;

        set_skin(_skin_id, _is_owned, _count);
    }

    public void set_unlock_skin(int _skin_id, int _count)
    {
        // Marks the entry owned, shows the new marker and highlights it, then has the list
        // unhighlight the others. The saved selected skin is not changed here.
        set_skin(_skin_id, true, _count);
        new_boat_marker_.SetActive(true);
        set_selected(true);
        parent_.on_changed_skin(this);
    }

    public void on_btn_selected_self()
    {
        // 스킨을 선택할 수 없거나 / 이미 선택되어 있는 경우
        if (false == is_enabled_ ||
            skin_id_ == JsonDataMgr.inst_.game_.select_skin) return;

        // The selection is saved first; the skin data lookup then supplies the prefab path and
        // collider values for the boat.
        JsonDataMgr.inst_.game_.select_skin = skin_id_;
        JsonDataMgr.inst_.game_.save_game_info();

        Vector3 col_pos = Vector3.zero;
        Vector2 col_size = Vector2.zero;
        float height_offset = 0;
        string path = string.Empty;
        if(false == JsonDataMgr.inst_.get_boat_skin_data(skin_id_, ref path, ref col_pos, ref col_size, ref height_offset))
        {
            Debug.LogErrorFormat("Skin Data Not Found!! - ID:{0}", skin_id_);
            return;
        }

        InGameMgr.inst_.boat.set_boat(path, col_pos, col_size, height_offset);
        set_selected(true);

        parent_.on_changed_skin(this);

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
    }
    public bool is_enabled() {return is_enabled_;}
    public GameObject new_boat_marker { get { return new_boat_marker_; } }

    public void set_unselected_item()
    {
        if (selected_sprite_ == btn_image_.sprite)
            set_selected(false);
    }

    void set_skin(int _skin_id, bool _is_owned, int _unlock_counter_lv)
    {
        skin_id_ = _skin_id;
        if (_is_owned)
        {
            is_enabled_ = true;
            string icon_name = JsonDataMgr.inst_.get_boat_skin_icon(skin_id_, false);
            // The indexer throws if this icon name was not loaded into map_item_icon_, for example
            // by precache_atlas.
            item_icon_.sprite = ObjectMgr.inst_.map_item_icon_[icon_name];

            item_icon_frame_.color = owned_frame_color_;
            txt_desc_.text = JsonDataMgr.inst_.get_boat_skin_name(skin_id_);
        }
        else
        {
            string icon_name = JsonDataMgr.inst_.get_boat_skin_icon(skin_id_, true);
            item_icon_.sprite = ObjectMgr.inst_.map_item_icon_[icon_name];

            item_icon_frame_.color = Color.white;
            // Locked entries show the counter plus one, so index 0 reads "LEVEL 1".
            txt_desc_.text = string.Format(UNLOCK_STR_FORMAT ,_unlock_counter_lv + 1);
        }

        
        // Only owned entries keep an active button, so clicks on locked entries do not reach
        // on_btn_selected_self.
        self_btn_.enabled = is_enabled_;
        item_icon_.gameObject.SetActive(true);

        // The highlight follows the saved selected skin, so rebuilding an entry restores its
        // highlight.
        set_selected((JsonDataMgr.inst_.game_.select_skin == skin_id_) ? true : false);
    }

    private void set_selected(bool _is_selected)
    {
        if (_is_selected)
        {
            btn_image_.sprite = selected_sprite_;
            equip_img_.SetActive(true);
            txt_desc_.color = SELECT_FONT_COLOR;
        }
        else
        {
            btn_image_.sprite = unselected_sprite_;
            equip_img_.SetActive(false);
            txt_desc_.color = UN_SELECT_FONT_COLOR;
        }
    }

}
