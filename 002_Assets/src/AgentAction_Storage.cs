using UnityEngine;

//AgentAction storage classes:

public class AgentAction_Storage {}
