/*
 * A World subclass with its own static Instance and a settable current base; its object-reference
 * setup does nothing.
 */
using Jalberel.Shared.Models.Dto;

public class MockWorld : World
{
    private OwnBase _currentBase;
    public static MockWorld Instance { get; set; }

    public OwnBase CurrentBase
    {
        get { return _currentBase; }
        set { _currentBase = value; }
    }

    protected override void InitializeObjectReferences()
    {
    }
}
