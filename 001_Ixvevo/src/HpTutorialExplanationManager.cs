/*
 * Drives the tutorial navigator's scripted talk as a per-frame state machine. ShowExplanation
 * loads one set of messages into a queue and starts the entrance animation. Update then types each
 * message out one character at a time, and taps on the navigator's background either finish the
 * current line or move on to the next. When the queue runs dry, the navigator is hidden and the
 * caller's callback is handed to Hide. CreateNavitagionCharacterObject must run after Start has
 * cached the container and before any explanation is shown, since only ExitProduction checks the
 * navigator for null.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class HpTutorialExplanationManager : MonoBehaviour
{
	/// <summary>
	/// IDLE also serves as the wait state while an animation runs. TAKL_END waits for a background
	/// tap, which CheckNextState handles.
	/// </summary>
	private enum eEXPLANATION_STATE
	{
		IDLE = 0,
		START_ANIM = 1,
		TALK_START = 2,
		TALKING = 3,
		TAKL_END = 4,
		END_ANIM = 5,
	}

	public GameObject naviCharaPrefab;

	// Mbr -> Member変数
	Action mbrOnExplanationEnd;

	/// <summary>
	/// Holds the messages still to be shown, in keyId order. Each ShowExplanation call rebuilds it.
	/// </summary>
	Queue<HpMasterTutorialMessages> mbrTalkingQueue = new Queue<HpMasterTutorialMessages>();
	string mbrTalkingMessage = string.Empty;

	HpTutorialNavigationChara mbrNaviCharaManager;

	eEXPLANATION_STATE mbrCurrentState= eEXPLANATION_STATE.IDLE;

	List<HpMasterTutorialMessages> mbrTutorialMessagesMasterCache = null;

	private const float c_TALK_SPEED = 0.05f;
	/// <summary>
	/// Seconds accumulated since the last character was revealed.
	/// </summary>
	float mbrTalkingTimeKeeper = 0;

	/// <summary>
	/// Number of characters of mbrTalkingMessage currently on screen.
	/// </summary>
	private int mbrTalkingWordCount = 0;

	private Transform mbrNaviCharaObjectContainer;

	private void Start()
	{
		mbrNaviCharaObjectContainer = HpTutorialContainer.I.transform;
	}

	void Update ()
	{
		switch (mbrCurrentState)
		{
		case eEXPLANATION_STATE.IDLE:
			break;
		case eEXPLANATION_STATE.START_ANIM:
			AppearanceProduction();
			break;
		case eEXPLANATION_STATE.TALK_START:
			SetNextTalkingText();
			break;
		case eEXPLANATION_STATE.TALKING:
			TalkingUpdate();
			break;
		case eEXPLANATION_STATE.TAKL_END:
			break;
		case eEXPLANATION_STATE.END_ANIM:
			ExitProduction();
			break;
		}
	}

	public void CreateNavitagionCharacterObject()
	{
		var prefabObject = Instantiate(naviCharaPrefab);
		prefabObject.SetActive(false);

		var objTransform = prefabObject.transform;
		objTransform.SetParent(mbrNaviCharaObjectContainer);
		objTransform.localPosition = Vector3.zero;
		objTransform.localScale = Vector3.one;

		mbrNaviCharaManager = prefabObject.GetComponent<HpTutorialNavigationChara>();
		// Background taps are the only input that moves the talk forward.
		mbrNaviCharaManager.SetEventAtBackgroundButton(() => { CheckNextState(); });
	}

	public void ShowExplanation(int setId, Action onExplanationEnd)
	{
		if (mbrTutorialMessagesMasterCache == null)
		{
			// The master data is loaded on the first explanation and reused for later ones.
			mbrTutorialMessagesMasterCache = HpMasterManager.GetMasterData<HpMasterTutorialMessages>().Values.ToList();
		}

		// 説明終了時に呼び出すクロージャを保持
		mbrOnExplanationEnd = onExplanationEnd;

		// 表示する会話のキューの生成
		CreateTalkingQueue(setId);

		// オブジェクト表示ステートに移行
		mbrCurrentState = eEXPLANATION_STATE.START_ANIM;
	}

	public void ForceQuitExplanation()
	{
		// Clearing the callback first means the forced exit hides the navigator without handing
		// the caller's end callback to Hide.
		mbrOnExplanationEnd = null;
		ExitProduction();
	}

#region State Process
	void AppearanceProduction()
	{
		// 登場演出終了後にTalk_Start状態に移行
		mbrNaviCharaManager.Show(() => {
			// Runs when the entrance animation completes. Until then, the IDLE state set below
			// keeps Update from calling Show again every frame.
			mbrCurrentState = eEXPLANATION_STATE.TALK_START;
		});

		// アニメーション終了までは何もしない
		mbrCurrentState = eEXPLANATION_STATE.IDLE;
	}

	void ExitProduction()
	{
		// There is nothing to hide if the navigator was never created, for example when
		// ForceQuitExplanation comes before CreateNavitagionCharacterObject.
		if (mbrNaviCharaManager == null)
		{
			return;
		}

		// キャラクターメッセージを空で描画（キャラクタを再利用するとき用の対策）
		mbrNaviCharaManager.SetTalkingText(string.Empty);

		// 退場演出
		mbrNaviCharaManager.Hide(mbrOnExplanationEnd);

		// 何も処理をさせない
		mbrCurrentState = eEXPLANATION_STATE.IDLE;
	}

	void TalkingUpdate()
	{
		mbrTalkingTimeKeeper += Time.deltaTime;

		// The timer is reset to zero rather than reduced, so at most one character appears per
		// frame. For example, a 20-character line takes at least 1 second (20 × 0.05).
		if (mbrTalkingTimeKeeper >= c_TALK_SPEED)
		{
			mbrTalkingTimeKeeper = 0;
			mbrTalkingWordCount++;

			mbrNaviCharaManager.SetTalkingText(mbrTalkingMessage.Substring(0, mbrTalkingWordCount));

			// Once every character is shown, the line waits in TAKL_END for a background tap.
			if (mbrTalkingWordCount >= mbrTalkingMessage.Length)
			{
				// 文章描画終了したのでステートを移行
				mbrCurrentState = eEXPLANATION_STATE.TAKL_END;
			}
		}
	}

	void SetNextTalkingText()
	{
		if (mbrTalkingQueue.Count > 0)
		{
			mbrTalkingMessage = mbrTalkingQueue.Dequeue().message;
			// The count and timer restart so the new line types out from its first character.
			mbrTalkingWordCount = 0;
			mbrTalkingTimeKeeper = 0;

			// 会話中にステートを移行
			mbrCurrentState = eEXPLANATION_STATE.TALKING;
		}
		else
		{
			//使うのは若干無理やりな感じもしましたが、会話終了時にクリック音が鳴るので、それに合うSEのキュー名で再生させています
			HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
			// END_ANIM makes the next Update run ExitProduction, which hides the navigator.
			mbrCurrentState = eEXPLANATION_STATE.END_ANIM;
		}
	}

	void CheckNextState()
	{
		// A tap after a line has finished either shows the next line or ends the talk.
		if(mbrCurrentState == eEXPLANATION_STATE.TAKL_END)
		{
			SetNextTalkingText();
		}
		else if (mbrCurrentState == eEXPLANATION_STATE.TALKING)
		{
			// A tap while a line is still typing skips the animation and shows the whole line at
			// once.
			mbrNaviCharaManager.SetTalkingText(mbrTalkingMessage);
			mbrCurrentState = eEXPLANATION_STATE.TAKL_END;
		}
	}

	void CreateTalkingQueue(int setId)
	{
		mbrTalkingQueue.Clear();

		// Keeps only the cached messages of the requested set, sorted by keyId.
		mbrTalkingQueue = new Queue<HpMasterTutorialMessages>(mbrTutorialMessagesMasterCache
			.Where(message => message.setId == setId)
			.OrderBy(message => message.keyId));

		// キューにデータがない場合にエラー通知をいれる
		if (mbrTalkingQueue.Count == 0)
		{
			// When the set has no messages, a placeholder line keeps the flow running to its
			// normal end.
			HpMasterTutorialMessages message = new HpMasterTutorialMessages();
			message.message = "Text data is not in the master data";
			mbrTalkingQueue.Enqueue(message);
		}
	}
#endregion
}
