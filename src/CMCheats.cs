/*
 * Builds an in-game cheat menu, but only when GameManager.Instance.CMVersion is set and the sprite
 * list and prefabs are present. Start instantiates controls under MenuParent in display order. The
 * data section gets one modifier each for cash, length, strength and offline. The sprite section
 * gets one controller per assigned sprite, and the sea section one color control per SeaObject
 * color entry. Each frame, Update pushes every color control's value into the matching sea color,
 * and the reset methods restore colors or cheat data.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CMCheats : MonoBehaviour 
{
	public TextMeshProUGUI TitlePrefab;
	public RectTransform MenuParent;

	[Header("Data")]
	public CMDataModifier DataModifierPrefab;

	[Header("Visuals")]
	public SpriteRenderer[] ControlledSprites;
	public CMSpriteController SpriteControllerPrefab;
	public CMColor ColorControlPrefab;
	public SeaBackgroundController SeaObject;

	private List<CMSpriteController> sprites = new List<CMSpriteController>();
	private List<CMDataModifier> datas = new List<CMDataModifier>();
	private List<CMColor> seaColors = new List<CMColor>();

	private void Start()
	{
		if (!GameManager.Instance.CMVersion)
			return;

		if (ControlledSprites == null)
			return;
		if (ControlledSprites.Length == 0)
			return;
		if (MenuParent == null || SpriteControllerPrefab == null)
			return;

		TextMeshProUGUI tempText = null;
		CMSpriteController tempObj = null;
		CMDataModifier tempData = null;
		CMColor tempColor = null;

		tempText = Instantiate(TitlePrefab, MenuParent);
		tempText.text = "---Data---";

		tempData = Instantiate(DataModifierPrefab, MenuParent);
		tempData.Initialize(CMDataModifier.ControlledParam.Cash);
		datas.Add(tempData);

		tempData = Instantiate(DataModifierPrefab, MenuParent);
		tempData.Initialize(CMDataModifier.ControlledParam.Length);
		datas.Add(tempData);

		tempData = Instantiate(DataModifierPrefab, MenuParent);
		tempData.Initialize(CMDataModifier.ControlledParam.Strength);
		datas.Add(tempData);

		tempData = Instantiate(DataModifierPrefab, MenuParent);
		tempData.Initialize(CMDataModifier.ControlledParam.Offline);
		datas.Add(tempData);

		tempText = Instantiate(TitlePrefab, MenuParent);
		tempText.text = "---Main scene---";

		// Unity's bool test skips empty or destroyed slots, so sprites can end up shorter than
		// ControlledSprites.
		for (int i = 0; i < ControlledSprites.Length; i++)
		{
			if(!ControlledSprites[i])
				continue;

			tempObj = Instantiate(SpriteControllerPrefab, MenuParent);
			tempObj.Init(ControlledSprites[i]);
			sprites.Add(tempObj);
		}

		tempText = Instantiate(TitlePrefab, MenuParent);
		tempText.text = "---Undersea---";

		// seaColors is filled in colorArray order, which Update relies on to pair index i with the
		// same sea color.
		for (int i = 0; i < SeaObject.colorArray.Length; i++)
		{
			tempColor = Instantiate(ColorControlPrefab, MenuParent);
			tempColor.Init("Sea color " + i, SeaObject.colorArray[i].CurrentColor);
			seaColors.Add(tempColor);
		}
	}

	private void Update()
	{
		if (!GameManager.Instance.CMVersion)
			return;

		// If Start returned early this list is empty, so no color is forced.
		for (int i = 0; i < seaColors.Count; i++)
		{
			SeaObject.colorArray[i].ForceColor(seaColors[i].Value);
		}
	}

	public void Open()
	{
		if (!GameManager.Instance.CMVersion)
			return;

		transform.GetChild(0).gameObject.SetActive(true);
	}

	public void ResetColors()
	{
		for (int i = 0; i < sprites.Count; i++)
		{
			sprites[i].ResetSpriteColor();
		}

		for (int i = 0; i < seaColors.Count; i++)
		{
			seaColors[i].ResetColor();
		}
	}

	public void ResetData()
	{
		// Clears the stored cheat values before each modifier control resets.
		DataManager.Instance.ResetCheatsData();

		for (int i = 0; i < datas.Count; i++)
		{
			datas[i].Reset();
		}
	}
}
