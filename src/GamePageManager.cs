using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every game page: preloads, initialises, listens for unlocks and starts the page once
/// the loading overlay that brought it in is gone.
/// </summary>
public class GamePageManager : BasePageManager
{
    /// <summary>
    /// The page of the current scene, set in Start.
    /// </summary>
    public static GamePageManager gamePageInstance;

    [HideInInspector]
    public bool STEP_1, STEP_2, STEP_3, STEP_4, STEP_5;

    [Header("粒子")]
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;
    public ParticleSystem togetherParticle;
    public ParticleSystem levelfinishParticle;

    /// <summary>
    /// Subclasses declare their own Awake, so the page starts here.
    /// </summary>
    protected virtual IEnumerator Start()
    {
        gamePageInstance = this;

        yield return PreLoad();

        Init();

        // Removed in OnDestroy.
        Messenger.AddListener("event_unlock_content", OnUnlockContents);
        Messenger.AddListener("event_unlock_level", OnUnlockLevels);

        // The overlay lives on across the scene load and raises OnRemoved once it has faded out; a
        // destroyed overlay counts as removed too.
        MonoBehaviour overlay = null;
        bool removed = false;
        if (Loading3.Instance)
        {
            overlay = Loading3.Instance;
            Loading3.Instance.OnRemoved += () => removed = true;
        }
        else if (Loading2.Instance)
        {
            overlay = Loading2.Instance;
            Loading2.Instance.OnRemoved += () => removed = true;
        }

        while (overlay && !removed)
        {
            yield return null;
        }

        OnLoadingRemoved();
    }

    /// <summary>
    /// Runs once the preload is done, before the page is shown.
    /// </summary>
    protected virtual void Init()
    {
    }

    /// <summary>
    /// Runs once the loading overlay is gone, or at once when there is none.
    /// </summary>
    protected virtual void OnLoadingRemoved()
    {
    }

    protected virtual void OnUnlockContents()
    {
    }

    protected virtual void OnUnlockLevels()
    {
    }

    protected virtual void OnDestroy()
    {
        Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
        Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
    }

    /// <summary>
    /// Runs onUnlocked at once when the level is open (full version, all levels, or this level
    /// unlocked by a video); otherwise puts the scene lock on the Canvas, which runs onUnlocked
    /// when it is removed.
    /// </summary>
    protected void ShowSceneLock(string levelId, Action onUnlocked)
    {
        UnlockManager um = UnlockManager.instance;
        if (um.GetUnlockFullVersion() || um.GetUnlockAllLevel() || um.GetMapSceneUnlocked(levelId))
        {
            onUnlocked();
            return;
        }

        Transform t = Instantiate(Resources.Load<Transform>("HUGS1005/ScenLocked"));
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        t.SetParent(canvas.transform);
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;

        ScenLockedController locked = t.GetComponent<ScenLockedController>();
        locked.unlockId = levelId;
        locked.removed = onUnlocked;
    }
}
