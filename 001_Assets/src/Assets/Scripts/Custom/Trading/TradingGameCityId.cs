/*
 * Fixed city identifiers for the trading game, plus the status levels a city can hold.
 */
using UnityEngine;

public enum TradingGameCityId
{
    Snaefellnes,
    Shetland_Isles,
    Kaupang,
    Birka,
    Hedeby,
    Ladogad,
    Volgograd,
    Kiev,
    York,
    Paris,
    Rome,
    Miklagaard,
    Tripoli
}

public enum TradingGameCityStatus
{
    Outpost,
    Station,
    Wealthy,
    Prosperous
}
