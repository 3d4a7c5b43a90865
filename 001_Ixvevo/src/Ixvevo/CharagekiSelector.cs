//----------------------------------------------
// 選択肢処理
//----------------------------------------------
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Ixvevo
{
	/// <summary>
	/// キャラ劇で使用する選択肢の管理クラス
	/// HpButtonEXに対応できる
	/// </summary>
	public class CharagekiSelector : MonoBehaviour {

		/// <summary>
		/// The index of a button plus one is the value written to _SELECTION; selectTexts uses the
		/// same ids for SetTextInsideButton.
		/// </summary>
		public List<HpButtonEX> selectHpButtons = new List<HpButtonEX>();
		public List<Text> selectTexts = new List<Text>();
		
		public static CharagekiSelector I = null;

		public void Awake()
		{
			I = this;
		}

		public void Start()
		{
			if(CharagekiManager.I != null) {
				CharagekiManager.I.InternalPause(true);
			}

			for(int i = 0; i < selectHpButtons.Count; i++) {
				if(selectHpButtons[i] != null) {
					// The button is copied to a local so each lambda captures its own button
					// rather than the shared loop counter.
					HpButtonEX hbt = selectHpButtons[i];
					selectHpButtons[i].OnClickUp(() => cbOnHpButtonClick(hbt));
				}
			}
			
			// Zero means no choice has been made yet.
			CharagekiManager.VariableSetValue( "_SELECTION", 0, true );
		}
		
		public void OnDestroy() {
			if(CharagekiManager.I != null) {
				// Resumes the manager when the selector goes away, whether a button was clicked or
				// it was destroyed from outside.
				CharagekiManager.I.InternalPause(false);
			}
			I = null;
		}
		
		public void Update()
		{
			if(CharagekiManager.I != null) {
				// The pause is applied again every frame while the selector exists.
				CharagekiManager.I.InternalPause(true);
			}
			
			for(int i = 0; i < selectHpButtons.Count; i++)
			{
				if(selectHpButtons[i] != null) {
					GameObject g = HpDef.CharagekiGetCanvasObject(CommonDef.eBASEID.SECOND);
					Canvas c = g.GetComponent<Canvas>();
					selectHpButtons[i].OverrideCanvasBruteForce(c);
				}
			}
		}
		
		public void InternalSetVisibility(bool bON)
		{
			if(CharagekiManager.I != null) {
				CharagekiManager.I.InternalPause(bON);
			}
			gameObject.SetActive(bON);
		}

		public static void EndAndDestroy()
		{
			if(I != null) {
				GameObject.Destroy(I.gameObject);
			}
		}
		
		public static int CheckButtonId(Button theButton)
		{
			// Always returns -1, so cbOnButtonClick never sets _SELECTION and only closes the
			// selector.
			return -1;
		}
		
		public static int CheckHpButtonId(HpButtonEX theButton)
		{
			CharagekiSelector mgr = I;
			if(mgr != null) {
				if(mgr.selectHpButtons.Contains(theButton)) {
					// For the third button this returns 2, which is stored as selection 3.
					return mgr.selectHpButtons.IndexOf(theButton);
				}
			}
			return -1;
		}
		
		public static void SetVisibility(bool bShow)
		{
			CharagekiSelector mgr = I;
			if(mgr != null) {
				mgr.InternalSetVisibility(bShow);
			}
		}
		
		public static void SetTextInsideButton(int sId, string pText)
		{
			CharagekiSelector mgr = I;
			if(mgr != null) {
				if(sId >= 0 && sId < mgr.selectTexts.Count && mgr.selectTexts[sId] != null) {
					mgr.selectTexts[sId].text = pText;
				}
			}
		}

		public void cbOnButtonClick(Button theButton)
		{
			if(CharagekiManager.I != null) {
				int i = CheckButtonId(theButton) + 1;
				if(i > 0) {
					CharagekiManager.VariableSetValue( "_SELECTION", i, true );
				}
				EndAndDestroy();
			}
		}

		public void cbOnHpButtonClick(HpButtonEX pButton)
		{
			int i = CheckHpButtonId(pButton) + 1;
			// An unknown button gives 0 here, so _SELECTION keeps its value and the selector still
			// closes.
			if(i > 0) {
				CharagekiManager.VariableSetValue( "_SELECTION", i, true );
			}
			EndAndDestroy();
		}

	} // CharagekiSelector

} // namespace Ixvevo
