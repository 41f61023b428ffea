/*
 * Builds a paged menu of draft banners whose buttons map to drafts by position.
 * SetupMainMenuButton must run first: it flattens every banner's buttons and textures into
 * parallel arrays, where index i stands for position_id i + 1. It enables only buttons whose draft
 * has players, loads the Draft asset bundle to texture them, and shows the current page. The page
 * buttons slide banners in and out and keep the arrows and page counter in step.
 * ClickMainMenuGroupButton resolves the pressed button back to a draft index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Network;
using AssetBundle = UnityEngine.AssetBundle;
using UnityEngine;

public class DraftMainMenuGroup : MonoBehaviour
{
	[SerializeField, Header("ページ切り替えボタン")]
	private GameObject nextButton;

	[SerializeField]
	private GameObject prevButton;

	[Header("ページ数表記"), SerializeField]
	private UILabel pageText;

	private UITexture[] DraftMenuTextureArray;

	private UIButton[] DraftMenuButtonArray;

	private AssetBundleLoader loader;

	private DraftBanners[] banners;

	private int page;

	/// <summary>
	/// The loader is added only once, so enabling the object again reuses the same component.
	/// </summary>
	private void OnEnable()
	{
		if (loader == null)
		{
			loader = base.gameObject.AddComponent<AssetBundleLoader>();
		}
	}

	private void OnDestroy()
	{
		Object.Destroy(loader);
		loader = null;
	}

	/// <summary>
	/// The pressed button's array index plus one is used as the position_id, so the third button
	/// matches position 3. If several drafts share that position, the last one wins. The index is
	/// set to -1 when there is no match or the matching draft has no players. Otherwise its players
	/// are appended to io_draftViewPlayerList, which is not cleared first.
	/// </summary>
	public void ClickMainMenuGroupButton(List<DraftData> in_draftDataList, ref int io_playDraftIndex, List<int> io_draftViewPlayerList)
	{
		int position = DraftMenuButtonArray.Select((UIButton n, int i) => new
		{
			idx = i,
			value = n
		}).FirstOrDefault(n => n.value == UIButton.current).idx + 1;
		bool flag = false;
		for (int i = 0; i < in_draftDataList.Count; i++)
		{
			if (in_draftDataList[i].position_id == position)
			{
				io_playDraftIndex = i;
				flag = true;
			}
		}
		if (!flag)
		{
			io_playDraftIndex = -1;
		}
		else
		{
			if (in_draftDataList[io_playDraftIndex].players == null)
			{
				io_playDraftIndex = -1;
				return;
			}
			if (in_draftDataList[io_playDraftIndex].players.Count == 0)
			{
				io_playDraftIndex = -1;
				return;
			}
			io_draftViewPlayerList.AddRange(in_draftDataList[io_playDraftIndex].players);
		}
	}

	public IEnumerator SetupMainMenuButton(List<DraftData> in_draftDataList, List<DraftBanners> _bannersList)
	{
		LoadingManager.Instance.ShortLoadingDraw(true);
		List<UIButton> buttons = new List<UIButton>();
		List<UITexture> textures = new List<UITexture>();
		// Concatenating in list order means the first banner's buttons take the lowest indexes.
		// For example, two banners of five buttons each give indexes 0 to 9, which map to
		// positions 1 to 10.
		foreach (DraftBanners banners in _bannersList)
		{
			buttons = buttons.Concat(banners.Buttons).ToList();
			textures = textures.Concat(banners.Textures).ToList();
		}
		DraftMenuButtonArray = buttons.ToArray();
		DraftMenuTextureArray = textures.ToArray();
		this.banners = _bannersList.ToArray();
		SetArrow();
		if (DraftMenuButtonArray == null)
		{
			yield break;
		}
		// A button is enabled only if some draft at the matching position has a non-empty player
		// list; LoadImage later relies on this flag to choose textures.
		for (int i = 0; i < DraftMenuButtonArray.Length; i++)
		{
			DraftMenuButtonArray[i].isEnabled = false;
			int j;
			for (j = 0; j < in_draftDataList.Count; j++)
			{
				if (in_draftDataList[j].players != null && in_draftDataList[j].players.Count != 0 && i + 1 == in_draftDataList[j].position_id)
				{
					DraftMenuButtonArray[i].isEnabled = true;
					break;
				}
			}
		}
		// The bundle is downloaded and awaited when CheckFile reports no local copy; otherwise it
		// is loaded locally.
		string path = "2DAssets/Draft";
		if (!loader.CheckFile(path))
		{
			yield return StartCoroutine(loader.Load(path, delegate(AssetBundle bundle)
			{
				LoadImage(bundle, in_draftDataList);
			}));
		}
		else
		{
			loader.LocalLoad(path, delegate(AssetBundle bundle)
			{
				LoadImage(bundle, in_draftDataList);
			});
		}
		// All banners are hidden first, then only the one at the current page is shown. page is
		// not reset here, so a repeated setup shows the page last viewed.
		foreach (DraftBanners b in _bannersList)
		{
			b.Hide();
		}
		this.banners[page].Show();
		SetPageNumberText();
		LoadingManager.Instance.DestroyForceObj();
	}

	private void LoadImage(AssetBundle _bundle, List<DraftData> _draftDatas)
	{
		if (_bundle == null)
		{
			return;
		}
		// Enabled buttons get the texture named by their draft's banner field plus .png, and a
		// missing texture leaves the existing one in place.
		for (int i = 0; i < DraftMenuTextureArray.Length; i++)
		{
			if (DraftMenuButtonArray[i].isEnabled)
			{
				int position_id = i + 1;
				DraftData draftData = _draftDatas.FirstOrDefault((DraftData n) => n.position_id == position_id);
				if (draftData != null && draftData.position_id == position_id)
				{
					Texture texture = _bundle.Load(draftData.banner + ".png") as Texture;
					if ((bool)texture)
					{
						DraftMenuTextureArray[i].mainTexture = texture;
						texture = null;
					}
				}
			}
		}
		for (int j = 0; j < DraftMenuTextureArray.Length; j++)
		{
			if (!DraftMenuButtonArray[j].isEnabled)
			{
				// Disabled slots get a closed banner chosen by index within each group of five:
				// remainders 1, 2 and 4 use the small image and 0 and 3 the large one, so index 7
				// gets the small one.
				bool flag = j % 5 == 1 || j % 5 == 2 || j % 5 == 4;
				string name = flag ? "banner_close_S.png" : "banner_close_L.png";
				Texture texture2 = _bundle.Load(name) as Texture;
				if ((bool)texture2)
				{
					DraftMenuTextureArray[j].mainTexture = texture2;
					texture2 = null;
				}
			}
		}
		// Passing false unloads the bundle but leaves the textures already assigned above in
		// memory.
		_bundle.Unload(false);
		LoadingManager.Instance.DestroyForceObj();
	}

	private void SetPageNumberText()
	{
		pageText.text = $"{page + 1}/{banners.Length}";
	}

	public void OnNextPage()
	{
		// At the last page the call only clamps page and returns, so no slide runs.
		if (page >= banners.Length - 1)
		{
			page = banners.Length - 1;
			return;
		}
		// The current banner slides out toward -1 and the next one slides in from the same side;
		// OnPrevPage uses +1 to move the other way.
		banners[page++].SlideOut(-1f);
		banners[page].SlideIn(-1f);
		SetPageNumberText();
		SetArrow();
	}

	public void OnPrevPage()
	{
		if (page <= 0)
		{
			page = 0;
			return;
		}
		banners[page--].SlideOut(1f);
		banners[page].SlideIn(1f);
		SetPageNumberText();
		SetArrow();
	}

	private void SetArrow()
	{
		prevButton.SetActive(page > 0);
		nextButton.SetActive(page < banners.Length - 1);
	}

	public void StepChange(DraftScene.eDraftState in_eDraftState, List<DraftData> in_draftDataList)
	{
		DraftScene.eDraftState eDraftState = in_eDraftState;
		// The menu is visible only in state 0; every other state hides it. The draft list is not
		// used.
		if (eDraftState != 0)
		{
			base.gameObject.SetActive(value: false);
		}
		else
		{
			base.gameObject.SetActive(value: true);
		}
	}
}
