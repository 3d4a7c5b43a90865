/*
 * Job result holding a character id that stays -1 unless it is set.
 */
using UnityEngine;


public class HpResponseJobResult
{
	public 		int 		characterId = -1;
}
