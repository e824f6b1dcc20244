using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the scene pages: the sprites every page and popup reads, data passed between pages, and
/// the preload of a page's asset list.
/// </summary>
public class BasePageManager : MonoBehaviour
{
    public enum AssetPath
    {
        Resources,
        StreamingAssets
    }

    public enum AssetType
    {
        Texture2D,
        Sprite,
        Sprites
    }

    public enum WarpMode
    {
        Clamp,
        Repeat
    }

    /// <summary>
    /// One entry of a preload list; path is relative to "HUGS1005/".
    /// </summary>
    [Serializable]
    public class Asset
    {
        public string path;
        public AssetPath folder;
        public AssetType type;
        public bool readable;
        public WarpMode warpMode;
        public Vector2 pivot;
        public SpriteMeshType meshType;
    }

    /// <summary>
    /// Preloaded sprites, keyed by "HUGS1005/" + path (a sheet's sprites by path + "/" + name).
    /// </summary>
    public static Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();

    /// <summary>
    /// Values handed from one page to the next, such as "UnlockedMap".
    /// </summary>
    public static Dictionary<string, object> sharedData = new Dictionary<string, object>();

    protected static Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

    [Header("预加载的资源")]
    public Asset[] preLoadTextures;

    /// <summary>
    /// Loads every entry of preLoadTextures, one after another; assets already loaded are kept.
    /// </summary>
    protected IEnumerator PreLoad()
    {
        if (preLoadTextures == null)
            yield break;

        foreach (Asset asset in preLoadTextures)
        {
            yield return LoadAsset(asset);
        }
    }

    IEnumerator LoadAsset(Asset asset)
    {
        string path = "HUGS1005/" + asset.path;

        if (asset.folder == AssetPath.Resources)
        {
            switch (asset.type)
            {
                case AssetType.Texture2D:
                    if (!loadedTexture2D.ContainsKey(path))
                    {
                        ResourceRequest rr = Resources.LoadAsync<Texture2D>(path);
                        yield return rr;
                        loadedTexture2D[path] = rr.asset as Texture2D;
                    }
                    break;

                case AssetType.Sprite:
                    if (!loadedSprite.ContainsKey(path))
                    {
                        ResourceRequest rr = Resources.LoadAsync<Sprite>(path);
                        yield return rr;
                        loadedSprite[path] = rr.asset as Sprite;
                    }
                    break;

                case AssetType.Sprites:
                    // The sheet's texture marks the whole sheet as loaded.
                    if (!loadedTexture2D.ContainsKey(path))
                    {
                        Sprite[] sp = Resources.LoadAll<Sprite>(path);
                        for (int i = 0; i < sp.Length; i++)
                        {
                            loadedSprite[path + "/" + sp[i].name] = sp[i];
                        }
                        if (sp.Length > 0)
                            loadedTexture2D[path] = sp[0].texture;
                    }
                    break;
            }
        }
        else
        {
            bool check = true;
            if (asset.type == AssetType.Texture2D)
            {
                if (loadedTexture2D.ContainsKey(path)) check = false;
            }
            else if (asset.type == AssetType.Sprite)
            {
                if (loadedSprite.ContainsKey(path)) check = false;
            }

            if (check)
            {
                WWW www = new WWW(ResManager.streamingAssetPath + path);
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    if (asset.type == AssetType.Texture2D || asset.type == AssetType.Sprite)
                    {
                        Texture2D t2d = asset.readable ? www.texture : www.textureNonReadable;
                        t2d.wrapMode = asset.warpMode == WarpMode.Clamp ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
                        t2d.filterMode = FilterMode.Bilinear;
                        loadedTexture2D[path] = t2d;
                        if (asset.type == AssetType.Sprite)
                        {
                            loadedSprite[path] = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), asset.pivot, 100.0f, 0, asset.meshType);
                        }
                    }
                }
                else
                {
                    print(www.error);
                }
                www.Dispose();
            }
        }
    }
}
