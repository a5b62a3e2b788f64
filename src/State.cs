/// <summary>
/// json读取状态
/// </summary>
public enum State
{
    /// <summary>
    /// NONE, as the first member, is the default of unset fields.
    /// </summary>
    NONE,
    LOADING,
    SUCCESS
}

public enum TileType
{
    VIDEO,
    AD
}

public enum TileState
{
    NONE,
    LOADING,
    SUCCESS,
    FAIL
}
