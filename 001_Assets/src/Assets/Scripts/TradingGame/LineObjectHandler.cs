/*
 * Forwards an arrival call to the TradingGameController, finding it by object name on first use
 * and then caching it.
 */
using UnityEngine;

public class LineObjectHandler : MonoBehaviour {

	private TradingGameController controller;

	public void ArrivedAtDestinationCity(){
		if(controller == null)
			controller = GameObject.Find("TradingGameController").GetComponentInChildren<TradingGameController>();
		controller.ArrivedAtDestinationCity();
	}
}
