/*
 * Holds the placement of one character in a live season lobby: an asset id, a bone name, a
 * character id, and nine floats for scale, position and rotation, which the getters pack into
 * Unity Vector3 values.
 */
using UnityEngine;

/// <summary>
/// Live最高シーズンロビーに配置するキャラクター情報
/// </summary>
public class HpMasterSaikoLiveSeasonCharacter : HpMasterData
{
    public int assetId;
    public string boneName = string.Empty;
    public int characterId;

    /// <summary>
    /// Scale defaults to 1 on every axis, so a row without scale columns keeps the model at its
    /// natural size, while position and rotation default to zero.
    /// </summary>
    public float scaleX = 1.0f;
    public float scaleY = 1.0f;
    public float scaleZ = 1.0f;

    public float positionX;
    public float positionY;
    public float positionZ;

    public float rotationX;
    public float rotationY;
    public float rotationZ;
    
    
    public HpMasterSaikoLiveSeasonCharacter ()
    {
        // 処理無し
    }

    public Vector3 GetScale()
    {
        return ( new Vector3 (scaleX, scaleY, scaleZ) );
    }

    public Vector3 GetPosition()
    {
        return ( new Vector3 (positionX, positionY, positionZ) );
    }

    /// <summary>
    /// Returns the three rotation values as a plain Vector3; turning them into a Quaternion is left
    /// to the caller.
    /// </summary>
    public Vector3 GetRotation()
    {
        return ( new Vector3 (rotationX, rotationY, rotationZ) );
    }

    public override string ToString()
    {
        string sMessage = "[HpMasterSaikoLiveSeasonCharacter] ";

        sMessage += "assetId=" + this.assetId + ", ";
        sMessage += "characterId=" + this.characterId + ", ";
        sMessage += "boneName=" + this.boneName + ", ";
        sMessage += "scaleX=" + this.scaleX + ", ";
        sMessage += "scaleY=" + this.scaleY + ", ";
        sMessage += "scaleZ=" + this.scaleZ + ", ";
        sMessage += "positionX=" + this.positionX + ", ";
        sMessage += "positionY=" + this.positionY + ", ";
        sMessage += "positionZ=" + this.positionZ + ", ";
        sMessage += "rotationX=" + this.rotationX + ", ";
        sMessage += "rotationY=" + this.rotationY + ", ";
        sMessage += "rotationZ=" + this.rotationZ;

        return(sMessage);
    }
}
