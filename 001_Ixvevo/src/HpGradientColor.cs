using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Hackerエクストラゲージ用
///（上から下に向かって濃くなるグラデーション）
/// </summary>
public class HpGradientColor : BaseMeshEffect
{
	#region VARIABLE
	/// <summary>
	/// Offset is added to the lerp factor; Color32.Lerp clamps it to 0..1, so values past ±1 turn
	/// every vertex fully one colour.
	/// </summary>
	[SerializeField, Range(-1.5f, 1.5f)]
	private float		offset		= 0.0f;
	[SerializeField]
	private Color32		topColor	= Color.white;
	[SerializeField]
	private Color32		bottomColor	= Color.black;
	#endregion


	#region METHOD: UITEST.Method
	public override void ModifyMesh(VertexHelper pVh)
	{
		if(!IsActive())
		{
			return;
		} // if

		// GetUIVertexStream の取得結果の半分が 0 で返される不具合を確認
		// Unity 問題かと思い、
		// ModifyVertices 内でvertexList からピクセルデータを直接編集する様に変更したところ
		// ModifyVertices 内での変更が反映されなくなった・・・
		// vertexList に足して AddUIVertexStream しても完全に足し合わされるケースしか反映されず
		// 中途に挿入するとレイアウトが崩れてしまう
		// TriangleStream の仕様もよく分からないので、妥協してこちらを使用。
		this.ModifyVertices(pVh);
	} // ModifyMesh ()
	#endregion

	#region METHOD


	//see: Gradient.ModifyMesh
	private void ModifyVertices(VertexHelper pVh)
	{
		var vertex = new UIVertex();
		float colorRate=0.0f;
		Int32 setIndex = 0;


		for(Int32 cnt = 0; cnt < pVh.currentVertCount; cnt++)
		{
			pVh.PopulateUIVertex(ref vertex, cnt);

			//ビルボードされた板の、上辺頂点なら
			if(setIndex==0 || setIndex==1)
			{
				colorRate = 1;
			}else{
				colorRate = 0;
			}

			//0回目、1回目は上辺とみなす、2回目以降は下辺
			if(++setIndex >= 4){
				setIndex=0;
			}

			// Top vertices get 1 + offset, bottom 0 + offset. Example: offset 0.3 gives bottom
			// vertices 30% of the way to topColor.
			vertex.color = Color32.Lerp(bottomColor,topColor,(colorRate+offset));

			pVh.SetUIVertex( vertex, cnt);
		}
	} // ModifyVertices ()
	#endregion
}
