/// <summary>
/// Here On is 0 and Off is 1, the reverse of PauseState.
/// </summary>
public enum enumButtonState : byte
{
    On, Off
}
