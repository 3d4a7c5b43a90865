/*
 * Reads a whole file over several frames. ReadAllBytes creates a GameObject carrying this
 * component, starts LoadAsync on it, and returns an HpFileAsyncRequest for callers to poll. The
 * coroutine appends 32768-byte chunks, yielding once per chunk, then fills bytes and sets isDone.
 * Update destroys the object once loading has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class HpFileAsyncRequest
{
  // true == 読み込み完了
  public bool isDone;
  public byte[] bytes;

  public HpFileAsyncRequest() 
  {
    // 初期化
    isDone = false;
    bytes = null;
  }
}

public class HpFileAsync : MonoBehaviour
{
  // ----- constant

  // Yield 時の Wait Time
  public const float c_YIELD_WAIT = 0.01f;

  // ----- multibyte

  // 展開単位
  public const int c_MULTIBYTE_READ = 32768;

  // ----- private

  // 自殺フラグ
  private bool m_bDestroySelf= false;

  // ----- Ex 用

  private bool m_bIsEnd = false;
  private List<byte> m_pBytes = null;
  private HpFileAsyncRequest m_pRequest= null;
  
  public void Update()
  {
    if ( m_bDestroySelf == true )
    {
      // Destroying the GameObject also stops its coroutine, so this waits for the flag that is set
      // only after the result is exported.
      Destroy( transform.gameObject );
    }
  }

  public IEnumerator LoadAsync( string pFullPath )
  {
    // Request が作られていれば、実行
    if ( m_pRequest != null )
    {
      m_bIsEnd = false;
      m_pBytes = new List<byte>();

      // Yield
      yield return 0;

      // Setup
      FileStream pFile = null;
      try
      {
        pFile = File.Open( pFullPath, FileMode.Open, FileAccess.Read, FileShare.Read );
      }
      catch ( System.Exception )
      {
        pFile = null;
      }

      // Open failed : finish with no bytes
      if ( pFile == null )
      {
        m_bIsEnd = true;
        // When the file cannot be opened, the request is marked done with bytes left null.
        m_pRequest.isDone = m_bIsEnd;
        m_bDestroySelf = true;
        yield break;
      }
      BinaryReader pReader = new BinaryReader( pFile );

      // Loop
      while ( pFile.Position != pFile.Length )
      {
        // Read and Add
        byte[] pRead = pReader.ReadBytes( HpFileAsync.c_MULTIBYTE_READ );
        // A 100,000-byte file takes four reads of 32768, 32768, 32768 and 1696 bytes, one per
        // frame.
        m_pBytes.AddRange( pRead );

        // Yield
        yield return 0;
      }

      // Close
      pFile.Close();
      m_bIsEnd = true;

      // Export to Request
      m_pRequest.bytes = m_pBytes.ToArray();
      m_pRequest.isDone = m_bIsEnd;

      // Self Dead
      m_bDestroySelf = true;
    }

    // Yield
    yield return 0;
  }
  
  private void DoCoroutine( string pFullPath )
  {
    // The request must exist before the coroutine starts, because LoadAsync does nothing when
    // m_pRequest is null.
    m_pRequest= new HpFileAsyncRequest();
    StartCoroutine( LoadAsync( pFullPath ) );
  }

  private static HpFileAsync _Create( string pName )
  {
    GameObject pObject = new GameObject( pName );

    HpFileAsync pReturn= pObject.AddComponent<HpFileAsync>();

    return pReturn;
  }

  private HpFileAsyncRequest GetRequest()
  {
    return m_pRequest;
  }
  
  // ----- static

  public static HpFileAsyncRequest ReadAllBytes( string pFullPath )
  {
    // Returns null without reading anything when HpCoroutineManager.I is not set.
    if ( HpCoroutineManager.I != null )
    {
      HpFileAsync pFileAsync= HpFileAsync._Create( "[HpFileAsync] Load : " + Path.GetFileName( pFullPath ) );
      pFileAsync.DoCoroutine( pFullPath );
      return pFileAsync.GetRequest();
    }

    return null;
  }
}
