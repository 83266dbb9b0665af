/*
 * Serializable inspector data for a route between two cities: its distance, an animation clip for
 * each direction, and a name.
 */
using UnityEngine;

[System.Serializable]
public class TradeRoute
{

    public float distance;

    public AnimationClip aToB;
    public AnimationClip bToA;

    public string name = string.Empty;
    public TradingGameCityId cityA = TradingGameCityId.York;
    public TradingGameCityId cityB = TradingGameCityId.York;

}
