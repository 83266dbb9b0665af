/*
 * Lists the kinds of goods in the trading game, with C#'s default numbering from zero.
 */
using UnityEngine;

public enum TradingGameGoodType
{
    Wool,
    Falcon,
    Fur,
    Slaves,
    Wax,
    HoneyPot,
    IronOre,
    Timber,
    SoapStone,
    Whetstone,
    Weapons,
    Wine,
    Glass,
    Salt,
    Cloth,
    Silk,
    Spice,
    Jewelry,
    Brocade,
    Tin,
    SilverOre,
    SilverBar,
    Linen
}
