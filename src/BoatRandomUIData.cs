/*
 * Drives the random-skin entry of the boat list. It highlights itself when the saved selected skin
 * equals its id, and a click saves that id and has the list unhighlight every skin entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatRandomUIData : MonoBehaviour
{
    [SerializeField]
    private Sprite selected_sprite_;
    [SerializeField]
    private Sprite unselected_sprite_;
    [SerializeField]
    private GameObject equip_img_;

    private BoatScrollUI parent_;
    private Image btn_image_;
    /// <summary>
    /// Never reassigned after its initializer, so this entry always stands for a selected skin of
    /// -1.
    /// </summary>
    private int skin_id_ = -1;

    public void set_item_data(BoatScrollUI _parent)
    {
        parent_ = _parent;
        btn_image_ = GetComponent<Image>();

        if (JsonDataMgr.inst_.game_.select_skin == skin_id_)
        {
            set_selected(true);
        }
        else
        {
            set_selected(false);
        }
    }

    public void on_btn_selected_self()
    {
        if (JsonDataMgr.inst_.game_.select_skin == skin_id_) return;

        JsonDataMgr.inst_.game_.select_skin = skin_id_;
        JsonDataMgr.inst_.game_.save_game_info();

        set_selected(true);
        parent_.set_random_skin();

        SoundManager.s_Inst.PlayEffect(ObjectMgr.inst_.cam_pos, "Sound/Button_click", false, 0.6f);
    }

    public void set_unselected_item()
    {
        // The button sprite doubles as the highlight flag.
        if (selected_sprite_ == btn_image_.sprite)
            set_selected(false);
    }

    private void set_selected(bool _is_selected)
    {
        if (_is_selected)
        {
            btn_image_.sprite = selected_sprite_;
            equip_img_.SetActive(true);
        }
        else
        {
            btn_image_.sprite = unselected_sprite_;
            equip_img_.SetActive(false);
        }
    }
}
