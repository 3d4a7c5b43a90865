/*
 * Declares an empty MonoBehaviour that has no fields or methods and adds no behaviour of its own.
 */
using UnityEngine;


public class HpCheatToolLoader : MonoBehaviour
{
}
