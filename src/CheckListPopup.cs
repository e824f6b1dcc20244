/*
 * Check-list pop-up that hides its five step marks, adds the open-book background to the preload
 * list and then runs the base opening. Once the pop-up is shown, each step that
 * GamePageManager.gamePageInstance reports as done pops in with a pencil sound, one after another
 * in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CheckListPopup : BasePopUp
{
	public Image bg;
	
	[Header("完成")]
	public Image step1;
	public Image step2;
	public Image step3;
	public Image step4;
	public Image step5;

	protected override IEnumerator Start ()
	{
		if(step1)
		{
			step1.transform.localScale = Vector3.zero;
		}
		if(step2)
		{
			step2.transform.localScale = Vector3.zero;
		}
		if(step3)
		{
			step3.transform.localScale = Vector3.zero;
		}
		if(step4)
		{
			step4.transform.localScale = Vector3.zero;
		}
		if(step5)
		{
			step5.transform.localScale = Vector3.zero;
		}

		// The added entry goes through StartPreLoad's prefixing, which is why OnStart reads it as
		// "HUGS1005/comm/openBook.png"; the List constructor needs preLoadTextures to be non-null.
		List<BasePageManager.Asset> list = new List<BasePageManager.Asset>(preLoadTextures);
		BasePageManager.Asset newAsset = new BasePageManager.Asset();
		newAsset.path = "comm/openBook.png";
		newAsset.type = BasePageManager.AssetType.Sprite;
		newAsset.meshType = SpriteMeshType.FullRect;
		newAsset.pivot = Vector2.one * 0.5f;
		list.Add(newAsset);
		preLoadTextures = list.ToArray();

		// This method is not an iterator, so the setup above runs at once and Unity then runs the
		// base coroutine returned here.
		return base.Start ();
	}

	protected override void OnStart ()
	{
		base.OnStart ();

		bg.sprite = loadedSprite["HUGS1005/comm/openBook.png"];
	}

	protected override void OnShow ()
	{
		base.OnShow ();

		// The stagger counts only completed steps. With steps 2 and 3 done and step 1 not, step 2
		// starts at 0 s and step 3 at 0.15 s, and each scales up over 0.25 s.
		int index = 0;
		float delay = 0.25f;
		float delay2 = 0.15f;

		if(GamePageManager.gamePageInstance.STEP_1)
		{
			AudioManager.Instance.PlaySoundEffect("UI/pencil", 1, 0.0f, true);
			step1.transform.DOScale(1, delay).SetEase(Ease.OutBack);
			index ++;
		}

		if(GamePageManager.gamePageInstance.STEP_2)
		{
			AudioManager.Instance.PlaySoundEffect("UI/pencil", 1, delay2 * index, true);
			step2.transform.DOScale(1, delay).SetDelay(delay2 * index).SetEase(Ease.OutBack);
			index ++;
		}
		
		if(GamePageManager.gamePageInstance.STEP_3)
		{
			AudioManager.Instance.PlaySoundEffect("UI/pencil", 1, delay2 * index, true);
			step3.transform.DOScale(1, delay).SetDelay(delay2 * index).SetEase(Ease.OutBack);
			index ++;
		}

		if(GamePageManager.gamePageInstance.STEP_4)
		{
			AudioManager.Instance.PlaySoundEffect("UI/pencil", 1, delay2 * index, true);
			step4.transform.DOScale(1, delay).SetDelay(delay2 * index).SetEase(Ease.OutBack);
			index ++;
		}

		if(GamePageManager.gamePageInstance.STEP_5)
		{
			AudioManager.Instance.PlaySoundEffect("UI/pencil", 1, delay2 * index, true);
			step5.transform.DOScale(1, delay).SetDelay(delay2 * index).SetEase(Ease.OutBack);
		}
	}
}
