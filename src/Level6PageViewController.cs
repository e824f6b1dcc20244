/*
 * Runs a drink-mixing level. Each drag tool's hover handler locks the tool, shows a blocking layer
 * and plays DOTween moves. It then hooks a one-shot return callback onto OnTweenOverAction before
 * calling BackPosition, and that callback removes the block and moves the level on. Step
 * completion goes to Level6PageManager's STEP_1 to STEP_5 flags, and the next tool in
 * uiController.firstBar is unlocked. Choice buttons pick a 1-based index within the category held
 * in m_TypeIndex. Images come from streaming assets through WWW coroutines, and the cup and juice
 * indices stored earlier decide which files later loads use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Level6PageViewController : BaseView
{
    #region  模型
    [Space]
    public Transform model;
    [Space]
    public Transform bottle;
    [Space]
    public Transform cover;
    [Space]
    public Transform shaker;
    [Space]
    public Transform decration;
    #endregion

    #region 布景
    [Space]
    public SpriteRenderer bg;
    public SpriteRenderer bg2;
    public SpriteRenderer bar;
    public SpriteRenderer crowd;
    #endregion

    public SpriteRenderer vodka;
    public SpriteRenderer vodka_drop1;
    public SpriteRenderer vodka_drop2;
    public SpriteRenderer vodka_drop3;

    public SpriteRenderer juice;
    public SpriteRenderer juice_drop1;
    public SpriteRenderer juice_drop2;
    public SpriteRenderer juice_drop3;

    public SpriteRenderer cup;

    public SpriteRenderer drinks;
    public SpriteRenderer drink_drop1;
    public SpriteRenderer drink_drop2;
    public SpriteRenderer drink_drop3;

    public RectTransform Toolshaker;

    public Button[] makeupButton;

    public Transform[] yes;

    /// <summary>
    /// Grows by 0.005 on each OnHoverShaker call, and shaking ends at 0.99. Starting from zero that
    /// takes about 198 calls.
    /// </summary>
    public float shakeCompleteRate;

    /// <summary>
    /// Indexed by m_TypeIndex to build the icon folder in LoadButtonTexture, so the type index must
    /// stay within 0 to 2.
    /// </summary>
    string[] m_Toolname=new string[] { "juice", "cup", "decration" };

    /// <summary>
    /// 1-based index of the highlighted choice button, where 0 means none is selected, so
    /// deselection checks for a value above 0. LoadDrink also uses it as the cup folder number.
    /// </summary>
    int m_SelectIndex;
    /// <summary>
    /// Category set by OnRefreshButton. ChangeShin reads 0 as juice, 1 as cup and 2 as decoration.
    /// </summary>
    int m_TypeIndex;
    /// <summary>
    /// Counts completed ice drops. The first one swaps Tool3 for Tool4, and any later one finishes
    /// step 2.
    /// </summary>
    int m_IceIndex;

    /// <summary>
    /// Set by LoadJuice and read by LoadDrink to choose the drink and drop images.
    /// </summary>
    int m_JuiceType;
    /// <summary>
    /// Set by LoadCup. LoadDecration uses it to pick child m_CupType - 1 of decration, so it must
    /// be at least 1 before any decoration loads.
    /// </summary>
    int m_CupType;


    public void Init()
    {
    }

    public void ShowLisa()
    {
    }

    #region 图形工具

    #region 挤酒液
    /// <summary>
    /// Scales the vodka tool to 3.5 and moves it onto the collider's child 0 in 0.4 seconds. It
    /// then hides the tool and shows the vodka sprite while a looping drip sound plays during a
    /// 2-second move toward the vodka position. After that it restores the tool, bursts the shared
    /// particle at the collider and sends the tool home.
    /// </summary>
    public void OnHoverVodka(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Transform col = tool.currentCollider.transform;
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.dragTarget.DOScale(3.5f, 0.4f);
        tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f).OnComplete(() =>
        {
            tool.drager.dragTarget.gameObject.SetActive(false);
            vodka.gameObject.SetActive(true);

            AudioManager.Instance.PlayMusic("Tool/waterDrop", 1.0f, true, false, true);
            tool.drager.dragTarget.DOMove(vodka.transform.position, 2.0f).OnComplete(() =>
            {
                tool.drager.dragTarget.gameObject.SetActive(true);
                AudioManager.Instance.StopMusicByPath("Tool/waterDrop");
                vodka.gameObject.SetActive(false);

                Level6PageManager.Instance.togetherParticle.transform.position = col.position;
                Level6PageManager.Instance.togetherParticle.Play();

                // Removing before adding keeps exactly one subscription, even when the handler
                // runs again before an earlier return has finished.
                tool.drager.OnTweenOverAction -= ToolVodkaBack;
                tool.drager.OnTweenOverAction += ToolVodkaBack;
                tool.drager.BackPosition();

                tool.SetDragEnable(true);
                tool.enabled = true;
            });
        });
    }

    /// <summary>
    /// Runs when the return tween ends. It unsubscribes itself so it fires once per drop, removes
    /// the block shown by OnHoverVodka, and swaps the sibling Tool1 for Tool2.
    /// </summary>
    void ToolVodkaBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolVodkaBack;
        BlockLayer.Remove(0);
        drager.transform.parent.Find("Tool1").gameObject.SetActive(false);
        drager.transform.parent.Find("Tool2").gameObject.SetActive(true);
    }
    #endregion

    #region 挤果汁
    /// <summary>
    /// Moves the juice tool onto the collider's child 1, swaps its own Image for the juice
    /// renderer, then returns it home with input still blocked until ToolJuiceBack.
    /// </summary>
    public void OnHoverJuice(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Transform col = tool.currentCollider.transform;
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f).OnComplete(() =>
        {
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;
            juice.enabled = true;

            tool.drager.OnTweenOverAction -= ToolJuiceBack;
            tool.drager.OnTweenOverAction += ToolJuiceBack;

            tool.drager.BackPosition();

            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    /// <summary>
    /// Removes the block, re-enables the icon under the drager's "Image" child and opens the second
    /// bar, where the player then picks a juice through ChangeShin.
    /// </summary>
    void ToolJuiceBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolJuiceBack;
        BlockLayer.Remove(0);
        drager.transform.Find("Image").GetComponent<Image>().enabled = true;

        Level6PageManager.Instance.uiController.ShowSecondBar();
    }
    #endregion

    #region 加冰块
    /// <summary>
    /// Moves the ice tool to the collider's child 2 and shrinks it to scale one. It drops it 1.2
    /// units lower, plays the drop sound, hides it and sends it back.
    /// </summary>
    public void OnHoverIce(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Transform col = tool.currentCollider.transform;
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f).OnComplete(() =>
        {
            tool.drager.dragTarget.DOScale(Vector3.one, 0.4f);
            tool.drager.dragTarget.DOMoveY(col.GetChild(2).position.y - 1.2f, 0.4f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect("Tool/waterDrop", 1.0f, 0.0f, true);
                tool.drager.dragTarget.GetComponent<Image>().enabled = false;

                tool.drager.OnTweenOverAction -= ToolIceBack;
                tool.drager.OnTweenOverAction += ToolIceBack;

                tool.drager.BackPosition();

                tool.SetDragEnable(true);
                tool.enabled = true;
            });
        });
    }

    /// <summary>
    /// The first completed drop only swaps Tool3 for Tool4. The second and any later drop disable
    /// this drager, and the first of those also completes step 2 and unlocks Tool5.
    /// </summary>
    void ToolIceBack(UGUIDrag drager)
    {

        drager.OnTweenOverAction -= ToolIceBack;
        BlockLayer.Remove(0);
        drager.transform.Find("Image").GetComponent<Image>().enabled = true;

        m_IceIndex ++;

        if (m_IceIndex == 1)
        {
            drager.transform.parent.Find("Tool3").gameObject.SetActive(false);
            drager.transform.parent.Find("Tool4").gameObject.SetActive(true);
        }
        else
        {
            drager.enabled = false;

            // The STEP_2 flag keeps the particle burst, the check mark, the sound and the Tool5
            // unlock from repeating.
            if (!Level6PageManager.Instance.STEP_2)
            {
                Level6PageManager.Instance.quanpingParticle.Play();

                Level6PageManager.Instance.STEP_2 = true;
                Level6PageManager.Instance.CheckLevelComplete();
                yes[1].gameObject.SetActive(true);

                AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0.0f, true);

                Transform tool5 = Level6PageManager.Instance.uiController.firstBar.Find("Tool5");
                tool5.GetComponent<UGUIDrag>().enabled = true;
                // Enabling the drag and setting the icon colour back to white together make Tool5
                // usable.
                tool5.Find("Image").GetComponent<Image>().color = Color.white;
            }
        }

    }
    #endregion

    #region 加封面
    /// <summary>
    /// Moves the cover tool to the collider's child 2, then shows the cover object and drops it to
    /// the height of child 3. The tool only returns after the cover has landed.
    /// </summary>
    public void OnHoverCover(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Transform col = tool.currentCollider.transform;
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.dragTarget.DOMove(col.GetChild(2).position, 0.4f).OnComplete(() =>
        {
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;
            cover.gameObject.SetActive(true);

            cover.DOMoveY(col.GetChild(3).position.y, 0.4f).OnComplete(() =>
            {
                tool.drager.OnTweenOverAction -= ToolCoverBack;
                tool.drager.OnTweenOverAction += ToolCoverBack;

                tool.drager.BackPosition();

                tool.SetDragEnable(true);
                tool.enabled = true;
            });
        });
    }

    /// <summary>
    /// Disables this drager so the cover is placed only once. It plays the effects and, if a hand
    /// tip exists, shows it swinging to local x 211 and back forever (Yoyo with -1 loops) with a
    /// voice line. It then reveals the shaker tool and hides the bottle.
    /// </summary>
    void ToolCoverBack(UGUIDrag drager)
    {

        drager.OnTweenOverAction -= ToolCoverBack;
        BlockLayer.Remove(0);
        drager.transform.Find("Image").GetComponent<Image>().enabled = true;

        drager.enabled = false;

        Level6PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0.0f, true);

        if (Level6PageManager.Instance.uiController.handTip)
        {
            Level6PageManager.Instance.uiController.handTip.gameObject.SetActive(true);
            Level6PageManager.Instance.uiController.handTip.DOLocalMoveX(211, 1.0f).SetLoops(-1, LoopType.Yoyo);
            AudioManager.Instance.PlayMusic("Level6/24 - Ready to shake it!", 1.0f, false, false, true);
        }

        Toolshaker.gameObject.SetActive(true);

        bottle.gameObject.SetActive(false);
    }
    #endregion

    #region 摇酒杯
    /// <summary>
    /// Called on each hover contact and, unlike the other handlers, leaves the tool enabled.
    /// Progress therefore builds up across repeated contacts instead of finishing in one tween.
    /// </summary>
    public void OnHoverShaker(CollisionTriggerTool tool)
    {
        Level6PageManager.Instance.uiController.handTip.gameObject.SetActive(false);

        shakeCompleteRate += 0.005f;
        // The rate is not reset, so every call after the threshold is reached also enters this
        // branch.
        if (shakeCompleteRate >= 0.99f)
        {
            tool.StopSounds();
            BlockLayer.Show("HUGS1005/BlockLayer2");

            // DOKill stops the endless yoyo tween started in ToolCoverBack. Without it the tween
            // would keep running on the hidden hand tip.
            Level6PageManager.Instance.uiController.handTip.DOKill();
            Level6PageManager.Instance.uiController.handTip.gameObject.SetActive(false);
            tool.drager.OnTweenOverAction -= ToolShakerBack;
            tool.drager.OnTweenOverAction += ToolShakerBack;

            tool.drager.BackPosition();
        }

    }

    /// <summary>
    /// Slides the shaker off to world x 8 over 3 seconds and tells uiController the tool process
    /// has ended. On the first run only, it marks STEP_3, shows yes[2] and unlocks Tool6.
    /// </summary>
    void ToolShakerBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolShakerBack;
        BlockLayer.Remove(0);
        Toolshaker.DOMoveX(8, 3.0F);
        Level6PageManager.Instance.uiController.ToolProcessEnd();

        if (!Level6PageManager.Instance.STEP_3)
        {
             Level6PageManager.Instance.quanpingParticle.Play();

            Level6PageManager.Instance.STEP_3 = true;
            Level6PageManager.Instance.CheckLevelComplete();
            yes[2].gameObject.SetActive(true);

            AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0.0f, true);

            Transform tool = Level6PageManager.Instance.uiController.firstBar.Find("Tool6");
            tool.GetComponent<UGUIDrag>().enabled = true;
            tool.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }
    #endregion

    #region 杯子模型
    /// <summary>
    /// Slides the bottle out to x 8 over 1 second while the cup tool moves onto the collider itself
    /// rather than one of its children. It then enables the cup renderer and returns the tool.
    /// </summary>
    public void OnHoverCup(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Transform col = tool.currentCollider.transform;

        BlockLayer.Show("HUGS1005/BlockLayer2");

        bottle.DOMoveX(8,1.0F);
        tool.drager.dragTarget.DOMove(col.position, 0.4f).OnComplete(() =>
        {
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;
            cup.enabled = true;

            tool.drager.OnTweenOverAction -= ToolCupBack;
            tool.drager.OnTweenOverAction += ToolCupBack;

            tool.drager.BackPosition();

            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    /// <summary>
    /// Removes the block, shows the icon again and opens the second bar for choosing a cup.
    /// </summary>
    void ToolCupBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolCupBack;
        BlockLayer.Remove(0);
        drager.transform.Find("Image").GetComponent<Image>().enabled = true;

        Level6PageManager.Instance.uiController.ShowSecondBar();
    }
    #endregion

    #region 倒饮料
    /// <summary>
    /// Scales the tool to 2.2, moves it to child 0, shows the shaker object and fades drinks to
    /// full alpha over 2 seconds with a looping drip sound. The tool's return starts at the same
    /// moment, in parallel with the fade, not after it.
    /// </summary>
    public void OnHoverDrinks(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Transform col = tool.currentCollider.transform;

        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.dragTarget.DOScale(Vector3.one * 2.2f, 0.4f);
        tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f).OnComplete(() =>
        {
            tool.drager.dragTarget.GetComponent<Image>().enabled = false;
            shaker.gameObject.SetActive(true);

            AudioManager.Instance.PlayMusic("Tool/waterDrop", 1.0f, true, false, true);
            drinks.DOFade(1, 2).OnComplete(() =>
            {
                // The block is removed here, not in ToolDrinksBack, so input stays blocked until
                // the 2-second fade ends even if the tool is already home.
                BlockLayer.Remove();
                AudioManager.Instance.StopMusicByPath("Tool/waterDrop");
                shaker.gameObject.SetActive(false);

                if (!Level6PageManager.Instance.STEP_4)
                {
                    Level6PageManager.Instance.quanpingParticle.Play();

                    Level6PageManager.Instance.STEP_4 = true;
                    Level6PageManager.Instance.CheckLevelComplete();
                    yes[3].gameObject.SetActive(true);

                    AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0.0f, true);
                    // Tool7 is locked and Tool8 unlocked, so the pour happens only once.
                    Level6PageManager.Instance.uiController.firstBar.Find("Tool7").GetComponent<UGUIDrag>().enabled = false;

                    Transform nextTool = Level6PageManager.Instance.uiController.firstBar.Find("Tool8");
                    nextTool.GetComponent<UGUIDrag>().enabled = true;
                    nextTool.Find("Image").GetComponent<Image>().color = Color.white;
                }
            });

            tool.drager.OnTweenOverAction -= ToolDrinksBack;
            tool.drager.OnTweenOverAction += ToolDrinksBack;

            tool.drager.BackPosition();

            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }

    /// <summary>
    /// Disables the drager for good and shows its image again. It leaves the block layer alone,
    /// because the fade callback removes it.
    /// </summary>
    void ToolDrinksBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolDrinksBack;
        drager.enabled = false;
        drager.dragTarget.GetComponent<Image>().enabled = true;
    }
    #endregion

    #region 装饰工具
    /// <summary>
    /// Moves the tool to the collider's child 1, grows it to 1.1 and carries it to decration's
    /// child 0. It then hides the tool, shows the decoration and returns the tool home.
    /// </summary>
    public void OnHoverDecration(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);

        Transform col = tool.currentCollider.transform;

        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.4f).OnComplete(() =>
        {
            tool.drager.dragTarget.DOScale(1.1f, 0.4f);
            tool.drager.dragTarget.DOMove(decration.GetChild(0).position, 0.4f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect("Tool/waterDrop", 1.0f, 0.0f, true);
                tool.drager.dragTarget.GetComponent<Image>().enabled = false;

                decration.gameObject.SetActive(true);

                tool.drager.OnTweenOverAction -= ToolDecrationBack;
                tool.drager.OnTweenOverAction += ToolDecrationBack;

                tool.drager.BackPosition();

                tool.SetDragEnable(true);
                tool.enabled = true;
            });
        });
    }

    void ToolDecrationBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolDecrationBack;
        BlockLayer.Remove(0);
        drager.transform.Find("Image").GetComponent<Image>().enabled = true;

        Level6PageManager.Instance.uiController.ShowSecondBar();
    }
    #endregion

    #endregion  

    /// <summary>
    /// Switches the choice buttons to category index. It clears the old highlight but leaves
    /// m_SelectIndex unchanged, relabels the buttons, then reloads the eight icons.
    /// </summary>
    public void OnRefreshButton(int index)
    {
        m_TypeIndex = index;

        if (m_SelectIndex > 0)
        {
            makeupButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
        }
        int num = 0;
        foreach (var temp in Level6PageManager.Instance.uiController.content.GetComponentsInChildren<ToolIconButton>())
        {
            if (temp)
            {
                num += 2;
                // num goes up by 2 per button, so for category 1 the third button gets the id
                // "Level6_list1_btn6".
                temp.id = "Level6_list" + m_TypeIndex + "_btn" + num;

                temp.OnSetLock();

            }
        }

        StartCoroutine(LoadButtonTexture());

    }

    /// <summary>
    /// index is 1-based, so button 3 is makeupButton[2]. It moves the highlight to that button and
    /// then acts on the current category. Juice completes step 1 once, hands Tool2 over to Tool3
    /// and plays the pour. Cup swaps Tool6 for Tool7 and reloads the cup on every pick. Decoration
    /// completes step 5 once and loads the chosen decoration.
    /// </summary>
    public void ChangeShin(int index)
    {

        AudioManager.Instance.PlaySoundEffect("UI/button_common2", 1.0f, 0.0f, true);

        if (m_SelectIndex > 0)
        {
            makeupButton[m_SelectIndex - 1].transform.parent.Find("select").gameObject.SetActive(false);
        }

        makeupButton[index - 1].transform.parent.Find("select").gameObject.SetActive(true);

        m_SelectIndex = index;

        #region 判断

        if (m_TypeIndex == 0)
        {
            if (!Level6PageManager.Instance.STEP_1)
            {
                Level6PageManager.Instance.quanpingParticle.Play();

                Level6PageManager.Instance.STEP_1 = true;

                Level6PageManager.Instance.CheckLevelComplete();
                yes[0].gameObject.SetActive(true);

                AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0.0f, true);

                Level6PageManager.Instance.uiController.firstBar.Find("Tool2").GetComponent<UGUIDrag>().enabled = false;
               
                Transform tool = Level6PageManager.Instance.uiController.firstBar.Find("Tool3");
                tool.GetComponent<UGUIDrag>().enabled = true;
                tool.Find("Image").GetComponent<Image>().color = Color.white;
            }

            // The juice pour runs on every juice pick, even after step 1 is done, so a later pick
            // replaces the juice art.
            StartCoroutine(StartJuiceDrop(index));
        }
        else if (m_TypeIndex == 1)
        {
            Level6PageManager.Instance.quanpingParticle.Play();

            AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0.0f, true);

            Level6PageManager.Instance.uiController.firstBar.Find("Tool6").gameObject.SetActive(false);

            Level6PageManager.Instance.uiController.firstBar.Find("Tool7").gameObject.SetActive(true);

            // The cup branch has no step flag, so the particle burst and sound play on every cup
            // pick.
            LoadCup(index);
        }
        else if (m_TypeIndex == 2)
        {
            if (!Level6PageManager.Instance.STEP_5)
            {
                Level6PageManager.Instance.quanpingParticle.Play();

                Level6PageManager.Instance.STEP_5 = true;

                Level6PageManager.Instance.CheckLevelComplete();
                yes[4].gameObject.SetActive(true);

                AudioManager.Instance.PlaySoundEffect("UI/magic", 1.0f, 0.0f, true);
            }
            LoadDecration(index);
        }
        #endregion
    }

    /// <summary>
    /// Fetches url and rebuilds the renderer's sprite from the whole texture, with a centred pivot
    /// and 100 pixels per unit. The callback runs whether or not the image arrived.
    /// </summary>
    IEnumerator LoadSprite(string url, SpriteRenderer sr, System.Action callBack = null)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone)
        {
            // Only a previous sprite that is not packed and has a texture is destroyed along with
            // that texture. Packed sprites sit in an atlas texture that is left untouched.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }

            Texture2D texture = www.textureNonReadable;

            sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
        }

        if (callBack != null)
            callBack();

        www.Dispose();
    }



    /// <summary>
    /// Loads icons 1.png to 8.png of the current category one after another into makeupButton[0] to
    /// [7], resizing each button to the texture's pixel size. makeupButton needs at least eight
    /// entries, and any callback runs once per icon.
    /// </summary>
    IEnumerator LoadButtonTexture(System.Action callBack = null)
    {
        for (int i = 1; i <= 8; i++)
        {
            string url = ResManager.streamingAssetPath + "HUGS1005/Lv6/"+m_Toolname[m_TypeIndex]+"/icon/" + i + ".png";
            WWW www = new WWW(url);

            yield return www;

            if (www.isDone)
            {
                if (makeupButton[i - 1].image.sprite && !makeupButton[i - 1].image.sprite.packed && makeupButton[i - 1].image.sprite.texture)
                {
                    DestroyImmediate(makeupButton[i - 1].image.sprite.texture, false);
                    DestroyImmediate(makeupButton[i - 1].image.sprite, false);
                }

                Texture2D texture = www.textureNonReadable;

                makeupButton[i - 1].image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);

                makeupButton[i - 1].GetComponent<RectTransform>().sizeDelta = new Vector2(texture.width, texture.height);
            }

            if (callBack != null)
                callBack();

            www.Dispose();
        }
    }

    /// <summary>
    /// Starts three independent loads, for the disco background, the bar and the crowd. They may
    /// finish in any order.
    /// </summary>
    public void LoadBg1()
    {
        string url;

        url = ResManager.streamingAssetPath +"HUGS1005/bg/discobg.png";
        StartCoroutine(LoadSprite(url, bg));

        url = ResManager.streamingAssetPath + "HUGS1005/bg/bar.png";
        StartCoroutine(LoadSprite(url, bar));

        url = ResManager.streamingAssetPath + "HUGS1005/bg/crowd.png";
        StartCoroutine(LoadSprite(url, crowd));
    }

    /// <summary>
    /// Loads the second background into bg2 separately from LoadBg1's set.
    /// </summary>
    public void LoadBg2()
    {
        string url;

        url = ResManager.streamingAssetPath + "HUGS1005/bg/countbg.jpg";
        StartCoroutine(LoadSprite(url, bg2));
    }

    /// <summary>
    /// Loads the vodka bottle and its three drop images, plus juice 1 as the default juice.
    /// LoadCup(6) also sets m_CupType to 6, so a decoration loaded before any cup pick goes to
    /// decration's child 5.
    /// </summary>
    public void loadVodka()
    {
        string url;
        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/vodka/vodka.png";

        StartCoroutine(LoadSprite(url, vodka));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/vodka/vodka_1.png";
        StartCoroutine(LoadSprite(url, vodka_drop1));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/vodka/vodka_2.png";
        StartCoroutine(LoadSprite(url, vodka_drop2));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/vodka/vodka_3.png";
        StartCoroutine(LoadSprite(url, vodka_drop3));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/juice/1.png";
        StartCoroutine(LoadSprite(url, juice));

        LoadCup(6);
    }

    /// <summary>
    /// A juice index picks juice/&lt;index&gt;.png and water/&lt;index&gt;_1 to _3.png, so index 4
    /// loads juice/4.png and water/4_1.png to water/4_3.png. It also stores the index for
    /// LoadDrink.
    /// </summary>
    public void LoadJuice(int index)
    {
        m_JuiceType = index;

        string url;
        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/juice/" + index + ".png";
        StartCoroutine(LoadSprite(url, juice));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/water/" + index + "_1.png";
        StartCoroutine(LoadSprite(url, juice_drop1));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/water/" + index + "_2.png";
        StartCoroutine(LoadSprite(url, juice_drop2));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/water/" + index + "_3.png";
        StartCoroutine(LoadSprite(url, juice_drop3));
    }

    /// <summary>
    /// Blocks input and starts the juice loads, then after 0.2 seconds enables the animator and
    /// plays its "juice" state with a drip sound. After 2 more seconds it stops the animator, hides
    /// the three drop renderers, stops the sound and removes the block.
    /// </summary>
    IEnumerator StartJuiceDrop(int index)
    {
        BlockLayer.Show("HUGS1005/BlockLayer2");

        LoadJuice(index);

        yield return new WaitForSeconds(0.2f);

        Animator ani = juice.transform.GetComponent<Animator>();
        ani.enabled = true;

        ani.Play("juice");

        AudioManager.Instance.PlayMusic("Tool/waterDrop", 1.0f, true, false, true);

        yield return new WaitForSeconds(2.0f);

        ani.enabled = false;

        juice_drop1.enabled = false;
        juice_drop2.enabled = false;
        juice_drop3.enabled = false;

        AudioManager.Instance.StopMusicByPath("Tool/waterDrop");
        BlockLayer.Remove();
    }

    /// <summary>
    /// Sets m_CupType and loads cup/&lt;index&gt;/0.png, so cup 3 loads cup/3/0.png.
    /// </summary>
    public void LoadCup(int index)
    {
        m_CupType = index;
        string url;

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/cup/" + index + "/0.png";
        StartCoroutine(LoadSprite(url, cup));
    }


    /// <summary>
    /// Combines the highlighted button and the chosen juice: button 2 with juice 4 loads
    /// cup/2/4.png plus water/4_1.png to _3.png. It ends by loading decoration 1 into the child for
    /// m_CupType.
    /// </summary>
    public void LoadDrink()
    {
        string url;

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/cup/" + m_SelectIndex + "/" + m_JuiceType + ".png";
        StartCoroutine(LoadSprite(url, drinks));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/water/" + m_JuiceType + "_1.png";
        StartCoroutine(LoadSprite(url, drink_drop1));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/water/" + m_JuiceType + "_2.png";
        StartCoroutine(LoadSprite(url, drink_drop2));

        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/water/" + m_JuiceType + "_3.png";
        StartCoroutine(LoadSprite(url, drink_drop3));

        LoadDecration(1);
    }

    /// <summary>
    /// Loads decration/&lt;index&gt;.png into decration's child m_CupType - 1. With m_CupType 6
    /// that is child 5, and an m_CupType of 0 would ask GetChild for -1.
    /// </summary>
    public void LoadDecration(int index)
    {
        string url;
        url = ResManager.streamingAssetPath + "HUGS1005/Lv6/decration/" + index + ".png";
        StartCoroutine(LoadSprite(url, decration.GetChild(m_CupType - 1).GetComponent<SpriteRenderer>()));
    }
}
