using UnityEngine;

/// <summary>
/// Resource locations shared by the loaders.
/// </summary>
public class ResManager
{
    /// <summary>
    /// The streaming-assets folder as a URL ending in "/", so callers append "HUGS1005/…".
    /// </summary>
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }
}
