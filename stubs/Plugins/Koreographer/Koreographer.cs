// Replacement for the Koreographer plugin (namespace SonicBloom.Koreo). The game only imports the
// namespace and calls none of its members, so it holds just the central component, with no API.
// Plain replacement, not the plugin's code.
using UnityEngine;

namespace SonicBloom.Koreo
{
	public class Koreographer : MonoBehaviour
	{
	}
}
