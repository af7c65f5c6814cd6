/// <summary>
/// Upgrade tabs; the values index the tab lists of UpgradeContentsUI (on_btn_tab(1) is boost).
/// </summary>
public enum eUpgradeContents
{
    kError = -1,
    kSpeed = 0,
    kBoost,
    kBounce,
    kOfflineGold,
    kMax = 4,
}
