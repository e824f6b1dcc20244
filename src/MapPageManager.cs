/*
 * Connects the map scene's page lifecycle hooks to MapUIController and runs the map-entry tasks
 * once the loading overlay is gone.
 */
using DragonBones;
using TelbeRio.DataCore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class MapPageManager : GamePageManager
{
    static public MapPageManager Instance;

    [Space]
    public MapUIController uiController;

    void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_map", false);
        UnlockManager.returnMap = true;
        AudioManager.Instance.bgMusicVolume = 0.5f;
        uiController.StartCoroutine(uiController.ShowUI());

        // Shows the rate prompt on every third map entry. The count is checked before it is
        // incremented, so 3 and 6 show it (unless already rated) while 0 does not.
        if (UnlockManager.rateUsNum != 0 && UnlockManager.rateUsNum % 3 == 0 && !UnlockManager.instance.GetRateused())
            BasePopUp.Show<RateUsPopUp>("RateUsPopUp");
        UnlockManager.rateUsNum++;
    }
}
