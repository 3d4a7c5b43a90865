using UnityEngine;

/// <summary>
/// Sphere collider for cloth bones; its centre is the transform position and radius is in world
/// units without scale.
/// </summary>
public class OlClothCollider : MonoBehaviour 
{
    public float radius = 0;


	// Use this for initialization
	public void Start ()
    {
    }
	
	// Update is called once per frame
	public void Update ()
    {
	}
}
