using UnityEngine;

//This file keeps track of all subclasses used when storing and recording the Agent. Add any previously missing actions / states / animations here

//Agent_Storage classes:

public class Agent_Animation {}
/// <summary>
/// These classes are empty and only declare the names.
/// </summary>
public class Agent_Action {}
public class Agent_Puppet {}
public class Agent_Storage {}
