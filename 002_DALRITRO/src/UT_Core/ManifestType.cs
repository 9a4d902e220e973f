namespace UT_Core
{
    /// <summary>
    /// The bundle manifests; each has its folder "&lt;name&gt;s/" under the bundle folder. The
    /// numbers of AssetBundle (1) and Editor (5) are chosen by casts in the code.
    /// </summary>
    public enum ManifestType
    {
        window = 0,
        AssetBundle = 1,
        scene = 2,
        effect = 3,
        hero = 4,
        Editor = 5,
        resource = 6,
        Resources = 7,
    }
}
