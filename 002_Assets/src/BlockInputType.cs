/// <summary>
/// Input sources that UIManager.BlockInput can block.
/// </summary>
public enum BlockInputType
{
    MarkUx,
    World,
    Ngui
}
