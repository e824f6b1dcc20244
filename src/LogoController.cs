/*
 * Gives the logo a squash-and-stretch bounce with music when it is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
    private float m_sc;

    private void Start()
    {
        this.m_sc = base.transform.localScale.x;
    }

    /// <summary>
    /// Disabling the component stops further clicks until the bounce ends. With scale 1 it goes to
    /// 1.05×0.95, then to 0.95×1.05, then back to 1, over 0.5 seconds in total.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        base.enabled = false;
        AudioManager.Instance.PlayMusic("Home/breakup", 1f, false, true, true);
        Sequence s = DOTween.Sequence();
        s.Append(base.transform.DOScale(new Vector3(this.m_sc + 0.05f, this.m_sc - 0.05f, 1f), 0.15f));
        s.Append(base.transform.DOScale(new Vector3(this.m_sc - 0.05f, this.m_sc + 0.05f, 1f), 0.2f));
        s.Append(base.transform.DOScale(new Vector3(this.m_sc, this.m_sc, 1f), 0.15f));
        s.Play<Sequence>();
        s.OnComplete(delegate()
        {
            base.enabled = true;
        });
    }
}
