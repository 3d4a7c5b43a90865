/*
 * Holds the assets taken from one Unity asset bundle for a staged scene: the bundle itself,
 * sprites, fonts, parsed CSV packs, prefabs, raw text bytes and a main script TextAsset. A bundle
 * must be loaded first, either with LoadAssetBundle or with LoadAssetBundleAsync followed by
 * polling IsLoadAsyncEnd until it returns true, because every Load...FromAssetBundle method reads
 * theAssetBundle. Each of those methods matches bundle asset names against the given paths' file
 * names without extension, fills its public list and returns the paths that matched. Destroy
 * releases everything, and both load entry points call it first, so an instance holds at most one
 * bundle at a time.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// HpCharagekiAsset
/// (演出用データ)
/// アセットバンドルの中身(スクリプト、テクスチャ等)
/// Rev 1.0
/// </summary>
public class HpCharagekiAsset
{

    /*=========================================================================*/
    /* PRIVATE METHODS                                                                                  */ 
    /*=========================================================================*/
    void DestroySprite()
    {
        // Only indices recorded by LoadTextureFromAssetBundle are destroyed, which are the sprites
        // built with Sprite.Create; sprites that came straight from the bundle are left to the
        // bundle unload in Destroy.
        for (int i = 0; i < mbrDestroySpriteIds.Count; i++)
        {
            int spriteid = mbrDestroySpriteIds[i];
            UnityEngine.GameObject.Destroy(listSprite[spriteid]);
            listSprite[spriteid] = null;
        }
        // The sprite ids are cleared here together with listSprite, so they always match it.
        mbrDestroySpriteIds.Clear();
        listSprite.Clear();
    }

    void DestroyCSV()
    {
        // Each CSV pack is handed back to csvPack.Unload before its slot is cleared.
        for (int i = 0; i < listCsv.Count; i++)
        {
            csvPack.Unload(listCsv[i]);
            listCsv[i] = null;
        }
        listCsv.Clear();
    }


    /*=========================================================================*/
    /* PUBLIC METHODS                                                                                  */
    /*=========================================================================*/
    //
    // 破棄
    // 
    public void Destroy()
    {
        // Sprites and CSV packs are released while the bundle is still loaded and the lists are
        // emptied, and only then is the bundle unloaded with Unload(true), which also unloads the
        // objects loaded from it.
        DestroySprite();
        DestroyCSV();
        for(int i = 0; i < listFont.Count; i++)
        {
            listFont[i] = null;
        }
        listFont.Clear();
        for( int i = 0; i < listPrefab.Count; i++)
        {
            listPrefab[i] = null;
        }
        listPrefab.Clear();
        for( int i = 0; i < listBinary.Count; i++)
        {
            listBinary[i] = null;
        }
        listBinary.Clear();

        if (theAssetBundle != null) theAssetBundle.Unload(true);
        theAssetBundle = null;
        // Dropping the pending request makes IsLoadAsyncEnd return false until a new async load
        // starts.
        mbrLoadAsyncReq = null;
    }

    //
    // アセットバンドルを読み込む
    // 読み込んだアセットバンドルのフルパスを渡す
    //
    public TextAsset LoadAssetBundle(string pPersistentFilePath, bool bLoadMainScript = true)
    {
        // Any previous bundle and its assets are released first; the main script is the TextAsset
        // named after the bundle file, so a path ending in story01.unity3d looks for an asset
        // named story01.
        Destroy();
        theAssetBundle = HpAssetBundle.LoadAssetBundle( pPersistentFilePath );
        if (bLoadMainScript)
        {
            mbrMainScriptName = Path.GetFileNameWithoutExtension(pPersistentFilePath);
            LoadMainScript();
        }
        // When LoadMainScript ran, this is null if no TextAsset in the bundle had that name.
        return mainScript;
    }


    //
    // アセットバンドルを非同期で読み込む
    // 読み込んだアセットバンドルのフルパスを渡す
    //
    public void LoadAssetBundleAsync(string pPersistentFilePath, bool bLoadMainScript = true)
    {
        Destroy();
        // Only the request is kept here; theAssetBundle is assigned later by IsLoadAsyncEnd once
        // the request reports isDone.
        mbrLoadAsyncReq = HpAssetBundle.LoadAssetBundleAsync( pPersistentFilePath );
        if (bLoadMainScript)
        {
            mbrMainScriptName = Path.GetFileNameWithoutExtension(pPersistentFilePath);
        } else {
            // An empty name tells IsLoadAsyncEnd to skip the main-script lookup.
            mbrMainScriptName = string.Empty;
        }
    }

    //
    // 非同期でAssetBundleを読み込んだ時用
    // AssetBundleのロードが終わったかを確認する
    // ロードが終わった時MainScriptに読み込んだテキストを格納
    //
    public bool IsLoadAsyncEnd(out TextAsset pOutMainScript)
    {
        pOutMainScript = null;
        // Returns false while no request exists or it is still running; once it is done, every
        // later call until Destroy or a new load assigns the bundle again, repeats the lookup and
        // returns true.
        if ( mbrLoadAsyncReq != null && mbrLoadAsyncReq.isDone )
        {
            theAssetBundle = mbrLoadAsyncReq.assetBundle;
            if (mbrMainScriptName != string.Empty)
            {
                LoadMainScript();
            }
            pOutMainScript = mainScript;    // MainScriptのTextAssetを返しておく
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Loads the main script.
    /// </summary>
    private void LoadMainScript()
    {
        mainScript = null;
        string theName = mbrMainScriptName;
        // Loads every TextAsset in the bundle and keeps the first whose name equals the stored
        // name; mainScript stays null if none matches.
        TextAsset[] allTxts = theAssetBundle.LoadAllAssets<TextAsset>();
        for( int i = 0; i < allTxts.Length; i++)
        {
            if ( allTxts[i].name == theName )
            {
                mainScript = allTxts[i];
                break;
            }
        }
    }

    //
    // (アセットバンドルから)アセットを読み込む
    //
    public List<string> LoadTextureFromAssetBundle(List<string> pTextureList)
    {
        // Sprites already in the bundle are taken first, and textures are turned into sprites only
        // for names not already taken that way, so a name present as both Sprite and Texture2D
        // gives a single entry.
        listSprite.Clear();
        List<string> retLoadedList = new List<string>();
        List<string> cacheSpriteNames = new List<string>();

        // Textureを読む前にSpriteを作ったかどうか確認
        Sprite[] allSprite = theAssetBundle.LoadAllAssets<Sprite>();
        for( int i = 0; i < allSprite.Length; i++)
        {
            for( int j = 0; j < pTextureList.Count; j++)
            {
                // Example: "chara/face01.png" is compared as "face01"; the inner loop stops at the
                // first requested path that matches, and each path is returned at most once.
                string theName = Path.GetFileNameWithoutExtension( pTextureList[j] );
                if (allSprite[i].name == theName)
                {
                    listSprite.Add(allSprite[i]);
                    cacheSpriteNames.Add(allSprite[i].name);
                    if ( !retLoadedList.Contains( pTextureList[j] ) )
                    {
                        retLoadedList.Add( pTextureList[j] );
                    }
                    break;
                }
            }
        }

        Texture2D[] allTexture = theAssetBundle.LoadAllAssets<Texture2D>();
        for (int i = 0; i < allTexture.Length; i++)
        {
            for (int j = 0; j < pTextureList.Count; j++)
            {
                string theName = Path.GetFileNameWithoutExtension(pTextureList[j]);
                if (allTexture[i].name == theName)
                {
                    // Spriteに作って保持しておく
                    bool alreadyLoaded = cacheSpriteNames.Contains( allTexture[i].name );
                    if ( !alreadyLoaded )
                    {
                        // The sprite spans the whole texture, with its pivot at the bottom-left
                        // corner (0,0) and 1 pixel per unit.
                        Rect spriteRect = new Rect(0, 0, allTexture[i].width, allTexture[i].height );
                        listSprite.Add(Sprite.Create(allTexture[i], spriteRect, new Vector2(0, 0), 1.0f));
                        if ( !retLoadedList.Contains( pTextureList[j] ) )
                        {
                            retLoadedList.Add( pTextureList[j] );
                        }
                        // Records the position of the sprite just created so DestroySprite can
                        // destroy it; this relies on listSprite keeping its current order.
                        mbrDestroySpriteIds.Add( listSprite.Count - 1);
                        break;
                    }
                }
            }
        }
        cacheSpriteNames.Clear();
        return retLoadedList;
    }

    public List<string> LoadCsvFromAssetBundle(List<string> pCsvList)
    {
        listCsv.Clear();
        List<string> retLoadedList = new List<string>();
        TextAsset[] allcsv = theAssetBundle.LoadAllAssets<TextAsset>();
        for( int i = 0; i < allcsv.Length; i++)
        {
            for( int j = 0; j < pCsvList.Count; j++)
            {
                string theName = Path.GetFileNameWithoutExtension(pCsvList[j]);
                if (allcsv[i].name == theName)
                {
                    // Matching TextAssets are parsed from their raw bytes into csvPack objects,
                    // which DestroyCSV later passes to csvPack.Unload.
                    listCsv.Add(csvPack.Load( allcsv[i].bytes ));
                    retLoadedList.Add(pCsvList[j]);
                    break;
                }
            }
        }
        return retLoadedList;
    }

    public List<string> LoadFontFromAssetBundle(List<string> pFontList)
    {
        // Fonts are kept as loaded; Destroy only drops the references and leaves the objects to
        // the bundle unload.
        listFont.Clear();
        List<string> retLoadedList = new List<string>();
        Font[] allFont = theAssetBundle.LoadAllAssets<Font>();
        for( int i = 0; i < allFont.Length; i++)
        {
            for( int j = 0; j < pFontList.Count; j++)
            {
                string theName = Path.GetFileNameWithoutExtension(pFontList[j]);
                if (allFont[i].name == theName)
                {
                    listFont.Add(allFont[i]);
                    retLoadedList.Add(pFontList[j]);
                    break;
                }
            }
        }
        return retLoadedList;
    }

    public List<string> LoadPrefabFromAssetBundle(List<string> pPrefabList)
    {
        listPrefab.Clear();
        List<string> retLoadedList = new List<string>();
        // Prefabs are the bundle's GameObject assets, stored without being instantiated.
        GameObject[] allObjects = theAssetBundle.LoadAllAssets<GameObject>(); 
        for (int i = 0; i < allObjects.Length; i++)
        {
            for (int j = 0; j < pPrefabList.Count; j++)
            {
                string theName = Path.GetFileNameWithoutExtension(pPrefabList[j]);
                if (allObjects[i].name == theName)
                {
                    listPrefab.Add(allObjects[i]);
                    retLoadedList.Add(pPrefabList[j]);
                    break;
                }
            }
        }

        return retLoadedList;
    }

    public List<string> LoadScriptsFromAssetBundle(List<string> pBinaryList)
    {
        listBinary.Clear();
        List<string> retLoadedList = new List<string>();
        // This is the same TextAsset lookup as LoadCsvFromAssetBundle, but only the raw bytes are
        // kept, in the order the bundle returns its assets rather than the order of pBinaryList.
        TextAsset[] allTxts = theAssetBundle.LoadAllAssets<TextAsset>();
        for( int i = 0; i < allTxts.Length; i++)
        {
            for( int j = 0; j < pBinaryList.Count; j++)
            {
                string theName = Path.GetFileNameWithoutExtension(pBinaryList[j]);
                if ( allTxts[i].name == theName )
                {
                    listBinary.Add(allTxts[i].bytes);
                    retLoadedList.Add(pBinaryList[j]);
                    break;
                }
            }
        }
        return retLoadedList;
    }

    //
    // Audioはアセットバンドルからは読み込まない
    //
    public List<string> LoadAudioFromAssetBundle(List<string> pAudioList)
    {
        // Audio is not read from the bundle, so this always returns an empty list and no path
        // counts as loaded.
        List<string> retLoadedList = new List<string>();
        
        return retLoadedList;
    }




    /*=========================================================================*/
    /* PUBLIC VARIABLES                                                                              */
    /*=========================================================================*/
    public AssetBundle                  theAssetBundle;                                 // 格納してあるGameObjectなどを取り出す
    /// <summary>
    /// Holds bundle sprites and texture-built sprites in load order; mbrDestroySpriteIds holds
    /// positions in this list.
    /// </summary>
    public List<Sprite>                 listSprite = new List<Sprite>();               
    public List<Font>                   listFont = new List<Font>();
    public List<csvPack>                listCsv = new List<csvPack>();
    public List<GameObject>             listPrefab = new List<GameObject>();
    public List<byte[]>                 listBinary = new List<byte[]>(); 
    /// <summary>
    /// Set by LoadMainScript to the TextAsset whose name equals the bundle file name without
    /// extension.
    /// </summary>
    public TextAsset                    mainScript;

 
    /*=========================================================================*/
    /* PRIVATE VARIABLES                                                                              */
    /*=========================================================================*/
    private AssetBundleCreateRequest    mbrLoadAsyncReq;                            // AssetBundleの非同期読み込みに必要なやつ
    private List<int>                   mbrDestroySpriteIds = new List<int>();      // 破棄するスプライトのIDを保持しておく
    private string                      mbrMainScriptName = string.Empty;           // 非同期読み込み時にMainScriptに対応するAssetBundleの名前を保持


}
