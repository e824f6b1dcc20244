/*
 * Pop-up for editing two names: OnStart fills the background from the preloaded sprite keyed
 * "HUGS1005/bg/namebg.png" and fills both fields from UnlockManager. Confirming saves the names
 * only when neither is empty, shows the sibling ButtonChangeName again and closes the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeName : BasePopUp {

	public Image bg;
	public InputField boyName;
	public InputField girlName;

	protected override void OnStart ()
	{
		base.OnStart ();
		bg.sprite = loadedSprite["HUGS1005/bg/namebg.png"];
		boyName.text = UnlockManager.instance.GetBoyName();
		girlName.text = UnlockManager.instance.GetGirlName();
	}

	public void OnClickConfirm()
	{
		if(boyName.text.Length > 0 && girlName.text.Length > 0)
		{
			UnlockManager.instance.SaveBoyName(boyName.text);
			UnlockManager.instance.SaveGirlName(girlName.text);
			transform.parent.Find("ButtonChangeName").gameObject.SetActive(true);

			Close();
		}
	}

	public override void Close ()
	{
		base.Close ();
	}
}
