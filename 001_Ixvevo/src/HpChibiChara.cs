/*
 * Loads and plays a small animated figure for one character, built from that character's asset
 * bundle, with an optional shadow and an optional birthday prop. Load instantiates the host prefab
 * and the requested extras, counting pending loads so that Initialize runs only once all of them
 * have arrived. Initialize loads the bundle prefab, moves it under this object, swaps in legacy
 * clips and finishes after the shadow is ready too. Play starts at once from the reset pose;
 * otherwise it freezes to the reset pose and queues the request for MainUpdate. Stop, Resume and
 * Play are forwarded to the shadow.
 */
using System;
using System.Linq;
using Daybreak.AssetBundleSystem;
using UnityEngine;

public class HpChibiChara : MonoBehaviour
{
	private const string c_PREFAB_PATH = "Prefab/ChibiChara";

	private const string c_ASSET_BUNDLE_FORMAT = "chibichara/idol_sd_{0:000}.unity3d";

	private const string c_MAIN_PREFAB_FORMAT = "idol_sd_{0:000}";

	private const string c_ROOT_OBJECT = "root";

	private const string c_EFFECT = "Effect";

	private const int c_COUNT_DOWN = 2;

	private HpMasterCharacter mbrMstChara;

	private HpUnityAnimation mbrAnim;

	private AnimationState[] mbrAnimStates;

	private eCHIBICHARA_ANIM mbrCurrentAnim = eCHIBICHARA_ANIM.RESET_POSE;

	private Action mbrNextCallback;

	private eCHIBICHARA_ANIM mbrNextAnim = eCHIBICHARA_ANIM.RESET_POSE;

	private int mbrCountDown;

	private WrapMode mbrNextWrap = WrapMode.Loop;

	private GameObject mbrEffect;

	private HpChibiCharaShadow mbrShadow;

	private HpChibiCharaProp mbrChibicharaProp;

	private Canvas mbrCanvasRoot;

	private Canvas mbrCanvasEffect;

	private AssetHandle mbrAssetHandle;

	public static void Load(GameObject pParent, HpMasterCharacter pMstChara, Action<HpChibiChara> pCallback, bool bShadow = false, bool bBirthday = false)
	{
		HpChibiChara pChibiChara = null;
		HpChibiCharaShadow lpLoadedShadow = null;
		// Counts pending loads; each completion calls pCount, and the one that brings the count to
		// zero finishes setup.
		int sCount = 0;

		Action pCount = delegate
		{
			sCount--;

			if (sCount == 0)
			{
				// The shadow must be attached before Initialize, which moves it under the figure's
				// root and waits for its initialization.
				pChibiChara.mbrShadow = lpLoadedShadow;

				if (pCallback != null)
				{
					pChibiChara.Initialize(pMstChara, delegate
					{
						pCallback(pChibiChara);
					});
				}
				else
				{
					pChibiChara.Initialize(pMstChara, null);
				}
			}
		};

		sCount++;
		HpResourceManager.LoadAndInstantiateAsync("Prefab/ChibiChara", delegate(GameObject pObject)
		{
			pChibiChara = pObject.GetComponent<HpChibiChara>();
			pObject.transform.SetParent(pParent.transform, false);

			if (bBirthday)
			{
				// The prop is counted before this callback's own decrement below, so the total
				// cannot reach zero while the prop is still loading.
				sCount++;
				LoadChibiCharaProps(pChibiChara.transform, pMstChara.masterCharacterId, delegate(HpChibiCharaProp pProp)
				{
					pChibiChara.mbrChibicharaProp = pProp;

					pCount();
				});
			}

			pCount();
		});

		if (bShadow)
		{
			sCount++;
			HpChibiCharaShadow.Load(pParent, delegate(HpChibiCharaShadow pShadow)
			{
				// The shadow is kept here and handed to the figure once every load is in.
				lpLoadedShadow = pShadow;
				pCount();
			});
		}
	}

	public void Initialize(HpMasterCharacter pMstChara, Action pCallback)
	{
		// Same pending-count scheme as Load: one for the bundle prefab, plus one for the shadow
		// when present.
		int sCount = 0;

		Action pCount = delegate
		{
			sCount--;

			if (sCount == 0 && pCallback != null)
			{
				pCallback();
			}
		};

		mbrMstChara = pMstChara;

		sCount++;

		LoadObject(delegate(GameObject pObject)
		{
			// Kept inactive while components are added and wired up, then activated before the
			// clip table is built.
			pObject.SetActive(false);

			Transform lpRoot = pObject.transform.FindChild("root");
			// Moves root's parent, not root itself, so the prefab's whole hierarchy hangs below
			// this component.
			lpRoot.parent.SetParent(this.transform, false);

			// 影オブジェクトがある場合は、影（子）オブジェクトの配置を調整
			if (mbrShadow != null)
			{
				mbrShadow.transform.SetParent(lpRoot);
				mbrShadow.transform.SetAsFirstSibling();
			}

			mbrAnim = pObject.AddComponent<HpUnityAnimation>();
			mbrAnim.objAnim = lpRoot.GetComponent<Animation>();
			mbrAnim.playOnAwake = false;

			mbrEffect = lpRoot.FindChild("Effect").gameObject;

			// Includes inactive children, so every Image under Effect receives HpUguiDirty.
			foreach (var lpImage in mbrEffect.GetComponentsInChildren<UnityEngine.UI.Image>(true))
			{
				if (lpImage != null &&
				    lpImage.gameObject != null)
				{
					lpImage.gameObject.AddComponent<HpUguiDirty>();
				}
			}

			mbrCanvasRoot   = lpRoot.gameObject.GetComponent<Canvas>();
			mbrCanvasEffect = mbrEffect.gameObject.GetComponent<Canvas>();

			pObject.SetActive(true);

			InitAnimStates();
			// WAIT becomes the default clip; the slot is looked up by enum value.
			mbrAnim.objAnim.clip = mbrAnimStates[(int)eCHIBICHARA_ANIM.WAIT].clip;

			pCount();

		});

		if (mbrShadow != null)
		{
			sCount++;
			mbrShadow.Initialize(pCount);
		}
	}

	public void MainUpdate()
	{
		// Expected once per update; a queued Play starts on the second call after queuing, as the
		// count goes 2, 1, 0.
		if (mbrCountDown <= 0)
		{
			return;
		}

		mbrCountDown--;

		if (mbrCountDown == 0)
		{
			InternalPlay(mbrNextAnim, mbrNextCallback, mbrNextWrap);
		}
	}

	public void Play(eCHIBICHARA_ANIM eAnim, Action pCallback = null, WrapMode eWrap = WrapMode.Loop)
	{
		// Plays immediately only when resting in the reset pose with nothing queued.
		if (mbrCurrentAnim == eCHIBICHARA_ANIM.RESET_POSE && mbrCountDown == 0)
		{
			InternalPlay(eAnim, pCallback, eWrap);
		}
		else
		{
			// Snaps to the reset pose and replaces any earlier queued request with this one.
			Stop(true);

			mbrNextAnim	     = eAnim;
			mbrNextCallback  = pCallback;
			mbrNextWrap      = eWrap;
			mbrCountDown     = c_COUNT_DOWN;
		}
	}

	public void Stop(bool bFixDefault = false)
	{
		mbrCountDown = 0;

		// Rewinds and freezes the current state, then holds RESET_POSE at speed 0. This also
		// cancels anything queued.
		if (bFixDefault == true)
		{
			mbrAnimStates[(int)mbrCurrentAnim].speed = 0f;
			mbrAnimStates[(int)mbrCurrentAnim].time  = 0f;
			InternalPlay(eCHIBICHARA_ANIM.RESET_POSE, null, WrapMode.ClampForever);
			mbrAnimStates[(int)mbrCurrentAnim].speed = 0f;
		}
		else
		{
			// Stops without changing the pose or the time.
			mbrAnim.Stop();
		}

		if (mbrShadow != null)
		{
			mbrShadow.Stop(bFixDefault);
		}
	}

	public void Resume()
	{
		// Continues the current state from where it stopped, without a reset.
		AnimationState lpState = mbrAnimStates[(int)mbrCurrentAnim];

		mbrAnimStates[(int)mbrCurrentAnim].speed = 1f;
		mbrAnim.Play(null, lpState.name);

		if (mbrShadow != null)
		{
			mbrShadow.Resume();
		}
	}

	public HpChibiCharaShadow GetShadow()
	{
		return mbrShadow;
	}

	public void SetAnimEnabled(bool bEnabled)
	{
		mbrAnim.objAnim.enabled = bEnabled;
	}

	public void Hide()
	{
		// Stops in place, so Show can Resume the same animation.
		Stop(false);

		mbrCanvasEffect.enabled = false;
		mbrCanvasRoot.enabled = false;
	}

	public void Show()
	{
		mbrCanvasRoot.enabled = true;
		mbrCanvasEffect.enabled = true;

		Resume();
	}

	public HpMasterCharacter GetMasterCharacter()
	{
		return mbrMstChara;
	}

	public void Unload()
	{
		HpAssetBundleSystemWrapper.Unload(mbrAssetHandle, true);
	}

	private void LoadObject(Action<GameObject> pCallback)
	{
		// For id 7: "chibichara/idol_sd_007.unity3d" and prefab "idol_sd_007".
		string lppath = String.Format(c_ASSET_BUNDLE_FORMAT, mbrMstChara.masterCharacterId);
		string lpPrefabName = String.Format(c_MAIN_PREFAB_FORMAT, mbrMstChara.masterCharacterId);

		HpAssetBundleSystemWrapper.LoadAsync(lppath, delegate(AssetHandle handle)
		{
			// The handle is kept for InitAnimStates and Unload.
			mbrAssetHandle = handle;

			var lpPrefab = mbrAssetHandle.Get<GameObject>(lpPrefabName);

			var lpInstance = Instantiate(lpPrefab);
			pCallback(lpInstance);
		});
	}

	private void InitAnimStates()
	{
		// One slot per enum value, indexed by the value itself.
		int sCount = HpDef.GetEnumItemCount<eCHIBICHARA_ANIM>();
		mbrAnimStates = new AnimationState[sCount];

		string lpTitle = String.Format("{0:000}", mbrMstChara.masterCharacterId);

		for (int i = 0; i < sCount; i++)
		{
			var lpAnim = (eCHIBICHARA_ANIM)i;
			var lpStr = lpAnim.ToString();

			// For id 7 and WAIT: "idol_sd_007_wait".
			string lpName  = "idol_sd_" + lpTitle + "_" + lpStr.ToLower();
			var    lpClip  = mbrAnim.objAnim.GetClip(lpName);

			// Clips absent from the Animation component leave their slot null.
			if (lpClip == null)
			{
				continue;
			}

			int sIndex = i;
			string lpClipName = lpName;

			var lpAnimationClip = mbrAssetHandle.Get<AnimationClip>(lpClipName);
			var lpNewClip       = UnityEngine.Object.Instantiate(lpAnimationClip);

			// Replaces the existing clip with an instantiated copy from the bundle, marked legacy
			// so the legacy Animation component can play it.
			lpNewClip.legacy = true;
			lpNewClip.name = lpName;

			mbrAnim.objAnim.RemoveClip(lpClip);
			mbrAnim.objAnim.AddClip(lpNewClip, lpName);

			mbrAnimStates[sIndex] = mbrAnim.objAnim[lpName];
		}
	}

	private void InternalPlay(eCHIBICHARA_ANIM eAnim, Action pCallback, WrapMode eWrap = WrapMode.Loop)
	{
		// The effect shows for every animation except the reset pose.
		mbrEffect.SetActive(eAnim != eCHIBICHARA_ANIM.RESET_POSE);

		mbrCurrentAnim = eAnim;
		AnimationState lpState = mbrAnimStates[(int)mbrCurrentAnim];

		lpState.wrapMode = eWrap;
		lpState.speed    = 1.0f;
		mbrAnim.objAnim.clip = lpState.clip;

		mbrAnim.Reset();
		mbrAnim.Play(pCallback, lpState.name);

		if (mbrShadow != null)
		{
			// The shadow mirrors the animation but gets no completion callback.
			mbrShadow.Play(eAnim, null, eWrap);
		}

		if (mbrChibicharaProp != null)
		{
			// The prop's confetti replays on every play.
			mbrChibicharaProp.ShowConfettiParticle();
		}
	}

	private static void LoadChibiCharaProps(Transform pParent,int masterCharacterId,Action<HpChibiCharaProp> pCallBack)
	{
		// Uses the first birthday asset for this character whose time range is currently active.
		var masterBirthday = HpMasterManager.GetMasterData<HpMasterBirthdayChibicharaAssets>().Values.FirstOrDefault(birthdayAsset => birthdayAsset.characterId == masterCharacterId && birthdayAsset.IsInTimeRange());

		if(masterBirthday != null)
		{
			HpResourceManager.LoadAndInstantiateAsync(HpChibiCharaProp.c_PRESENT_BOX_PREFAB_PATH, delegate (GameObject pObject)
			{
				// If the parent is gone when the prop arrives, the prop is not set up and
				// pCallBack is not called.
				if (pParent != null)
				{
					pObject.GetComponent<HpChibiCharaProp>().SetUp(masterCharacterId,masterBirthday.imagePath);
					pObject.transform.SetParent(pParent,false);
					pObject.transform.SetAsFirstSibling();
					pObject.GetComponent<HpChibiCharaProp>().ShowConfettiParticle();
					if (pCallBack != null)
					{
						pCallBack(pObject.GetComponent<HpChibiCharaProp>());
					}
				}
			});
		}
		else
		{
			if(pCallBack != null)
			{
				// Called back with null so that the caller's pending count still drops.
				pCallBack(null);
			}
		}
	}
}
