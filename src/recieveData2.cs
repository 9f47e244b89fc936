/// <summary>
/// Delegate taking a TempState and a bool named isButtonClick, returning nothing.
/// </summary>
public delegate void RecieveData2(TempState tempState, bool isButtonClick);
