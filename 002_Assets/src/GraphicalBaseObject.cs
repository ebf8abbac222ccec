/*
 * Builds and updates a building's map visuals: the main graphic, the footprint grid, the upgrade
 * overlay and damage smoke, all chosen from Item's object id, level and size. CreateBuilding must
 * run first, because it finds the child sprites that the other methods use. Construction and
 * damage turn the sprite animation off and back on, and damage also tints the graphic gray.
 */
using Jalberel.Shared.Models.Dto;
using UnityEngine;
using Random = UnityEngine.Random;

public class GraphicalBaseObject : MonoBehaviour
{
    [HideInInspector] public tk2dSprite GraphSprite;
    [HideInInspector] public tk2dSprite GridSprite;
    [HideInInspector] public UnityEngine.MeshRenderer GridMesh;
    [HideInInspector] public tk2dSprite UpgradeSprite;

    public float ParticleRateMin, ParticleRateMax;

    protected ParticleSystem DamageParticle;

    public float ParticleSizeMinA = 4, ParticleSizeMaxA = 6, ParticleSizeMinB = 1, ParticleSizeMaxB = 2;
    public bool isConstructed { get; private set; }
    private bool _isBuilt;

    public ClientWorldObject Item;

    /// <summary>
    /// Scale given to the graphic and copied onto the grid and upgrade sprites.
    /// </summary>
    public static readonly Vector3 SpriteScale = new Vector3(1.16f, 1.16f, 1);

    private tk2dSpriteAnimator _objectAnimation;

    /// <summary>
    /// The child lookups must happen before the graphic, grid and damage calls below, which all use
    /// them. An Item Id of 0 leaves isConstructed false, while _isBuilt is set in either case.
    /// </summary>
    public virtual void CreateBuilding()
    {
        GraphSprite = this.transform.FindChild("graph").GetComponent<tk2dSprite>();
        GridSprite = this.transform.FindChild("grid").GetComponent<tk2dSprite>();
        if (GridSprite == null)
        {
            GridSprite = this.transform.FindChild("grid").gameObject.AddComponent<tk2dSprite>();
        }
        UpgradeSprite = this.transform.FindChild("upgrade").GetComponent<tk2dSprite>();
        DamageParticle = this.transform.FindChild("damage").GetComponent<ParticleSystem>();

        UpdateGraphImage();
        UpdateGridImage();
        SetDamaged(Item.IsDamaged);

        if (Item.Id != 0)
        {
            isConstructed = true;
        }

        _isBuilt = true;
    }

    public void SetupGridMesh()
    {
        // A 2x3 item loads GridTiles/grid_mesh_2x3, and the mesh starts hidden.
        var meshSelectName = "GridTiles/grid_mesh_" + Item.Size().X + "x" + Item.Size().Y;
        GridMesh = transform.FindChild("grid_mesh").GetComponent<UnityEngine.MeshRenderer>();
        GridMesh.GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>(meshSelectName);
        GridMesh.gameObject.SetActive(false);
    }

    /// <summary>
    /// Under construction, the animation stops and items above level 0 show the upgrade overlay.
    /// Otherwise the overlay is hidden and the graphic is rebuilt for the current level. The grid
    /// is refreshed in both cases.
    /// </summary>
    public void UpdateBuildingGraphics(bool isUnderConstruction)
    {
        if (isUnderConstruction)
        {
            isConstructed = false;

            if (_objectAnimation != null)
                _objectAnimation.enabled = false;

            if (Item.CurrentLevel() > 0)
                SetupUpgradeSprite();
        }
        else
        {
            isConstructed = true;

            UpgradeSprite.gameObject.SetActive(false);

            if (_objectAnimation != null)
                _objectAnimation.enabled = true;
            UpdateGraphImage();
            GraphSprite.gameObject.SetActive(true);
        }

        UpdateGridImage();
    }

    private void UpdateGraphImage()
    {
        // Level 0 uses the construction sprite for the footprint size, e.g. c_2x2 from the c_1
        // collection.
        if (Item.CurrentLevel() == 0)
        { 
            GraphSprite.SetSprite(
                SpriteCollectionDictionary.Instance.SpriteCollection["c_1"],
                "c_" + Item.Size().X + "x" + Item.Size().Y
            );
        }
        else
        {
            SetupAtlasAndAnimation();
        }

        // The rotation is reset before turning 90 degrees about X, so repeated calls do not add
        // up.
        GraphSprite.transform.localRotation = Quaternion.identity;
        GraphSprite.transform.Rotate(new Vector3(90, 0, 0));

        GraphSprite.transform.localScale = SpriteScale;
    }

    /// <summary>
    /// baseName zero-pads levels under 10: object 12 at level 3 gives 12_base_03_01, and at level
    /// 10 gives 12_base_10_01.
    /// </summary>
    private void SetupAtlasAndAnimation()
    {
        // base name = BuildingId_base_LevelStr

        string baseName = (int)Item.ObjectId + "_base_" + (Item.CurrentLevel() < 10 ? "0" : string.Empty) + Item.CurrentLevel() + "_01";
        _objectAnimation = GraphSprite.gameObject.GetComponent<tk2dSpriteAnimator>();
        // Objects that have an _2 collection take the sprite from the collection for the current
        // level and play the matching animation, adding an animator if none exists.
        if (SpriteCollectionDictionary.Instance.SpriteCollection.ContainsKey((int)Item.ObjectId + "_2"))
        {
            GraphSprite.SetSprite(
                SpriteCollectionDictionary.Instance.SpriteCollection[(int)Item.ObjectId + "_" + Item.CurrentLevel()],
                baseName
            );

            if (_objectAnimation == null)
                _objectAnimation = GraphSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
            _objectAnimation.Library = Init.AnimationLibrary;
            _objectAnimation.Play(Item.ObjectId.ToString().ToLower() + "_" + Item.CurrentLevel());
        }
        else
        {
            // Otherwise levels are tried downward in the _1 collection until SetSprite finds a
            // sprite, e.g. level 4 tries 04 and then 03. Any existing animator is then stopped.
            for (int i = Item.CurrentLevel(); i > 0; i--)
            {
                var buildingLvlName = (int)Item.ObjectId + "_base_" + (i < 10 ? "0" : string.Empty) + i + "_01";
                if (GraphSprite.SetSprite(
                SpriteCollectionDictionary.Instance.SpriteCollection[(int)Item.ObjectId + "_1"],
                buildingLvlName))
                {
                    if (_objectAnimation != null)
                        _objectAnimation.Stop();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A 3x3 item shows t_3x3 from the t_1 collection, scaled like the graphic.
    /// </summary>
    private void UpdateGridImage()
    {
        var tiles = SpriteCollectionDictionary.Instance.SpriteCollection["t_1"];
        var size = Item.Size();

        GridSprite.SetSprite(tiles, "t_" + size.X + "x" + size.Y);

        GridSprite.transform.localScale = GraphSprite.transform.localScale;
        GridSprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// The overlay uses the first existing upgrade sprite from the current level up to 10, since
    /// GetSpriteIdByName returns -1 for missing names. For object 12 at level 2, with only
    /// 12_upgrade_3 present, that sprite is picked.
    /// </summary>
    private void SetupUpgradeSprite()
    {
        if (Item.CurrentLevel() >= 1)
        {
            _isBuilt = true;
        }

        var lvlStr = (int)Item.ObjectId + "_upgrade_";
        for (int i = Item.CurrentLevel(); i <= 10; i++)
        {
            if (UpgradeSprite.Collection.GetSpriteIdByName(lvlStr + i) != -1)
            {
                lvlStr += i;
                break;
            }
        }

        UpgradeSprite.SetSprite(lvlStr);
        UpgradeSprite.transform.localScale = GraphSprite.transform.localScale;
        UpgradeSprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// The offset is the grid's untrimmed height times the item's pivot factor, subtracted along Z;
    /// each call shifts the object again.
    /// </summary>
    public void CompensateHeightPositionForPivot()
    {
        //find objects height (in world coords)
        Vector3 pivotHeightOffset = new Vector3(0, 0, GridSprite.GetUntrimmedBounds().size.y * Item.PivotHeightFactor());

        //move graphic depending on the building's size
        this.transform.localPosition -= pivotHeightOffset;
    }

    /// <summary>
    /// Damage shows the smoke and freezes the animation, and repair hides the smoke and resumes it.
    /// The tint is updated in both cases.
    /// </summary>
    public void SetDamaged(bool damaged)
    {
        Item.IsDamaged = damaged;

        if (Item.IsDamaged)
        {
            SetupDamageParticles();
            DamageParticle.gameObject.SetActive(true);
            if (_objectAnimation != null)
                _objectAnimation.enabled = false;
        }
        else
        {
            DamageParticle.gameObject.SetActive(false);
            if (_objectAnimation != null)
                _objectAnimation.enabled = true;
        }

        SetBuildingColor();
    }

    /// <summary>
    /// Damaged buildings are tinted gray and others white, and the optional bar0 to bar2 children
    /// of the graphic get the same tint.
    /// </summary>
    public void SetBuildingColor()
    {
        Color c = Color.white;
        if (Item.IsDamaged)
            c = Color.gray;
        GraphSprite.color = c;

        Transform bar0 = this.transform.FindChild("graph/bar0");
        Transform bar1 = this.transform.FindChild("graph/bar1");
        Transform bar2 = this.transform.FindChild("graph/bar2");
        if (bar0 != null)
        {
            bar0.GetComponent<tk2dSprite>().color = c;
        }
        if (bar1 != null)
        {
            bar1.GetComponent<tk2dSprite>().color = c;
        }
        if (bar2 != null)
        {
            bar2.GetComponent<tk2dSprite>().color = c;
        }
    }

    private void SetupDamageParticles()
    {
        // The smoke scale is one hundredth of the graphic's width, clamped to the B range: a width
        // of 300 gives 3, clamped to 2 with the defaults.
        float baseSize = GraphSprite.GetUntrimmedBounds().size.x * 0.01f;

        DamageParticle.transform.position = Util.GetWorldPosOfSpriteCenter(GraphSprite) + new Vector3(0, 1, 0);
        DamageParticle.transform.localScale = new Vector3(Mathf.Clamp(baseSize, ParticleSizeMinB, ParticleSizeMaxB), Mathf.Clamp(baseSize, ParticleSizeMinB, ParticleSizeMaxB), Mathf.Clamp(baseSize, ParticleSizeMinB, ParticleSizeMaxB));

        // The start size is a random value between the footprint sum and twice that sum, divided
        // by 2.5 and clamped to the A range. A 2x2 item gives 1.6 to 3.2, which the default
        // minimum raises to 4.
        float val = Random.Range((float)(Item.Size().X + Item.Size().Y), (Item.Size().X + Item.Size().Y) * 2f) / 2.5f;


        DamageParticle.startSize = Mathf.Clamp(val, ParticleSizeMinA, ParticleSizeMaxA);

        // The rate curve is a copy, so after its limits are set it is written back through the
        // emission module.
        var smoke = DamageParticle.emission;
        var rate = smoke.rate;
        rate.constantMax = ParticleRateMax;
        rate.constantMin = ParticleRateMin;
        smoke.rate = rate;
    }

    /// <summary>
    /// True after CreateBuilding, or once SetupUpgradeSprite runs at level 1 or above.
    /// </summary>
    public bool isBuilt()
    {
        return _isBuilt;
    }
}
