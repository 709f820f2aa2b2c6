/*
 * Holds the name of the text asset that lists resource paths, and builds that file's path under
 * the project's Resources folder.
 */
using UnityEngine;

public class ResourceListBuilder
{
    private readonly string _resourceDir = Application.dataPath + "/Resources/";
    private readonly string _resourceListResourceFile;
    public const string AssetName = "ResouceList";

    public ResourceListBuilder()
    {
        _resourceListResourceFile = _resourceDir + AssetName + ".txt";
    }
}
