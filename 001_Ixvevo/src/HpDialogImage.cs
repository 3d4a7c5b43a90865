using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像表示ダイアログ.
/// Shows one titled image loaded from an asset path. SetInputParam must be called before the
/// dialog is requested; the image loads while the dialog loads and is released when it closes.
/// </summary>
public class HpDialogImage : MonoBehaviour
{
	private HpDialog	dialogComponent;
	public Text			titleText;
	public Image		image;
	public HpButtonEX	closeButton;

	private static string	s_TITLE			= string.Empty;
	private static string	s_ASSET_PATH	= string.Empty;

	private string			mbrTitle;
	private HpSpriteCache	mbrSpriteCache;

	private void Awake()
	{
		dialogComponent = GetComponent<HpDialog>();
		mbrTitle = s_TITLE;
		mbrSpriteCache = new HpSpriteCache(s_ASSET_PATH, true);
		s_TITLE = string.Empty;
		s_ASSET_PATH = string.Empty;

		HpLoadingManager.SetLoadingProcessOnAwake(CbLoading);
	}

	private void Start()
	{
		titleText.text = mbrTitle;
		closeButton.OnClickUp(dialogComponent.CloseDialog);
	}

	private void OnDestroy()
	{
		mbrSpriteCache.Unload();
	}

	/// <summary>
	/// 表示するタイトルと画像のアセットパスを設定.
	/// </summary>
	public static void SetInputParam(string pTitle, string pAssetPath)
	{
		s_TITLE = pTitle;
		s_ASSET_PATH = pAssetPath;
	}

	private void CbLoading()
	{
		mbrSpriteCache.GetAsync((pSprite) =>
		{
			// The dialog may have gone before the sprite arrived.
			if (image != null)
			{
				image.sprite = pSprite;
			}
			HpLoadingManager.SetProgress(1.0f, 1.0f);
			HpLoadingManager.EndLoading();
		});
	}
}
