using UnityEngine;

/// <summary>
/// A menu that the back key can close; InGameUIMgr keeps the last opened one.
/// </summary>
public abstract class UIMenuSequence : MonoBehaviour
{
    // true: 메뉴가 닫혀서 더 이상 뒤로가기 대상이 아님
    public abstract bool close_by_back_press();
}
