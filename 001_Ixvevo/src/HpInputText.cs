/*
 * Combines a tap area, an on-screen keyboard and a Text label into a two-state text field. A tap
 * while IDLE opens the keyboard and disables every HpButton. Update polls the keyboard each frame.
 * On cancel it returns to IDLE with the old valid text. On done it stores the keyboard text, runs
 * _GenerateValidText to produce the valid text and truncation flag, and re-enables the buttons.
 * While idle, Update copies the valid text into the label and fires the finished callback whenever
 * the two differ.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpInputText : MonoBehaviour
{
	public enum eMODE
	{
		IDLE,
		INPUT,
	}

	public TouchScreenKeyboardType	keyType = TouchScreenKeyboardType.ASCIICapable;
	public int	textMaxLength	= 256;
	public HpButton	buttonArea;
	public Text		theText;
	protected string	mbrInputText= string.Empty;
	protected string	mbrValidText= string.Empty;
	protected bool		mbrIsTextTruncated;

	private Action	OnFinishedSetText;

	private eMODE	mbrMode;
	private TouchScreenKeyboard	mbrTheKeyboard;

	public void Start()
	{
		buttonArea.OnClickUp(() => {
			if(this.mbrMode == eMODE.IDLE){
				this.mbrMode	= eMODE.INPUT;

				//入力中はすべてのHPButtonを非活性化する
				HpDef.SetEnabledAllHpButtons(false);

				mbrTheKeyboard	= TouchScreenKeyboard.Open(mbrValidText, this.keyType);
				mbrInputText	= this.mbrValidText;
			}
		});
	}

	//***********************************************************************
	public void Update()
	{
		this._ProcessKeyboard();

		// Runs after _ProcessKeyboard, so the frame in which the keyboard finishes already shows
		// the new text. A SetText value that differs from the label reaches it here too and fires
		// OnFinishedSetText a second time.
		if(	this.mbrMode != eMODE.INPUT
		&&	this.theText != null
		&&	this.theText.text != mbrValidText
		){
			this.theText.text	= mbrValidText;
			if(this.OnFinishedSetText != null){
				OnFinishedSetText();
			}
		}
	}

	private void _ProcessKeyboard()
	{
		if(mbrMode == eMODE.INPUT){
			if(mbrTheKeyboard.wasCanceled){
				mbrMode	= eMODE.IDLE;

				mbrTheKeyboard.active = false;	//キーボード終了

				//全てのHPButtonを活性化する
				HpDef.SetEnabledAllHpButtons(true);
			}else if(mbrTheKeyboard.done){
				mbrInputText	= mbrTheKeyboard.text;
				this._GenerateValidText();
				mbrMode	= eMODE.IDLE;

				mbrTheKeyboard.active = false;	//キーボード終了

				//全てのHPButtonを活性化する
				HpDef.SetEnabledAllHpButtons(true);
			}
		}
	}

	protected virtual void _GenerateValidText()
	{
		//テキストの長さ制限
		int sLength	= Mathf.Min(this.mbrInputText.Length, this.textMaxLength);
		// Example: with textMaxLength 256 and 300 typed characters, the first 256 are kept and the
		// truncation flag becomes true.
		this.mbrValidText	= this.mbrInputText.Substring(0, sLength);

		this.mbrIsTextTruncated	= (this.mbrValidText.Length != mbrInputText.Length);	//文字数が変わったら切り捨てを行ったとみなす
	}

	/// <summary>
	/// Counts only "\n"; splitting "a\nb\n" yields three parts, so it returns 2.
	/// </summary>
	private int _GetLineFeedNum(string pText)
	{
		var strArray	= pText.Split(new string[]{ "\n" }, StringSplitOptions.None);	//改行で分割し、改行数を検出する
		int lineCount	= strArray.Length - 1;
		strArray		= null;
		return lineCount;
	}

	public void OnGUI()
	{
	}

	public string GetText()
	{
		return (mbrValidText);
	}

	public void SetText( string pText )
	{
		// While the keyboard is open the call does nothing, so the value passed in is dropped.
		if(this.mbrMode == eMODE.IDLE){
			mbrValidText	= pText;
			if(this.OnFinishedSetText != null){
				OnFinishedSetText();
			}
		}else{
		}
	}

	public bool IsTextTruncated()
	{
		return this.mbrIsTextTruncated;
	}

	public eMODE GetMode()
	{
		return this.mbrMode;
	}

	public void SetOnFinishedSetText(Action OnFinish)
	{
		this.OnFinishedSetText = OnFinish;
	}

}
