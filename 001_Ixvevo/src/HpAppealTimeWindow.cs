/*
 * Shows a countdown badge with a rate number and a minutes:seconds time, built from one of four
 * prefabs chosen by eWINDOW. ShowAppealTimeWindow calls Load to instantiate the prefab under a
 * given parent, then ShowWindow fills the texts and sets the remaining seconds. Each Update
 * subtracts frame time and refreshes the time text; at zero or below it either destroys thisWindow
 * or hides it, depending on SetAutoDestory. OnApplicationPause subtracts real time spent paused,
 * so the countdown also covers time in the background.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpAppealTimeWindow : MonoBehaviour
{
  public enum eWINDOW
  {
    SMALL_ONLY_TIME,        //!< 작은 원형에 시간만
    LARGE_ONLY_TIME,        //!< 큰 원형에 시간만
    SMALL_TIME_AND_COUNT,   //!< 작은 원형에 타임과 숫자
    LARGE_TIME_AND_COUNT,   //!< 큰 원형에 타임과 숫자
  }

  private const string c_PREFAB_SMALL_ONLY_TIME_PATH   = "Prefab/EventAppealIconShort";
  private const string c_PREFAB_LARGE_ONLY_TIME_PATH   = "Prefab/EventAppealIcon";
  private const string c_PREFAB_SMALL_TIME_AND_COUNT_PATH = "Prefab/CycleEventAppealIconShort";
  private const string c_PREFAB_LARGE_TIME_AND_COUNT_PATH = "Prefab/CycleEventAppealIcon";

  #region Serialized Fields
  public GameObject thisWindow = null;
  public Text rateTextObject = null;
  public Text rateEffectTextObject = null;
  public Text limitTextObject = null;
  public Text limitCountTextObject = null;
  public string limitTemplate;

  /// <summary>
  /// Set by ShowWindow; Start checks it so a window shown before its first frame is not hidden
  /// again.
  /// </summary>
  bool mbrShown = false;
  bool mbrAutoDestroy = true;
  /// <summary>
  /// Last whole-second value written to the time text, so UpdateTimeLimit rewrites the text only
  /// when the truncated seconds change.
  /// </summary>
  int mbrLastLimitSeconds = 0;
  /// <summary>
  /// Fractional seconds left; reduced by frame time in Update and by paused wall-clock time in
  /// OnApplicationPause.
  /// </summary>
  double mbrLimitSeconds = 0;

  System.DateTime mbrPauseDataTime = System.DateTime.Now;

  #endregion

  #region Public Methods
  #region MonoBehaviour override

  public void Start()
  {
    if( mbrShown == false )
    {
      HideSelf();
    }
  }

  public void Update()
  {
    // Decremented before the text refresh so the label matches this frame's remaining time.
    mbrLimitSeconds -= Time.deltaTime;

    UpdateTimeLimit();

    if( mbrLimitSeconds <= 0 )
    {
      if( mbrAutoDestroy == true )
      {
        Destroy( thisWindow );
      }
      else
      {
        HideSelf();
      }
    }
  }

  void OnApplicationPause(bool bPause)
  {
    if( bPause == true )
    {
      mbrPauseDataTime = System.DateTime.Now;
    }
    else
    {
      System.TimeSpan timeSpan = System.DateTime.Now.Subtract( mbrPauseDataTime );
      // Max with 0 keeps a clock set backwards from adding time back to the countdown.
      mbrLimitSeconds -= System.Math.Max( timeSpan.TotalSeconds, 0 );
    }
  }
  #endregion

  public void ShowWindow( int rate, double limitSeconds )
  {
    rateTextObject.text = rate.ToString();
    rateEffectTextObject.text = rate.ToString();
    mbrShown = true;
    mbrLimitSeconds = limitSeconds;
    // Refreshed before activation so the first visible frame already shows the time.
    UpdateTimeLimit();
    thisWindow.SetActive( true );
  }

  public void SetLimitCount( int sLimitCount )
  {
    // A negative count is displayed as "0".
    if( sLimitCount < 0 )
    {
      if( limitCountTextObject != null )
      {
        limitCountTextObject.text = "0";
      }
    }
    else
    {
      limitCountTextObject.text = sLimitCount.ToString();
    }
  }

  public void SetAutoDestory( bool bAutoDestroy )
  {
    mbrAutoDestroy = bAutoDestroy;
  }

  public void HideSelf()
  {
    thisWindow.SetActive( false );
  }

  public static HpAppealTimeWindow ShowAppealTimeWindow( Transform screenTransform
                                                       , int rate
                                                       , double limitSeconds
                                                       , eWINDOW eWindow = HpAppealTimeWindow.eWINDOW.SMALL_ONLY_TIME )
  {
    HpAppealTimeWindow pWindow = Load( screenTransform, eWindow );
    pWindow.ShowWindow( rate, limitSeconds );
    return pWindow;
  }

  /// <summary>
  /// Maps the enum to a prefab path; a value outside the four cases returns null.
  /// </summary>
  public static HpAppealTimeWindow Load( Transform screenTransform, eWINDOW eWindow = HpAppealTimeWindow.eWINDOW.SMALL_ONLY_TIME )
  {
    if( eWindow == HpAppealTimeWindow.eWINDOW.SMALL_ONLY_TIME )
    {
      return Load( screenTransform, c_PREFAB_SMALL_ONLY_TIME_PATH );
    }
    else if( eWindow == HpAppealTimeWindow.eWINDOW.LARGE_ONLY_TIME )
    {
      return Load( screenTransform, c_PREFAB_LARGE_ONLY_TIME_PATH );
    }
    else if( eWindow == HpAppealTimeWindow.eWINDOW.SMALL_TIME_AND_COUNT )
    {
      return Load( screenTransform, c_PREFAB_SMALL_TIME_AND_COUNT_PATH );
    }
    else if( eWindow == HpAppealTimeWindow.eWINDOW.LARGE_TIME_AND_COUNT )
    {
      return Load( screenTransform, c_PREFAB_LARGE_TIME_AND_COUNT_PATH );
    }

    return null;
  }
  #endregion

  private static HpAppealTimeWindow Load( Transform screenTransform, string path )
  {
    GameObject pWindowPrefab = HpResourceManager.LoadResource<GameObject>( path );
    GameObject pWindow = (GameObject)Instantiate( pWindowPrefab );

    HpAppealTimeWindow newWindow = pWindow.GetComponent<HpAppealTimeWindow>();
    // Passing false keeps the prefab's local layout instead of preserving its world position under
    // the new parent.
    pWindow.transform.SetParent( screenTransform, false );
    return newWindow;
  }

  private void UpdateTimeLimit()
  {
    // The cast truncates, e.g. 125.7 becomes 125, and limitTemplate then receives 2 as argument 0
    // and 5 as argument 1.
    int now = (int)mbrLimitSeconds;
    if( mbrLastLimitSeconds != now )
    {
      mbrLastLimitSeconds = now;
      limitTextObject.text = string.Format( limitTemplate, now / 60, now % 60 );
    }
  }
}
