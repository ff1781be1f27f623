/*
 * Swaps this panel with one of its previous menus: showing turns this panel on and the active
 * previous menus off, recording one index; Hide turns that menu back on and this panel off. Static
 * fields are shared by all panels, so a pending delayed Show blocks every panel.
 */
using UnityEngine;
using System.Collections;

public class MaskHide : MonoBehaviour
{
	/// <summary>
	/// Set by Show and cleared by ShowDelayed, so for 0.1 seconds every instance ignores Show,
	/// ShowInstant and Hide.
	/// </summary>
	public static bool    inProgress = false;
	public static int currentLayer   =0;

	public int    layer;
	public int    previousMenuId=0;
	public GameObject[] previousMenu;

	[HideInInspector]
	public bool fadingout=false;

	void Awake()
	{
	}

	public void Hide()
	{
		if(inProgress==false)
		{
			StopAllCoroutines();
			fadingout=true;
			previousMenu[previousMenuId].SetActive(true);
			// Decrements rather than restoring a saved layer; hiding a layer-3 panel leaves
			// currentLayer at 2 whatever menu reappears.
			currentLayer--;
			StartCoroutine(FadeOut());
		}
	}
	
	public void Show()
	{
		if(inProgress==false)
		{
			StopAllCoroutines();
			inProgress=true;

			Invoke("ShowDelayed",0.1f);

		}
	}

	public void ShowInstant()
	{
		if(inProgress==false)
		{
			StopAllCoroutines();
			gameObject.SetActive(true);
			fadingout=false;
			currentLayer=layer;

			for(int i=0;i<previousMenu.Length;i++)
			{
				if(previousMenu[i].activeSelf == true)
				{
					previousMenu[i].SetActive(false);
					// When several previous menus are active, the highest index is kept and is the
					// one Hide reactivates.
					previousMenuId=i;
				}
			}
		}
	}

	private void ShowDelayed()
	{
		gameObject.SetActive(true);
		fadingout=false;
		currentLayer=layer;
		StartCoroutine(FadeIn());
		inProgress=false;
	}

	private IEnumerator FadeOut()
	{
		gameObject.SetActive(false);
		fadingout=false;
		yield return null;
	}

	private IEnumerator FadeIn()
	{
		gameObject.SetActive(true);
		for(int i=0;i<previousMenu.Length;i++)
		{
			if(previousMenu[i].activeSelf == true)
			{
				previousMenu[i].SetActive(false);
				previousMenuId=i;
			}
		}
		yield return null;
	}
}
