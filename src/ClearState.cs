/// <summary>
/// Result of DataMap.ClearCurrentStage.
/// </summary>
public enum ClearState
{
    깼던것,        // 이미 깬 스테이지를 다시 깸
    다음맵,        // 맵의 마지막 스테이지를 깨서 다음 맵이 열림
    다음스테이지   // 다음 스테이지가 열림
}
