/// <summary>
/// Structured data for getting bases in the world model.
/// </summary>
public class GetBasesRequestData
{
    /// <summary>The X position of the bounding rectangle's center point.</summary>
    public int Xpos;
    
    /// <summary>The Y position of the bounding rectangle's center point.</summary>
    public int Ypos;
    
    /// <summary>The distance from the center the points in Manhattan size around the center.</summary>
    public int Radius;

    /// <summary>Whether to include player bases in the output.</summary>
    public bool WithBuildings;
}
