/*
 * Runs the level-3 catch mini-game. OnClickStart resets the round and starts the GameProcess
 * coroutine, which every two seconds either drops a note or, on every fifth tick, throws the girl
 * up so the boy must catch her as she falls. Update moves the boy by device tilt and keeps the
 * girl above him, while tween update callbacks test each note and the falling girl against the
 * boy's position. Each caught note adds 4 to m_score and each missed note takes 4 away; reaching
 * 100 calls GameSuccess. A dropped girl calls GameFail, whose restart pop-up calls GameRestart,
 * and ScreenShot pauses or resumes the round around a pop-up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Collections;

public class Level3PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform gameLayer;
    public RectTransform noteLayer;
    public RectTransform btnStart;
    public RectTransform btnGuide;
    public RectTransform progressmask;
    public Transform boy;
    public Animator girl;
    public Image title;
    public Text score;
    public GameObject note1;
    public GameObject note2;
    public RectTransform handTip;
    public AudioClip bgMusic2;

    /// <summary>
    /// Score, kept between 0 and 100; the progress bar is 3.2 units wide per point, so it is 320
    /// wide when the score is full.
    /// </summary>
    private int m_score;
    /// <summary>
    /// Tick counter for GameProcess; the ticks that are multiples of 5 throw the girl instead of
    /// spawning a note.
    /// </summary>
    private int m_Index;
    /// <summary>
    /// Gates tilt movement in Update and the note pickup sound; GameSuccess and GameFail clear it.
    /// </summary>
    private bool m_boyCanMove = false;
    /// <summary>
    /// Set by ScreenShot while a pop-up is open; it freezes Update and makes GameProcess idle.
    /// </summary>
    private bool m_gameStop = false;
    /// <summary>
    /// While true, Update pins the girl's x to the boy's. A throw clears it, so she keeps the x she
    /// had when thrown and the boy has to move under her.
    /// </summary>
    private bool m_girlCanMove = true;

    void Awake()
    {
    }

    public void Init() {
        title.sprite = BasePageManager.loadedSprite["HUGS1005/bg/lv3title.png"];
    }

    public void UnlockContents() {

    }

    public void UnlockLevels() {

    }

    public IEnumerator ShowUI() {
        // Slides the map, more-games and photo buttons in with staggered delays and eases, each
        // with a rope-swing sound.
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f);
        btnMap.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);
    }

    public void OnClickStart() {
        btnGuide.gameObject.SetActive(false);
        btnStart.gameObject.SetActive(false);
        girl.gameObject.SetActive(true);
        boy.gameObject.SetActive(true);
        girl.enabled = true;
        m_boyCanMove = true;
        m_girlCanMove = true;
        // The progress bar width drops to 0 and the height stays 55, matching the score reset
        // below.
        progressmask.sizeDelta = new Vector2(0, 55);
        m_score = 0;
        score.text = m_score.ToString();
        AudioManager.Instance.PlayBgMusic(bgMusic2);
        girl.Play("4");
        StartCoroutine(GameProcess());
    }

    //提示
    public void HowToPlay() {
        BasePopUp.Show<GuidePopUp2>("GuidePopUp2");
    }

    public IEnumerator GameProcess() {
        while(true) {
            // While a pop-up is open, this polls every 2 s without advancing m_Index, so no note
            // or throw is spawned during the pause.
            if(m_gameStop) {
                yield return new WaitForSeconds(2);
                continue;
            }
            m_Index += 1;
            // Ticks 1 to 4 spawn notes, tick 5 throws the girl, ticks 6 to 9 spawn notes and tick
            // 10 throws her again. A throw lasts 4 s, so the next tick's note falls while she is
            // still in the air.
            if(m_Index%5 == 0) {
                m_girlCanMove = false;
                AudioManager.Instance.PlaySoundEffect("UI/magicwand1", 1f);
                // She rises to y 0 and then falls to -378 over 2 s each, and the fall checks for a
                // catch on every update. A catch kills this tween, so the OnComplete chain, with
                // the fall sound, the 90° tip-over and GameFail, runs only when she reaches -378
                // uncaught.
                girl.transform.DOLocalMoveY(0, 2, false).SetEase(Ease.OutQuad).OnComplete(() => {
                    girl.transform.DOLocalMoveY(-378, 2, false).SetEase(Ease.InQuad).OnComplete(() => {
                        AudioManager.Instance.PlaySoundEffect("Level3/fall", 1f);
                        girl.transform.DORotate(new Vector3(0, 0, 90), 0.5f).OnComplete(() => {
                            GameFail();
                        });
                    }).OnUpdate(()=> {
                        CheckGirlCollision();
                    });
                });
            } else {
                CreateNote();
            }
            yield return new WaitForSeconds(2);
        }
    }

    private void CreateNote() {
        int noteIndex;
        // The integer Random.Range excludes its upper bound, so x is -250 to 249. Its parity picks
        // the prefab, and a negative odd x gives a remainder of -1, which also selects note2.
        int xpos = Random.Range(-250, 250);
        GameObject go = null;
        if(xpos%2 == 0) {
            go = Instantiate(note1);
            noteIndex = 1;
        } else {
            go = Instantiate(note2);
            noteIndex = 2;
        }
        var note = go.GetComponent<Transform>();
        note.SetParent(noteLayer);
        note.localScale = Vector3.one * 102.4f;
        note.localPosition = new Vector3(xpos, 640, 0f);
        // The note sways 100 units left or right, chosen at random, and back again every 2 s,
        // looping until it is destroyed.
        if(Random.Range(0, 100)%2 == 0) {
            note.DOLocalMoveX(xpos-100, 2).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic);
        } else {
            note.DOLocalMoveX(xpos+100, 2).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic);
        }

        // The note falls from 640 to -640 in 7 s. Reaching the bottom counts as a miss: 4 points
        // are taken, clamped at 0, so a score of 10 becomes 6 and a score of 2 becomes 0.
        note.DOLocalMoveY(-640, 7).SetEase(Ease.Linear).OnComplete(() => {
            Object.DestroyObject(note.gameObject);
            if(m_score < 4) {
                m_score = 0;
            } else {
                m_score -= 4;
            }
            score.text = m_score.ToString();
            progressmask.sizeDelta = new Vector2(m_score * 3.2f, 55);
        }).OnUpdate(() => {
            CheckNoteCollision(note, noteIndex);
        });
    }

    private void CheckNoteCollision(Transform note, int index) {
        // The hit box spans 100 on each side of the boy in x and 250 above and below him in y,
        // both bounds exclusive.
        if(note.localPosition.x < boy.localPosition.x + 100) {
            if(note.localPosition.x > boy.localPosition.x - 100) {
                if(note.localPosition.y < boy.localPosition.y + 250) {
                    if(note.localPosition.y > boy.localPosition.y - 250) {
                        //碰撞成功
                        if(m_boyCanMove) {
                            if(index == 1) {
                                AudioManager.Instance.PlaySoundEffect("Level3/note1", 1f);
                            } else {
                                AudioManager.Instance.PlaySoundEffect("Level3/note2", 1f);
                            }
                        }
                        m_score += 4;
                        // From 0, 25 catches reach 100; the score is capped there and the win
                        // runs.
                        if(m_score >= 100) {
                            m_score = 100;
                            GameSuccess();
                        }
                        score.text = m_score.ToString();
                        progressmask.sizeDelta = new Vector2(m_score * 3.2f, 55);
                        Object.DestroyObject(note.gameObject);
                    }
                }
            }
        }
    }

    private void CheckGirlCollision() {
        // She is caught only within 50 units of the boy's x and strictly between y -378 and -308,
        // that is in the last 70 units of her fall.
        if(girl.transform.localPosition.x < boy.localPosition.x + 50) {
            if(girl.transform.localPosition.x > boy.localPosition.x - 50) {
                if(girl.transform.localPosition.y < -308) {
                    if(girl.transform.localPosition.y > -378) {
                        // Killing the fall tween stops its OnComplete from firing, so GameFail
                        // does not run. She then snaps onto the boy at the resting height of -308
                        // and follows him again.
                        girl.transform.DOKill();
                        girl.transform.DOLocalMove(new Vector3(boy.localPosition.x, -308, 0), 0.1f);
                        m_girlCanMove = true;
                    }
                }
            }
        }
    }

    private void GameSuccess() {
        // Stopping coroutines ends GameProcess. Destroy waits until the end of the frame, so
        // childCount stays the same during the loop and every note is removed.
        StopAllCoroutines();
        for(int i=0; i < noteLayer.childCount; i++) {
            Destroy(noteLayer.GetChild(i).gameObject);
        }
        // Puts the girl back upright at her resting spot over the boy before the win is shown.
        girl.transform.localPosition = new Vector3(boy.localPosition.x, -308, 0);
        girl.transform.DORotate(Vector3.zero, 0f);
        girl.Play("None");
        Level3PageManager.Instance.viewController.win.gameObject.SetActive(true);
        Level3PageManager.Instance.CheckLevelComplete();
        Level3PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("Tool/Cheers");
        m_boyCanMove = false;
    }

    private void GameFail() {
        AudioManager.Instance.PlaySoundEffect("UI/Error");
        StopAllCoroutines();
        for(int i=0; i < noteLayer.childCount; i++) {
            Destroy(noteLayer.GetChild(i).gameObject);
        }
        // Disabling the Animator freezes her in the fallen pose behind the restart pop-up.
        girl.enabled = false;
        m_boyCanMove = false;
        BasePopUp.Show<RestartPopUp2>("RestartPopUp2");
    }

    /// <summary>
    /// Returns the page to its pre-start state with the guide and start buttons visible;
    /// OnClickStart re-enables the animator and the movement flags.
    /// </summary>
    public void GameRestart() {
        btnGuide.gameObject.SetActive(true);
        btnStart.gameObject.SetActive(true);
        progressmask.sizeDelta = new Vector2(0, 55);
        m_score = 0;
        score.text = m_score.ToString();
        girl.transform.localPosition = new Vector3(boy.localPosition.x, -308, 0);
        girl.transform.DORotate(Vector3.zero, 0f);
    }

    public void ScreenShot(bool isPopUp) {
        m_gameStop = isPopUp;
        if(isPopUp) {
            // PauseAll pauses every DOTween tween, including falling notes and a throw in
            // progress, so PlayAll resumes them where they stopped.
            DOTween.PauseAll();
            gameLayer.gameObject.SetActive(false);
            Level3PageManager.Instance.viewController.win.enabled = false;
        } else {
            DOTween.PlayAll();
            gameLayer.gameObject.SetActive(true);
            Level3PageManager.Instance.viewController.win.enabled = true;
            // Replays the girl's animation on resume unless the round was already won.
            if(m_score < 100) {
                girl.Play("4");
            }
        }
    }

    public void OnClickNext() {
        btnNext.gameObject.SetActive(false);
        Level3PageManager.Instance.storyController.StartCoroutine(Level3PageManager.Instance.storyController.ShowAnim());
    }

    public IEnumerator GoNext() {
        // Waits 2 s for the finish particles, stores level 4 as the current level, then loads the
        // loading scene with the map page as its destination.
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1f);
        Level3PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        int nextLv = 4;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }

    void Update()
    {
        if(m_gameStop) return;
        if(m_boyCanMove) {
             // Tilt under 0.1 in either direction is ignored. Each frame the boy moves by
             // acceleration × 8, so 0.5 moves him 4 units, and he is clamped to ±250, the same
             // span notes spawn in.
             if (Input.acceleration.x > 0.1f||Input.acceleration.x< -0.1f)
             {
                 float tempX = boy.localPosition.x + Input.acceleration.x*8;
                        if(tempX < -250) {
                             boy.SetLocalPosX(-250);
                        } else if(tempX > 250) {
                             boy.SetLocalPosX(250);
                         } else {
                             boy.SetLocalPosX(tempX);
                         }        
             }
        }
        if(m_girlCanMove) {
            girl.transform.SetLocalPosX(boy.localPosition.x);
        }
    }
}
