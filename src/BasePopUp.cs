/*
 * Runs a modal pop-up's whole life: Start hides the container and fades in the mask, waits for an
 * optional view to finish preloading, then StartPreLoad starts one LoadAsset coroutine per listed
 * asset, each filling the shared sprite and texture dictionaries. When the last load is counted,
 * PreLoadComplete calls OnStart, plays the open animation, turns raycasts back on and calls
 * OnShow. Close plays the reverse animation under a BlockLayer, calls OnClose and destroys the
 * object, and OnDestroy then frees the loaded assets. Subclasses override the On hooks and can
 * read the dictionaries from OnStart onward; the static Show<T> creates an instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class BasePopUp : MonoBehaviour
{
	public enum AnimType
	{
		TopToCenter,
		Scale
	}

	[Header("预加载的资源")]
	public BaseView checkViewLoaded;
	public BasePageManager.Asset[] preLoadTextures;

	/// <summary>
	/// Counts LoadAsset coroutines that have finished, whether they succeeded or failed, while
	/// m_loadTotal holds the number started; PreLoadComplete starts when the two are equal.
	/// </summary>
	private int m_loadIndex;
	private int m_loadTotal;

	public AnimType animType = AnimType.Scale;

	public Graphic mask;
	public RectTransform container;
	public Graphic[] animDisables;

	public UnityEvent onStartEvent;
	public UnityEvent onShowEvent;

	public UnityEvent onCloseEvent;

	/// <summary>
	/// Keys are the prefixed asset paths, and a sheet's sprites are keyed by path plus "/" plus
	/// sprite name; OnDestroy destroys what these dictionaries hold.
	/// </summary>
	public Dictionary<string,Sprite> loadedSprite = new Dictionary<string, Sprite>();
	public Dictionary<string,Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

	/// <summary>
	/// Show&lt;T&gt; sets this right after instantiation, before Start runs; when it is set, the
	/// scale animation grows out of this transform's position and shrinks back into it.
	/// </summary>
	[HideInInspector]
	public Transform scaleCenter;
	/// <summary>
	/// World position captured at the top of Start, before any hiding; the scale animation returns
	/// the container here when it grows from scaleCenter.
	/// </summary>
	Vector3 m_ContainerPos;

	protected virtual IEnumerator Start ()
	{
		m_ContainerPos = container.position;

		// These graphics stay unclickable until the open animation ends, and PreLoadComplete turns
		// them back on.
		foreach(Graphic g in animDisables)
		{
			if(g != null)
				g.raycastTarget = false;
		}

		mask.color = new Color(0, 0, 0, 0);

		// TopToCenter parks the container at anchored y 1200 and later tweens it to 0, while Scale
		// collapses it to zero and later grows it to 1.
		if(animType == AnimType.TopToCenter)
		{
			container.anchoredPosition = new Vector2(container.anchoredPosition.x,1200);
		}
		else
		{
			container.localScale = Vector3.zero;
		}

		// The mask reaches half alpha over 0.4 s, then a pause of 0.1 s (slide) or 0.4 s (scale)
		// follows before loading begins.
		yield return mask.DOFade(0.5f, 0.4f).WaitForCompletion();

		if(animType == AnimType.TopToCenter)
		{
			yield return new WaitForSeconds(0.1f);
		}
		else
		{
			yield return new WaitForSeconds(0.4f);
		}

		// Polls once per frame until the referenced view reports isPreloaded; with no view set,
		// loading starts at once.
		if(checkViewLoaded)
		{
			while(!checkViewLoaded.isPreloaded) yield return new WaitForEndOfFrame();
		}

		StartPreLoad();

		// Subscribed only after preloading has started; OnDestroy removes both listeners.
		Messenger.AddListener ("event_unlock_content", OnUnlockContents);
		Messenger.AddListener ("event_unlock_level", OnUnlockLevels);
	}

	protected virtual void OnUnlockContents ()
	{
	}

	protected virtual void OnUnlockLevels ()
	{
	}

	/// <summary>
	/// Calls Unlock(false) on every ToolIconButton under icons, inactive ones included; a null
	/// transform does nothing.
	/// </summary>
	protected void UnlockToolIcons (Transform icons)
	{
		if(icons)
		{
			ToolIconButton[] tbs = icons.GetComponentsInChildren<ToolIconButton>(true);
			foreach (ToolIconButton b in tbs)
			{
				b.Unlock(false);
			}
		}
	}

	public virtual void StartPreLoad ()
	{
		// Paths are rewritten in place, so an entry "bg/namebg.png" is loaded and keyed as
		// "HUGS1005/bg/namebg.png". With no assets, nothing is counted and PreLoadComplete starts
		// directly.
		if(preLoadTextures != null && preLoadTextures.Length > 0)
		{
			m_loadTotal = preLoadTextures.Length;
			for (int i = 0; i < preLoadTextures.Length; i++)
			{
				preLoadTextures[i].path = "HUGS1005/" + preLoadTextures[i].path;
				// All loads start in the same frame and may finish in any order; only the count
				// matters.
				StartCoroutine(LoadAsset(preLoadTextures[i]));
			}
		}
		else
		{
			StartCoroutine(PreLoadComplete());
		}
	}

	/// <summary>
	/// Loads one asset, either from Resources or through WWW from the streaming-assets path, and
	/// skips it if its key is already present; m_loadIndex advances afterwards in every case.
	/// </summary>
	IEnumerator LoadAsset(BasePageManager.Asset asset)
	{
		if(asset.folder == BasePageManager.AssetPath.Resources)
		{
			switch(asset.type)
			{
				case BasePageManager.AssetType.Texture2D:
				if(!loadedTexture2D.ContainsKey(asset.path))
				{
					ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.path);
					yield return rr;

					if(rr.isDone)
					{
						loadedTexture2D[asset.path] = rr.asset as Texture2D;
					}
				}
				break;

				case BasePageManager.AssetType.Sprite:
				if(!loadedSprite.ContainsKey(asset.path))
				{
					ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.path);
					yield return rr;

					if(rr.isDone)
					{
						loadedSprite[asset.path] = rr.asset as Sprite;
					}
				}
				break;

				// A sheet stores each sprite under path/name and its texture under the bare path,
				// which is why its duplicate check looks in loadedTexture2D; for example, sprite
				// "btn" in sheet P is keyed "P/btn".
				case BasePageManager.AssetType.Sprites:
				if(!loadedTexture2D.ContainsKey(asset.path))
				{
					Sprite[] sp = Resources.LoadAll<Sprite>(asset.path);
					for (int i = 0; i < sp.Length; i++)
					{
						loadedSprite[asset.path+"/"+sp[i].name] = sp[i];
					}
					loadedTexture2D[asset.path] = sp[0].texture;
				}
				break;
			}

			m_loadIndex++;
		}
		else
		{
			// check stays true for any type other than Texture2D or Sprite.
			bool check = true;
			if(asset.type == BasePageManager.AssetType.Texture2D)
			{
				if(loadedTexture2D.ContainsKey(asset.path)) check = false;
			}
			else if(asset.type == BasePageManager.AssetType.Sprite)
			{
				if(loadedSprite.ContainsKey(asset.path)) check = false;
			}

			if(check)
			{
				WWW www = new WWW(ResManager.streamingAssetPath + asset.path);
				yield return www;

				if (string.IsNullOrEmpty (www.error))
				{
					switch(asset.type)
					{
						case BasePageManager.AssetType.Texture2D:
						case BasePageManager.AssetType.Sprite:
						Texture2D t2d = null;
						// readable takes the readable copy of the download; otherwise the
						// non-readable texture is used.
						if(asset.readable)
						{
							t2d = www.texture;
						}
						else
						{
							t2d = www.textureNonReadable;
						}
						t2d.wrapMode = asset.warpMode == BasePageManager.WarpMode.Clamp ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
						t2d.filterMode = FilterMode.Bilinear;
						loadedTexture2D[asset.path] = t2d;
						if(asset.type == BasePageManager.AssetType.Sprite)
						{
							// The sprite covers the whole texture at 100 pixels per unit, using
							// the asset's pivot and mesh type; the texture and the sprite share
							// the same key.
							Sprite sprite = Sprite.Create(t2d, new Rect(0,0,t2d.width, t2d.height), asset.pivot, 100.0f, 0, asset.meshType);
							loadedSprite[asset.path] = sprite;
						}

						break;
					}
				}
				else
				{
					// On error only the message is printed and nothing is stored, but the count
					// still advances, so the pop-up still opens.
					print(www.error);
				}
				www.Dispose();
			}

			m_loadIndex++;
		}

		// Coroutines run on the main thread, so the load whose increment brings the count to the
		// total is the one that starts PreLoadComplete, after 0.1 s.
		if(m_loadIndex == m_loadTotal)
		{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(PreLoadComplete());
		}
		else
		{
			yield return new WaitForEndOfFrame();
		}
	}

	IEnumerator PreLoadComplete()
	{
		// OnStart runs before the open animation, so subclasses can fill their graphics from the
		// dictionaries while the container is still hidden.
		OnStart();
		yield return new WaitForSeconds(0.05f);
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");

		if(animType == AnimType.TopToCenter)
		{
			yield return container.DOAnchorPosY(0, 0.6f).SetEase(Ease.OutBack).WaitForCompletion();
		}
		else
		{
			// With scaleCenter set, the container jumps to it and tweens back to its recorded
			// position over the same 0.8 s as the scale.
			if(scaleCenter)
			{
				container.position = scaleCenter.position;
				container.DOMove(m_ContainerPos, 0.8f).SetEase(Ease.OutQuart);
			}
			yield return container.DOScale(1,0.8f).SetEase(Ease.OutQuart).WaitForCompletion();
		}

		foreach(Graphic g in animDisables)
		{
			if(g != null)
				g.raycastTarget = true;
		}

		OnShow();
	}

	/// <summary>
	/// Once the download is done, the renderer's old sprite and its texture are destroyed unless
	/// the sprite is packed, because a packed sprite's texture is shared; a packed sprite is only
	/// cleared. This happens even if the new download failed. On success, a centre-pivoted
	/// full-rect sprite at 100 pixels per unit replaces it, and the texture, named after url, goes
	/// to callBack; on error callBack gets null.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace (string url, SpriteRenderer sr, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;

		if(www.isDone)
		{
			if(sr)
			{
				if(sr.sprite && !sr.sprite.packed && sr.sprite.texture)
				{
					GameObject.DestroyImmediate(sr.sprite.texture,false);
					GameObject.DestroyImmediate(sr.sprite,false);
				}
				else
				{
					sr.sprite = null;
				}
			}

			if(string.IsNullOrEmpty(www.error))
			{
				Texture2D t2d = www.textureNonReadable;
				t2d.wrapMode = TextureWrapMode.Clamp;
				if(sr)
				{
					sr.sprite = Sprite.Create(t2d,new Rect(0,0,t2d.width,t2d.height),Vector2.one * 0.5f,100.0f,0,SpriteMeshType.FullRect);
				}
				t2d.name = url;

				if(callBack != null) callBack(t2d);
			}
			else
			{
				if(callBack != null) callBack(null);
			}
		}

		www.Dispose();
    }

	/// <summary>
	/// Works like the SpriteRenderer overload, but also resizes the Image to the new sprite's
	/// native size.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace (string url, Image sr, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
		yield return www;

		if(www.isDone)
		{
			if(sr)
			{
				if(sr.sprite && !sr.sprite.packed && sr.sprite.texture)
				{
					GameObject.DestroyImmediate(sr.sprite.texture,false);
					GameObject.DestroyImmediate(sr.sprite,false);
				}
				else
				{
					sr.sprite = null;
				}
			}

			if(string.IsNullOrEmpty(www.error))
			{
				Texture2D t2d = www.textureNonReadable;
				t2d.wrapMode = TextureWrapMode.Clamp;

				if(sr)
				{
					sr.sprite = Sprite.Create(t2d,new Rect(0,0,t2d.width,t2d.height),Vector2.one * 0.5f,100.0f,0,SpriteMeshType.FullRect);
					sr.SetNativeSize();
				}

				t2d.name = url;

				if(callBack != null) callBack(t2d);
			}
			else
			{
				if(callBack != null) callBack(null);
			}
		}

		www.Dispose();
    }

	/// <summary>
	/// Destroys the RawImage's old texture only after the new one has loaded without error;
	/// callBack receives the new texture or null.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace (string url, RawImage sr, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                if (sr && sr.texture) GameObject.DestroyImmediate(sr.texture, false);
                Texture2D t2d = www.textureNonReadable;
                t2d.wrapMode = TextureWrapMode.Clamp;
                sr.texture = t2d;
                t2d.name = url;

                if (callBack != null) callBack(t2d);
            }
            else
            {
                if (callBack != null) callBack(null);
            }
        }

        www.Dispose();
    }

	/// <summary>
	/// Downloads a texture without assigning it to anything; callBack receives it, clamped and
	/// named after url, or null on error.
	/// </summary>
	protected IEnumerator LoadTexture (string url, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                Texture2D t2d = www.textureNonReadable;
                t2d.wrapMode = TextureWrapMode.Clamp;
                t2d.name = url;

                if (callBack != null) callBack(t2d);
            }
            else
            {
                if (callBack != null) callBack(null);
            }
        }

        www.Dispose();
    }

	protected virtual void OnStart()
	{
		onStartEvent.Invoke();
	}

	protected virtual void OnShow()
	{
		onShowEvent.Invoke();
	}

	public virtual void Close()
	{
		// Returns at once; the object is destroyed after the 0.5 s wait, the close tween and the
		// mask fade.
		StartCoroutine(_Close());
	}

	IEnumerator _Close()
	{
		// The block layer covers the whole close. BlockLayer.Remove destroys the most recently
		// registered layer, which is this one unless another was added in the meantime.
		BlockLayer.Show("HUGS1005/BlockLayer2");
		yield return new WaitForSeconds(0.5f);
		
		AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");

		// Reverses the opening over 0.6 s: the container slides back up to y 1200 with InBack, or
		// shrinks to zero and moves toward scaleCenter if it is set.
		if(animType == AnimType.TopToCenter)
		{
			yield return container.DOAnchorPosY(1200, 0.6f).SetEase(Ease.InBack).WaitForCompletion();
		}
		else
		{
			if(scaleCenter)
			{
				container.DOMove(scaleCenter.position, 0.6f).SetEase(Ease.OutQuart);
			}
			yield return container.DOScale(0,0.6f).SetEase(Ease.OutQuart).WaitForCompletion();
		}

		yield return mask.DOFade(0, 0.35f).WaitForCompletion();

		BlockLayer.Remove();

		OnClose();

		Destroy(gameObject);
	}

	protected virtual void OnClose()
	{
		onCloseEvent.Invoke();
	}

	protected virtual void OnDestroy()
	{
		foreach (var item in loadedSprite.Values)
		{
			// Only sprites whose rect covers their whole texture are destroyed, such as those made
			// with Sprite.Create; sheet sub-sprites are skipped, and their shared texture is
			// destroyed through loadedTexture2D below.
			if(item != null && item.textureRect.width == item.texture.width && item.textureRect.height == item.texture.height)
			{
				DestroyImmediate(item);
			}
		}

		foreach (var item in loadedTexture2D.Values)
		{
			if(item != null)
			{
				DestroyImmediate(item);
			}
		}

		loadedSprite.Clear();
		loadedTexture2D.Clear();

		Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
		Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
	}

	/// <summary>
	/// Instantiates the prefab at "HUGS1005/" + name under the object tagged Canvas, resets its
	/// local scale and position, and gives scaleCenter to its BasePopUp before Start runs. Returns
	/// the requested component, or null if the prefab lacks it.
	/// </summary>
	public static T Show<T>(string name, Transform scaleCenter = null)
	{
		Transform t = Instantiate(Resources.Load<Transform>("HUGS1005/" + name));
		GameObject g = GameObject.FindGameObjectWithTag("Canvas");
		t.SetParent(g.transform);
		t.transform.localScale = Vector3.one;
		t.transform.localPosition = Vector3.zero;
		BasePopUp bp = t.GetComponent<BasePopUp>();
		if(bp)
		{
			bp.scaleCenter = scaleCenter;
		}
		return t.GetComponent<T>();
	}
}
