/// <summary>
/// In-game play cycle; kError is the value before InGameMgr.Start enters kLoading.
/// </summary>
public enum eGameState
{
    kError,
    kLoading,       // 씬 준비, 한 프레임
    kReady,         // 로비 (업그레이드, 보트 선택)
    kStart,         // 시작 한 프레임
    kPlay,          // 기어 입력 중
    kInputEnd,      // 마지막 기어 이후: 점프대, 비행, 착수, 정지
    kResult,        // 결과 화면
    kResetPlay,     // 다음 판 준비
}
