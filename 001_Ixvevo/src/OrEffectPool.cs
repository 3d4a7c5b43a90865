/*
 * Keeps a fixed set of pre-built, inactive copies of one source object under a root and lends them
 * out by activating the first inactive copy. CreatePool must run before FindObject, which
 * otherwise returns null, as it also does when every copy is already active. HideAll returns all
 * copies to the pool, and DestroyAll destroys them.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrEffectPool {

  // ========================================================
  private List<GameObject> pPoolList = null;
  private string pPoolName;

  #region POOL_FUNCS

  public void CreatePool(string pName, GameObject pSrcObj, int sCount, GameObject pAddRoot) {
    pPoolName = pName;

    // 事前に作っておく方式
    if (pPoolList == null) {
      pPoolList = new List<GameObject>();
      for (int i = 0; i < sCount; i++) {
        GameObject pObj = GameObject.Instantiate(pSrcObj);
        pObj.name = pName + "[" + i + "]";
        pObj.transform.SetParent(pAddRoot.transform);
        pObj.transform.localScale = Vector3.one;
        pObj.transform.localPosition = Vector3.zero;
        pObj.SetActive(false);
        pPoolList.Add(pObj);
      }
    }
  }

  public GameObject FindObject() {
    if (pPoolList != null) {
      for (int i = 0; i < pPoolList.Count; i++) {
        GameObject pObj = pPoolList[i];
        if (pObj.activeSelf == false) {
          pObj.SetActive(true);
          return pObj;
        }
      }
    }

    return null;
  }

  public void HideAll() {
    if (pPoolList != null) {
      pPoolList.ForEach((GameObject e) => {
        e.SetActive(false);
      });
    }
  }

  public void DestroyAll() {
    if (pPoolList != null) {
      pPoolList.ForEach((GameObject e) => {
        GameObject.Destroy(e);
      });
    }
  }

  #endregion
}
