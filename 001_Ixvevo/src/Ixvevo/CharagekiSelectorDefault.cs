//----------------------------------------------
// キャラ劇選択肢処理
//----------------------------------------------
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Ixvevo
{
	/// <summary>
	/// キャラ劇で使用する選択肢の管理クラス
	/// HpButtonEXは使いません
	/// Prefab : "Charageki/System/Selector/CharagekiDefaultSelector"
	/// </summary>
	public class CharagekiSelectorDefault : MonoBehaviour {

		/// <summary>
		/// Template button, hidden in Start and cloned once for each choice in Init.
		/// </summary>
		public Button buttonClone;
		public Vector3 posTopLeft = Vector3.zero;
		public float padding = 5;
		/// <summary>
		/// Number of buttons per row before layout wraps to the next row.
		/// </summary>
		public int amountRowX = 1;
		public List<Button> selectButtons = new List<Button>();
		public List<Text> selectTexts = new List<Text>();

		public static CharagekiSelectorDefault I = null;

		public void Awake()
		{
			I = this;
		}

		public void Start()
		{
			if(CharagekiManager.I != null) {
				CharagekiManager.I.InternalPause(true);
			}

			if(buttonClone != null) {
				buttonClone.gameObject.SetActive(false);
			}
		}

		public void OnDestroy()
		{
			if(CharagekiManager.I != null) {
				CharagekiManager.I.InternalPause(false);
			}
			I = null;
		}

		public void Update()
		{
			if(CharagekiManager.I != null) {
				CharagekiManager.I.InternalPause(true);
			}
		}

		private void Init(int selectionNum)
		{
			if(buttonClone == null) {
				// Without a template nothing is built and _SELECTION is not reset.
				return;
			}

			// 数分制限
			for(int i = 0; i < selectionNum; i++)
			{
				// ボタンを複製して生成して配置
				GameObject obj = GameObject.Instantiate(buttonClone.gameObject);

				Button btn = obj.GetComponent<Button>();
				btn.name = "BUTTON[" + i + "]";
				btn.gameObject.SetActive(true);
				btn.transform.SetParent(transform);

				// 子供のテキストの処理
				Transform t = btn.transform.Find("Text");
				if(t != null) {
					// Placeholder label, numbered from 1, until SetTextInsideButton replaces it.
					t.GetComponent<Text>().text = "select=" + ( i + 1 );
				}

				// ボタンクリック時の処理
				btn.onClick.RemoveAllListeners();
				// btn is declared inside the loop body, so each listener captures its own button.
				btn.onClick.AddListener(() => cbOnButtonClick(btn));
				selectButtons.Add(btn);

				// 子供のテキスト
				if(btn.transform.childCount > 0) {
					// Ids in selectTexts line up with button ids only while every clone's first
					// child carries a Text.
					Text t2 = btn.transform.GetChild(0).GetComponent<Text>();
					if(t2 != null) {
						selectTexts.Add(t2);
					}
				}
			}

			// ボタンサイズ
			Vector2 size = new Vector2(buttonClone.transform.GetComponent<RectTransform>().rect.width, buttonClone.transform.GetComponent<RectTransform>().rect.height);

			// 複製して並べて配置
			int tmp = 0;	// 一行の数に限定が入っている場合、 amountRowXで判定
			Vector3 pos = posTopLeft;
			for(int i = 0; i < selectButtons.Count; i++) {

				// 一列辺りの処理
				if(tmp >= amountRowX) {
					pos = posTopLeft;
					// Integer division gives the row number of button i.
					pos.y = posTopLeft.y - (i / amountRowX) * (size.y + padding);	// 下に行く
					tmp = 0;
				}

				// X　を加算して配置
				// 一行目以外は座標を加算する
				if(tmp > 0) {
					pos += new Vector3((size.x + padding), 0, 0);
				}
				selectButtons[i].transform.localPosition = pos;
				tmp++;
			}

			// Resets the choice to 0 once the buttons are built.
			CharagekiManager.VariableSetValue( "_SELECTION", 0, true );
		}
		
		public void InternalSetVisibility(bool bON)
		{
			if(CharagekiManager.I != null) {
				CharagekiManager.I.InternalPause(bON);
			}
			gameObject.SetActive(bON);
		}

		/// <summary>
		/// Instantiate : CharagekiDefaultSelectorのInit()
		/// </summary>
		/// <returns>The instance.</returns>
		/// <param name="selectionNum">Selection number.</param>
		public static CharagekiSelectorDefault Create(int selectionNum)
		{
			string path = "Charageki/System/Selector/CharagekiDefaultSelector";
			// Resources.Load returns null when the prefab is missing, and Create then returns
			// null.
			GameObject g = (GameObject)Resources.Load(path);
			if(g != null) {
				// 生成
				GameObject target = GameObject.Instantiate(g);
				CharagekiSelectorDefault mgr = target.GetComponent<CharagekiSelectorDefault>();
				// Init runs right after Instantiate and before Start, so the template is hidden
				// only after the clones have been made from it.
				mgr.Init(selectionNum);

				return mgr;
			}
			return null;
		}

		public static void EndAndDestroy()
		{
			if(I != null) {
				GameObject.Destroy(I.gameObject);
			}
		}
		
		public static int CheckButtonId(Button theButton)
		{
			CharagekiSelectorDefault mgr = I;
			if(mgr != null) {
				if(mgr.selectButtons.Contains(theButton)) {
					// The index is zero-based, and cbOnButtonClick adds one before storing it.
					return mgr.selectButtons.IndexOf(theButton);
				}
			}
			return -1;
		}
		
		public static void SetVisibility(bool bShow)
		{
			CharagekiSelectorDefault mgr = I;
			if(mgr != null) {
				mgr.InternalSetVisibility(bShow);
			}
		}
		
		public static void SetTextInsideButton(int sId, string pText)
		{
			CharagekiSelectorDefault mgr = I;
			if(mgr != null) {
				if(sId >= 0 && sId < mgr.selectTexts.Count && mgr.selectTexts[sId] != null) {
					mgr.selectTexts[sId].text = pText;
				}
			}
		}

		public void cbOnButtonClick(Button theButton)
		{
			// Without a CharagekiManager the click does nothing and the selector stays open.
			if(CharagekiManager.I != null) {
				int i = CheckButtonId(theButton) + 1;
				if(i > 0) {
					CharagekiManager.VariableSetValue( "_SELECTION", i, true );
				}
				EndAndDestroy();
			}
		}

	} // CharagekiSelectorDefault
	
} // namespace Ixvevo
