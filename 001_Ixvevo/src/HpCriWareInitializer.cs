/*
 * Component that, in Start, sets the referenced CriWareInitializer's Atom configuration
 * start-buffering time on Android to 16.
 */
using UnityEngine;


public class HpCriWareInitializer : MonoBehaviour {

//  アトムのModuleに関連する設定はこちら.
//  http://pdn.criware.jp/pdnjp/cri-mw-for-unity-3.05.00-jp/UnityReferences/class_cri_atom_configuration.html
	public CriWareInitializer theCriInitializer;

	public void Awake()
	{
	}
	public void OnDestroy()
	{
	}

	void Start()
	{
		_ErrorCheck();

        // 仕様上許容するディレイ
        theCriInitializer.atomConfig.androidStartBufferingTime = 16;
	}

	void Update(){}

	void _ErrorCheck(){}
}
