/*
 * Plain serializable record that holds one loaded sprite with its texture, sprite name and screen
 * name.
 */
#region Namespace		======================================
using System;
using Constants = UnityEngine.SpriteMeshType;
using U3D = UnityEngine;
#endregion					======================================

[Serializable]
public
class
HpLoadedSpriteCache
{
	public string								screenName;
	public string								spriteName;
	public U3D.Sprite							sprite;
	public U3D.Texture2D						texture;
}
