/*
 * Shadow that mirrors a figure's animation for a fixed set of six animations, loaded from a shared
 * effect bundle. Load instantiates the host prefab under a parent. Initialize then loads the
 * bundle prefab, moves it beneath this object and builds one state per supported animation. Each
 * clip is replaced a frame later, and the callback fires after every entry is done.
 * mbrCurrentAnimIndex indexes both the supported array and mbrAnimStates; -1 means no supported
 * animation is active.
 */
using System;
using Daybreak.AssetBundleSystem;
using UnityEngine;

public class HpChibiCharaShadow : MonoBehaviour
{
	private const string c_PREFAB_PATH = "Prefab/ChibiCharaShadow";

	private const string c_ROOT_OBJECT = "root";

	private const string c_ANIM_PREFIX = "eff_sd_shadow_anm_";

	private const string c_ASSETBUNDLE_NAME = "chibichara/idol_sd_effect.unity3d";

	private const string c_MAIN_PREFAB_NAME = "eff_sd_shadow";

	/// <summary>
	/// Position here equals the slot in mbrAnimStates; for example, JUMP is slot 4 with clip
	/// "eff_sd_shadow_anm_jump".
	/// </summary>
	private static readonly eCHIBICHARA_ANIM[] s_SUPPORTED_CHIBICHARA_ANIMS =
	{
		eCHIBICHARA_ANIM.DANCE,
		eCHIBICHARA_ANIM.BIG_JUMP,
		eCHIBICHARA_ANIM.POSE,
		eCHIBICHARA_ANIM.BANZAI_JUMP,
		eCHIBICHARA_ANIM.JUMP,
		eCHIBICHARA_ANIM.DANCE_SONG,
	};

	private HpUnityAnimation mbrAnim;

	private AnimationState[] mbrAnimStates;

	private AssetHandle mbrAssetHandle;

	private GameObject mbrRoot;

	private int mbrCurrentAnimIndex = -1;

	public static void Load(GameObject pParent, Action<HpChibiCharaShadow> pCallback)
	{
		HpResourceManager.LoadAndInstantiateAsync(c_PREFAB_PATH, delegate(GameObject pShadowObject)
		{
			HpChibiCharaShadow lpShadow = pShadowObject.GetComponent<HpChibiCharaShadow>();
			pShadowObject.transform.SetParent(pParent.transform, false);
			if (pCallback != null)
			{
				pCallback(lpShadow);
			}
		});
	}

	public void Initialize(Action pCallback)
	{
		LoadObject(delegate(GameObject pObject)
		{
			pObject.SetActive(false);

			Transform lpRoot = pObject.transform.FindChild(c_ROOT_OBJECT);
			lpRoot.parent.SetParent(this.transform, false);

			mbrRoot        = lpRoot.gameObject;
			mbrAnim        = pObject.AddComponent<HpUnityAnimation>();
			mbrAnim.objAnim = lpRoot.GetComponent<Animation>();

			mbrAnim.playOnAwake = false;

			pObject.SetActive(true);

			InitAnimStates(delegate
			{
				// Slot 0, DANCE, becomes the default clip once all states are built.
				mbrAnim.objAnim.clip = mbrAnimStates[0].clip;

				if (pCallback != null)
				{
					pCallback();
				}
			});
		});
	}

	public void Play(eCHIBICHARA_ANIM eAnim, Action pCallback = null, WrapMode eWrap = WrapMode.Loop)
	{
		// Rewinds and freezes the previous supported animation before switching.
		Stop(true);

		bool bSupported = false;

		for (int i = 0; i < s_SUPPORTED_CHIBICHARA_ANIMS.Length; i++)
		{
			if (eAnim == s_SUPPORTED_CHIBICHARA_ANIMS[i])
			{
				mbrCurrentAnimIndex = i;

				string lpClipName = mbrAnimStates[i].name;

				mbrAnimStates[i].wrapMode = eWrap;
				mbrAnimStates[i].speed    = 1f;

				mbrAnim.Reset();
				mbrAnim.Play(pCallback, lpClipName);

				bSupported = true;
				break;
			}
		}

		if (!bSupported)
		{
			// For animations without a shadow clip, the shadow stays stopped and its root's local
			// position, scale and rotation are reset.
			if (mbrRoot != null)
			{
				mbrRoot.transform.localPosition = Vector3.zero;
				mbrRoot.transform.localScale    = Vector3.one;
				mbrRoot.transform.localEulerAngles = Vector3.zero;
			}

			mbrCurrentAnimIndex = -1;
		}
	}

	public void Stop(bool bBackToStartFrame = false)
	{
		// With nothing supported active there is no state to freeze, so only the player is
		// stopped.
		if (mbrCurrentAnimIndex < 0)
		{
			mbrAnim.Stop();
			return;
		}

		if (bBackToStartFrame)
		{
			mbrAnimStates[mbrCurrentAnimIndex].time  = 0f;
		}

		mbrAnimStates[mbrCurrentAnimIndex].speed = 0f;
		mbrAnim.Stop();
	}

	public void Resume()
	{
		if (mbrCurrentAnimIndex < 0)
		{
			// An unsupported animation stays stopped rather than resuming.
			Stop(false);
			return;
		}

		string lpClipName = mbrAnimStates[mbrCurrentAnimIndex].name;

		mbrAnimStates[mbrCurrentAnimIndex].speed = 1f;
		mbrAnim.Play(null, lpClipName);
	}

	private void LoadObject(Action<GameObject> pCallback)
	{
		HpAssetBundleSystemWrapper.LoadAsync(c_ASSETBUNDLE_NAME, delegate(AssetHandle handle)
		{
			mbrAssetHandle = handle;

			var lpPrefab = handle.Get<GameObject>(c_MAIN_PREFAB_NAME);

			var lpInstance = Instantiate(lpPrefab);
			pCallback(lpInstance);
		});
	}

	private void InitAnimStates(Action pCallback)
	{
		int sCount     = s_SUPPORTED_CHIBICHARA_ANIMS.Length;
		int sRemaining = sCount;

		mbrAnimStates = new AnimationState[sCount];

		Action pCount = delegate()
		{
			sRemaining--;

			if (sRemaining == 0)
			{
				if (pCallback != null)
				{
					pCallback();
				}
			}
		};

		for (int i = 0; i < sCount; i++)
		{
			var eAnim         = s_SUPPORTED_CHIBICHARA_ANIMS[i];
			var lpCat         = eAnim.ToString();
			string pClipName  = c_ANIM_PREFIX + lpCat.ToLower();

			var    pAnimClip  = mbrAnim.objAnim.GetClip(pClipName);

			// Missing clips still count toward completion so that the callback fires; their slot
			// stays null.
			if (pAnimClip == null)
			{
				pCount();
				continue;
			}

			// Copies the index for the deferred closure.
			int sIndex = i;

			// Each replacement is deferred by one frame; all of them are scheduled together from
			// this loop.
			HpWait.WaitFrame(1, delegate
			{
				var lpAnimationClip = mbrAssetHandle.Get<AnimationClip>(pClipName);
				var lpNewClip       = UnityEngine.Object.Instantiate(lpAnimationClip);

				lpNewClip.legacy = true;
				lpNewClip.name = pClipName;

				mbrAnim.objAnim.RemoveClip(pAnimClip);
				mbrAnim.objAnim.AddClip(lpNewClip, pClipName);

				mbrAnimStates[sIndex] = mbrAnim.objAnim[pClipName];

				pCount();
			});
		}
	}
}
