/*
 * Converts between integer grid cells and world positions on an isometric map whose grid axes are
 * turned by a fixed angle either side of world x; GridToWorldPos and WorldToGridPos are inverses
 * up to rounding. Awake caches five layer transforms, which Setup then stacks by height.
 */
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Util;
using UnityEngine;

public class Map : MonoBehaviour {
    private const float IsoDegree = 26.6f;
    public static Map Instance;
    private readonly Transform[] _layerY = new Transform[5];
    public static readonly float PixelGridRatio = 27f;
    public static readonly int AreaGridSize = 1000;
    /// <summary>
    /// Cosine and sine of one angle and of its negation; cosine is even, so CosVal equals
    /// NegCosVal, while NegSinVal is -SinVal.
    /// </summary>
    private static readonly float CosVal = Mathf.Cos(0.4642576f);
    private static readonly float NegCosVal = Mathf.Cos(-0.4642576f);
    private static readonly float SinVal = Mathf.Sin(0.4642576f);
    private static readonly float NegSinVal = Mathf.Sin(-0.4642576f);
    public static int WorldRadius;
    private TweenPosition _buildingMenu;
    private UIPlayTween _menuBtn;
    public static BaseInteraction LastSelectedBase { get; set; }

    private void Awake() {
        _layerY[0] = transform.FindChild("Ground");
        _layerY[1] = transform.FindChild("Base");
        _layerY[2] = transform.FindChild("Base/Gravel");
        _layerY[3] = transform.FindChild("Base/Building");
        _layerY[4] = transform.FindChild("StrategyIcons");

        _buildingMenu = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject").GetComponent<TweenPosition>();
        _menuBtn = Init.Instance.UiObjectsRoot.FindChild("MenuBtn").GetComponent<UIPlayTween>();
        if (Instance == null)
            Instance = this;
        else
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...");
    }

    public void EnterLastSelectedBase() {
        if (LastSelectedBase == null)
            return;

        WorldBaseManager.Instance.SetupGround(LastSelectedBase.TheBase);
        World.Instance.MoveCameraToPositionAndReveal(false, LastSelectedBase.TheBase.X(), LastSelectedBase.TheBase.Y(), 1);
    }

    public void Setup() {
        float counter = 0;
        // Layers at or below y 0.02 go one unit under their index and others go to their index, so
        // five layers at 0 end at -1, 0, 1, 2 and 3 before StrategyIcons is raised 50 more.
        foreach (Transform layer in _layerY) {
            layer.position = new Vector3(layer.position.x, layer.position.y <= .02 ? -1 + counter : counter, layer.position.z);
            counter++;
        }
        _layerY[4].Translate(Vector3.up * 50);
    }

    public void hidePopup() {
        JalberelGame.Instance.ResetBaseSelection();
    }

    public void UpdateMapSize(int newSize)
    {
        // World x of cell (n, n) is 2n times the cosine, truncated: n = 10 gives about 17.9, so
        // 17.
        WorldRadius = (int)GridToWorldPos(new Point(newSize, newSize)).x;
    }

    public void SetupCameraForStrategyView() {
        Init.Instance.mainCamera.cullingMask = 67262977;
    }

    public static Point ConvertWorldPosititionToCoordinate(Vector3 worldPosition) {
        // Divides by 100 and truncates toward zero: x 250 gives 2 and x -50 gives 0; world y is
        // ignored.
        return new Point((int)(worldPosition.x / 100f), (int)(worldPosition.z / 100f));
    }

    public static Point ConvertGridPosititionToCoordinate(Point gridPosition) {
        var WorldPosition = GridToWorldPos(gridPosition);
        return ConvertWorldPosititionToCoordinate(WorldPosition);
    }

    public static Point WorldToGridPos(Vector3 worldPos) {
        // x/cos gives X+Y and z/sin gives Y-X, so halving their difference and sum recovers X and
        // Y, rounded to the nearest cell.
        Point gridpos = new Point(Mathf.RoundToInt((((worldPos.x / NegCosVal)) - (worldPos.z / SinVal)) * 0.5f),
            Mathf.RoundToInt((((worldPos.z / SinVal)) + (worldPos.x / CosVal)) * 0.5f));
        return gridpos;
    }


    public static Vector3 GridToWorldPos(Point gridPos) {

        Vector3 worldPos = new Vector3(gridPos.X * NegCosVal + gridPos.Y * CosVal,
          0,
          (gridPos.X * NegSinVal + gridPos.Y * SinVal));
        return worldPos;
    }

    public static Point GridTo2DWorldPos(Point gridPos) {

        Point worldPos = new Point((int)(gridPos.X * NegCosVal + gridPos.Y * CosVal), (int)(gridPos.X * NegSinVal + gridPos.Y * SinVal));
        return worldPos;
    }

    public static Point GetAreaFromWorldPos(Vector3 position) {
        Point p = WorldToGridPos(position);
        return WorldArea.GetArea(p.X, p.Y);
    }
}
