/*
 * A serializable test of one InfoController variable against a threshold, evaluated on demand and
 * usable directly as a bool.
 */
using UnityEngine;
using System;

[System.Serializable]
public class VariableCondition
{
    public VARIABLE_CONDITION condition;
    public string variable = string.Empty;
    public float value;

    public VariableCondition()
    {
    }

    public bool Evaluate()
    {
        bool isSet = InfoController.get.IsVariableSet(variable);
        // A missing or non-float variable reads as 0, so a bool variable can pass IF yet compare
        // as 0; with value -1, GREATER_THEN is true for a missing variable.
        float workingValue = InfoController.get.GetVariable<float>(variable);
        switch (condition)
        {
            case VARIABLE_CONDITION.NONE:
                return true;
            case VARIABLE_CONDITION.IF:
                return isSet;
            case VARIABLE_CONDITION.IF_NOT:
                return !isSet;
            case VARIABLE_CONDITION.GREATER_THEN:
                return workingValue > value;
            case VARIABLE_CONDITION.GREATER_THEN_EQUAL:
                // Approximately lets near-equal floats count, so 0.1f + 0.2f compared with 0.3f
                // passes.
                return workingValue > value || Mathf.Approximately(workingValue, value);
            case VARIABLE_CONDITION.LESS_THEN:
                return workingValue < value;
            case VARIABLE_CONDITION.LESS_THEN_EQUAL:
                return workingValue <= value || Mathf.Approximately(workingValue, value);
            case VARIABLE_CONDITION.EQUAL:
                return Mathf.Approximately(workingValue, value);
            default:
                // Unknown conditions pass rather than block.
                Debug.LogWarning(String.Format("Condition {0} not defined", condition));
                return true;
        }
    }

    public static implicit operator bool (VariableCondition condition)
    {
        // Converting a null VariableCondition to bool throws, since Evaluate is called on it.
        return condition.Evaluate();
    }
}
