using System;

namespace EPMon;

/// <summary>
/// テスト中の情報保持構造体
/// </summary>
public struct TestState
{
    /// <summary>
    /// 運転制御状態を取得または設定します
    /// </summary>
    public AutoOperation State;

    /// <summary>
    /// 現在のステップを取得または設定します
    /// </summary>
    public int CurrentStep;

    /// <summary>
    /// ステップの残り時間を取得または設定します
    /// </summary>
    public TimeSpan StepRemainTime;

    /// <summary>
    /// テストの残り時間を取得または設定します
    /// </summary>
    public TimeSpan TestRemainTime;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TestState(AutoOperation state, int currentstep, TimeSpan step, TimeSpan test)
    {
        // StepRemainTime covers only the current step, while TestRemainTime covers the whole
        // program.
        this.State = state;
        this.CurrentStep = currentstep;
        this.StepRemainTime = step;
        this.TestRemainTime = test;
    }
}
