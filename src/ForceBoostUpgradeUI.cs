/*
 * A prompt offering the next boost upgrade. It hides itself on load and, when shown, fills in
 * cost, description and title from the current boost level. On confirm it hides again and hands
 * the upgrade to the shared upgrade panel. Both showing and confirming are reported as app events.
 */
using Facebook.Unity;
using UnityEngine;

public class ForceBoostUpgradeUI : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Text force_upgrade_opt_;
    [SerializeField] private UnityEngine.UI.Text force_upgrade_cost_;
    [SerializeField] private UnityEngine.UI.Text force_upgrade_title_;

    // Use this for initialization
    void Awake ()
    {
        this.gameObject.SetActive(false);
    }

    public void show_ui()
    {
        this.gameObject.SetActive(true);

        int cost = JsonDataMgr.inst_.lv_boost_.Getgold_cost(JsonDataMgr.inst_.user_.boost_lv);
        this.force_upgrade_cost_.text = Util.GetDisplayGoldBeginM(cost, false);
        this.force_upgrade_opt_.text = JsonDataMgr.inst_.lv_boost_.Getdescription(JsonDataMgr.inst_.user_.boost_lv);
        this.force_upgrade_title_.text = string.Format("Boost [{0}]", JsonDataMgr.inst_.user_.boost_lv);

        FB.LogAppEvent("FirstGame_UpgradeShow");        
    }

    #region onclick callback
    public void on_btn_force_boost_upgrade()
    {
        this.gameObject.SetActive(false);
        InGameUIMgr.inst_.up_contents.on_btn_contents_lv_up();
        FB.LogAppEvent("FirstGame_Upgrade");
    }
    #endregion
    
    public bool is_open
    {
        // Open state is simply whether this object is active.
        get {return this.gameObject.activeSelf; }
    }
}
