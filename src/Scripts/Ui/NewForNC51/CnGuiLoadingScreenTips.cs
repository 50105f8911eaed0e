/*
 * Loads the tips text for the current language on every call, splits it into lines and returns one
 * line picked at random.
 */
using System;
using UnityEngine;

public class CnGuiLoadingScreenTips : MonoBehaviour
{
	public TextAsset taTips;

	private string[] arrTips;

	private void Awake()
	{
	}

	private void Update()
	{
	}

	public string RandomPickTips()
	{
		this.taTips = (TextAsset)Resources.Load("GameTips" + localized.attachStr[(int)localized.local]);
		this.arrTips = this.taTips.text.Split(new char[]
		{
			'\n'
		});
		int index = UnityEngine.Random.Range(0, this.arrTips.Length - 1);
		return this.arrTips[index];
	}
}
