/*
 * Captures a cropped screenshot of the scene without its overlay UI and shows it in a preview
 * popup that can save it as a PNG. Start hides the popup and the named canvas objects, waits for
 * the frame end, crops with Capture, restores the UI, shows the texture and encodes it into the
 * static m_bytes. Download requests permission and saves those bytes through the share plugin.
 * Save results arrive as PluginManager events, subscribed while enabled on iOS and Android.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 截图预览
/// </summary>
public class ScreenShotPopUP : MonoBehaviour
{
    public Image mask;
    public Transform container;
    public RawImage pic;

    private static byte[] m_bytes;
    private Rect m_rect;
    IEnumerator Start()
    {
        // Scaled to zero so the popup itself is left out of the captured frame.
        transform.localScale = Vector3.zero;
        // Each lookup may return null when the scene lacks that object, so every hide and show
        // below is guarded.
        GameObject left_Anchor = GameObject.Find("/Canvas/Left_Anchor");
        GameObject left_Top_Anchor = GameObject.Find("/Canvas/Left_Top_Anchor");
        GameObject right_Top_Anchor = GameObject.Find("/Canvas/Right_Top_Anchor");
        GameObject middle_Anchor = GameObject.Find("/Canvas/Middle_Anchor");
        GameObject talkUI = GameObject.Find("/Canvas/TalkUI");
        GameObject handUITip = GameObject.Find("/Canvas/HandUITipX");
        //隐藏ui
        if (left_Anchor)
            left_Anchor.SetActive(false);
        if (left_Top_Anchor)
            left_Top_Anchor.SetActive(false);
        if (right_Top_Anchor)
            right_Top_Anchor.SetActive(false);
        if (middle_Anchor)
            middle_Anchor.SetActive(false);
        if (talkUI)
            talkUI.SetActive(false);
        if (handUITip)
            handUITip.SetActive(false);

        // ReadPixels reads what has been rendered, so the capture waits until the frame drawn with
        // the UI hidden is complete.
        yield return new WaitForEndOfFrame();
        float screenRatio =(float)Screen.width / Screen.height;
        float targetRatio = 0.6792453f;
        float distance;
        if (screenRatio>= targetRatio)
        {
            // Wider screens lose a strip on the left: at 1920x1080, 1.778 gives distance
            // 1080*(1.778-0.679) = about 1186, leaving 734 columns.
            distance = Screen.height * (screenRatio - targetRatio);
            m_rect = new Rect(distance,0,Screen.width-distance,Screen.height);
        }
        else
        {
            // Taller screens lose a bottom strip: 1080x1920 gives 1920*(1-0.5625/0.679) = about 330
            // rows, leaving 1590.
            distance = Screen.height * (1 - screenRatio / targetRatio);
            m_rect = new Rect(0,distance,Screen.width,Screen.height-distance);
        }

        var texture = Capture();
        yield return new WaitForEndOfFrame();
        //显示ui
        if (left_Anchor)
            left_Anchor.SetActive(true);
        if (left_Top_Anchor)
            left_Top_Anchor.SetActive(true);
        if (right_Top_Anchor)
            right_Top_Anchor.SetActive(true);
        if (middle_Anchor)
            middle_Anchor.SetActive(true);
        if (talkUI)
            talkUI.SetActive(true);
        if (handUITip)
            handUITip.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        // Notified only when a Level3PageManager instance exists; ScreenShot(true) here pairs with
        // ScreenShot(false) in OnClickClose.
        if (Level3PageManager.Instance)
            Level3PageManager.Instance.uiController.ScreenShot(true);
        transform.localScale = Vector3.one;
        pic.texture = texture;


        yield return new WaitForSeconds(0.1f); // 让texture占有内存加载完成
        // Static, so the bytes are shared by every instance of this popup and cleared in
        // OnDestroy.
        m_bytes = texture.EncodeToPNG(); // 截图TEXTURE保存


    }

    public void OnClickClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1, 0, true);
        // Disabling runs OnDisable, which unsubscribes the save-result handlers before the popup
        // is destroyed.
        enabled = false;
        container.DOScale(0f, 0.5f).SetEase(Ease.InBack);
        mask.DOFade(0, 0.25f).SetDelay(0.4f).OnComplete(() =>
        {
            if (Level3PageManager.Instance)
                Level3PageManager.Instance.uiController.ScreenShot(false);

            Destroy(gameObject);
        });

    }
    public void OnClickDownload() // download按键处理函数
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);

        // Set before the request so the permission result finds it; it replaces any callback
        // assigned earlier.
        PluginManager.Instance.OnPermissionAction = (value, requestCode) =>
        {
            if (value)//权限返回成功
            {
                // m_bytes is only set at the end of Start; a tap before then encodes the preview.
                if (m_bytes == null)
                    m_bytes = ((Texture2D)pic.texture).EncodeToPNG();
                PluginManager.Instance.sharePlugin.SaveImage("Dance Love", m_bytes, m_bytes.Length);
            }//权限返回失败
            else if (Application.platform == RuntimePlatform.Android)
                OnImageSaveFailed();

        };
        PluginManager.Instance.RequestPermission();//申请权限
    }
    void OnEnable()
    {
        // Subscribed only on iOS and Android; OnDisable uses the same test, so subscribe and
        // unsubscribe stay paired.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
            PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
        }
    }

    void OnDisable()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
            PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
        }
    }
    //保存图片失败
    private void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }
    //保存图片成功
    private void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Saved succesfully.");

    }
    private void OnDestroy()
    {
        // A Texture2D created in code is not freed by garbage collection, so it is destroyed along
        // with the popup.
        Destroy(pic.texture);
        m_bytes = null;
    }
    public Texture2D Capture() // 截图处理函数
    {
        // The int casts drop any fractional part of the cropped size; RGB24 stores no alpha, and
        // false means no mipmaps.
        Texture2D texture = new Texture2D((int)m_rect.width, (int)m_rect.height, TextureFormat.RGB24, false); // 创建TEXTURE区域存储截图
        // Copies m_rect from the current render target into the texture's bottom-left corner;
        // Apply then uploads the pixels to the GPU.
        texture.ReadPixels(m_rect, 0, 0, false);
        texture.Apply();
        return texture;
    }
}
