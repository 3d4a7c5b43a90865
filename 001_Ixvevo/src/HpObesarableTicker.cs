/*
 * Restarts the ticker in automatic mode whenever the observed RectTransform changes size, if an
 * observer is assigned.
 */
using UnityEngine.UI;

public class HpObesarableTicker : HpTicker
{
	public HpOnRectTransformDimensionsChangeObserver	observer;

	private void Start()
	{
		if(this.observer != null){
			this.observer.SetAction(() => {
				this.SetTickerMode(eTickerMode.Auto);
				this.Init();
			});
		}
	}

}
