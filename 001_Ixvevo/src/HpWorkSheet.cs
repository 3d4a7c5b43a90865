/*
 * Runs one work sheet that idol magnets can be placed onto. Initialize places the sheet, loads its
 * thumbnail and colours it from its work model. SetUp then takes the selected magnet, lays out the
 * magnets already assigned and records whether a move is allowed. Each frame, MainUpdate tests the
 * selected magnet's bounds against the show area, which requests the trust or kizuna preview, and
 * against the move area, which moves the magnet into the sheet; the move button does the same.
 * Assigned magnets keep their order and use the position table for their headcount.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class HpWorkSheet : MonoBehaviour
{
	[SerializeField]
	private GameObject gameObjectNext;

	[SerializeField]
	private Image imageLabelBG;

	[SerializeField]
	private Image imageWork;

	[SerializeField]
	private Image imageWorkFrameTop;

	[SerializeField]
	private Image imageWorkFrameBottom;

	[SerializeField]
	private Image imageMagnetIcon;

	[SerializeField]
	private Image imageMagnetIconSaiko;

	[SerializeField]
	private Text textWorkName;

	[SerializeField]
	private Text textNextLabel;

	[SerializeField]
	private Text textNextValue;

	[SerializeField]
	private HpGeo geoMoveArea;

	[SerializeField]
	private HpGeo geoShowArea;

	[SerializeField]
	private HpButtonEX buttonMove;

	[SerializeField]
	private Vector2[] magnetPostions1;

	[SerializeField]
	private Vector2[] magnetPostions2;

	[SerializeField]
	private Vector2[] magnetPostions3;

	[SerializeField]
	private Vector2[] magnetPostions4;

	[SerializeField]
	private Vector2[] magnetPostions5;

	[SerializeField]
	private float moveDuration = 0.3f;

	private HpWorkPartAsyncLoadHelper mbrAsyncLoadHelper;

	private HpWorkPartWorkModel mbrWorkModel;
	private HpWorkPartKizunaModels mbrKizunaModels;

	private HpGeo mbrSelectedIdolGeo;
	private HpIdolMagnet mbrSelectedIdolMagnet;

	private List<HpIdolMagnet> mbrAssignedIdolMagnets;

	private bool mbrIsValid = true;

	static Action dts;

	private void OnDestroy()
	{
		// The thumbnail sprite and its texture come from the request in Initialize, so they are
		// destroyed with the sheet. The texture goes first, while it can still be reached through
		// the sprite.
		if (imageWork != null && imageWork.sprite != null)
		{
			Destroy(imageWork.sprite.texture);
			Destroy(imageWork.sprite);
		}
	}

	public void Initialize(int sIndex, Vector3 vPosition, Vector3 vEulerAnglesMagnetIcon)
	{
		mbrAsyncLoadHelper = HpScreenWorkGroup.I.GetAsyncLoadHelper();

		this.transform.localPosition = vPosition;
		imageMagnetIcon.transform.localEulerAngles = vEulerAnglesMagnetIcon;
		imageMagnetIconSaiko.transform.localEulerAngles = vEulerAnglesMagnetIcon;

		// 配置数
		mbrAssignedIdolMagnets = new List<HpIdolMagnet>(5);

		// 表示する情報
		mbrWorkModel = HpScreenWorkGroup.I.GetWorkModel(sIndex);

		mbrKizunaModels = HpScreenWorkGroup.I.GetKizunaModels();

		List<string> pathList = new List<string>(){
			mbrWorkModel.GetMstWork().imageThumbnailPath
		};

		// 画像はロードして表示
		HpSpriteManager.RequestSprites(pathList, mbrAsyncLoadHelper.Register<List<Sprite>>((pSprites)=>{
			// Only one path is requested, so the first sprite is the thumbnail.
			imageWork.sprite = pSprites[0];
		}), "ScreenWorkGroup", "ScreenWorkGroup", true, SpriteMeshType.FullRect, TextureWrapMode.Clamp);

		imageLabelBG.color = mbrWorkModel.GetMainColor();
		imageWorkFrameTop.color = mbrWorkModel.GetMainColor();
		imageWorkFrameBottom.color = mbrWorkModel.GetMainColor();
		imageMagnetIcon.color = mbrWorkModel.GetMainColor();
		textWorkName.text = mbrWorkModel.GetName();

		geoShowArea.Initialize(null);
		geoMoveArea.Initialize(null);

		// Pressing the move button does the same as overlapping the move area in MainUpdate.
		buttonMove.OnClickUp(MoveSelectedIdolMagnet);
	}

	/// <param name="bIsValid">移動可能かどうか. Ex: NG(赤)とか</param>
	public void SetUp(HpIdolMagnet pSelectedIdolMagnet, bool bIsValid = true)
	{
		mbrSelectedIdolMagnet = pSelectedIdolMagnet;
		// SetUp needs a non-null magnet; its geometry is what MainUpdate tests against the two
		// areas.
		mbrSelectedIdolGeo = pSelectedIdolMagnet.GetGeo();

		// Lays out the already assigned magnets for the current headcount before any new move.
		SetAssignedIdolMagnetsPos();

		mbrIsValid = bIsValid;

    gameObjectNext.SetActive(false);

    // モチベーション
    for (int i = 0; i < mbrAssignedIdolMagnets.Count; i++)
    {
      mbrAssignedIdolMagnets[i].UpdateCurrentMotivaiton();
    }

    // チュートリアル時、「はたらく」ボタンを4回押せない.
    if (HpTutorialManager.IsInTutorial())
    {
      HpWorkPartIdolModel pWorkPartIdolModel = mbrSelectedIdolMagnet.GetIdolModel();
      // In the tutorial the button is enabled only on the sheet for the idol's desired work, and
      // pressing it there also hides the tutorial pointer.
      if(pWorkPartIdolModel.GetDesiredWorkModel() == mbrWorkModel)
      {
        buttonMove.enabled = true;
        buttonMove.OnClickDown(()=>{
          if (HpTutorialManager.I != null) {
            HpTutorialManager.I.HidePointer();
          }
        });
      }
    }
  }

	public void MainUpdate()
	{
		Vector3 vBoundMin, vBoundMax;
		// Bounds are recomputed every frame from the selected magnet's geometry.
		mbrSelectedIdolGeo.FindAABBMinMax(out vBoundMin, out vBoundMax);

  	if (geoShowArea.IsCollisionXY(vBoundMin, vBoundMax)) {
			HpScreenWorkGroupSelectWork.I.TryShowNextValue(this);

			if (geoMoveArea.IsCollisionXY(vBoundMin, vBoundMax, true)) {
				MoveSelectedIdolMagnet();
			}
		}
	}

	public HpWorkPartWorkModel GetWorkModel()
	{
		return mbrWorkModel;
	}

	public void Assign(HpIdolMagnet pIdoMagnet)
	{
		if(!mbrAssignedIdolMagnets.Contains(pIdoMagnet)) {
			mbrAssignedIdolMagnets.Add(pIdoMagnet);
		}
	}

	public void Reset()
	{
    // The selection is cleared as well, so SetUp must run again before MainUpdate or
    // ShowSimulatedValue.
    mbrSelectedIdolMagnet = null;
    mbrAssignedIdolMagnets.Clear();
	}

	public void ShowSimulatedValue()
	{
		// 配置されているimに次モチベを表示
    for (int i = 0; i < mbrAssignedIdolMagnets.Count; i++)
    {
      mbrAssignedIdolMagnets[i].ShowNextMotivation();
    }

    // 次の信頼値またはキズナ値を表示
    int iNextExpTrust = GetNextExpTrust();
    int iNextExpKizuna = GetNextExpKizuna();

    // Trust takes priority over kizuna. At most one of the two can be nonzero, since they need 0
    // and 1 assigned magnets respectively.
    if (iNextExpTrust > 0)
    {
      gameObjectNext.SetActive(true);
      textNextLabel.text = HpLocalizeManager.GetMessage("common/trust").message;
      textNextValue.text = (iNextExpTrust).ToString();
    }
    else if (iNextExpKizuna > 0)
    {
      gameObjectNext.SetActive(true);
      textNextLabel.text = HpLocalizeManager.GetMessage("common/kizuna").message;
      textNextValue.text = (iNextExpKizuna).ToString();
    }
    else
    {
      gameObjectNext.SetActive(false);
    }
  }

	public void HideSimulatedValue()
	{
		for (int i = 0; i < mbrAssignedIdolMagnets.Count; i++)
		{
			mbrAssignedIdolMagnets[i].HideNextMotivation();
		}

		gameObjectNext.SetActive(false);
	}

	private Vector2[] GetMagnetPositions(int sNum)
	{
		if (sNum == 1) {
			return magnetPostions1;
		}
		else if (sNum == 2) {
			return magnetPostions2;
		}
		else if (sNum == 3) {
			return magnetPostions3;
		}
		else if (sNum == 4) {
			return magnetPostions4;
		}
		else if (sNum == 5) {
			return magnetPostions5;
		}
		return null;
	}

	private void SetAssignedIdolMagnetsPos()
	{
		// 配置数
		if(mbrAssignedIdolMagnets.Count == 0) {
			return;
		}

		Vector2[] Magnetpositions = GetMagnetPositions(mbrAssignedIdolMagnets.Count);

		// Each magnet's z is its slot index. For example, with 3 assigned magnets, slot 2 goes to
		// table[2] plus the sheet position, with z 2. The table for n magnets needs n entries.
		for(int i = 0; i < Magnetpositions.Length ; i++)
		{
			Vector3 v = new Vector3(
				Magnetpositions[i].x + this.transform.localPosition.x,
				Magnetpositions[i].y + this.transform.localPosition.y,
				i);

			mbrAssignedIdolMagnets[i].transform.localPosition = v;
		}
	}

	private void MoveSelectedIdolMagnet()
	{
		// A magnet that is not movable stays where it is.
		if(!mbrSelectedIdolMagnet.Movable()) {
			return;
		}

		if (mbrIsValid) {
			// これまで保持してた配置数 + 新規
			int sAssignedIdolMagnetCount = mbrAssignedIdolMagnets.Count + 1;

			// The new layout has one more slot: existing magnets take slots 0 to n-2 and the
			// selected magnet takes the last. For example, with 2 assigned, magnetPostions3 is
			// used and the selected magnet moves to slot 2.
			Vector2[] chibiCharaPositions = GetMagnetPositions(sAssignedIdolMagnetCount);
			for (int i = 0, n = chibiCharaPositions.Length; i < n; i++) {
				Vector3 v = new Vector3(
					chibiCharaPositions[i].x + base.transform.localPosition.x,
					chibiCharaPositions[i].y + base.transform.localPosition.y,
					i);

				if(i == n - 1) {
					mbrSelectedIdolMagnet.Move(v, moveDuration);
				}
				else {
					mbrAssignedIdolMagnets[i].Move(v, moveDuration);
				}
			}
		}
		else {
			// An invalid move sends the magnet back to its default position instead.
			mbrSelectedIdolMagnet.MoveToDefaultPos(moveDuration);
		}
	}

  private int GetNextExpTrust()
  {
    HpWorkPartWorkModel assignedWorkModel = mbrSelectedIdolMagnet.GetIdolModel().GetAssignedWorkModel();
    // Trust is previewed only when the selected idol's assigned work is this sheet and no magnets
    // are listed here.
    if (assignedWorkModel != mbrWorkModel || mbrAssignedIdolMagnets.Count != 0)
    {
      return 0;
    }

    return mbrSelectedIdolMagnet.GetIdolModel().GetAcquireTrustExpNext();
  }

  private int GetNextExpKizuna()
  {
    HpWorkPartWorkModel assignedWorkModel = mbrSelectedIdolMagnet.GetIdolModel().GetAssignedWorkModel();
    // Kizuna is previewed only for a pair: exactly one listed magnet combined with the selected
    // idol.
    if (assignedWorkModel != mbrWorkModel || mbrAssignedIdolMagnets.Count != 1)
    {
      return 0;
    }

    HpWorkPartIdolModel pWorkPartIdolModel0 = mbrAssignedIdolMagnets[0].GetIdolModel();
    HpWorkPartIdolModel pWorkPartIdolModel1 = mbrSelectedIdolMagnet.GetIdolModel();
    HpWorkPartKizunaModel pWorkPartKizunaModel = mbrKizunaModels.Get(pWorkPartIdolModel0, pWorkPartIdolModel1);

    return pWorkPartKizunaModel.GetAcquireKizunaExpNext();
  }
}
