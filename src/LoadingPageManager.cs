/*
 * Starts the loading scene: it reads UnlockManager.loadingScenes and spawns the matching overlay
 * prefab, which persists and performs the actual scene load. The value End spawns the ending
 * overlay, which picks its own target. Any other value shows the animated logo and spawns the
 * general overlay with that value as nextScene.
 */
using TelbeRio.DataCore;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LoadingPageManager : MonoBehaviour
{
    public Transform loadingNode;
    public SpriteRenderer bg;
    public Animator logo;

    IEnumerator Start()
    {
        if (UnlockManager.loadingScenes == "End")
        {
            yield return new WaitForSeconds(0.1f);
            // Frees assets left from the previous scene after a short pause, before the overlay is
            // created.
            Resources.UnloadUnusedAssets();
            GameObject pre = GameObject.Instantiate(Resources.Load<GameObject>("HUGS1005/Loading2"));
            var loading = pre.GetComponent<Loading2>();
            loading.delay = 0.25f;
            loading.isAutoLoad = true;
            loading.StartCoroutine(loading.ShowLoading());
        }
        else
        {
            loadingNode.gameObject.SetActive(true);
            logo.gameObject.SetActive(true);
            logo.Play("breath");
            // Bobs the logo down to local Y -300 and back every second, looping without end.
            logo.transform.DOLocalMoveY(-300, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            yield return new WaitForSeconds(0.1f);
            Resources.UnloadUnusedAssets();

            GameObject pre = GameObject.Instantiate(Resources.Load<GameObject>("HUGS1005/Loading3"));
            var loading = pre.GetComponent<Loading3>();
            loading.delay = 0.25f;
            loading.isAutoLoad = true;
            loading.nextScene = UnlockManager.loadingScenes;
            loading.StartCoroutine(loading.ShowLoading());
        }
    }

    IEnumerator LoadTexture(string url, SpriteRenderer sr, Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.isDone)
        {
            Texture2D texture = www.textureNonReadable;
            texture.wrapMode = TextureWrapMode.Clamp;
            // The sprite pivot is the texture centre at 100 pixels per unit. The callback runs
            // even when no sprite was made.
            sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
        }
        if (callBack != null) callBack();
        www.Dispose();
    }
}
